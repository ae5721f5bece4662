/*
 * Shows a popup where the user types an SMS code and checks that code against a token service.
 * Confirmer_Clicked calls ValidationOTP, which sends the code and the stored refresh token to one
 * of two endpoints, chosen by App.UserInfo.IsNonADAccount. On success it stores the returned
 * tokens, expiry and user data in Helpers.Settings, closes the popup and then raises
 * ParamsValOTPAcquired. On any failure it shows a snack message and leaves the popup open so the
 * user can retry.
 */
using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.Helpers;
using ZalnoZo.XForms.Services;
using ZalnoZo.XForms.Views.Login;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValidationSMSPopUpWithoutAD : Rg.Plugins.Popup.Pages.PopupPage
    {
        string codeSMS = string.Empty;
        public string CodeSMS
        {
            get
            {
                return codeSMS;
            }
            set
            {
                codeSMS = value;
                // Passing a null name tells listeners that every property may have changed,
                // following the INotifyPropertyChanged convention.
                OnPropertyChanged(null);
            }
        }

        bool CodeEntered = false;
        System.Timers.Timer smsReciveChecking;
        /// <summary>
        /// Raised with null EventArgs, only after a successful validation, once the popup has been
        /// removed.
        /// </summary>
        public event EventHandler ParamsValOTPAcquired;


        public ValidationSMSPopUpWithoutAD()
        {
            InitializeComponent();

            // Makes XAML bindings resolve against this page's own properties.
            BindingContext = this;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }
        private async void Confirmer_Clicked(object sender, EventArgs e)
        {
            await ValidationOTP(txtSMS.Text);
        }

        async Task ValidationOTP(string codeSMS)
        {
            // An empty code returns here, before any view is disabled or any network call is made.
            if (!AppsHelper.AreInputsFilled(new string[] { codeSMS }))
            {
                AppsHelper.Snack("Code SMS vide", 5000);
                return;
            }

            List<View> ViewsList = new List<View>()
            {
                txtSMS,
                BtnConfirmer
            };

            // Disabling the entry and button blocks a second tap from starting a parallel
            // validation; the finally block restores them and hides the loader on every exit path,
            // including early returns and exceptions.
            AppsHelper.DisableViews(ViewsList);
            try
            {
                AppsHelper.DialogLoadingShow("");

                var domaine = "https://authapi.example/ADToken";

                if (App.UserInfo.IsNonADAccount == true)
                    domaine = "https://authapi.example/IAToken";

                // The refresh token sent here is replaced in Settings only when validation
                // succeeds.
                var newLoginResultModel = await ApiCalls.VAllSMS(codeSMS, Helpers.Settings.RefreshToken, "ValidationMachine", domaine);

                // Checks run in order (null result, error, error_description, empty access_token);
                // the first match shows its message and returns.
                if (newLoginResultModel == null)
                {
                    AppsHelper.Snack("code incorrect.", 5000);
                    return;
                }

                if (newLoginResultModel.error?.Length > 0)
                {
                    AppsHelper.Snack(newLoginResultModel.error, 5000);
                    return;
                }
                else if (newLoginResultModel.error_description?.Length > 0)
                {
                    AppsHelper.Snack(newLoginResultModel.error_description, 5000);
                    return;
                }

                if (!AppsHelper.AreInputsFilled(new string[] { newLoginResultModel.access_token }))
                {
                    AppsHelper.Snack("Token est vide", 5000);
                    return;
                }

                // Settings are written only when WsErrorMessageCode is exactly empty; null or any
                // other value leaves the popup open with no message.
                if (newLoginResultModel.WsErrorMessageCode == string.Empty)
                {
                    Helpers.Settings.auth = newLoginResultModel.access_token;
                    Helpers.Settings.RefreshToken = newLoginResultModel.refresh_token;

                    // Expiry is measured from the local clock: expires_in of 3600 gives now plus
                    // one hour, stored as a culture-formatted string.
                    DateTime d1 = DateTime.Now.AddSeconds(newLoginResultModel.expires_in);
                    Helpers.Settings.userName = newLoginResultModel.userName;
                    Helpers.Settings.TokenValidUntil = d1.ToString();
                    Helpers.Settings.Expires = newLoginResultModel.expires;
                    Helpers.Settings.WsErrorMessageCode = newLoginResultModel.WsErrorMessageCode;
                    Helpers.Settings.UserInfo = newLoginResultModel.UserInfo;
                    if (!string.IsNullOrEmpty(newLoginResultModel.authorizedWsServices))
                        Helpers.Settings.AuthorizedWsServices = newLoginResultModel.authorizedWsServices;

                    if (!string.IsNullOrEmpty(txtSMS.Text))
                    {
                        CodeEntered = true;

                    }

                    // Popping before raising the event means subscribers run after this page is
                    // off the navigation stack.
                    await PopupNavigation.Instance.PopAsync(true);
                    OnParamsVallMachinedAcquired();

                }
            }
            catch (Exception ex)
            {

                AppsHelper.Snack(ex.Message, 5000, ex);
            }
            finally
            {
                AppsHelper.EnableViews(ViewsList);
                AppsHelper.DialogLoadingHide();
            }
        }
        /// <summary>
        /// Closing here skips ParamsValOTPAcquired, so subscribers never learn of the cancel.
        /// </summary>
        private async void Annuler_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        private void OnParamsVallMachinedAcquired()
        {
            if (CodeEntered)
                ParamsValOTPAcquired?.Invoke(this, null);
        }

        /// <summary>
        /// Dismissal by a background tap or the back button likewise raises no
        /// ParamsValOTPAcquired.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            // Return false if you don't want to close this popup page when a background of the popup page is clicked
            return true;
        }

        // Invoked when the Popup page is visible and the device back button is clicked.
        protected override bool OnBackButtonPressed()
        {
            // Return true if you don't want to close this popup page when the back button is pressed

            return false;
        }
        private async void TxtSMS_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
