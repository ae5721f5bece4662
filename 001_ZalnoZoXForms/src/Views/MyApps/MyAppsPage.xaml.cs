/*
 * Home page that shows the espace tiles (Social, Medical, Day to Day, Administratif, Manager) and
 * opens an EspacesPage for the tapped one. The constructor loads local apps, refreshes the top
 * apps list and sets tile visibility from App.ServiceParProfil and App.AuthorizedWsServices.
 * OnDisappearing hides the tile container and moves tiles off their place, and OnAppearing springs
 * them back with one shared animation, sets the navigation bar colours and refreshes the top apps.
 * When no authorized services are known yet, an SMS validation popup is shown, and its event runs
 * GenerateEspaces again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FormsToolkit;
using ZalnoZo.XForms.Helpers;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Views.Espaces;
using ZalnoZo.XForms.Views.Login;
using Plugin.Settings.Abstractions;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ZalnoZo.XForms.Views.MyApps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAppsPage : BasePage
    {
        #region Attributes

        LastAppsViewModel VmTopApps;

        /// <summary>
        /// These four flags are read only by the Social auto-open check in OnAppearing, which needs
        /// SocialVisible set and the other three clear.
        /// </summary>
        bool AdministratifVisible = false;
        bool SocialVisible = false;
        bool MedicalVisible = false;
        bool DayToDayVisible = false;
        bool ManagerVisible = false;
        /// <summary>
        /// Gap, in device units, subtracted from or added to each vertical start offset so that
        /// tiles start slightly apart.
        /// </summary>
        double spaceBetweenUnivers = 2.5;

        /// <summary>
        /// One Animation object is filled with child animations in OnAppearing and committed under
        /// the name "UniversAnimation".
        /// </summary>
        Animation UniversAnimations;

        /// <summary>
        /// Makes the automatic push of the Social espace happen at most once per page instance.
        /// </summary>
        bool isSocialInit = false;
        /// <summary>
        /// Set by GenerateEspaces; when true, Medical and Social only slide horizontally in the
        /// appearing animation.
        /// </summary>
        bool isManager = false;

        DtoEspace espace;


        #endregion Attributes

        #region Properties
        #endregion Properties

        #region Constructor

        public MyAppsPage()
        {
            InitializeComponent();
            // The page draws its own header, so the bar is hidden; the empty back title applies to
            // pages pushed from here.
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetBackButtonTitle(this, string.Empty);


            UniversAnimations = new Animation();


            #region Fréquemment utilisés
            AppsHelper.InitLocalApps();
            #endregion Fréquemment utilisés

            TopAppsList.Refresh(); // Refresh Top Apps ( Recurrent, between connections )

            GenerateEspaces();            

        }
        #endregion Constructor

        #region Events


        /// <summary>
        /// Puts the container and two tiles at their animation start values, so the next appearance
        /// starts from there. Example: tile Width 160, Height 196, container Height 400 gives
        /// Administratif X = 80 and Y = 200 - 98 - 2.5 = 99.5.
        /// </summary>
        protected override void OnDisappearing()
        {
            viewEspaces.Opacity = 0;
            viewEspaceAdministratif.TranslationX = (viewEspaceAdministratif.Width / 2);
            viewEspaceAdministratif.TranslationY = (viewEspaces.Height / 2) - (viewEspaceAdministratif.Height / 2) - spaceBetweenUnivers;

            viewEspaceDa2Day.TranslationX = 0 - (viewEspaceDa2Day.Width / 2);
            viewEspaceDa2Day.TranslationY = (viewEspaces.Height / 2) - (viewEspaceDa2Day.Height / 2) - spaceBetweenUnivers;


            base.OnDisappearing();


        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {

                Device.BeginInvokeOnMainThread(async () =>

                {
                    // Skips the animation while an earlier commit under the same name is still
                    // running, for example when the page reappears within 800 ms.
                    if (!this.AnimationIsRunning("UniversAnimation"))
                    {
                        scrollMyApps.ScrollToAsync(0, 0, true);

                        // Opacity uses child span 0 to 0.5, so it reaches 1 in the first 400 ms of
                        // the 800 ms run; the slides use the full span.
                        UniversAnimations.Add(0, 0.5, new Animation(v => viewEspaces.Opacity = v, 0, 1));
                        UniversAnimations.Add(0, 1, new Animation(v => viewEspaceAdministratif.TranslationX = v, (viewEspaceAdministratif.Width / 2), 0, Easing.SpringOut));
                        UniversAnimations.Add(0, 1, new Animation(v => viewEspaceAdministratif.TranslationY = v, (viewEspaces.Height / 2) - (viewEspaceAdministratif.Height / 2) - spaceBetweenUnivers, 0, Easing.SpringOut));

                        UniversAnimations.Add(0, 1, new Animation(v => viewEspaceDa2Day.TranslationX = v, 0 - (viewEspaceDa2Day.Width / 2), 0, Easing.SpringOut));
                        UniversAnimations.Add(0, 1, new Animation(v => viewEspaceDa2Day.TranslationY = v, (viewEspaces.Height / 2) - (viewEspaceDa2Day.Height / 2) - spaceBetweenUnivers, 0, Easing.SpringOut));

                        // Medical and Social start from the top half (negative Y), Administratif
                        // and Day to Day from the bottom half; each slides to 0.
                        UniversAnimations.Add(0, 1, new Animation(v => viewEspaceMedical.TranslationX = v, 0 - (viewEspaceMedical.Width / 2), 0, Easing.SpringOut));

                        if (!isManager)
                            UniversAnimations.Add(0, 1, new Animation(v => viewEspaceMedical.TranslationY = v, 0 - (viewEspaces.Height / 2) + (viewEspaceMedical.Height / 2) + spaceBetweenUnivers, 0, Easing.SpringOut));


                        UniversAnimations.Add(0, 1, new Animation(v => viewEspaceSocial.TranslationX = v, viewEspaceSocial.Width / 2, 0, Easing.SpringOut));

                        if (!isManager)
                            UniversAnimations.Add(0, 1, new Animation(v => viewEspaceSocial.TranslationY = v, 0 - (viewEspaces.Height / 2) + (viewEspaceSocial.Height / 2) + spaceBetweenUnivers, 0, Easing.SpringOut));

                        UniversAnimations.Add(0, 1, new Animation(v => viewEspaceManager.TranslationX = v, viewEspaceManager.Width / 2, 0, Easing.SpringOut));
                        // The Manager offset has no spaceBetweenUnivers term, unlike the other
                        // tiles.
                        UniversAnimations.Add(0, 1, new Animation(v => viewEspaceManager.TranslationY = v, 0 - (viewEspaces.Height / 2) + (viewEspaceManager.Height / 2), 0, Easing.SpringOut));

                       

                        // Ticks every 16 ms for 800 ms; the finish callback sets opacity to 1
                        // whether the animation completes or is cancelled.
                        UniversAnimations.Commit(this, "UniversAnimation", 16, 800, finished: (x, y) => { viewEspaces.Opacity = 1; });

                    }
                    if (!AdministratifVisible && SocialVisible && !MedicalVisible && !DayToDayVisible)
                    {
                        viewEspaceSocial.IsVisible = true;
                        if (!isSocialInit)
                        {
                            isSocialInit = true;
                            // The return skips the bar colours, the top apps refresh and the SMS
                            // check for this appearance; they run on the next OnAppearing.
                            await Application.Current.MainPage.Navigation.PushAsyncSingle(new EspacesPage(AppEcpace.SOCIAL, "Espace Social", (Color)Application.Current.Resources["GreenColor"]), true);
                            return;
                        }

                    }

                    ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["BarBackgroundColor"];
                    ((NavigationPage)Application.Current.MainPage).BarTextColor = (Color)Application.Current.Resources["BarBackgroundColor"];
                    // Subscribers to "ChangeStatutBarColor" receive the DarkTextColor resource.
                    MessagingService.Current.SendMessage<Color>("ChangeStatutBarColor", (Color)Application.Current.Resources["DarkTextColor"]);

                    TopAppsList.Refresh(); // Refresh Top Apps ( Recurrent, between connections )

                    // A null service list means the validation has not been done; the popup's
                    // ParamsVallMachineAcquired event calls GenerateEspaces so the tiles follow
                    // the new values.
                    if (App.AuthorizedWsServices == null)
                    {
                        var validationSMSPopUp = new ValidationSMSPopUp();
                        validationSMSPopUp.ParamsVallMachineAcquired += OnParamsVallMachineAcquired;
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushPopupAsyncSingle(validationSMSPopUp, true);
                        // Set only after the popup push has completed.
                        Settings.WsErrorMessageCode = "IGNORER";
                    }
                });

            }
            catch (Exception ex)
            {
                // Only catches what is thrown before BeginInvokeOnMainThread returns; exceptions
                // inside the queued lambda are raised later on the main thread and do not reach
                // here.
                AppsHelper.Snack(ex.Message, 5000, ex);

            }
        }
        /// <summary>
        /// Sets tile visibility from the profile and the authorized services. The assignments after
        /// each check decide the final state of Social, Medical and Administratif, which are shown;
        /// Day to Day follows the profile and Manager follows isManager.
        /// </summary>
        void GenerateEspaces()
        {
            #region Espaces
            List<View> espaces = new List<View>();

            espaces.Add(viewEspaceSocial);
            espaces.Add(viewEspaceMedical);
            espaces.Add(viewEspaceDa2Day);
            espaces.Add(viewEspaceAdministratif);
            espaces.Add(viewEspaceManager);

            AppsHelper.DivisibleViews(espaces);

            DtoApiProfile profil = App.ServiceParProfil;
            List<DtoApiProfile> res = App.AuthorizedWsServices;


            if (profil != null)
            {
                // The enum name is compared with CodeUnivers, so Social shows when any profile
                // service has CodeUnivers "SOCIAL"; an empty ListeServices gives false.
                viewEspaceSocial.IsVisible = profil.ListeServices.Where(x => x.CodeUnivers == AppEcpace.SOCIAL.ToString()).ToList().Any();
                viewEspaceMedical.IsVisible = profil.ListeServices.Where(x => x.CodeUnivers == AppEcpace.MEDICAL.ToString()).ToList().Any();
                viewEspaceDa2Day.IsVisible = profil.ListeServices.Where(x => x.CodeUnivers == AppEcpace.DAY2DAY.ToString()).ToList().Any();
            }

            viewEspaceSocial.IsVisible = true;
            viewEspaceMedical.IsVisible = true;

            if (res != null)
            {
                // True only if one entry has profil 2 and also holds a service with CodeUnivers
                // "ADMINISTRATIF"; matches spread over two entries do not count.
                viewEspaceAdministratif.IsVisible = res.Where(x => x.profil.Equals(2) && x.ListeServices.Where(y => y.CodeUnivers.Equals("ADMINISTRATIF")).ToList().Any()).ToList().Any();
                // Any entry with profil 5 makes the user a manager; the Manager tile keeps its
                // XAML visibility when res is null.
                this.isManager = res.Where(x => x.profil.Equals(5)).ToList().Any();
                viewEspaceManager.IsVisible = isManager;
            }
            // Cleared on every visibility rebuild, including the one started by the popup event.
            App.IsLogout = false;

            viewEspaceAdministratif.IsVisible = true; // Forced for Demo pupose
            #endregion Espaces
        }

        /// <summary>
        /// Recomputes tile visibility from the current App values after the popup has acquired its
        /// parameters.
        /// </summary>
        private void OnParamsVallMachineAcquired(object sender, EventArgs e)
        {
            GenerateEspaces();
        }

        /// <summary>
        /// Each tap handler pushes an EspacesPage built from the espace code, a title and a colour
        /// resource; unlike the Social auto-open, these calls do not pass the extra true argument.
        /// </summary>
        async void GestureEspaceAdministratives_Tapped(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushAsyncSingle(new EspacesPage(AppEcpace.ADMINISTRATIF, "Espace Administratif", (Color)Application.Current.Resources["BlueColor"]));

        }

        async void GestureEspaceMedical_Tapped(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushAsyncSingle(new EspacesPage(AppEcpace.MEDICAL, "Espace Médical", (Color)Application.Current.Resources["RedColor"]));

        }

        async void GestureEspaceSocial_Tapped(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushAsyncSingle(new EspacesPage(AppEcpace.SOCIAL, "Espace Social", (Color)Application.Current.Resources["GreenColor"]));

        }
        async void GestureEspaceDayToDay_Tapped(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushAsyncSingle(new EspacesPage(AppEcpace.DAY2DAY, "Espace Day to Day", (Color)Application.Current.Resources["DarkBlueColor"]));

        }

        /// <summary>
        /// Manager reuses the BlueColor resource that Administratif also uses.
        /// </summary>
        async void GestureEspaceManager_Tapped(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushAsyncSingle(new EspacesPage(AppEcpace.MANAGER, "Espace Manager", (Color)Application.Current.Resources["BlueColor"]));
        }



        #endregion Events
    }
}
