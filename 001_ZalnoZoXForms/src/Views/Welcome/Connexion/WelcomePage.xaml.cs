/*
 * Shows a modal welcome sequence of two content views, where Position tracks the current view and
 * sets the action button's label. The button moves Position forward until the last view, then
 * closes the modal. On appearing, the page recolours the navigation bar and broadcasts a status
 * bar colour; on resize, it scales the animation to the page's shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FormsToolkit;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Welcome.Connexion
{ 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomePage : ContentPage
    {
        #region Properties

        /// <summary>
        /// Filled in the constructor before BindingContext is set; Position's setter reads its
        /// count, so it must not be null when Position changes.
        /// </summary>
        public List<ContentView> ListPages { get; set; }

        int position;
        public int Position
        {
            get => position;
            set
            {
                position = value;
                OnPropertyChanged(nameof(Position));
                // With two views, index 0 keeps "SUIVANT" and index 1 switches to "TERMINER"; an
                // index past the end leaves the label unchanged.
                if (Position < ListPages.Count() - 1)
                {
                    if (txtSuivant.CBText != "SUIVANT")
                        txtSuivant.CBText = "SUIVANT";
                    return;
                }
                if(Position == ListPages.Count() - 1)
                    txtSuivant.CBText = "TERMINER";
            }
        }

        #endregion


        public WelcomePage()
        {
            InitializeComponent();
            // Set before BindingContext so bindings that read ListPages find it filled.
            ListPages = new List<ContentView>
            {
                new Welcome1(),
                new Welcome2()
            };
            BindingContext = this;
        }

        #region Methods

        protected override void OnAppearing()
        {
            base.OnAppearing();

            #region Message (Send) Change Color Statut Bar
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["BarBackgroundColor"];
            ((NavigationPage)Application.Current.MainPage).BarTextColor = (Color)Application.Current.Resources["BarBackgroundColor"];
            // Sent under the "ChangeStatutBarColor" key with the Primary resource, for any
            // subscriber to apply.
            MessagingService.Current.SendMessage<Color>("ChangeStatutBarColor", (Color)Application.Current.Resources["Primary"]);
            #endregion
        }

        #region AnimationView
        /// <summary>
        /// Last allocated size, so the animation is resized only when the size changes.
        /// </summary>
        double width = 0;
        double height = 0;

        bool isAnimationViewHeightChanged;

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (Width <= 0 || height <= 0 || width != this.width || height != this.height)
            {
                this.width = width;
                this.height = height;

                // A page 360 wide and taller than wide gets a height of 120 at normal scale; wider
                // than tall, 720 wide gives 120 stretched 2.5 times.
                if (Height > width)
                {
                    animationView.HeightRequest = Width / 3;
                    animationView.ScaleX = 1;
                }
                else
                {
                    animationView.HeightRequest = Width / 6;
                    animationView.ScaleX = 2.5;
                }
            }
        }
        #endregion

        #endregion

        #region Events

        async void Close_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        async void Suivant_Clicked(object sender, EventArgs e)
        {
            try
            {
                // From index 0 this moves to 1; on the last index the modal is popped instead.
                if (Position < ListPages.Count() - 1)
                    Position++;
                else
                    await Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
                // Shows any error in a snackbar for 5000 so the handler never throws.
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        #endregion
    }
}
