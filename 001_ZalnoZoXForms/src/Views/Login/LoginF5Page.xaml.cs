/*
 * Drives a sign-in flow that runs inside an embedded web view: the page loads the token endpoint,
 * reads each loaded page's body text through JavaScript, and decides from the URL and that text
 * whether to show the web form, ask for an SMS code, or parse a token response. Navigation events
 * share state through the flag fields: OnNavigating arms a 5-second timer, and OnNavigated disarms
 * it and routes the result. A successful token response is parsed in OnLogin, stored in Settings,
 * and replaces the app's main page. ReloadPage restarts the flow from the token endpoint and is
 * the common recovery path for logout URLs, errors, pull-to-refresh and the reload button.
 */
using Acr.UserDialogs;
using FormsToolkit;
using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.Helpers;
using ZalnoZo.XForms.Interfaces;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Views.Welcome.Confidentialite;
using ZalnoZo.XForms.Views.Welcome.Connexion;
using ZalnoZo.XForms.Views.Welcome.Guest;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginF5Page : ContentPage
    {

       
        /// <summary>
        /// Set once the first non-zero size has been applied to the web view, so later size changes
        /// don't resize it again.
        /// </summary>
        bool isSizeAllocated = false;
        /// <summary>
        /// Becomes true when the policy page has been shown and filled in; it switches how a later
        /// token-endpoint response is handled, and ReloadPage does not reset it.
        /// </summary>
        bool isF5AleardyOpen = false;
        /// <summary>
        /// True between OnNavigating and OnNavigated; while it is set, hiding the keyboard does not
        /// bring the footer back.
        /// </summary>
        bool isNavigating = false;
        /// <summary>
        /// Copied from the last IsConnected check; OnNavigating ignores navigations while it is
        /// false, and the timeout handler clears it.
        /// </summary>
        bool isConnected = false;
        bool isHasToken = false;
        /// <summary>
        /// Body innerText of the last loaded page, which OnNavigated inspects and OnLogin parses.
        /// </summary>
        string webContent;
        /// <summary>
        /// True while an SMS-code page is displayed; it keeps the footer hidden so the code input
        /// stays visible.
        /// </summary>
        bool isHasSmsInputValue = false;
        bool isLandscape = false; // false : portrait / true : Landscape
        CookieWebView DroidWebView;
        /// <summary>
        /// One-shot watchdog for page loads: started on navigation or reload, stopped on navigation
        /// completion, and OnTimedEvent fires if 5000 ms pass in between.
        /// </summary>
        System.Timers.Timer timer;
        /// <summary>
        /// Last size seen by OnSizeAllocated, used to detect real size changes.
        /// </summary>
        double width;
        double height;
        double timeout = 5000;

        public LoginF5Page()
        {
            InitializeComponent();

            // Web view and footer stay hidden until OnNavigated decides what the loaded page is.
            webView.IsVisible = false;
            viewFooter.IsVisible = false;
            this.isHasSmsInputValue = false;

            string uid = DependencyService.Get<IDevice>().GetIdentifier();
            Acr.UserDialogs.Infrastructure.Log.Debug("DEVICE UID", uid);
            webView.Source = new UrlWebViewSource
            {
                Url = "https://mobileapi.example/Token"
            };


            IKeyboardService keyboardService = DependencyService.Get<IKeyboardService>();
            // Keyboard visibility toggles the footer so it does not sit over the inputs.
            keyboardService.KeyboardIsShown += this.KeyboardService_KeyboardIsShown;
            keyboardService.KeyboardIsHidden += this.KeyboardService_KeyboardIsHidden;

            timer = new System.Timers.Timer();
            timer.Interval = timeout;
            timer.Elapsed += OnTimedEvent;
            // AutoReset false makes the timer fire at most once per Start; the constructor does
            // not start it, so the first load has no timeout.
            timer.AutoReset = false;
            // The loading indicator stays up until a branch of OnNavigated, OnTimedEvent or
            // IsConnected hides it.
            AppsHelper.LoadingShow();
        }

        /// <summary>
        /// Runs when a page load takes longer than the timeout and switches the page to the error
        /// view.
        /// </summary>
        private void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            // Timers.Timer raises Elapsed on a pool thread, so the UI changes are marshalled to
            // the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                AppsHelper.LoadingHide();
                webView.IsVisible = false;
                txtMessage.Text = "Une erreur s'est produite";
                viewFooter.IsVisible = false;
                isConnected = false;
                viewNetwork.IsVisible = true;
                refreshView.IsRefreshing = false;
                timer.Stop();
            });
        }
        async void KeyboardService_KeyboardIsHidden(object sender, EventArgs e)
        {
            // The footer comes back only in portrait, when no SMS page is shown and no navigation
            // is pending; otherwise it stays hidden.
            if (!this.isLandscape && !this.isHasSmsInputValue && !this.isNavigating)
            {
                viewFooter.IsVisible = true;
            }
        }

        void KeyboardService_KeyboardIsShown(object sender, EventArgs e)
        {
            viewFooter.IsVisible = false;
        }

        #region Override Method

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            try
            {
               ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["BarBackgroundColor"];
                ((NavigationPage)Application.Current.MainPage).BarTextColor = (Color)Application.Current.Resources["BarBackgroundColor"];
                // Asks a subscriber elsewhere in the app to recolour the status bar; the message
                // name must match the subscriber's.
                MessagingService.Current.SendMessage("ChangeStatutBarColor", (Color)Application.Current.Resources["DarkTextColor"]);
                
                // Refreshes the isConnected field; when offline this shows the network view
                // instead of the web view.
                this.IsConnected();
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
        /// <summary>
        /// Sizes the web view to the page once, then tracks orientation changes to show or hide the
        /// footer.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Layout can report zero or negative sizes before the page is measured; only the first
            // positive size is applied.
            if (!this.isSizeAllocated && width > 0 && height > 0)
            {
                this.isSizeAllocated = true;
                this.webView.HeightRequest = height;
                this.webView.WidthRequest = width;
            }
            if (this.Width <= 0 || height <= 0 || width != this.width || height != this.height)
            {
                this.width = width;
                this.height = height;

                // Orientation only matters once the policy form is on screen and no SMS page is
                // shown. Example: a 800x400 allocation gives Height 400 < width 800, so
                // isLandscape is true and the footer is hidden.
                if (this.isF5AleardyOpen && !this.isHasSmsInputValue)
                {
                    this.isLandscape = this.Height < width;
                    this.viewFooter.IsVisible = !isLandscape;
                }
            }
        }
        #endregion
        #region WebView Events

        /// <summary>
        /// Starts the watchdog and hides the web content for every navigation while online; the
        /// content is shown again only by OnNavigated.
        /// </summary>
        private void OnNavigating(object sender, CookieNavigationEventArgs args)
        {
            if (!isConnected)
                return;

            isNavigating = true;
            timer.Start();
            webView.IsVisible = false;
            viewFooter.IsVisible = false;
            isHasSmsInputValue = false;

            // Logout and hangup pages end the session, so the flow restarts from the token
            // endpoint.
            if (args.Url.Contains("https://mobileapi.example/my.logout") || args.Url == "https://mobileapi.example/vdesk/hangup.php3")
                ReloadPage();
        }
        /// <summary>
        /// Classifies each loaded page by URL and body text; the checks run in order and several of
        /// them return early, so their order decides which one wins.
        /// </summary>
        private async void OnNavigated(object sender, CookieNavigatedEventArgs args)
        {
            try
            {
                refreshView.IsRefreshing = false;
                isNavigating = false;
                // Stopping here cancels the timeout started in OnNavigating or ReloadPage.
                timer.Stop();

                // On Android the handler waits for a navigation that carries cookies before it
                // does anything.
                if (webView.Cookies == null && Device.RuntimePlatform == "Android")
                    return;
                
                if (args.Url == "https://mobileapi.example/my.policy")
                {
                    webView.IsVisible = true;
                    viewFooter.IsVisible = true;
                }


                // innerText gives the raw body, which for the token endpoint is the JSON response
                // itself.
                webContent = await webView.EvaluateJavaScriptAsync("document.getElementsByTagName('body')[0].innerText");
                Console.WriteLine(webContent);
                if (webContent == null)
                {
                    webView.IsVisible = false;
                    viewFooter.IsVisible = false;
                    webContent = string.Empty;
                    AppsHelper.LoadingHide();
                    Application.Current.MainPage = new NavigationPage(new LoginF5Page());
                }
                if (Device.RuntimePlatform == "Android" && webContent.Contains("ERR_CONNECTION_RESET"))
                {
                    webView.IsVisible = false;
                    viewFooter.IsVisible = false;
                    AppsHelper.LoadingHide();
                    Application.Current.MainPage = new NavigationPage(new Views.Login.LoginF5Page());
                }

                // URLs carrying an error code or a logout mark restart the flow, but the checks
                // below still run on the same content.
                if (args.Url.Contains("errorcode") || args.Url.Contains("logout"))
                {
                    webView.IsVisible = false;
                    viewFooter.IsVisible = false;
                    AppsHelper.LoadingHide();
                    ReloadPage();
                }
                

                // The SMS-code page is matched by its text, not its URL; it is shown with the
                // footer hidden, and the method returns before any token or policy handling.
                if (webContent.ToLower().Contains("par sms"))
                {
                        this.isHasSmsInputValue = true;
                        this.webView.IsVisible = true;
                        this.viewFooter.IsVisible = false;
                        AppsHelper.LoadingHide();
                        return;
                }


                // First arrival at the token endpoint: if the body is already a token or error
                // response, it is handed to OnLogin without showing the web form.
                if (!this.isF5AleardyOpen && args.Url == "https://mobileapi.example/Token")
                {
                    if (webContent.Contains("access_token") || webContent.Contains("error_description"))
                    {
                        webView.IsVisible = false;
                        await OnLogin();
                        return;
                    }
                    
                }

                // The policy form is shown and prefilled: the device identifier is written into
                // the input with id input_3 by JavaScript before the form becomes visible.
                if (args.Url == "https://mobileapi.example/my.policy" && !this.isHasSmsInputValue)
                {
                    isF5AleardyOpen = true;
                    string uid = DependencyService.Get<IDevice>().GetIdentifier();
                    await webView.EvaluateJavaScriptAsync("document.getElementById('input_3').value = '" + uid + "'");
                    MessagingService.Current.SendMessage("Message_ExitFullScreen");
                    webView.IsVisible = true;
                    viewFooter.IsVisible = true;
                    AppsHelper.LoadingHide();
                    return;
                }

                // A return to the token endpoint after the policy form means the web sign-in
                // finished; the MRHSession cookie is kept in Settings before the token JSON is
                // processed.
                if (isF5AleardyOpen && args.Url == "https://mobileapi.example/Token")
                {
                    webView.IsVisible = false;
                    foreach (Cookie cookie in args.Cookies)
                    {
                        if (cookie.Name == "MRHSession")
                        {

                            Settings.MRHSession = cookie.Value;
                        }
                    }
                    await OnLogin();
                }
            }
            catch (Exception ex)
            {
                // Any failure while handling the page is reported and the flow restarts from the
                // token endpoint.
                AppsHelper.Snack(ex.Message, 5000, ex);

                ReloadPage();
            }
        }

        #endregion
        #region Methods
        /// <summary>
        /// Turns the token endpoint's body text into a login result, stores the session in
        /// Settings, and picks the next root page from the user info.
        /// </summary>
        private async Task OnLogin()
        {
            try
            {

            if (string.IsNullOrEmpty(webContent))
                return;

            if (webContent.ToLower().Contains("access_token"))
            {
                // The body text is made parseable by turning escaped quotes (\") into plain quotes
                // before JsonConvert reads it.
                webContent = webContent.Replace("\\\"", "\"");
                webContent = webContent.Replace("\\\\\"", "\\\"");

                LoginResultModel loginResultModel = JsonConvert.DeserializeObject<LoginResultModel>(webContent);
                if (loginResultModel == null)
                {
                    string strMessage = "Nom d'utilisateur ou mot de passe incorrect.";

                    AppsHelper.Snack(strMessage, 5000);
                    return;
                }
                if (loginResultModel.error_description?.Length > 0)
                {
                    await AppsHelper.Alert(loginResultModel.error_description, "", "OK");
                    return;
                }
                if (!AppsHelper.AreInputsFilled(new string[] { loginResultModel.access_token }, null))
                {
                    string strMessage = "Token est vide";

                    AppsHelper.Snack(strMessage, 5000);
                    return;
                }

                // A different user than the one stored clears the remembered list of clicked apps.
                if (!Settings.userName.Equals(loginResultModel.userName))
                    Settings.ClickedAppsList = string.Empty;
                Settings.auth = loginResultModel.access_token;
                Settings.RefreshToken = loginResultModel.refresh_token;
                // Expiry is absolute local time. Example: expires_in 3600 received at 10:00 stores
                // 11:00, formatted as text with the current culture.
                DateTime tokenValidUntil =DateTime.Now.AddSeconds(loginResultModel.expires_in);
                Settings.userName = loginResultModel.userName;
                Settings.TokenValidUntil = tokenValidUntil.ToString(); 
                Settings.Expires = loginResultModel.expires;
                Settings.WsErrorMessageCode = loginResultModel.WsErrorMessageCode;
                // Drops the first and last character, e.g. "[a,b]" becomes "a,b"; a value shorter
                // than two characters throws and ends in the catch below.
                Settings.ServiceParProfil = loginResultModel.ServiceParProfil.Substring(1, loginResultModel.ServiceParProfil.Count() - 2);
                Settings.UserInfo = loginResultModel.UserInfo;
                Settings.AuthorizedWsServices = loginResultModel.authorizedWsServices;
                Settings.DeviceWidth = this.Width.ToString();
                Settings.DeviceHeight = this.Height.ToString();
                // Local session validity is a fixed 20 minutes from now, independent of the token
                // lifetime.
                Settings.ValidSession = DateTime.Now.AddMinutes(20).ToString();

                    AppsHelper.LoadingHide();
                    // Routing: a non-AD account on its first connection must set a password first;
                    // every other case goes to the main tabs if the mobile privacy terms were
                    // accepted, or to the privacy page if not.
                    if (App.UserInfo.IsNonADAccount)
                {
                    if (App.UserInfo.IsNonADAccountFirstConnexion)
                    {
                            Application.Current.MainPage = new NavigationPage(new SingUpSetPassword());
                    }
                    else
                    {

                            if (App.UserInfo.HasAcceptedCNDPMobile)
                                Application.Current.MainPage = new NavigationPage(new TabbedPagePrincipale());
                            else
                                Application.Current.MainPage = new NavigationPage(new ConfidentialitePage());
                    }
                }
                else
                {
                    if (App.UserInfo.HasAcceptedCNDPMobile)
                            Application.Current.MainPage = new NavigationPage(new TabbedPagePrincipale());
                    else
                            Application.Current.MainPage = new NavigationPage(new ConfidentialitePage());
                }
            }
            else if (webContent.ToLower().Contains("error_description"))
            {
                webContent = webContent.Replace("\\\"", "\"");
                webContent = webContent.Replace("\\\\\"", "\\\"");

                // On an error response, the stored session is wiped; the user returns to a fresh
                // login page after dismissing the alert, and no alert or navigation happens if the
                // description is empty.
                LoginResultModel loginResultModel = JsonConvert.DeserializeObject<LoginResultModel>(webContent);

                    AppsHelper.LoadingHide();
                    Settings.ClearSettings();

                    if (!string.IsNullOrEmpty(loginResultModel.error_description))
                        UserDialogs.Instance.Alert(new AlertConfig
                        {
                            Title = "",
                            Message = loginResultModel.error_description,
                            OkText = "Ok",
                            OnAction = () =>
                            {
                                Application.Current.MainPage = new NavigationPage(new LoginF5Page());
                            }
                        });
            }
                
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
        /// <summary>
        /// Checks connectivity, updates the isConnected field, and switches between the
        /// network-error view and the normal view; its return value gates ReloadPage.
        /// </summary>
        private bool IsConnected()
        {
            // This local shadows the field of the same name; the field is set separately in each
            // branch.
            bool isConnected = AppsHelper.IsConnected();
            if (!isConnected)
            {
                string strMessage = "Aucune connexion Internet";
                viewNetwork.IsVisible = true;
                webView.IsVisible = false;
                txtMessage.Text = strMessage;
                viewFooter.IsVisible = false;
                this.isConnected = false;
                AppsHelper.LoadingHide();
                return false;
            }
            else
            {
                viewNetwork.IsVisible = false;
                this.isConnected = true;
                return true;
            }
        }

       

        /// <summary>
        /// Restarts sign-in: it clears the stored settings, reloads the token endpoint, and arms
        /// the timeout; offline it only shows a message and leaves the page as it is.
        /// </summary>
        private void ReloadPage()
        {
            this.isHasSmsInputValue = false;
            if (IsConnected())
            {
                webView.IsVisible = false;
                viewFooter.IsVisible = false;
                Settings.ClearSettings();
                webView.Source = new UrlWebViewSource
                {
                    Url = "https://mobileapi.example/Token"
                };
                // The timer is started here as well as in OnNavigating, because the isConnected
                // check there may skip it.
                timer.Start();
                AppsHelper.LoadingShow();
            }
            else
            {
                AppsHelper.Snack("Vous n'êtes pas connéctés !", 5000);
                AppsHelper.LoadingHide();
            }
        }
        #endregion
        #region Event Handler
        void ReloadClicked(System.Object sender, System.EventArgs e)
        {
            ReloadPage();
        }
        void RefreshView_Refreshing(object sender, EventArgs e)
        {
            // ReloadPage only starts the load and returns, so the refresh spinner is cleared right
            // away; OnNavigated clears it again when the load ends.
            refreshView.IsRefreshing = true;
            ReloadPage();
            refreshView.IsRefreshing = false;
        }

        private async void GuestClicked(object sender, EventArgs e)
        {
            try
            {
                // Guest access opens as a modal over the current root; a failed push is shown as a
                // snackbar.
                await Application.Current.MainPage.Navigation.PushModalAsyncSingle(new GuestPage());
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        private async void Confidentialite_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Opens the privacy page modally from the sign-in screen without changing the root
                // page.
                await Application.Current.MainPage.Navigation.PushModalAsyncSingle(new ConfidentialitePage());
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        private async void Info_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Opens the welcome/info page modally; errors are only reported, and the sign-in
                // state is left unchanged.
                await Application.Current.MainPage.Navigation.PushModalAsyncSingle(new WelcomePage());
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }


        #endregion
    }
}
