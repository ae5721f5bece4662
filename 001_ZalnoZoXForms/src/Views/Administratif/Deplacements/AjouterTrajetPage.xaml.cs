/*
 * Drives a form for entering or editing one leg (trajet) of a trip, taking its inputs from the
 * DtoAddTraject passed in and from the page's DeplacementViewModel binding context. OnAppearing
 * picks a fill routine by mode: GetEditTraject restores the stored departure site, dates and
 * comment, while GetInitTraject proposes defaults from the trip's existing legs. Choosing a
 * departure site rebuilds the arrival picker from the view model's site-distance table, so arrival
 * choices always follow the departure. Date and time changes on the departure pickers are routed
 * to ChangeDateArriveByDateDepart. Every routine catches its own exceptions and shows the message
 * in a five-second snack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;

using ZalnoZo.XForms.ViewModels;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Services;
using ZalnoZo.XForms.Controles;


namespace ZalnoZo.XForms.Views.Administratif.Deplacements
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AjouterTrajetPage : BasePage
    {
       
        #region Fields

        /// <summary>
        /// Carries the departure site list, the mode flags (IsEditMode, IsDetailMode) and the
        /// selected sites, dates and comment; the page reads it but never reassigns it after
        /// construction.
        /// </summary>
        private DtoAddTraject Model;

        #endregion

        #region Events

        public event EventHandler<DtoAddTraject> ParamsAcquired;

        #endregion
        public AjouterTrajetPage(DtoAddTraject model)
        {
            InitializeComponent();
            Model = model;
            // Exactly one of the two action buttons is shown, chosen by IsEditMode.
            buttonAddTraject.IsVisible = !model.IsEditMode;
            buttonEditTraject.IsVisible = model.IsEditMode;

            // Fires on every bindable property change, so the name filter keeps the handler to
            // date changes only; setting dateDepart.Date in code, as both fill routines do,
            // triggers it as well.
            dateDepart.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "Date")
                {
                    ChangeDateArriveByDateDepart();
                }
            };

            timeDepart.PropertyChanged += (sender, e) =>
             {
                 if (e.PropertyName == "Time")
                 {
                     ChangeDateArriveByDateDepart();
                 }
             };

            // Both buttons start disabled-looking and gray; this constructor does not re-enable
            // them.
            buttonAddTraject.IsEnabled = false;
            buttonAddTraject.IsEnabled = false;
            buttonAddTraject.BackgroundColor = Color.FromHex(AppsHelper.LookupColor("Gray"));
            buttonEditTraject.BackgroundColor = Color.FromHex(AppsHelper.LookupColor("Gray"));
        }

        #region Overrides

        /// <summary>
        /// The fill routines run here rather than in the constructor because they read
        /// BindingContext, which a caller normally sets after constructing the page.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            if (Model.IsEditMode)
            {
                GetEditTraject();
            }
            else
            {
                GetInitTraject();
            }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Detail mode reads TrajectsDetailList and DeplacementInitEditData, otherwise TrajectsList
        /// and DeplacementInitCreateData; the two branches are otherwise the same logic. It runs
        /// only from OnAppearing when IsEditMode is false.
        /// </summary>
        private void GetInitTraject()
        {
            try
            {
                var bindningContext = BindingContext as DeplacementViewModel;
                pickerDepart.ItemsSource = Model.DepartureTrajectSitesList;
                dateArrive.IsEnabled = false;
                timeArrive.IsEnabled = false;
                pickerHebergement.IsEnabled = false;
                pickerRestauration.IsEnabled = false;
                pickerTransport.IsEnabled = false;
                editorComment.Text = string.Empty;

                if (!Model.IsDetailMode)
                {
                    // First leg of the trip: default the departure to the user's default site
                    // assignment and both date pairs to now.
                    if (bindningContext.TrajectsList.Count == 0)
                    {
                        // Pairs each site with its position to find the picker index. Example:
                        // sites [site 3, site 7] with default 7 gives index 1; no match gives null
                        // and the picker keeps its selection.
                        var siteAffectionIndex = Model.DepartureTrajectSitesList.Select((value, index) => new { index, value })
                            .FirstOrDefault(s => s.value.SiteId == bindningContext.DeplacementInitCreateData.DefaultSiteAffectation)?.index;
                        if (siteAffectionIndex != null)
                            pickerDepart.SelectedIndex = siteAffectionIndex.Value;

                        // The conversion chain ends with the current local time, used for both
                        // departure and arrival.
                        TimeZoneInfo easternZone = TimeZoneInfo.FindSystemTimeZoneById(TimeZoneInfo.Local.Id);
                        var date = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, easternZone);
                        var date2 = date.ToUniversalTime();
                        var LocalDateTime = date2.ToLocalTime();

                        dateDepart.Date = LocalDateTime;
                        timeDepart.Time = LocalDateTime.TimeOfDay;

                        dateArrive.Date = LocalDateTime;
                        timeArrive.Time = LocalDateTime.TimeOfDay;
                    }
                    else
                    {
                        // Following legs chain onto the last one: departure starts one minute
                        // after its arrival, from its destination, and arrival defaults to its
                        // origin. Example: last leg 10→20 arriving at 14:30 gives departure 14:31
                        // from site 20 with arrival site 10.
                        var lastTrajectItem = bindningContext.TrajectsList.LastOrDefault();
                        var date = lastTrajectItem.DateArrive.AddMinutes(1);
                        if (lastTrajectItem == null)
                            return;

                        dateDepart.Date = date.Date;
                        timeDepart.Time = date.TimeOfDay;

                        // Setting SelectedIndex on pickerDepart can fire
                        // PickerDepart_SelectedIndexChanged and refill pickerArrive.ItemsSource.
                        var siteAffectionDepartIndex = (pickerDepart.ItemsSource as List<ListSites>).Select((value, index) => new { index, value })
                            .FirstOrDefault(s => s.value.SiteId == lastTrajectItem.SITE_DESTINATION)?.index;
                        if (siteAffectionDepartIndex != null)
                            pickerDepart.SelectedIndex = siteAffectionDepartIndex.Value;

                        // Reads pickerArrive.ItemsSource, so it depends on arrival items already
                        // being loaded; if ItemsSource is not a List<ListSites>, the cast yields
                        // null, the call throws and the catch shows the message.
                        var siteAffectionArriveIndex = (pickerArrive.ItemsSource as List<ListSites>).Select((value, index) => new { index, value })
                            .FirstOrDefault(s => s.value.SiteId == lastTrajectItem.SITE_DEPART)?.index;
                        if (siteAffectionArriveIndex != null)
                            pickerArrive.SelectedIndex = siteAffectionArriveIndex.Value;

                        // The previous leg's comment is carried over as the starting text.
                        editorComment.Text = lastTrajectItem.COMMENT_TRAJET;
                    }
                }
                else
                {
                    if (bindningContext.TrajectsDetailList.Count == 0)
                    {
                        var siteAffectionIndex = Model.DepartureTrajectSitesList.Select((value, index) => new { index, value })
                           .FirstOrDefault(s => s.value.SiteId == bindningContext.DeplacementInitEditData.DefaultSiteAffectation)?.index;
                        if (siteAffectionIndex != null)
                            pickerDepart.SelectedIndex = siteAffectionIndex.Value;

                        TimeZoneInfo easternZone = TimeZoneInfo.FindSystemTimeZoneById(TimeZoneInfo.Local.Id);
                        var date = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, easternZone);
                        var date2 = date.ToUniversalTime();
                        var LocalDateTime = date2.ToLocalTime();

                        dateDepart.Date = LocalDateTime;
                        timeDepart.Time = LocalDateTime.TimeOfDay;

                        dateArrive.Date = LocalDateTime;
                        timeArrive.Time = LocalDateTime.TimeOfDay;
                    }
                    else
                    {
                        var lastTrajectItemDetail = bindningContext.TrajectsDetailList.LastOrDefault();
                        var date = lastTrajectItemDetail.DateArrive.AddMinutes(1);

                        if (lastTrajectItemDetail == null)
                            return;

                        dateDepart.Date = date.Date;
                        timeDepart.Time = date.TimeOfDay;

                        var siteAffectionDepartIndex = (pickerDepart.ItemsSource as List<ListSites>).Select((value, index) => new { index, value })
                            .FirstOrDefault(s => s.value.SiteId == lastTrajectItemDetail.SITE_DESTINATION)?.index;
                        if (siteAffectionDepartIndex != null)
                            pickerDepart.SelectedIndex = siteAffectionDepartIndex.Value;

                        var siteAffectionArriveIndex = (pickerArrive.ItemsSource as List<ListSites>).Select((value, index) => new { index, value })
                            .FirstOrDefault(s => s.value.SiteId == lastTrajectItemDetail.SITE_DEPART)?.index;
                        if (siteAffectionArriveIndex != null)
                            pickerArrive.SelectedIndex = siteAffectionArriveIndex.Value;

                        editorComment.Text = lastTrajectItemDetail.COMMENT_TRAJET;
                    }
                }

                // GetInitTraject only runs outside edit mode, so this leaves the departure date
                // and time disabled, while the arrival pickers below are always enabled.
                var enableCustomDatePicker = Model.IsEditMode;
                dateDepart.IsEnabled = enableCustomDatePicker;
                timeDepart.IsEnabled = enableCustomDatePicker;

                enableCustomDatePicker = true;
                dateArrive.IsEnabled = enableCustomDatePicker;
                timeArrive.IsEnabled = enableCustomDatePicker;
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        /// <summary>
        /// Used when IsEditMode is true; restores the leg stored in the model rather than deriving
        /// defaults from the trip.
        /// </summary>
        private void GetEditTraject ()
        {
            try
            {
                pickerDepart.ItemsSource = Model.DepartureTrajectSitesList;
                JsonConvert.SerializeObject(Model.DepartureTrajectSitesList);
              
                // SelectedTrajectDepartureSite must be non-null here, otherwise reading SiteId
                // throws and the catch shows the message.
                var depSiteIndex = Model.DepartureTrajectSitesList.Select((value, index) => new { index, value }).FirstOrDefault(s => s.value.SiteId == Model.SelectedTrajectDepartureSite.SiteId)?.index;
                if (depSiteIndex != null)
                    pickerDepart.SelectedIndex = depSiteIndex.Value;

                // Arrival site stays selectable, but the arrival date and time pickers are
                // disabled.
                pickerArrive.IsEnabled = true;
                dateArrive.IsEnabled = false;
                timeArrive.IsEnabled = false;

                // Date and time are set separately because the date and time pickers each hold
                // only their own part of the stored DateTime.
                dateDepart.Date = Model.SelectedTrajectDepartureDate;
                timeDepart.Time = Model.SelectedTrajectDepartureDate.TimeOfDay;

                dateArrive.Date = Model.SelectedTrajectArrivalDate;
                timeArrive.Time = Model.SelectedTrajectArrivalDate.TimeOfDay;

                editorComment.Text = Model.AddedTrajectComment; 
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        /// <summary>
        /// Rebuilds the arrival choices whenever the departure selection changes, and restores the
        /// model's stored arrival site if it is among them.
        /// </summary>
        private void PickerDepart_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var itemSelected = pickerDepart.SelectedItem as ListSites;
                // A cleared selection or a non-ListSites item leaves the arrival picker untouched.
                if (itemSelected == null)
                    return;
              

                // Picks the same init data source as GetInitTraject: edit data in detail mode,
                // create data otherwise; missing data leaves the arrival picker as it was.
                var distances = Model.IsDetailMode ?
                         (BindingContext as DeplacementViewModel).DeplacementInitEditData?.ListSitesDistances : (BindingContext as DeplacementViewModel).DeplacementInitCreateData?.ListSitesDistances;

                if (distances == null)
                    return;

                // Keeps distance rows leaving the chosen site and groups them by destination so
                // each arrival site appears once, built from its first row. Example: rows 5→8,
                // 5→8, 5→9 and 6→8 with departure 5 give arrival sites [8, 9].
                var arriveSitesHasGrouped = distances
                    .Where(s => s.SiteDepartId == itemSelected.SiteId)
                    .GroupBy(g => g.SiteArriveId)
                    .Select(x => new ListSites
                    {
                        SiteId = x.FirstOrDefault().SiteArriveId,
                        SiteLibelle = x.FirstOrDefault().SiteArriveLibelle,
                        SiteGPS = x.FirstOrDefault().GPSArrive,
                    }).Distinct().ToList();

                pickerArrive.ItemsSource = arriveSitesHasGrouped;
                JsonConvert.SerializeObject(Model.DepartureTrajectSitesList);

                // Only searches for SelectedTrajectArrivalSite when SelectedTrajectDepartureSite
                // is set; without a match, the picker's selection is not set here.
                var arrSiteIndex = (pickerArrive.ItemsSource as List<ListSites>).Select((value, index) => new { index, value })
                    .FirstOrDefault(s => Model.SelectedTrajectDepartureSite != null
                    && s.value.SiteId == Model.SelectedTrajectArrivalSite.SiteId)?.index;
                if (arrSiteIndex != null)
                    pickerArrive.SelectedIndex = arrSiteIndex.Value;

                // Same enablement as edit mode: arrival site selectable, arrival date and time
                // disabled.
                pickerArrive.IsEnabled = true;
                dateArrive.IsEnabled = false;
                timeArrive.IsEnabled = false;
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        #endregion
    }
}
