/*
 * Implements a login and registration screen that plays an entry animation once the page has a
 * size, checks the username and password, and calls ApiCalls.Login. It picks one of two token
 * endpoints from App.UserInfo.IsNonADAccount. If the login does not throw, it opens an OTP
 * validation popup, and the popup's ParamsValOTPAcquired event replaces the app's main page with
 * the tabbed main page. The static App.isLoginAnimationDone is shared across the app: the first
 * page shown gets the long logo intro, and later pages get a short slide-in.
 */
using FormsToolkit;
using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.Helpers;
using ZalnoZo.XForms.Services;
using ZalnoZo.XForms.Views.Welcome.Connexion;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ZalnoZo.XForms.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterWithoutADPage : BasePage
    {
        #region Constructeur
        /// <summary>
        /// Makes StartAnimation run at most once per page instance, on the first SizeChanged event.
        /// </summary>
        bool isPageAnimationFinished;
        public RegisterWithoutADPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            // Height and Width are not measured yet in the constructor, so the animation waits for
            // the first size change.
            this.SizeChanged += this.OnPageSizeChanged;
        }
        #endregion

        #region Surcharge Methodes

        protected override void OnAppearing()
        {
            base.OnAppearing();

        }

        #endregion

        #region Methodes
        private void OnPageSizeChanged(object sender, EventArgs e)
        {
            if (!isPageAnimationFinished)
            {
                // The flag is set before the call, so later resizes do not replay the animation.
                // If that first event reports a zero dimension, StartAnimation does nothing and no
                // later event tries again.
                isPageAnimationFinished = true;
                StartAnimation();
            }
        }
        private void StartAnimation()
        {

            var height = this.Height;
            var width = this.Width;
            viewMain.Opacity = 1;

            if (height > 0 && width > 0)
            {

                // Avoids starting a second animation over one that is still running on this page.
                if (this.AnimationIsRunning("LoginEnterAnimation") || this.AnimationIsRunning("LoginBackAnimation"))
                    return;

                if (!App.isLoginAnimationDone)
                {
                    App.isLoginAnimationDone = true;
                    Animation animationLogoUP = new Animation();

                    // The first 1% of the 5000 ms timeline (about 50 ms) snaps the logo to the
                    // vertical centre and hides the logo and the inputs. With an 800 high page and
                    // a 200 high logo, the centre offset is 800/2 - 200/2 = 300. The logo's
                    // starting TranslationY is captured here so that step 76 can return it there.
                    animationLogoUP.Add(0, 0.01, new Animation(v => viewLogo.TranslationY = v, viewLogo.TranslationY, height / 2 - viewLogo.Height / 2));
                    animationLogoUP.Add(0, 0.01, new Animation(v => viewLogo.Opacity = v, 1, 0));
                    animationLogoUP.Add(0, 0.01, new Animation(v => viewLogo.Scale = v, 1, 0));
                    animationLogoUP.Add(0, 0.01, new Animation(v => viewInputs.Opacity = v, 1, 0));

                    // Fractions of 5000 ms: the logo fades in from 100 to 500 ms, grows to 1.2
                    // until 1500 ms, bounces back to 1 until 3000 ms, then slides home until 4500
                    // ms.
                    animationLogoUP.Add(0.02, 0.10, new Animation(v => viewLogo.Opacity = v, 0, 1, Easing.Linear, null));
                    animationLogoUP.Add(0.02, 0.3, new Animation(v => viewLogo.Scale = v, 1, 1.2, Easing.CubicIn, null));
                    animationLogoUP.Add(0.3, 0.6, new Animation(v => viewLogo.Scale = v, 1.2, 1, Easing.BounceOut, null));
                    animationLogoUP.Add(0.6, 0.9, new Animation(v => viewLogo.TranslationY = v, height / 2 - viewLogo.Height / 2, viewLogo.TranslationY, Easing.SpringIn, null));

                    // The inputs fade in during the last 500 ms.
                    animationLogoUP.Add(0.9, 1, new Animation(v => viewInputs.Opacity = v, 0, 1, Easing.Linear, null));


                    // Uses 16 ms frames over 5000 ms. Only when the animation ends does it send
                    // Message_ExitFullScreen and, on Android, shift viewPage up by 24.
                    animationLogoUP.Commit(this, "LoginEnterAnimation", 16, 5000, null, (v, c) =>
                    {
                        MessagingService.Current.SendMessage("Message_ExitFullScreen");
                        viewPage.TranslationY = Device.RuntimePlatform == "Android" ? -24 : 0;
                    });
                }
                else
                {
                    if (this.AnimationIsRunning("LoginBackAnimation"))
                        return;

                    // On later visits the full-screen exit message is sent right away, not after
                    // the animation.
                    MessagingService.Current.SendMessage("Message_ExitFullScreen");

                    Animation vieANimationMainPage = new Animation();
                    // The main view jumps one page width to the right at half scale. It then
                    // slides from width/2 back to its captured TranslationX over 500 ms and fades
                    // in during the first half. With a width of 400, it slides from 200.
                    vieANimationMainPage.Add(0, 0.01, new Animation(v => viewMain.TranslationX = v, viewMain.TranslationX, width));
                    vieANimationMainPage.Add(0, 0.01, new Animation(v => viewMain.Scale = v, 1, 0.5));
                    vieANimationMainPage.Add(0.02, 0.5, new Animation(v => viewMain.Opacity = v, 0, 1));
                    vieANimationMainPage.Add(0.02, 1, new Animation(v => viewMain.Scale = v, 0.5, 1));
                    vieANimationMainPage.Add(0.02, 1, new Animation(v => viewMain.TranslationX = v, width / 2, viewMain.TranslationX, Easing.SinInOut, null));

                    vieANimationMainPage.Commit(this, "LoginBackAnimation", 16, 500);
                }
            }
        }

        /// <summary>
        /// Action lancée si un clic sur le bouton Connexion
        /// </summary>
        private async System.Threading.Tasks.Task OnRegister()
        {

            // Modification du domain de l'utilisateur
            string domain = "";

            // controle des saisies
            string username = EntryUsername.Text;
            string password = EntryPassword.Text;

            // If the check fails, a snack is shown and IsShakeActionRunning is reset before
            // returning.
            bool inputsFilled = AppsHelper.AreInputsFilled(new string[] { username, password });

            if (!inputsFilled)
            {
                AppsHelper.Snack("Nom d'utilisateur ou mot de passe vide");
                IsShakeActionRunning = false;
                return;
            }

            // login to AD
            try
            {
                // Masks the password again before the network call and resets the toggle icon to
                // match.
                EntryPassword.IsPassword = true;
                btnShowPassword.CBImage = "iconShowPasswordGray.png";

                AppsHelper.LoadingShow();

                var baseUrl = "https://api.example/ADToken";
                // Pour spécifier que c'est un utilisateur non AD
                if (App.UserInfo.IsNonADAccount)
                    baseUrl = "https://api.example/IAToken";

                // The user name is sent as domain, a backslash, then the user name.
                await ApiCalls.Login(domain + @"\" + username, password, baseUrl);
            }
            catch (Exception exception)
            {
                // Any exception's message is shown to the user. The finally block still runs on
                // this return, so the loader is hidden and the flag is reset on both paths.
                var message = exception.Message;
                AppsHelper.Snack(message);
                return;
            }
            finally
            {
                AppsHelper.LoadingHide();
                IsShakeActionRunning = false;
            }

            // Reached only when Login did not throw. The handler is attached before the popup is
            // pushed.
            ValidationSMSPopUpWithoutAD ValidationOTPPopUp = new ValidationSMSPopUpWithoutAD();
            ValidationOTPPopUp.ParamsValOTPAcquired += ValidationOTPPopUp_ParamsValOTPAcquired;
            this.Navigation.InsertPageBefore(ValidationOTPPopUp, this);
            await PopupNavigation.Instance.PushPopupAsyncSingle(ValidationOTPPopUp);
        }
        #endregion

        #region Events
        /// <summary>
        /// Afficher les caractères du mot de passe
        /// </summary>
        private async void ShowPassword_Clicked(object sender, EventArgs e)
        {
            // Toggles masking and keeps the eye icon in step with the state.
            if (EntryPassword.IsPassword)
            {
                EntryPassword.IsPassword = false;
                btnShowPassword.CBImage = "iconShowPassword.png";
            }
            else
            {
                EntryPassword.IsPassword = true;
                btnShowPassword.CBImage = "iconShowPasswordGray.png";
            }

            // pour bouger le curseur à la fin du texte
            if (!string.IsNullOrEmpty(EntryPassword.Text))
            {
                EntryPassword.CursorPosition = EntryPassword.Text.Length;
                EntryPassword.Focus();
            }

        }
        /// <summary>
        /// Page d'informations
        /// </summary>
        private async void Info_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsyncSingle(new WelcomePage());
        }

        private void EntryUsername_Completed(object sender, EventArgs e)
        {
            // Pressing Completed on the user name moves focus to the password field.
            EntryPassword.Focus();
        }

        private async void BtnRegister_Clicked(object sender, EventArgs e)
        {
            await OnRegister();
        }

        private void ValidationOTPPopUp_ParamsValOTPAcquired(object sender, EventArgs e)
        {
            AppsHelper.Snack("Votre enregistrement de compte effectué avec succée");
            // Replaces the whole main page with a new navigation root, so this page and the popup
            // are no longer in the navigation stack.
            Application.Current.MainPage = new NavigationPage(new TabbedPagePrincipale());
        }

        #endregion
    }
}
