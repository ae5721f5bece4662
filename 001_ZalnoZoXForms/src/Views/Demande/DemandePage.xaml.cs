/*
 * Shows the user's dashboard items from a DashboardDemandeViewModel in two overlaid ListViews, one
 * for requests and one for tasks, split on each item's IsTache flag. OnAppearing builds the view
 * model once and loads the list on first display or when App.CanLoadMoreDemande is set, while
 * pull-to-refresh and a downward swipe reload it through DemandesTachesRefreshListView. Only one
 * list is shown at a time, chosen by opacity, and the TabIndex values record which one is current
 * for later refreshes. Selecting an item maps its CodeService to a details fetch followed by a
 * popup or a pushed detail page, and nothing opens when the fetch returns null. The refuse and
 * confirm buttons read the item from the tapped control's BindingContext and run view model
 * commands with its DemandeId.
 */
using FormsToolkit;
using ZalnoZo.XForms.ViewModels;
using ZalnoZo.XForms.Views.Administratif.Attestations;
using ZalnoZo.XForms.Views.Administratif.CongesAbsences;
using ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.ChangementAdresse;
using ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.ChangementRIB;
using ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.DeclarationMariage;
using ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.DeclarationNaissance;
using ZalnoZo.XForms.Views.DayToDay.AccesSite;
using ZalnoZo.XForms.Views.DayToDay.SalleReunion;
using ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Demande
{
    public partial class DemandePage : BasePage
    {
        /// <summary>
        /// Created in OnAppearing on the first appearance and kept afterwards, so a later
        /// appearance reuses the loaded ListDemandes and reloads only when App.CanLoadMoreDemande
        /// is true. The gesture handlers check it for null; the button handlers and refresh methods
        /// use it directly.
        /// </summary>
        private ViewModels.DashboardDemandeViewModel Vm = null;

        /// <summary>
        /// Created on the first selection of an address, bank-details, marriage or birth
        /// declaration item, then reused by later selections of any of these four cases.
        /// </summary>
        private ViewModels.AdministratifViewModel VmDonnesAdministratives = null;

        /// <summary>
        /// This field and the three popup fields below it hold only the most recent popup built by
        /// DemandesListView_ItemSelected; each selection of the matching case replaces the
        /// reference with a new instance.
        /// </summary>
        ShortConvetionHoteliereDetailsPopup ShortConvetionHoteliereDetailsPopup = null;

        ShortAccesSiteDetailPopup ShortAccesSiteDetailPopup = null;

        ShortSalleReunionDetailPopup ShortSalleReunionDetailPopup = null;

        ShortAttestationDetailsPopup ShortAttestationDetailsPopup = null;

        public DemandePage()
        {
            InitializeComponent();
            // The page hides its own navigation bar, but OnAppearing still sets the colours of the
            // shared NavigationPage bar, which item selection turns blue before pushing a detail
            // page.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// async void, so callers never wait for it. The loading work is only queued on the main
        /// thread, and OnAppearing returns before the list has loaded.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["BarBackgroundColor"];
                ((NavigationPage)Application.Current.MainPage).BarTextColor = (Color)Application.Current.Resources["BarBackgroundColor"];
                // Sends the DarkTextColor resource under the "ChangeStatutBarColor" key to
                // whichever subscriber handles that message.
                MessagingService.Current.SendMessage("ChangeStatutBarColor", (Color)Application.Current.Resources["DarkTextColor"]);
                if (Vm == null) 
                {
                    Vm = new ViewModels.DashboardDemandeViewModel();
                    BindingContext = Vm;
                }

                // Loads on the first appearance, when ListDemandes is still null, or when
                // App.CanLoadMoreDemande is true. Otherwise both lists keep the sources from the
                // previous load.
                if (Vm.ListDemandes == null || App.CanLoadMoreDemande)
                {
                    // The queued lambda has its own try/catch because the outer try has already
                    // returned before the lambda runs and cannot catch its exceptions.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        try
                        {
                            // The loading animation and overlay are used on Android only. The flag
                            // passed to GetDemandesList below follows the same split: false on
                            // Android and true on every other platform.
                            if (Device.RuntimePlatform == "Android")
                            {
                                animLoading.PlayAnimation();
                                viewIndicator.IsVisible = true;
                            }

                            // With a single task, Task.WhenAll completes exactly when
                            // GetDemandesList does and rethrows its exception.
                            await Task.WhenAll(
                                Vm.GetDemandesList(Device.RuntimePlatform == "Android" ? false : true)
                                );

                            // When the fetch leaves ListDemandes null, the ItemsSources, opacities
                            // and the no-result overlay all keep their previous state.
                            if (Vm.ListDemandes != null)
                            {
                                // Both sources are lazy LINQ filters over the current ListDemandes
                                // object, evaluated when each ListView enumerates them.
                                DemandesListView.ItemsSource = Vm.ListDemandes.Where(x => !x.IsTache);
                                TachesListView.ItemsSource = Vm.ListDemandes.Where(x => x.IsTache);

                                // After a load, the request list is always shown first, whichever
                                // list was current before, and TabIndex is left unchanged. For
                                // example, with zero requests and two tasks, the no-result overlay
                                // shows and the task list becomes the visible one.
                                if (Vm.ListDemandes.Any(x => !x.IsTache))
                                {
                                    viewAucunResultat.IsVisible = false;
                                    TachesListView.Opacity = 0;
                                    DemandesListView.Opacity = 1;
                                }
                                else
                                {
                                    viewAucunResultat.IsVisible = true;
                                    DemandesListView.Opacity = 0;
                                    TachesListView.Opacity = 1;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Shows the error for five seconds. The finally block below still
                            // hides the Android overlay.
                            AppsHelper.Snack(ex.Message, 5000, ex);
                        }
                        finally
                        {
                            // Runs on success and on failure, so the Android animation never stays
                            // on after a failed fetch.
                            if (Device.RuntimePlatform == "Android")
                            {
                                animLoading.StopAnimation();
                                viewIndicator.IsVisible = false;
                            }
                        }
                    });
                }
            }
            catch (Exception e)
            {
                AppsHelper.Snack(e.Message, 5000, e);
            }
        }

        /// <summary>
        /// Makes the request list current. When there are requests, it is shown at full opacity.
        /// When there are none, the overlay covers the task list, which stays visible at opacity 1.
        /// </summary>
        void GestureSwitchOne(object sender, EventArgs e)
        {
            // Does nothing until a first load has produced ListDemandes, so a tap during the
            // initial load has no effect.
            if (Vm?.ListDemandes == null) return;

            if (Vm.ListDemandes.Any(x => !x.IsTache))
            {
                viewAucunResultat.IsVisible = false;
                DemandesListView.Opacity = 1;
                TachesListView.Opacity = 0;
            }
            else
            {
                viewAucunResultat.IsVisible = true;
                DemandesListView.Opacity = 0;
                TachesListView.Opacity = 1;
            }

            // These TabIndex values also mark the current list: DemandesTachesRefreshListView
            // treats TachesListView.TabIndex == 1 as the task list being current. Both gesture
            // handlers must keep setting this pair.
            DemandesListView.TabIndex = 1;
            TachesListView.TabIndex = 0;
        }

        /// <summary>
        /// Makes the task list current. The task list is visible in both branches; the item check
        /// decides only whether the no-result overlay shows. For example, with three requests and
        /// zero tasks, the overlay appears over the empty task list.
        /// </summary>
        void GestureSwitchTwo(object sender, EventArgs e)
        {
            if (Vm?.ListDemandes == null) return;

            if (Vm.ListDemandes.Any(x => x.IsTache))
            {
                viewAucunResultat.IsVisible = false;
                DemandesListView.Opacity = 0;
                TachesListView.Opacity = 1;
            }
            else
            {
                viewAucunResultat.IsVisible = true;
                DemandesListView.Opacity = 0;
                TachesListView.Opacity = 1;
            }

            DemandesListView.TabIndex = 0;
            TachesListView.TabIndex = 1;
        }

        /// <summary>
        /// Runs DeleteDemande with the id cast to int, then assigns both filtered sources again
        /// from ListDemandes so the lists are rebuilt. Opacity and the overlay are not recalculated
        /// here.
        /// </summary>
        public void BtnRefuser_Clicked(object sender, EventArgs e)
        {
            var model = (sender as View)?.BindingContext as Models.DtoApiDashboardDemande;

            Vm.DeleteDemande.Execute((int)model.DemandeId);
            DemandesListView.ItemsSource = Vm.ListDemandes.Where(x => !x.IsTache);
            TachesListView.ItemsSource = Vm.ListDemandes.Where(x => x.IsTache);
        }

        /// <summary>
        /// Passes DemandeId without the int cast used by the refuse handler, and leaves the list
        /// sources as they are.
        /// </summary>
        private void BtnConfirmer_Clicked(object sender, EventArgs e)
        {
            var model = (sender as View)?.BindingContext as Models.DtoApiDashboardDemande;

            Vm.ConfirmerDemande.Execute(model.DemandeId);
        }

        /// <summary>
        /// async void event handler: each branch awaits its fetch before opening anything, and only
        /// a non-null result opens a view.
        /// </summary>
        private async void DemandesListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // After the switch, SelectedItem is set back to null so the same row can be chosen
            // again. That assignment raises ItemSelected with no item, which this type test
            // ignores.
            if (((ListView)sender).SelectedItem is Models.DtoApiDashboardDemande model)
            {
                // The id goes to the API as a string built from DemandeId. CodeService picks the
                // branch, and an unmatched code reaches the default branch, where the selection is
                // only cleared.
                var request = new ZalnoZo.XForms.Models.DtoApiShortDetailRequest() { DemandeId = model.DemandeId.ToString(), CodeService = model.CodeService };
                switch (model.CodeService)
                {
                    case "DemandeReservationHotel":

                        // The first three cases share GetShortDashoardDetails, with the DTO type
                        // as the generic argument, and open a popup through PushPopupAsyncSingle
                        // instead of pushing a page.
                        var convention_hoteliere = await Vm.GetShortDashoardDetails<Models.DtoApiDemandeCHShortDetails>(request);

                        if (convention_hoteliere != null)
                        {
                            // A hotel request opens its popup only when Etablissement ends with
                            // "melvolix", compared in lower case. Any other establishment only
                            // shows a refusal snack.
                            if(convention_hoteliere.data.Etablissement.ToLower().EndsWith("melvolix", StringComparison.InvariantCulture))
                            {
                                ShortConvetionHoteliereDetailsPopup = new Social.ConventionHoteliere_CE.ShortConvetionHoteliereDetailsPopup(convention_hoteliere?.data);
                                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushPopupAsyncSingle(ShortConvetionHoteliereDetailsPopup, true);
                            }
                            else
                                AppsHelper.Snack("L’autorisation a été refusée pour cette demande", 5000, null);

                        }

                        break;

                    case "DemandeAcces":

                        // Opens the site-access popup whenever details come back, with no further
                        // check on the data.
                        var access_site = await Vm.GetShortDashoardDetails<Models.DtoApiDemandeAccesShortDetails>(request);

                        if (access_site != null)
                        {
                            ShortAccesSiteDetailPopup = new DayToDay.AccesSite.ShortAccesSiteDetailPopup(access_site?.data);
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushPopupAsyncSingle(ShortAccesSiteDetailPopup, true);

                        }

                        break;

                    case "ReservationSalleReunion":

                        // Same pattern as the access case, using the meeting-room DTO and popup.
                        var salle_reunion = await Vm.GetShortDashoardDetails<Models.DtoApiDemandeReservationSalleShortDetails>(request);

                        if (salle_reunion != null)
                        {
                            ShortSalleReunionDetailPopup = new DayToDay.SalleReunion.ShortSalleReunionDetailPopup(salle_reunion?.data);
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushPopupAsyncSingle(ShortSalleReunionDetailPopup, true);
                        }


                        break;

                    case "MELVOLIX_ETAT":

                        // The attestation case builds a new AttestationsViewModel on every
                        // selection and fetches by the string id alone, without the CodeService
                        // sent by the popup cases.
                        Models.DtoApiWsAttestationDetails attestations_response = await new ViewModels.AttestationsViewModel().GetDetailsAttestations(request.DemandeId);

                        if (attestations_response != null)
                        {
                            // Before each full detail page is pushed, the toolbar is hidden
                            // through a message, and the status bar and navigation bar turn
                            // BlueColor with white text. OnAppearing resets these colours when
                            // this page shows again.
                            MessagingService.Current.SendMessage("ChangeToolbar", false);
                            MessagingService.Current.SendMessage("ChangeStatutBarColor", (Color)Application.Current.Resources["BlueColor"]);
                            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["BlueColor"];
                            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
                            await Application.Current.MainPage.Navigation.PushAsyncSingle(new Administratif.Attestations.AttestationsDetailPage(attestations_response), true);
                        }


                        break;

                    case "DEM_ABSENCE":

                        ZalnoZo.XForms.ViewModels.CongeAbsenceViewModel vmCongeAbsence = new ZalnoZo.XForms.ViewModels.CongeAbsenceViewModel();
                        // Fetches absence details with the EMPLOYE profile name. The same view
                        // model and profile are passed to the detail page.
                        var conge_response = await vmCongeAbsence.GetAbsenceDetails<Models.DtoApiWsAbsenceDetails>(request.DemandeId, EnumProfile.EMPLOYE.ToString(), false);

                        if (conge_response != null)
                        {
                            MessagingService.Current.SendMessage("ChangeToolbar", false);
                            MessagingService.Current.SendMessage("ChangeStatutBarColor", (Color)Application.Current.Resources["BlueColor"]);
                            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["BlueColor"];
                            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
                            await Application.Current.MainPage.Navigation.PushAsyncSingle(new CongesAbsencesDetailPage(vmCongeAbsence, conge_response.data, EnumProfile.EMPLOYE.ToString()), true);
                        }


                        break;

                    case "HC_MISSIONS":

                        // The mission case awaits nothing here: the view model's command opens the
                        // detail itself. Manager mode is on when the selected item is a task.
                        var mission_vm = new ViewModels.DeplacementViewModel(Application.Current.MainPage.Navigation, null, null) { IsManagerMode = model.IsTache };

                        // The model carries only TrId, taken from the request id string.
                        Models.DtoApiDeplacementListe mission_model = new Models.DtoApiDeplacementListe() { TrId = request.DemandeId };

                        mission_vm.OpenHistoriqueDetailCommand.Execute((mission_model, false, true));



                        break;

                    case "CHANG_ADRESSE":

                        // The four administrative cases share one lazily created view model, held
                        // in VmDonnesAdministratives.
                        if (VmDonnesAdministratives == null)
                            VmDonnesAdministratives = new ViewModels.AdministratifViewModel();
                        var resul = await VmDonnesAdministratives.GetChangementAdresseDetails(request.DemandeId);

                        if (resul != null)
                        {
                            MessagingService.Current.SendMessage("ChangeToolbar", false);
                            MessagingService.Current.SendMessage("ChangeStatutBarColor", (Color)Application.Current.Resources["BlueColor"]);
                            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["BlueColor"];
                            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
                            await Application.Current.MainPage.Navigation.PushAsyncSingle(new Administratif.DonnesAdministratives.ServicesMaj.ChangementAdresse.ChangementAdresseDetailPage(resul), true);
                        }

                        break;

                    case "CHANG_RIB":

                        if (VmDonnesAdministratives == null)
                            VmDonnesAdministratives = new ViewModels.AdministratifViewModel();
                        // Same flow as the address case, using the bank-details fetch and detail
                        // page.
                        var change_rib_response = await VmDonnesAdministratives.GetChangementRIBDetails(request.DemandeId);

                        if (change_rib_response != null)
                        {
                            MessagingService.Current.SendMessage("ChangeToolbar", false);
                            MessagingService.Current.SendMessage("ChangeStatutBarColor", (Color)Application.Current.Resources["BlueColor"]);
                            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["BlueColor"];
                            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
                            await Application.Current.MainPage.Navigation.PushAsyncSingle(new Administratif.DonnesAdministratives.ServicesMaj.ChangementRIB.ChangementRIBDetailPage(change_rib_response), true);
                        }

                        break;

                    case "DM":

                        if (VmDonnesAdministratives == null)
                            VmDonnesAdministratives = new ViewModels.AdministratifViewModel();

                        // Same flow, using the marriage declaration fetch and detail page.
                        var reponse_data_decl_mariage = await VmDonnesAdministratives.GetDeclarationMariageDetails(request.DemandeId);

                        if (reponse_data_decl_mariage != null)
                        {
                            MessagingService.Current.SendMessage("ChangeToolbar", false);
                            MessagingService.Current.SendMessage("ChangeStatutBarColor", (Color)Application.Current.Resources["BlueColor"]);
                            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["BlueColor"];
                            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
                            await Application.Current.MainPage.Navigation.PushAsyncSingle(new Administratif.DonnesAdministratives.ServicesMaj.DeclarationMariage.DeclarationMariageDetailPage(reponse_data_decl_mariage), true);
                        }

                        break;

                    case "DECL_ENF":

                        if (VmDonnesAdministratives == null)
                            VmDonnesAdministratives = new ViewModels.AdministratifViewModel();

                        // Same flow, using the birth declaration fetch and detail page.
                        var reponse_data_decl_naiss = await VmDonnesAdministratives.GetDeclarationNaissanceDetails(request.DemandeId);

                        if (reponse_data_decl_naiss != null)
                        {
                            MessagingService.Current.SendMessage("ChangeToolbar", false);
                            MessagingService.Current.SendMessage("ChangeStatutBarColor", (Color)Application.Current.Resources["BlueColor"]);
                            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["BlueColor"];
                            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
                            await Application.Current.MainPage.Navigation.PushAsyncSingle(new Administratif.DonnesAdministratives.ServicesMaj.DeclarationNaissance.DeclarationNaissanceDetailPage(reponse_data_decl_naiss), true);
                        }

                        break;

                    // Unknown service codes open nothing.
                    default:

                        break;

                }

                ((ListView)sender).SelectedItem = null;
            }
        }

        /// <summary>
        /// Shared by pull-to-refresh on both lists. After the fetch, both ItemsSources are assigned
        /// again from the new ListDemandes. A null result clears both lists. Opacity and the
        /// empty-result overlay then follow the rule of the list shown: GestureSwitchTwo's when
        /// Tâches is the current list (TabIndex 1, set only by a tap on Tâches), else GestureSwitchOne's.
        /// </summary>
        public async Task DemandesTachesRefreshListView()
        {
            try
            {
                // Always passes true to GetDemandesList, unlike OnAppearing, and shows no Android
                // loading overlay.
                await Vm.GetDemandesList(true);

                DemandesListView.ItemsSource = Vm.ListDemandes?.Where(x => !x.IsTache);
                TachesListView.ItemsSource = Vm.ListDemandes?.Where(x => x.IsTache);
                if (TachesListView.TabIndex == 1) GestureSwitchTwo(this, EventArgs.Empty);
                else GestureSwitchOne(this, EventArgs.Empty);

            }
            catch (Exception ee)
            {

                AppsHelper.Snack(ee.Message, 5000, ee);
            }
        }

        /// <summary>
        /// Used by pull-to-refresh on both lists. The finally block ends refreshing on both,
        /// whichever list was pulled, and also runs when the reload fails.
        /// </summary>
        public async void DemandesTachesListView_Refreshing(object sender, EventArgs e)
        {
            try
            {
                await DemandesTachesRefreshListView();
            }
            catch (Exception ee)
            {

                AppsHelper.Snack(ee.Message, 5000, ee);
            }
            finally
            {
                DemandesListView.EndRefresh();
                TachesListView.EndRefresh();
            }
        }

        /// <summary>
        /// A downward swipe reloads through the same method but calls EndRefresh on neither list.
        /// Errors are reported by the snack inside DemandesTachesRefreshListView.
        /// </summary>
        private async void Down_Swiped(object sender, SwipedEventArgs e)
        {
            await DemandesTachesRefreshListView();
        }
    }
}
