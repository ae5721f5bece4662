/*
 * A password-change screen that checks three entries locally, requests an SMS code through the API
 * and then opens a code-validation popup. It passes the old and new passwords to that popup. A
 * confirm tap runs the checks and then SendSMS, which pushes the popup only when the API reports
 * success. A success message appears only when the popup raises its ParamsValOTPAcquired event.
 * Three toggle handlers mask or reveal each entry.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZalnoZo.XForms.Services;
using Rg.Plugins.Popup.Services;

namespace ZalnoZo.XForms.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SingUpSetPassword : BasePage
    {
        public SingUpSetPassword()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// The loading indicator is hidden on every exit path, including the exception path. A null
        /// response, or one with success false, ends the method before any popup is created.
        /// </summary>
        private async Task SendSMS()
        {
            try
            {
                AppsHelper.LoadingShow();
                var res = await ApiCalls.SendSMS();

                if (res == null)
                {
                    AppsHelper.LoadingHide();
                    AppsHelper.Snack("Erreur.", 5000);
                    return;
                }
                else if (!res.success)
                {
                    AppsHelper.LoadingHide();
                    // A null message makes the comparison false, so the generic error is shown
                    // instead of an empty snack.
                    if (res.message?.Length > 0) AppsHelper.Snack(res.message, 5000);
                    else AppsHelper.Snack("Erreur.", 5000);
                    return;
                }
                AppsHelper.LoadingHide();
                // The entry texts are read here, after the awaited API call, so they reflect the
                // fields at this moment rather than at the time of the click.
                var _popup = new ValidationSMSPopUpUpdatePassword(EntryOldPassword.Text, EntryPassword.Text);
                // The handler is attached before the popup is pushed, so any event the popup
                // raises after it is shown reaches this page.
                _popup.ParamsValOTPAcquired += ValidationOTPPopUp_ParamsValOTPAcquired;
                await PopupNavigation.Instance.PushPopupAsyncSingle(_popup, true);
            }
            catch (Exception ex)
            {
                AppsHelper.LoadingHide();
                AppsHelper.Snack($"{ex.Message}", 5000, ex);
            }
        }

        /// <summary>
        /// The checks run in order: all fields filled, minimum length, then a match with the
        /// confirmation. The first failure shows its message and stops, so no SMS is requested.
        /// </summary>
        private async void BtnConfirm_Clicked(object sender, EventArgs e)
        {
            string newpassword = EntryPassword.Text;
            string confirmpassword = EntryConfirmPassword.Text;
            string oldpassword = EntryOldPassword.Text;

            var areInputsFilled = AppsHelper.AreInputsFilled(new string[] { confirmpassword, newpassword, oldpassword });
            if (!areInputsFilled) { AppsHelper.Snack("Veuillez saisir toutes les informations", 5000); return; }

            // For example, "abc1234" has length 7 and is rejected. "abc12345" has length 8 and
            // passes on to the match check.
            var IsPasswordValid = newpassword.Length >= 8;
            if (!IsPasswordValid) { AppsHelper.Snack("Le mot de passe doit se composer d'au moins 8 caractères", 5000); return; }

            var ConfirmPasswordTheSame = newpassword == confirmpassword;
            if (!ConfirmPasswordTheSame) { AppsHelper.Snack("Le mot de passe et le mot de passe de confirmation ne correspondent pas", 5000); return; }

            await SendSMS();
        }

        private void ValidationOTPPopUp_ParamsValOTPAcquired(object sender, EventArgs e)
        {
            AppsHelper.Snack("Votre mot de passe à été changé avec succès", 5000);
        }

        private void BtnShowConfirmPassword_Clicked(object sender, EventArgs e)
        {
            // Unmasking shows the gray icon, and masking restores the normal one, so the icon
            // tracks the current state.
            if (EntryConfirmPassword.IsPassword == true)
            {
                EntryConfirmPassword.IsPassword = false;
                btnShowConfirmPassword.CBImage = "iconShowPasswordGray.png";
            }
            else
            {
                EntryConfirmPassword.IsPassword = true;
                btnShowConfirmPassword.CBImage = "iconShowPassword.png";
            }
            // Moving the cursor to the end and refocusing keeps typing at the end of the existing
            // text after the toggle. An empty entry is left alone.
            if (!string.IsNullOrEmpty(EntryConfirmPassword.Text))
            {
                EntryConfirmPassword.CursorPosition = EntryConfirmPassword.Text.Length;
                EntryConfirmPassword.Focus();
            }
        }

        /// <summary>
        /// The same toggle as for the confirmation entry, applied to the new-password entry and its
        /// button.
        /// </summary>
        private void BtnShowPassword_Clicked(object sender, EventArgs e)
        {
            if (EntryPassword.IsPassword == true)
            {
                EntryPassword.IsPassword = false;
                btnShowPassword.CBImage = "iconShowPasswordGray.png";
            }
            else
            {
                EntryPassword.IsPassword = true;
                btnShowPassword.CBImage = "iconShowPassword.png";
            }
            if (!string.IsNullOrEmpty(EntryPassword.Text))
            {
                EntryPassword.CursorPosition = EntryPassword.Text.Length;
                EntryPassword.Focus();
            }
        }

        /// <summary>
        /// The same toggle again, for the old-password entry.
        /// </summary>
        private void BtnShowOldPassword_Clicked(object sender, EventArgs e)
        {
            if (EntryOldPassword.IsPassword == true)
            {
                EntryOldPassword.IsPassword = false;
                btnShowOldPassword.CBImage = "iconShowPasswordGray.png";
            }
            else
            {
                EntryOldPassword.IsPassword = true;
                btnShowOldPassword.CBImage = "iconShowPassword.png";
            }
            if (!string.IsNullOrEmpty(EntryOldPassword.Text))
            {
                EntryOldPassword.CursorPosition = EntryOldPassword.Text.Length;
                EntryOldPassword.Focus();
            }
        }
    }
}
