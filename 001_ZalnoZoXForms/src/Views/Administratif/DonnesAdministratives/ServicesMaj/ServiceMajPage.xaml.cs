/*
 * Shows a menu of administrative update services bound to a shared AdministratifViewModel,
 * animating its buttons into place when the page appears and moving them back to their start
 * offsets when it disappears. OnAppearing builds spring animations whose start offsets come from
 * the laid-out sizes of viewServices and each button, and OnDisappearing sets those same offsets
 * again so the next entrance starts from them. Each button handler pushes a form page that
 * receives the same view model, so the forms share its state. The history handler also removes the
 * page below this one from the navigation stack.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.ViewModels;
using FormsToolkit;
using ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.ChangementAdresse;
using ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.ChangementRIB;
using ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.DeclarationNaissance;
using ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.DeclarationMariage;

namespace ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceMajPage : BasePage
    {
        private AdministratifViewModel Vm;
        /// <summary>
        /// Gap subtracted from the vertical start offsets of the birth and marriage buttons.
        /// </summary>
        private double spaceBetweenUnivers = 2.5;
        private Animation UniversAnimations;

        public ServiceMajPage(AdministratifViewModel vm)
        {
            InitializeComponent();

            UniversAnimations = new Animation();

            this.Vm = vm;
            BindingContext = Vm;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Posted to the main thread because the animations read control sizes and set UI
                // properties.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Skips building the animation while one named "UniversAnimation" is still
                    // running on this page, so two animations never drive the same properties.
                    if (!this.AnimationIsRunning("UniversAnimation"))
                    {
                        UniversAnimations.Add(0, 0.5, new Animation((f) => viewServices.Opacity = f, start: 0, end: 1));

                        // Example: a button 200 wide starts 100 to the right and springs back to
                        // 0, its laid-out position.
                        UniversAnimations.Add(0, 1, new Animation((f) => btnNaissance.TranslationX = f, start: btnNaissance.Width / 2, end: 0, Easing.SpringOut));
                        // Example: with viewServices 400 tall and the button 100 tall, it starts
                        // 400/2 - 100/2 - 2.5 = 147.5 below its place.
                        UniversAnimations.Add(0, 1, new Animation((f) => btnNaissance.TranslationY = f, start: viewServices.Height / 2 - btnNaissance.Height / 2 - spaceBetweenUnivers, end: 0, Easing.SpringOut));

                        UniversAnimations.Add(0, 1, new Animation((f) => btnMariage.TranslationX = f, start: -btnMariage.Width / 2, end: 0, Easing.SpringOut));
                        UniversAnimations.Add(0, 1, new Animation((f) => btnMariage.TranslationY = f, start: viewServices.Height / 2 - btnMariage.Height / 2 - spaceBetweenUnivers, end: 0, Easing.SpringOut));

                        UniversAnimations.Add(0, 1, new Animation((f) => btnRIB.TranslationX = f, start: -btnRIB.Width / 2, end: 0, Easing.SpringOut));
                        UniversAnimations.Add(0, 1, new Animation((f) => btnAdresse.TranslationX = f, start: btnAdresse.Width / 2, end: 0, Easing.SpringOut));
                        UniversAnimations.Add(0, 1, new Animation((f) => btnNumPhone.TranslationX = f, start: btnNumPhone.Width / 2, end: 0, Easing.SpringOut));

                        // The phone button comes from above instead: with the sizes above, it
                        // starts at -(400/2) + 100/2 = -150.
                        UniversAnimations.Add(0, 1, new Animation((f) => btnNumPhone.TranslationY = f, start: -(viewServices.Height / 2) + btnNumPhone.Height / 2, end: 0, Easing.SpringOut));

                        // The whole set runs for 800 ms, and the finished callback sets the panel
                        // opacity to 1.
                        UniversAnimations.Commit(this, "UniversAnimation", length: 800, finished: (x, y) =>
                            viewServices.Opacity = 1);
                    }
                });
            }
            catch (Exception e)
            {
                // Any error raised here is shown to the user as a five-second snack message.
                AppsHelper.Snack(e.Message, 5000, e);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Hides the panel and sets every offset to the start value used in OnAppearing, so
            // these two places must be kept in step.
            viewServices.Opacity = 0;

            btnNaissance.TranslationX = btnNaissance.Width / 2;
            btnNaissance.TranslationY = viewServices.Height / 2 - btnNaissance.Height / 2 - spaceBetweenUnivers;

            btnMariage.TranslationX = -btnMariage.Width / 2;
            btnMariage.TranslationY = viewServices.Height / 2 - btnMariage.Height / 2 - spaceBetweenUnivers;

            btnRIB.TranslationX = -btnRIB.Width / 2;
            btnAdresse.TranslationX = btnAdresse.Width / 2;
            btnNumPhone.TranslationX = btnNumPhone.Width / 2;
            btnNumPhone.TranslationY = -(viewServices.Height / 2) + btnNumPhone.Height / 2;
        }

        async void Historique_Clicked(object sender, System.EventArgs e)
        {
            // Allows the shared view model to load more items before the history page opens.
            Vm.CanLoadMore = true;
            // Removes the page just below this one (index Count - 2), which needs at least two
            // pages in the stack.
            Navigation.RemovePage(this.Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
            await Navigation.PushAsyncSingle(new HistoriqueDonnesAdministrativesPage(Vm));
        }

        async void DeclarerNaissance_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PushAsyncSingle(new DeclarationNaissancePage(Vm));
        }

        async void DeclarationMariage_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PushAsyncSingle(new DeclarationMariagePage(Vm));
        }

        async void ChangementAdresse_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PushAsyncSingle(new ChangementAdressePage(Vm));
        }

        async void ChangementRIB_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PushAsyncSingle(new ChangementRIBPage(Vm));
        }

        async void ChangementNumPhone_Clicked(object sender, System.EventArgs e)
        {
            // Shows a five-second notice that the service is not yet available and does not
            // navigate.
            AppsHelper.Snack("Ce service sera bientôt disponible", 5000, null);
        }
    }
}
