/*
 * Handles the arrival half of the trip-entry page. Picking an arrival site looks up the travel
 * time between the chosen departure and arrival sites, prefills the arrival date and time, and
 * picks a matching draft logistics proposal to fill and preselect the lodging, catering and
 * transport pickers. ChangeDateArriveByDateDepart reuses the same distance lookup to move the
 * arrival when the departure changes. Both read init data from the DeplacementViewModel binding
 * context, taking edit or create data according to Model.IsDetailMode. The add and edit buttons
 * both copy the current control values into Model and raise ParamsAcquired with it.
 */
using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using ZalnoZo.XForms.Views.Administratif;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.Deplacements
{
    public partial class AjouterTrajetPage : BasePage
    {
        private void PickerArrive_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // With no arrival selected the handler returns at once, leaving every picker and
                // button as it was.
                var site = pickerArrive.SelectedItem as ListSites;
                if (site is null)
                {
                    return;
                }
                var vm = (DeplacementViewModel)BindingContext;
                var data = Model.IsDetailMode ? vm.DeplacementInitEditData : vm.DeplacementInitCreateData;

                // Stays null when the trip list is empty, so the codeType comparison below against
                // it can never match.
                int? siteDepartId = null;
                if (vm.TrajectsList?.Any() == true)
                {
                    siteDepartId = vm.TrajectsList?.FirstOrDefault()?.SITE_DEPART;
                }


                // SiteId is read on the departure selection without a null check, so with no
                // departure chosen this throws and the catch below reports it.
                var matchDistance = data.ListSitesDistances.Where(x => x.SiteDepartId == (pickerDepart.SelectedItem as ListSites).SiteId &&
                                                                       x.SiteArriveId == site.SiteId).FirstOrDefault();
                // Without a known distance nothing is prefilled, and the pickers and buttons are
                // not enabled.
                if (matchDistance is null)
                {
                    return;
                }

                // Date and time are set separately because the sum can cross midnight: departure
                // 23:30 plus a TempsEstime of 90 minutes gives 01:00 on the next day.
                var previsionalDateArrive = (dateDepart.Date + timeDepart.Time).AddMinutes(matchDistance.TempsEstime);
                dateArrive.Date = previsionalDateArrive.Date;
                timeArrive.Time = previsionalDateArrive.TimeOfDay;

                var defaultSiteAffectation = data.DefaultSiteAffectation;
                // Each capability flag becomes "Y" or "N" so it can be compared with the string
                // fields of the logistics entries.
                var hebegement = (matchDistance.SiteArriveGereHebegement) ? "Y" : "N";
                var restauration = (matchDistance.SiteArriveGereRestauration) ? "Y" : "N";
                var transport = (matchDistance.SiteDepartGereTransport) ? "Y" : "N";

                // Example: with default assignment site 5 and first-trip departure 7, arrival 9
                // gives HORS_SITE_AFFECT_DEPART, while arrival 5 or 7 gives SITE_AFFECT_DEPART.
                string codeType = (site.SiteId != defaultSiteAffectation && site.SiteId != siteDepartId) ? CodeTypeAffictation.HORS_SITE_AFFECT_DEPART.ToString()
                                                                          : CodeTypeAffictation.SITE_AFFECT_DEPART.ToString();

                // Only DRAFT entries matching all four criteria qualify, and the first one wins.
                var logisqProposed = data.ListMissionLogistique.Where(x => x.STATUT == "DRAFT" && x.CODE_TYPE == codeType &&
                                                                     x.HEBERGEMENT == hebegement &&
                                                                     x.RESTAURATION == restauration &&
                                                                     x.TRANSPORT == transport).FirstOrDefault();

                if (logisqProposed != null)
                {
                    pickerHebergement.ItemsSource = logisqProposed.LIST_HEBERGEMENT.Select(x => new DtoApiWsKeyValue() { Code = x.CODE, Libelle = x.LIBELLE }).ToList(); ;
                    pickerRestauration.ItemsSource = logisqProposed.LIST_RESTAURATION.Select(x => new DtoApiWsKeyValue() { Code = x.CODE, Libelle = x.LIBELLE }).ToList();
                    pickerTransport.ItemsSource = logisqProposed.LIST_TRANSPORT.Select(x => new DtoApiWsKeyValue() { Code = x.CODE, Libelle = x.LIBELLE }).ToList();

                    // Preselects the position of the default code. If no code matches,
                    // SelectedIndex is not set here.
                    foreach (var item in logisqProposed.LIST_HEBERGEMENT.Select((value, index) => new { index, value }))
                    {
                        if (item.value.CODE == logisqProposed.HEBER_DEFAULT_VALUE)
                        {
                            pickerHebergement.SelectedIndex = item.index;
                            break;
                        }
                    }

                    foreach (var item in logisqProposed.LIST_RESTAURATION.Select((value, index) => new { index, value }))
                    {
                        if (item.value.CODE == logisqProposed.REST_DEFAULT_VALUE)
                        {
                            pickerRestauration.SelectedIndex = item.index;
                            break;
                        }
                    }
                    foreach (var item in logisqProposed.LIST_TRANSPORT.Select((value, index) => new { index, value }))
                    {
                        if (item.value.CODE == logisqProposed.TRANS_DEFAULT_VALUE)
                        {
                            pickerTransport.SelectedIndex = item.index;
                            break;
                        }
                    }
                }
                else
                {
                    // Without a proposal, the generic lists from Model are shown and nothing is
                    // preselected.
                    pickerHebergement.ItemsSource = Model.HebergementTrajectList;
                    pickerRestauration.ItemsSource = Model.RestarantTrajectList;
                    pickerTransport.ItemsSource = Model.TransportTrajectList;
                }

                // These controls are enabled only on this path, after a distance has been found.
                pickerHebergement.IsEnabled = true;
                pickerRestauration.IsEnabled = true;
                pickerTransport.IsEnabled = true;
                buttonAddTraject.IsEnabled = true;
                buttonAddTraject.IsEnabled = true;
                buttonAddTraject.BackgroundColor = Color.FromHex(AppsHelper.LookupColor("BlueColor"));
                buttonEditTraject.BackgroundColor = Color.FromHex(AppsHelper.LookupColor("BlueColor"));
            }
            catch (Exception ex)
            {
                // Any exception in the handler is shown as a snackbar message, with 5000 passed to
                // Snack.
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        /// <summary>
        /// Edit mode reloads the trip being edited; otherwise the initial values are restored.
        /// </summary>
        private void ResetTraject_Clicked(object sender, EventArgs e)
        {
            if (Model.IsEditMode)
            {
                GetEditTraject();
            }
            else
            {
                GetInitTraject();
            }
        }

        /// <summary>
        /// Add and edit build the same result. Listeners tell them apart through the IsDetailMode
        /// value it carries.
        /// </summary>
        private void AddTraject_Clicked(object sender, EventArgs e)
        {
            var res = GetSaveTraject();
            ParamsAcquired?.Invoke(this, res);
        }
        private void EditTraject_Clicked(object sender, EventArgs e)
        {
            var res = GetSaveTraject();
            ParamsAcquired?.Invoke(this, res);
        }

        /// <summary>
        /// Each date picker is combined with its time picker into one DateTime. A picker with no
        /// selection, or an item of another type, yields null through the as cast.
        /// </summary>
        private DtoAddTraject GetSaveTraject()
        {
            var model = Model;
            model.InstanceId = Model.InstanceId;
            model.Order = Model.Order;
            model.SelectedTrajectDepartureSite = pickerDepart.SelectedItem as ListSites;
            model.SelectedTrajectDepartureDate = dateDepart.Date + timeDepart.Time;
            model.SelectedTrajectArrivalSite = pickerArrive.SelectedItem as ListSites;
            model.SelectedTrajectArrivalDate = dateArrive.Date + timeArrive.Time;
            model.SelectedTrajectHebergement = pickerHebergement.SelectedItem as DtoApiWsKeyValue;
            model.SelectedTrajectRestarant = pickerRestauration.SelectedItem as DtoApiWsKeyValue;
            model.SelectedTrajectTransport = pickerTransport.SelectedItem as DtoApiWsKeyValue;
            model.AddedTrajectComment = editorComment.Text;
            model.IsDetailMode = Model.IsDetailMode;
            return model;
        }

        /// <summary>
        /// The same lookup as the arrival handler, but with null-conditional reads, so a missing
        /// departure or arrival selection simply finds no match and returns without changing the
        /// arrival.
        /// </summary>
        private void ChangeDateArriveByDateDepart()
        {
            var vm = BindingContext as DeplacementViewModel;
            var data = Model.IsDetailMode ? vm.DeplacementInitEditData : vm.DeplacementInitCreateData;
            var matchDistance = data.ListSitesDistances.Where(x => x.SiteDepartId == (pickerDepart.SelectedItem as ListSites)?.SiteId &&
                                                                   x.SiteArriveId == (pickerArrive.SelectedItem as ListSites)?.SiteId).FirstOrDefault();
            if (matchDistance is null)
            {
                return;
            }

            var previsionalDateArrive = (dateDepart.Date + timeDepart.Time).AddMinutes(matchDistance.TempsEstime);
            dateArrive.Date = previsionalDateArrive.Date;
            timeArrive.Time = previsionalDateArrive.TimeOfDay;
        }
    }
}
