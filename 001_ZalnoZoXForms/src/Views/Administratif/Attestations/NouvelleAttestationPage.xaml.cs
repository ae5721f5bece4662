/*
 * Lets a user build and submit attestation requests. Init data (attestation types and steps) is
 * fetched once through the view model and cached in InitAttestation; the type picker is filled
 * from it, and the page content is swapped to the form or to a reload view. Each add builds a
 * request from the picker, motive and copy count and appends it to the view model's
 * AddAttestationList. Sending posts that list with the first step id and the user's profile, sets
 * date arguments on the first entry according to the selected type's code, then opens
 * AttestationsPage with the same view model.
 */
using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.httpREST.enums;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.Attestations
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NouvelleAttestationPage : BasePage
    {
        /// <summary>
        /// The same instance is handed to AttestationsPage after a successful send, so that page
        /// sees the requests added here.
        /// </summary>
        private AttestationsViewModel Vm;
        /// <summary>
        /// Copy counter shown in txtNbrCopie; the minus button keeps it at 1 or more.
        /// </summary>
        private int NbrCopie = 1;
        private bool IsAttestationIR = false;
        /// <summary>
        /// Cached init data: GetInitAttestation fetches only while this is null, and
        /// pull-to-refresh clears it to force a new fetch.
        /// </summary>
        private DtoApiWsInitAttestation InitAttestation = null;

        public NouvelleAttestationPage()
        {
            InitializeComponent();
            // Keeps the XAML content in viewContenuAsync before Content is replaced by the show,
            // reload or hide views.
            viewContenuAsync = Content;
            Vm = new AttestationsViewModel();
            BindingContext = Vm;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // GetInitAttestation catches its own exceptions, so awaiting it in this async void
            // handler does not let errors escape.
            await GetInitAttestation();
        }
        public async Task GetInitAttestation()
        {
            try
            {
                // Skips the fetch when data is already cached, so returning to the page does not
                // reset the list or the picker.
                if(InitAttestation == null)
                {
                    // The request list is cleared and the empty-state view shown before loading,
                    // so stale entries are not kept on a new fetch.
                    Vm.AddAttestationList.Clear();
                    AttestationListView.IsVisible = false;
                    viewAucunResultat.IsVisible = true;
                    InitAttestation = await Vm.InitAttestation();
                    if(InitAttestation != null)
                    {
                        // The type with id 94989 is left out of the picker's choices.
                        var typeAttestationList = InitAttestation.ListAttestationTypes.Where(x=>x.IdAttestation != "94989").ToList();
                        pickerTypeAssistation.ItemsSource = typeAttestationList;
                        // A null result from the view model switches to the reload view rather
                        // than the form.
                        Content = ShowPageAsync();
                    }
                    else
                    {
                        Content = ShowReloadAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
        public override void OnPageParamsLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsLoadAcquired(sender, e);
            // Hides the current content when page parameters are acquired, using the BlueColor
            // resource.
            HidePageAsync(Content, (Color)Application.Current.Resources["BlueColor"], false);
        }
        public override async void OnPageParamsReLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsReLoadAcquired(sender, e);
            // This reloads only when InitAttestation is null, so a reload event does nothing if
            // data is already cached.
            await GetInitAttestation();
        }
        private async void RefreshView_Refreshing(object sender, EventArgs e)
        {
            // Refresh is skipped when offline, and its spinner stopped.
            if (AppsHelper.IsConnected())
            {
                refreshView.IsRefreshing = true;
                // Clearing the cache is required here; otherwise GetInitAttestation would return
                // without fetching.
                InitAttestation = null;
                await GetInitAttestation();
                refreshView.IsRefreshing = false;
            }
            else
            {
                refreshView.IsRefreshing = false;
            }
        }
        private void NouvelleAttestation_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Adding needs a chosen type; without one the user only gets a prompt.
                if (pickerTypeAssistation.SelectedItem != null)
                {
                    // int.Parse throws on a non-numeric copy count or a null type id; the catch
                    // below shows that message instead of adding.
                    var AttestationParams = new DtoApiAttestationRequest()
                    {
                        NOM_ATTESTATION = (pickerTypeAssistation.SelectedItem as DtoApiWsTypeAttestation)?.NomAttestation,
                        CONCURRENT_PROGRAM_ID = int.Parse((pickerTypeAssistation.SelectedItem as DtoApiWsTypeAttestation)?.IdAttestation),
                        MOTIF_DEMANDE = txtMotif.Text,
                        NBR_COPIE = int.Parse(txtNbrCopie.Text),
                    };
                    // The view model command appends the request to AddAttestationList, which the
                    // list view is bound to.
                    Vm?.AjouterDemandeAttestation_Command.Execute(AttestationParams);

                    AttestationListView.IsVisible = true;
                    viewAucunResultat.IsVisible = false;
                    btnEnvoyer.CBBackgroundColor = (Color)Application.Current.Resources["BlueColor"];
                }
                else
                {
                    AppsHelper.Snack("Veuillez choisir le type d'attestation", 5000, null);
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        private async void Envoyer_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Both a chosen type and loaded init data are needed, since the step id below
                // comes from InitAttestation.
                if (pickerTypeAssistation.SelectedItem != null && InitAttestation != null)
                {
                    AppsHelper.LoadingShow();
                    // If nothing was added yet, the current form values are added as a single
                    // request, so Send works without pressing Add first.
                    if (Vm.AddAttestationList.Count == 0)
                    {
                        var AttestationParams = new DtoApiAttestationRequest()
                        {
                            NOM_ATTESTATION = (pickerTypeAssistation.SelectedItem as DtoApiWsTypeAttestation)?.NomAttestation,
                            CONCURRENT_PROGRAM_ID = int.Parse((pickerTypeAssistation.SelectedItem as DtoApiWsTypeAttestation)?.IdAttestation),
                            MOTIF_DEMANDE = txtMotif.Text,
                            NBR_COPIE = int.Parse(txtNbrCopie.Text),
                        };

                        Vm?.AjouterDemandeAttestation_Command.Execute(AttestationParams);

                        AttestationListView.IsVisible = true;
                        viewAucunResultat.IsVisible = false;
                    }

                    // StepId is the first step's Code parsed as an integer; an empty step list or
                    // a non-numeric code throws and is shown by the catch.
                    var demandeAttestation = new DtoApiDemanderAttestationRequest
                    {
                        ListAttestations = Vm.AddAttestationList.ToList(),
                        StepId = int.Parse(InitAttestation.ListSteps.FirstOrDefault().Code),
                        Profile = App.ServiceParProfil.profil.ToString()
                    };
                    // Date arguments depend on the selected type's code and are written only on
                    // the first request in the list.
                    var socType = (pickerTypeAssistation.SelectedItem as DtoApiWsTypeAttestation)?.CodeAttestation;
                    // Work-accident and the first tax-related type get ARG2 set to the current
                    // time.
                    if (socType == EnumWsAttestationType.XXOA_ATTESTATION_ACCID_TRAV.ToString())
                    {
                        demandeAttestation.ListAttestations.FirstOrDefault().ARG2 = DateTime.Now.ToString();
                    }
                    if (socType == EnumWsAttestationType.XXOA_ATTEST_NON_DEDUC_IMPOT.ToString())
                    {
                        demandeAttestation.ListAttestations.FirstOrDefault().ARG2 = DateTime.Now.ToString();
                    }
                    if (socType == EnumWsAttestationType.XXOA_ATTEST_SALAIRE_PERIODE.ToString())
                    {
                        // Period types put dateDu in ARG2 and dateAu in ARG4, except the two IGR
                        // types, which use ARG3 for dateAu.
                        demandeAttestation.ListAttestations.FirstOrDefault().ARG2 = dateDu.Date.ToString();
                        demandeAttestation.ListAttestations.FirstOrDefault().ARG4 = dateAu.Date.ToString();
                    }
                    if (socType == EnumWsAttestationType.XXOCP_SS_PRELEV_IGR_PERIODE.ToString())
                    {
                        demandeAttestation.ListAttestations.FirstOrDefault().ARG2 = dateDu.Date.ToString();
                        demandeAttestation.ListAttestations.FirstOrDefault().ARG3 = dateAu.Date.ToString();
                    }
                    if (socType == EnumWsAttestationType.XXOA_ATTEST_NON_DEDUCTION.ToString())
                    {
                        demandeAttestation.ListAttestations.FirstOrDefault().ARG2 = dateDu.Date.ToString();
                        demandeAttestation.ListAttestations.FirstOrDefault().ARG4 = dateAu.Date.ToString();
                    }
                    if (socType == EnumWsAttestationType.XXOCP_SS_PRELEVEMENT_IGR.ToString())
                    {
                        demandeAttestation.ListAttestations.FirstOrDefault().ARG2 = dateDu.Date.ToString();
                        demandeAttestation.ListAttestations.FirstOrDefault().ARG3 = dateAu.Date.ToString();
                    }

                    // Posts the whole request to the server with the POST verb and no extra
                    // parameters.
                    var result = await RESTHelper.GetRequest<DtoApiWsTransactionResponse>("https://mobile-api.example/mobileapi/Administratif/DemanderAttestation", HttpVerbs.POST, null, demandeAttestation);

                    if (result.success != true)
                    {
                        AppsHelper.Snack(result.message, 5000, null);
                        // Returning still runs the finally block, so the loader is hidden on a
                        // failed send.
                        return;
                    }
                    // CanLoadMore is set before AttestationsPage opens with the shared view model.
                    Vm.CanLoadMore = true;
                    AppsHelper.Snack("Demande envoyée", 5000, null);
                    await Navigation.PushAsyncSingle(new AttestationsPage(Vm));
                }
                else
                {
                    AppsHelper.Snack("Veuillez choisir le type d'attestation", 5000, null);
                    return;
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
                return;
            }
            finally
            {
                // Runs on every exit path, including the early returns and the catch.
                AppsHelper.LoadingHide();
            }
        }

        private void NbrCopiePlus_Clicked(object sender, EventArgs e)
        {
            // The counter is the source of truth; the text field is rewritten from it after each
            // change.
            NbrCopie += 1;
            txtNbrCopie.Text = NbrCopie.ToString();
        }

        private void NbrCopieMoins_Clicked(object sender, EventArgs e)
        {
            NbrCopie -= 1;
            // The value is clamped back: at 1, one press gives 0, which is reset to 1.
            if (NbrCopie <= 1)
            {
                NbrCopie = 1;
            }
            txtNbrCopie.Text = NbrCopie.ToString();
        }

        private void RemoveAttestation_Clicked(object sender, EventArgs e)
        {
            // The tapped row's BindingContext is the request to remove from the list.
            var Params = (sender as View)?.BindingContext as DtoApiAttestationRequest;
            (Vm.RemoveAttestation_Command as Command).Execute(Params);
            // When the last request is removed, the empty-state view is shown again in place of
            // the list.
            if(Vm.AddAttestationList.Count == 0)
            {
                AttestationListView.IsVisible = false;
                viewAucunResultat.IsVisible = true;
                btnEnvoyer.CBBackgroundColor = (Color)Application.Current.Resources["BlueColor"];
            }
        }

        private void PickerTypeAssistation_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing id 94989 shows the date range fields read by Send for period types; any
            // other id hides them.
            if((pickerTypeAssistation.SelectedItem as DtoApiWsTypeAttestation)?.IdAttestation == "94989")
            {
                viewDate.IsVisible = true;
                IsAttestationIR = true;
            }
            else
            {
                viewDate.IsVisible = false;
                IsAttestationIR = false;
            }
            btnEnvoyer.CBBackgroundColor = (Color)Application.Current.Resources["BlueColor"];
        }

        public async void Annuler_Clicked(object sender, EventArgs e)
        {
            // Cancel pops this page without sending, leaving any added requests unsent.
            await Navigation.PopAsync();
        }
    }
}
