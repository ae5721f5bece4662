/*
 * A popup page takes an SMS code typed into txtSMS and sends it with the stored refresh token to
 * ApiCalls.VAllSMS. If the response holds a usable token, the page saves the new tokens and user
 * data to Settings. ValidationOTP locks the entry and button and shows a loading dialog. It then
 * checks the response in a fixed order, and only on success closes the popup and raises
 * ParamsValOTPAcquired, with CodeEntered gating that event. The page also toggles masking on two
 * password entries and ignores taps on the background.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZalnoZo.XForms.Services;
using ZalnoZo.XForms.Helpers;
using System.Collections.Generic;
using Xamarin.Essentials;
using System.Threading;

namespace ZalnoZo.XForms.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValidationSMSPopUpResetPassword : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Raised with null EventArgs only after a successful validation has closed the popup; it
        /// carries no token data, so subscribers must read Settings.
        /// </summary>
        public event EventHandler ParamsValOTPAcquired;

        string codeSMS = string.Empty;
        /// <summary>
        /// ValidationOTP reads txtSMS.Text directly, not this property.
        /// </summary>
        public string CodeSMS { get => codeSMS; set { codeSMS = value; OnPropertyChanged(); } }

        /// <summary>
        /// Set only in the success branch, and only when txtSMS still holds text;
        /// OnParamsVallMachinedAcquired checks it before raising the event.
        /// </summary>
        bool CodeEntered;

        // for SMS recive verfication
        System.Timers.Timer smsReciveChecking;

        // constractor.
        public ValidationSMSPopUpResetPassword()
        {
            InitializeComponent();
            this.BindingContext = this;
        }

        #region Events

        // OnAppearing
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
            // An empty code returns here before any view is disabled, so nothing has to be
            // re-enabled.
            if (!AppsHelper.AreInputsFilled(new string[] { codeSMS }, null))
            {
                AppsHelper.Snack("Code SMS vide");
                return;
            }

            // disable les views
            List<View> ViewsList = new List<View>
            {
                txtSMS,
                BtnConfirmer
            };
            // The finally block re-enables these views on every exit after this point, including
            // each early return inside the try.
            AppsHelper.DisableViews(ViewsList);

            try
            {
                // loading msg on screen
                AppsHelper.DialogLoadingShow("");

                #region production PS
                var curentUser = "https://auth-api.example/ADToken";
                // The token endpoint passed as VAllSMS's last argument depends on whether the user
                // has a non-AD account.
                if (App.UserInfo.IsNonADAccount)
                    curentUser = "https://auth-api.example/IAToken";
                #endregion

                var resToken = await ZalnoZo.XForms.Services.ApiCalls.VAllSMS(codeSMS, Settings.RefreshToken, "ValidationMachine", curentUser);

                // The checks run in this order: null response, error, error_description, empty
                // access_token. Each shows a message and returns with the popup still open.
                if (resToken == null)
                {
                    AppsHelper.Snack("code incorrect.");
                    return;
                }
                else if (resToken.error?.Length > 0)
                {
                    AppsHelper.Snack(resToken.error);
                    return;
                }
                else if (resToken.error_description?.Length > 0)
                {
                    AppsHelper.Snack(resToken.error_description);
                    return;
                }
                else if (!AppsHelper.AreInputsFilled(new string[] { resToken.access_token }, null))
                {
                    AppsHelper.Snack("Token est vide");
                    return;
                }
                else if (resToken.WsErrorMessageCode == string.Empty)
                {
                    // sauvgarder les infos du user
                    Settings.auth = resToken.access_token;
                    Settings.RefreshToken = resToken.refresh_token;
                    DateTime CurrentDateTime = DateTime.Now;
                    // Expiry is local time plus expires_in seconds; for example, 3600 at 10:00:00
                    // gives 11:00:00, stored as text by ToString.
                    var valid = CurrentDateTime.AddSeconds(resToken.expires_in);
                    Settings.userName = resToken.userName;
                    Settings.TokenValidUntil = valid.ToString();
                    Settings.Expires = resToken.expires;
                    Settings.WsErrorMessageCode = resToken.WsErrorMessageCode;
                    Settings.UserInfo = resToken.UserInfo;

                    // A response without authorizedWsServices leaves the previously saved value in
                    // place.
                    if (!string.IsNullOrEmpty(resToken.authorizedWsServices))
                        Settings.AuthorizedWsServices = resToken.authorizedWsServices;

                    if (!string.IsNullOrEmpty(txtSMS.Text))
                        CodeEntered = true;


                    // close this popup
                    await PopupNavigation.Instance.PopAsync();
                    // The event fires after PopAsync has finished, so handlers run once this popup
                    // is gone.
                    OnParamsVallMachinedAcquired();
                }
            }
            catch (Exception ex)
            {
                // Failures from the API call, the Settings writes or PopAsync all end up here and
                // show for 5000 ms; the exception is passed along too.
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
            finally
            {
                AppsHelper.EnableViews(ViewsList);
                AppsHelper.DialogLoadingHide();
            }
        }

        /// <summary>
        /// Cancelling closes the popup without touching Settings or raising ParamsValOTPAcquired.
        /// </summary>
        private async void Annuler_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }

        private async void TxtSMS_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        #endregion

        #region Methodes
        private void OnParamsVallMachinedAcquired()
        {
            if (CodeEntered)
                ParamsValOTPAcquired?.Invoke(this, null);
        }
        #endregion

        #region override Events
        // for prevent close page with clicked outside popup
        protected override bool OnBackgroundClicked()
        {
            // Return true if you don't want to close this popup page when a user taps the background area
            return true;
        }

        protected override bool OnBackButtonPressed()
        {
            // Return true if you want to disable device back button
            return false;
        }

        #endregion

        #region Controls Events

        /// <summary>
        /// Flips the masking and swaps the icon to match. When the entry holds text, it puts the
        /// caret after the last character and refocuses the entry.
        /// </summary>
        private async void btnShowPassword_Clicked(object sender, EventArgs e)
        {
            if (txtnewPassword.IsPassword == true)
            {
                txtnewPassword.IsPassword = false;
                btnShowPassword.CBImage = "iconShowPassword.png";
            }
            else
            {
                txtnewPassword.IsPassword = true;
                btnShowPassword.CBImage = "iconShowPasswordGray.png";
            }

            if (!string.IsNullOrEmpty(txtnewPassword.Text))
            {
                txtnewPassword.CursorPosition = txtnewPassword.Text.Length;
                txtnewPassword.Focus();
            }
        }


        /// <summary>
        /// Same toggle as btnShowPassword_Clicked, applied to the confirmation entry and its own
        /// button.
        /// </summary>
        private void btnShowConfirmPassword_Clicked(object sender, EventArgs e)
        {
            if (txtnewPasswordConfirm.IsPassword == true)
            {
                txtnewPasswordConfirm.IsPassword = false;
                btnShowConfirmPassword.CBImage = "iconShowPassword.png";
            }
            else
            {
                txtnewPasswordConfirm.IsPassword = true;
                btnShowConfirmPassword.CBImage = "iconShowPasswordGray.png";
            }

            if (!string.IsNullOrEmpty(txtnewPasswordConfirm.Text))
            {
                txtnewPasswordConfirm.CursorPosition = txtnewPasswordConfirm.Text.Length;
                txtnewPasswordConfirm.Focus();
            }
        }

        #endregion


    }
}
