/*
 * Popup that collects the SMS code confirming a phone number change and submits it as a POST to
 * the change-phone endpoint. The request carries the step id from the personal-data init object
 * passed to the constructor. On failure the server's error messages are shown one after another
 * and the inputs are re-enabled. On success the popup raises ParamsAddedAcquired and closes
 * itself.
 */
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.Models;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.ChangementNumPhone;

namespace ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.ChangementNumPhone
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangementPhoneValidationSMSPopUp : PopupPage
    {
        /// <summary>
        /// Becomes true only after a successful server response, and gates the event in
        /// OnParamsAddedAcquired.
        /// </summary>
        private bool CodeEntered = false;

        /// <summary>
        /// Raised with the args field created at construction, not with the server's response data.
        /// </summary>
        public event EventHandler<DtoApiWsTransactionResponse> ParamsAddedAcquired;
        DtoApiWsTransactionResponse args = new DtoApiWsTransactionResponse();
        DtoApiWsInitDonneePersonnelle InitDonneePersonnelle;



        public ChangementPhoneValidationSMSPopUp(DtoApiWsInitDonneePersonnelle _initDonneePersonnelle)
        {         
            InitializeComponent();
          

            InitDonneePersonnelle = _initDonneePersonnelle;

        }







     

        private async void txtSMS_TextChanged(object sender, TextChangedEventArgs e)
        {
            

        }

     

        private async void Confirmer_Clicked(object sender, EventArgs e)
        {
            // The empty check returns before the views are disabled, so there is nothing to
            // restore.
            if (!AppsHelper.AreInputsFilled(new string[] { txtSMS.Text }, null))
            {
                AppsHelper.Snack("Code SMS vide");
                return;
            }
            // Inputs stay disabled while the request runs; every exit path re-enables them except
            // success, where the popup closes instead.
            AppsHelper.DisableViews(new List<View>() { txtSMS, BtnConfirmer});

            try
            {
                DtoApiChangementTelApiRequest dtoApiChangementTelApiRequest = new DtoApiChangementTelApiRequest()
                {
              
                    StepId = int.Parse(InitDonneePersonnelle.ListSteps.FirstOrDefault().Code),
                    DemandeDetails = new DtoChangeTelDetailRequestApi()
                    {
                        CODE_VALIDATION = txtSMS.Text
                    }
                };


                AppsHelper.LoadingShow();
                var data = await RESTHelper.GetRequest<DtoApiWsTransactionResponse>("https://mobile-api.example/mobileapi/Administratif/ChangerTel", httpREST.enums.HttpVerbs.POST, null, dtoApiChangementTelApiRequest, "application/json", "");
                AppsHelper.LoadingHide();

                if (!data.success)
                {
                    // Each error snack shows for 1500 ms, and the loop waits just as long so
                    // messages don't overlap: three errors take about 4.5 s before the inputs
                    // return.
                    int durationMessage = 1500;
                    foreach (var item in data.data.RESPONSE_ERRORS)
                    {
                        AppsHelper.Snack(item.ERROR_MESSAGE, durationMessage);
                        await Task.Delay(durationMessage);
                    }

                    txtSMS.IsEnabled = true;
                    BtnConfirmer.IsEnabled = true;
                    return;
                }
                else
                {
                    AppsHelper.Snack("Demande envoyé");
                    // Must be set before OnParamsAddedAcquired, or the event would not fire.
                    CodeEntered = true;
                    OnParamsAddedAcquired();
                    

                }         

                await PopupNavigation.Instance.PopAsync(true);


               
            }
            catch (Exception ex)
            {
                // The exception may occur after LoadingShow, so the indicator is hidden here too.
                AppsHelper.LoadingHide();
                txtSMS.IsEnabled = true;
                BtnConfirmer.IsEnabled = true;
                AppsHelper.Snack(ex.Message,5000,ex);
            }

        }

        private async void Annuler_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        private void OnParamsAddedAcquired()
        {
            if (CodeEntered)
                ParamsAddedAcquired?.Invoke(this, args);
        }
    }
}
