/*
 * Popup page that takes an SMS one-time code and sends it with the old and new passwords supplied
 * at construction as a password-change request. The confirm button reads the entry text and passes
 * it to ValidationOTP, which disables the inputs, shows a loading dialog, closes the popup and
 * then awaits the API call. On success it replaces the application's main page; on failure it
 * shows a snack message. The finally block restores the views and hides the loader.
 */
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Services;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValidationSMSPopUpUpdatePassword
    {
        #region Fields

        bool CodeEntered;
        private string oldPassword = string.Empty;
        private string newPassword = string.Empty;

        Timer smsReciveChecking;
        #endregion

        #region DataContext
        private string codeSMS = String.Empty;
        public string CodeSMS
        {
            get
            {
                return codeSMS;
            }
            set
            {
                codeSMS = value;
                // Raises change notification for CodeSMS, since the binding context is this page.
                OnPropertyChanged();
            }
        }
        #endregion

        #region Events
        public event EventHandler ParamsValOTPAcquired;
        #endregion

        #region Constructor
        public ValidationSMSPopUpUpdatePassword(string oldPassword, string newPassword)
        {
            InitializeComponent();
           
            this.oldPassword = oldPassword;
            this.newPassword = newPassword;
            // Binds the page to itself so XAML bindings resolve against its own properties.
            this.BindingContext = this;
        }
        #endregion

        #region Methods
        protected async override void OnAppearing()
        {
            base.OnAppearing();
        }

        private async void Confirmer_Clicked(object sender, EventArgs e)
        {
            // Reads the entry control's text directly rather than CodeSMS.
            await ValidationOTP(txtSMS.Text, newPassword, oldPassword);
        }

        private async System.Threading.Tasks.Task ValidationOTP(string codeSMS, string newPassword, string oldPassword)
        {
            // Returns before any view is disabled, so nothing needs restoring on this path.
            if (!AppsHelper.AreInputsFilled(codeSMS))
            {
                AppsHelper.Snack("Code SMS vide" , 5000);
                return;
            }

            // The same list is re-enabled in finally, keeping disable and enable paired.
            var ViewsList = new List<View> { txtSMS, BtnConfirmer };
            AppsHelper.DisableViews(ViewsList);
            try
            {
                var  dtoChangeMobilePassword = new DtoMobileChangePawordUserNonAD();

                dtoChangeMobilePassword.OTP = codeSMS;
                dtoChangeMobilePassword.NewPassword = newPassword;
                dtoChangeMobilePassword.OldPassword = oldPassword;

                AppsHelper.DialogLoadingShow();

                // The popup is closed after the loader appears and before the request, so the
                // result is reported outside the popup.
                await PopupNavigation.Instance.PopAsync();
                RESTServiceResponse<bool?> result = await ApiCalls.ChangePassword(dtoChangeMobilePassword);

                if (result == null)
                {
                    AppsHelper.Snack("Erreur.", 5000);
                    return;
                }

                if (!result.success)
                {
                    // A null message makes this comparison false. For example, a failure with
                    // message null falls through to the generic "Erreur." snack.
                    if (result.message?.Length > 0)
                    {
                        AppsHelper.Snack(result.message, 5000);
                        return;
                    }

                    AppsHelper.Snack("Erreur.", 5000);
                    return;
                }
               

                // The success path only; the flag picks which root page the new navigation stack
                // starts from.
                if (App.UserInfo.HasAcceptedCNDPMobile)
                    Application.Current.MainPage = new NavigationPage(new TabbedPagePrincipale());
                else
                    Application.Current.MainPage = new NavigationPage(new ZalnoZo.XForms.Views.Welcome.Confidentialite.ConfidentialitePage());
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
            finally
            {                
                // Runs on every path after the views were disabled, including the early returns
                // and caught exceptions.
                AppsHelper.EnableViews(ViewsList);
                AppsHelper.DialogLoadingHide();
            }
        }

        private async void Annuler_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }

        private async void TxtSMS_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        void OnParamsVallMachinedAcquired()
        {
            if (CodeEntered)
            {
                ParamsValOTPAcquired?.Invoke(this, null);
            }
        }

        protected override bool OnBackgroundClicked()
        {
            return true;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning false leaves the back press unhandled, so default back handling proceeds.
            return false;
        }
        #endregion


    }
}
