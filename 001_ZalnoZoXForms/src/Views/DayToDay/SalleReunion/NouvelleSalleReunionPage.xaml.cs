/*
 * Collects a meeting-room booking request and submits it. Each time the page appears it loads the
 * creation data from the view model, but only while none is cached, and uses it to fill the
 * pickers, dates, times and equipment list before showing the form, or a reload view if nothing
 * came back. The participant count, equipment toggles and participant popup all change page or
 * view-model state that Confirmer_Clicked then checks and packs into one POST request. A
 * successful submit or a pull-to-refresh clears the cache, so the next load fetches the data
 * again.
 */
using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.httpREST.enums;
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using ZalnoZo.XForms.Services;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.DayToDay.SalleReunion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NouvelleSalleReunionPage : BasePage
    {
        /// <summary>
        /// Built on the first add-participant click and reused afterwards, so its
        /// ParamsAddedAcquired handler is subscribed only once.
        /// </summary>
        private NouvelleParticipantPopup NouvelleParticipantPopup;
        /// <summary>
        /// Cache of the creation data: while it is non-null, GetInitCreateSalleReunion does
        /// nothing, so the form is not reset each time the page reappears.
        /// </summary>
        private DtoApiSalleReunionInitierCreate InitierCreateSalleReunion;
        private SalleReunionViewModel Vm;
        /// <summary>
        /// Participant count shown in txtNbrParticipants; it starts at 1 and the minus button never
        /// takes it lower.
        /// </summary>
        private int NbrParticipants = 1;

        public NouvelleSalleReunionPage()
        {
            InitializeComponent();
            // Stores the XAML-built content in viewContenuAsync before this.Content is swapped for
            // the page or reload view.
            viewContenuAsync = this.Content;
            Vm = new SalleReunionViewModel();
            this.BindingContext = Vm;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // OnAppearing runs on every appearance, but the fetch happens only while the cache
            // field is null.
            await GetInitCreateSalleReunion();
        }
        public async Task GetInitCreateSalleReunion()
        {
            try
            {
                if (InitierCreateSalleReunion == null)
                {
                    InitierCreateSalleReunion = await Vm.InitierCreateSalleReunion();

                    if (InitierCreateSalleReunion != null)
                    {
                        // Responsables are sorted by Nom, and index -1 leaves none selected, so
                        // IdVP can be sent as null.
                        pickerTypeResponsable.ItemsSource = InitierCreateSalleReunion.ListeVp.OrderBy(x => x.Nom).ToList();
                        dateDebut.MinimumDate = DateTime.Now;
                        pickerTypeResponsable.SelectedIndex = -1;
                        dateDebut.MinimumDate = DateTime.Now;
                        dateDebut.Date = InitierCreateSalleReunion.DateDebutReunion;
                        dateFin.MinimumDate = DateTime.Now;
                        dateFin.Date = InitierCreateSalleReunion.DateFinReunion;
                        txtEntite.Text = string.Empty;
                        txtObjectReunion.Text = string.Empty;
                        // Each DateTime is split: its date part goes to a date picker and its
                        // TimeOfDay to a time picker, e.g. a 14:30 start gives a midnight date and
                        // a time of 14:30:00.
                        dateDebut.Date = InitierCreateSalleReunion.DateDebutReunion.Date;
                        dateFin.Date = InitierCreateSalleReunion.DateFinReunion.Date;
                        dateHeuredebut.Time = InitierCreateSalleReunion.DateDebutReunion.TimeOfDay;
                        dateHeureFin.Time = InitierCreateSalleReunion.DateFinReunion.TimeOfDay;
                        Vm.MoyenSalleReunionList = InitierCreateSalleReunion.MoyenSalleReunionList;
                        // Drops participants left over from a previous request, since the form is
                        // rebuilt.
                        Vm.ParticipantsList.Clear();
                        this.Content = ShowPageAsync();
                    }
                    else
                        this.Content = ShowReloadAsync();
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, ex: ex);
            }
        }
        public override void OnPageParamsLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsLoadAcquired(sender, e);
            // Hides the current content while page parameters load, using the DarkBlueColor
            // resource.
            HidePageAsync(this.Content, (Color)Application.Current.Resources["DarkBlueColor"], false);
        }
        public override async void OnPageParamsReLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsReLoadAcquired(sender, e);
            await GetInitCreateSalleReunion();
        }
        private async void RefreshView_Refreshing(object sender, EventArgs e)
        {
            if (AppsHelper.IsConnected())
            {
                refreshView.IsRefreshing = true;
                // Clearing the cache is what makes the following call fetch again instead of
                // returning at once.
                InitierCreateSalleReunion = null;
                await GetInitCreateSalleReunion();
                refreshView.IsRefreshing = false;
            }
            else
            {
                refreshView.IsRefreshing = false;
                AppsHelper.Snack("Vous n'êtes pas connéctés !");
            }
        }
        private void NbrParticipantsPlus_Clicked(object sender, EventArgs e)
        {
            NbrParticipants++;
            txtNbrParticipants.Text = NbrParticipants.ToString();
        }
        private void NbrParticipantsMoins_Clicked(object sender, EventArgs e)
        {
            NbrParticipants--;
            // Clamps at 1, so pressing minus at 1 leaves the count at 1.
            if (NbrParticipants <= 1)
            {
                NbrParticipants = 1;
            }
            txtNbrParticipants.Text = NbrParticipants.ToString();
        }
        public async void Confirmer_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Checks run in this order and the first failure shows its message and stops; the
                // responsable, the object text and the date order are not checked.
                if (string.IsNullOrEmpty(txtEntite.Text))
                {
                    AppsHelper.Snack("Merci de renseigner l'entité");
                    return;
                }
                if (!Vm.ParticipantsList.Any())
                {
                    AppsHelper.Snack("Merci de renseigner les participants");
                    return;
                }
                if (!Vm.MoyenSalleReunionList.Any(x => x.IsSelected == true))
                {
                    AppsHelper.Snack("Merci de sélectionné un moyen à prévoir");
                    return;
                }

                // The finally block calls LoadingHide on every exit from the try, including the
                // early returns above and below this line.
                AppsHelper.LoadingShow();
                // The dates carry no time; the times go separately as TimeSpan strings, e.g. 09:30
                // becomes "09:30:00". NombrePersonne is the count set with the plus and minus
                // buttons.
                DtoApiDemandeReservationSalleReunion DemandeReservationSalleReunion = new DtoApiDemandeReservationSalleReunion
                {
                    Entite = txtEntite.Text,
                    IdVP = (pickerTypeResponsable.SelectedItem as DtoVP)?.IdVP,
                    DateDebutReunion = dateDebut.Date,
                    DateFinReunion = dateFin.Date,
                    HeureDebutReunion = dateHeuredebut.Time.ToString(),
                    HeureFinReunion = dateHeureFin.Time.ToString(),
                    NombrePersonne = NbrParticipants,
                    ListePersonnes = new List<DtoApiParticipantUtilities>(Vm.ParticipantsList),
                    ObjectReunion = txtObjectReunion.Text,
                    MoyenSalleReunionSelectedList = Vm.MoyenSalleReunionList.Where(x => x.IsSelected == true).Select(d => d.Id).ToList(),
                    IsSaveToBrouillon = false
                };
                // Posts the request object as the body and reads back a response with success,
                // message and data.
                var reponse = await RESTHelper.GetRequest<DtoApiAccesSiteCreateOutput>("https://mobileapi.example/mobileapi/DemandeSalleReunion/Create", HttpVerbs.POST, null, DemandeReservationSalleReunion);

                // A message with no data is shown as is, and the success handling below is
                // skipped.
                if (!string.IsNullOrWhiteSpace(reponse.message) && reponse.data == null)
                {
                    AppsHelper.Snack(reponse.message);
                    return;
                }

                if (reponse.success)
                {
                    // Clearing the cache means the next appearance rebuilds an empty form;
                    // Historique_Command then runs with no parameter.
                    Vm.CanLoadMore = true;
                    AppsHelper.Snack(reponse.message);
                    InitierCreateSalleReunion = null;
                    Vm.Historique_Command.Execute(null);
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, ex: ex);
            }
            finally
            {
                AppsHelper.LoadingHide();
            }
        }
        public async void Annuler_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }
        private void Moyen_Clicked(object sender, EventArgs e)
        {
            try
            {
                var radioNumbersContainer = (sender as View);
                // Walks the tapped view: ContentView, then its first Frame, then that Frame's
                // StackLayout, then the last CustomRadioButton inside it; any other layout throws,
                // and the catch shows the error.
                var MoyenContainer = (radioNumbersContainer as ContentView).Children.OfType<Frame>().FirstOrDefault().Content as StackLayout;
                var RBCheck = MoyenContainer.Children.OfType<CustomRadioButton>().LastOrDefault();
                var item = (sender as View).BindingContext as DtoApiMoyenSalleReunion;
                var indexSelected = Vm.MoyenSalleReunionList.IndexOf(item);
                // The model flag is toggled first and the radio button copies it, so
                // Confirmer_Clicked reads the selection from the model.
                item.IsSelected = !item.IsSelected;
                RBCheck.CRChecked = item.IsSelected;
            }
            catch (Exception ex) { AppsHelper.Snack(ex.Message, ex: ex); }
        }
        async void NouvelleParticipant_Clicked(object sender, EventArgs e)
        {
            if (NouvelleParticipantPopup == null)
            {
                NouvelleParticipantPopup = new NouvelleParticipantPopup();
                // The popup is bound to one participant object, created along with the popup and
                // not replaced afterwards.
                NouvelleParticipantPopup.BindingContext = new DtoApiParticipantUtilities();
                NouvelleParticipantPopup.ParamsAddedAcquired += (object s, DtoApiParticipantUtilities item) =>
                {
                    // Each participant the popup reports is passed to the view model's
                    // AjouterParticipant command.
                    Vm?.AjouterParticipant.Execute(item);
                };
            }
            await PopupNavigation.Instance.PushPopupAsyncSingle(NouvelleParticipantPopup, true);
        }
        void RemoveParticipant_Clicked(object sender, EventArgs e)
        {
            var Participant = (sender as View)?.BindingContext as DtoApiParticipantUtilities;
            // The participant comes from the tapped row's BindingContext and is null if that row
            // is bound to something else.
            Vm.RemoveParticipant.Execute(Participant);
        }
        private void DateDebut_DateSelected(object sender, DateChangedEventArgs e)
        {
            try
            {
                // Limits the end date to the range from the new start date to one year after it,
                // e.g. a start on the 10th allows end dates up to the 10th of the same month a
                // year later.
                dateFin.MaximumDate = e.NewDate.Date.AddYears(1);
                dateFin.MinimumDate = e.NewDate;
            }
            catch (Exception ex) { AppsHelper.Snack(ex.Message, ex: ex); }
        }
    }
}
