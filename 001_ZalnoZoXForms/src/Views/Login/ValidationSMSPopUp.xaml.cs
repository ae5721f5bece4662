/*
 * Collects a verification code in a popup and exchanges it, together with the stored refresh
 * token, for a new token via VAllSMS. The endpoint and the prompt text both depend on
 * App.UserInfo.IsNonADAccount. Confirmer_Clicked drives ValidationMachine, which rejects empty or
 * failed responses with a snack message. On a success with an empty WsErrorMessageCode it writes
 * the tokens and user info to Settings, closes the popup and then raises
 * ParamsVallMachineAcquired. Otherwise it only merges the non-empty values into Settings and
 * leaves the popup open.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static ZalnoZo.XForms.Services.ApiCalls;
using Rg.Plugins.Popup.Pages;
using Settings = ZalnoZo.XForms.Helpers.Settings;
using System.Collections.Generic;
using ZalnoZo.XForms.Models;

namespace ZalnoZo.XForms.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValidationSMSPopUp : PopupPage
    {
        /// <summary>
        /// Fires when a user has successfully logged in
        /// </summary>
        public event EventHandler ParamsVallMachineAcquired;

        /// <summary>
        /// Set only in the full-success branch of ValidationMachine, and only if the text box is
        /// non-empty; OnParamsVallMachinedAcquired raises the event only when this is true.
        /// </summary>
        bool CodeEntered = false;

        private System.Timers.Timer smsReciveChecking;

        private string codeSMS = string.Empty;
        /// <summary>
        /// Raises a change notification on set, so any binding against this page, which is its own
        /// BindingContext, sees new values.
        /// </summary>
        public string CodeSMS
        {
            get
            {
                return codeSMS;
            }

            set
            {
                codeSMS = value;
                OnPropertyChanged();
            }
        }

        public ValidationSMSPopUp()
        {
            InitializeComponent();

            BindingContext = this;

            string strMSGAD = "Veuillez saisir le code de vérification reçu par sms et par mail. Merci de contacter l'administrateur en cas de problème.";
            string strMSGInternal = "Veuillez saisir le code de vérification reçu par sms. Merci de contacter l'administrateur en cas de problème.";
            string strTitleAD = "Validation par SMS/MAIL";
            string strTitleInternal = "Validation par SMS";
            // Accounts with the non-AD flag get the SMS-only title and message; all others are
            // told the code also arrives by mail.
            if (App.UserInfo.IsNonADAccount)
            {
                txtMsg.Text = strMSGInternal;
                txtTitle.Text = strTitleInternal;
            }
            else
            {
                txtMsg.Text = strMSGAD;
                txtTitle.Text = strTitleAD;
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }

        // Prevent dismissing the alert by tapping on the background
        protected override bool OnBackgroundClicked()
        {
            return true;
        }

        protected override bool OnBackButtonPressed()
        {
            // Prevent dismissing the alert by pressing the system back button
            return false;
        }

        async void Confirmer_Clicked(object sender, EventArgs e)
        {
            // Reads the entry's text directly; the CodeSMS property is not consulted here.
            await ValidationMachine(txtSMS.Text);
        }

        private async Task ValidationMachine(string codeSMS)
        {
            //Vérifier si le code SMS n'est pas vide
            if (!AppsHelper.AreInputsFilled(new string[] { codeSMS }))
            {
                AppsHelper.Snack("Code SMS vide");
                return;
            }

            List<View> ViewsList = new List<View>() { txtSMS, BtnConfirmer };
            // Disables the entry and button so a second tap cannot start a parallel request; the
            // finally block re-enables them even after the early returns below.
            AppsHelper.DisableViews(ViewsList);
            try
            {
                AppsHelper.DialogLoadingShow("");

                string strApiADTokenUrl = "https://authapi.example/ADToken";
                // Same flag as in the constructor, so the endpoint matches the account type shown
                // to the user.
                if (App.UserInfo.IsNonADAccount)
                    strApiADTokenUrl= "https://authapi.example/IAToken";

                ZalnoZo.XForms.Models.LoginResultModel _result = await VAllSMS(codeSMS, Settings.RefreshToken, "ValidationMachine", strApiADTokenUrl);

                if (_result == null)
                {
                    // If the result is null try again
                    AppsHelper.Snack("code incorrect.");
                    return;
                }
                // The null-conditional Length treats both null and empty as no error; checks run
                // in order and the first non-empty one is shown.
                if (_result.error?.Length > 0)
                {
                    AppsHelper.Snack(_result.error);
                    return;

                }
                if (_result.error_description?.Length > 0)
                {
                    AppsHelper.Snack(_result.error_description);
                    return;
                }
                
                if (!AppsHelper.AreInputsFilled(new string[] { _result.access_token }))
                {
                    AppsHelper.Snack("Token est vide");
                    return;
                }
                
                // Save user info
                if (_result.WsErrorMessageCode == string.Empty)
                {
                    Settings.auth = _result.access_token;
                    Settings.RefreshToken = _result.refresh_token;
                    // Expiry uses the local clock: expires_in 3600 at 10:00 gives 11:00, stored as
                    // a culture-formatted string.
                    var Validuntil = DateTime.Now.AddSeconds(_result.expires_in);
                    Settings.userName = _result.userName;
                    Settings.TokenValidUntil = Validuntil.ToString();
                    Settings.Expires = _result.expires;
                    Settings.WsErrorMessageCode = _result.WsErrorMessageCode;
                    Settings.UserInfo = _result.UserInfo;
                    if (!string.IsNullOrEmpty(_result.authorizedWsServices))
                    {
                        Settings.AuthorizedWsServices = _result.authorizedWsServices;
                    }
                    if (!string.IsNullOrEmpty(txtSMS.Text))
                    {
                        this.CodeEntered = true;
                    } 
                    // Closes the popup before raising the event, so handlers run after it has left
                    // the navigation stack.
                    await PopupNavigation.Instance.PopAsync(true);

                    OnParamsVallMachinedAcquired();
                }
                else
                {
                    // Each setting is overwritten only by a non-empty value, so earlier stored
                    // tokens survive a partial response.
                    if (!string.IsNullOrEmpty(_result.access_token))
                    {
                        Settings.auth = _result.access_token;
                    }
                    if (!string.IsNullOrEmpty(_result.refresh_token))
                    {
                        Settings.RefreshToken = _result.refresh_token;
                    }
                    var Validuntil = DateTime.Now.AddSeconds(_result.expires_in);
                    if (!string.IsNullOrEmpty(_result.userName))
                    {
                        Settings.userName = _result.userName;
                    }
                    // Unlike the fields around it, this is updated unconditionally, even when
                    // expires_in is zero, which sets it to the current time.
                    Settings.TokenValidUntil = Validuntil.ToString();
                    if (!string.IsNullOrEmpty(_result.expires))
                    {
                        Settings.Expires = _result.expires;
                    }
                    if (!string.IsNullOrEmpty(_result.WsErrorMessageCode))
                    {
                        Settings.WsErrorMessageCode = _result.WsErrorMessageCode;
                    }
                    if (!string.IsNullOrEmpty(_result.UserInfo))
                       {
                        Settings.UserInfo = _result.UserInfo;
                    }
                    if (!string.IsNullOrEmpty(_result.authorizedWsServices))
                    {
                        Settings.AuthorizedWsServices = _result.authorizedWsServices;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including from the network call or PopAsync, is shown as a 5000
                // snack with the exception passed along.
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
            finally
            {
                AppsHelper.EnableViews(ViewsList);
                AppsHelper.DialogLoadingHide();
            }
        }

        async void Annuler_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        private async void TxtSMS_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void OnParamsVallMachinedAcquired()
        {
            // Invoked with null EventArgs, so handlers must not dereference the second argument.
            if (this.CodeEntered)
            {
                ParamsVallMachineAcquired?.Invoke(this, null);
            }
        }
    }
}
