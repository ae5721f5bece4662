/*
 * Collects a new phone number and submits a phone-change request, then hands off to SMS validation
 * when the server asks for a code. On confirm, the page fetches the "CHGT_PHONE" init data once,
 * sends the first step's code as the step id along with the typed number, and shows the response
 * message. A response code of "ATTENTE_CODE_VAL" opens a validation popup built from the same init
 * data. When that popup raises ParamsAddedAcquired, the page opens the history page with the
 * shared view model.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using ZalnoZo.XForms.ViewModels;
using FFImageLoading.Forms;
using ZalnoZo.XForms.Services;
using ZalnoZo.XForms.Models;
using System.Net.Http;
using ZalnoZo.XForms.httpREST.enums;
using ZalnoZo.XForms.httpREST;

namespace ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.ChangementNumPhone
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangementNumPhonePage : BasePage
    {
        AdministratifViewModel vm;
        /// <summary>
        /// Created on first need and reused, so its event handler is subscribed only once however
        /// often Confirmer is clicked.
        /// </summary>
        ChangementPhoneValidationSMSPopUp changementPhoneValidationSMSPopUp;
        /// <summary>
        /// Cached per page instance, so the init call runs only on the first confirm.
        /// </summary>
        DtoApiWsInitDonneePersonnelle initDonneePersonnelle;
        public ChangementNumPhonePage(AdministratifViewModel vm)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            Title = "Changement de numéro de téléphone";
            this.vm = vm;
            BindingContext = this.vm;
        }

        public async void Confirmer_Clicked(object sender, EventArgs e)
        {
            try
            {
                AppsHelper.LoadingHide(); 
                if (initDonneePersonnelle == null)
                {
                    initDonneePersonnelle = new DtoApiWsInitDonneePersonnelle();
                    initDonneePersonnelle = await vm.InitDonneePersonnelle("CHGT_PHONE");
                }
                // An empty step list makes FirstOrDefault return null and this line throws; the
                // catch below shows that as a snackbar.
                if (!string.IsNullOrEmpty(initDonneePersonnelle.ListSteps.FirstOrDefault().Code))
                {
                    var param = new DtoApiChangementTelApiRequest
                    {
                        StepId = int.Parse(initDonneePersonnelle.ListSteps.FirstOrDefault().Code),
                        DemandeDetails = new DtoChangeTelDetailRequestApi
                        {
                            PHONE_NUMBER = txtNumPhone.Text,
                        }
                    };
                    var result = await RESTHelper.GetRequest<DtoApiWsTransactionResponse>
                        ("https://api.example/mobileapi/Administratif/ChangerTel", HttpVerbs.POST, null, param, "application/json", "");
                    AppsHelper.LoadingHide();
                        DtoApiWsTransactionResponse transactionResul = result.data;
                    // With an empty response code nothing is shown and no popup opens.
                    if (!string.IsNullOrEmpty(transactionResul.RESPONSE_CODE)) {
                        AppsHelper.Snack(transactionResul.RESPONSE_MESSAGE, 5000);
                        if (transactionResul.RESPONSE_CODE.Equals("ATTENTE_CODE_VAL"))
                    {
                            AppsHelper.Snack(transactionResul.RESPONSE_MESSAGE, 5000);
                        if (changementPhoneValidationSMSPopUp == null)
                        {
                            changementPhoneValidationSMSPopUp = new ChangementPhoneValidationSMSPopUp(initDonneePersonnelle);
                            changementPhoneValidationSMSPopUp.ParamsAddedAcquired += OnParamsFilteredAcquired;
                        }
                        await PopupNavigation.Instance.PushPopupAsyncSingle(changementPhoneValidationSMSPopUp);
                    }
                    }
                        
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
            finally
            {
                // Hides the loader on both success and failure paths.
                AppsHelper.LoadingHide();
            }
        }

        async void Annuler_Clicked(object sender, EventArgs e)
        {
            //Ferme la page Changement numéro de téléphone
            await Navigation.PopAsync();
        }

        void OnParamsFilteredAcquired(object sender, DtoApiWsTransactionResponse e)
        {
            // Navigation is queued on the UI thread whichever thread raises the popup event.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushAsyncSingle(new HistoriqueDonnesAdministrativesPage(vm));
            });
        }
    }
}
