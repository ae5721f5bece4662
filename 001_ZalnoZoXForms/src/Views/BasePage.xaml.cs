/*
 * Abstract base for pages that forwards appearing, disappearing and back-button calls to a
 * ViewModelBase binding context, and manages a content view that loads asynchronously. The first
 * size allocation with a positive size and a set viewContenuAsync subscribes the two overridable
 * handlers and raises the load event once. HidePageAsync builds a "no result" panel the first time
 * it is called, with a retry button that raises the reload event, and pushes the content down out
 * of place. ShowPageAsync then animates the content back, while ShowReloadAsync blanks it and
 * hands back the panel instead. The shake fields are shared state left to subclasses.
 */
using System;
using FFImageLoading.Forms;
using ZalnoZo.XForms.ViewModels;
using ZalnoZo.XForms.Controles;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public abstract class BasePage : ContentPage
    {

        #region Constructor
        public BasePage() : base()
        {  

        }
        #endregion

        //Détection du shake
        protected readonly int ShakeDetectionTimeLapse;
        protected readonly double ShakeThreshold;
        protected bool hasUpdated = false;
        protected DateTime lastUpdate;
        protected double lastX = 0.0f, lastY = 0.0f, lastZ = 0.0f;
        protected bool IsShakeActionRunning = false;

        private Label labelTitre;

        public event EventHandler ParamsShakeAcquired;
        public event EventHandler ParamsLoadAcquired;
        public event EventHandler ParamsReloadAcquired;

        public View viewContenuAsync;
        public StackLayout viewAucunResultat;
        public CustomButton btnReessayer;
        public CachedImage imageReessayer;
        public Label txtReessayer;

        protected bool isSizeAllocated = false;

        public Color NavColor { get; set; }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reset on every appearance so shake tracking starts again rather than continuing from
            // an earlier visit.
            hasUpdated = false;
            if (BindingContext is ViewModelBase dataContext)
                dataContext.OnAppearing();
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            if (BindingContext is ViewModelBase dataContext)
                dataContext.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            if (BindingContext is ViewModelBase dataContext)
                dataContext.OnBackButtonPressed();

            // The view model is only notified; the returned value still comes from the base page,
            // so the view model cannot cancel the back navigation.
            return base.OnBackButtonPressed();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Runs at most once because isSizeAllocated is set afterwards, so it fires after the
            // first layout. For example, an initial 0x0 pass is skipped, a 360x640 pass triggers
            // the load, and later resizes or rotations do nothing.
            if (width > 0 && Height > 0 && viewContenuAsync != null && !isSizeAllocated)
            {
                ParamsLoadAcquired += OnPageParamsLoadAcquired;
                ParamsReloadAcquired += OnPageParamsReLoadAcquired;
                // The handler was subscribed just above, so this calls OnPageParamsLoadAcquired
                // synchronously with null event arguments.
                ParamsLoadAcquired?.Invoke(this, null);
                isSizeAllocated = true;
            }
        }

        /// <summary>
        /// Empty hook that subclasses override to load their data after the first valid layout.
        /// </summary>
        public virtual void OnPageParamsLoadAcquired(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// Empty hook reached by the reload event, which the retry button raises.
        /// </summary>
        public virtual void OnPageParamsReLoadAcquired(object sender, EventArgs e)
        {

        }

        public void HidePageAsync(View view, Color navColor, bool showbtnReessayer = false)
        {
            // The panel is created only once, so navColor only sets the button colour on the first
            // call and later calls reuse the same controls.
            if (viewAucunResultat == null)
            {
                viewAucunResultat = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(50, 0),
                    Spacing = 10,
                };

                imageReessayer = new CachedImage
                {
                    Opacity = 0.2,
                    Source = "iconNotFound.png",
                    ErrorPlaceholder = "info.png",
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 60,
                    WidthRequest = 60
                }; 

                txtReessayer = new Label
                {
                    Opacity = 0.2,
                    Text = "Aucun résultat trouvé !",
                    TextColor = (Color)Application.Current.Resources["DarkTextColor"],
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Start,
                    FontAttributes = FontAttributes.Bold
                };

                btnReessayer = new CustomButton
                {
                    CBText = "RÉESSAYER",
                    CBPadding = new Thickness(10),
                    CBHasShadow = false,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    CBTextColor = navColor,
                };

                viewAucunResultat.Children.Add(imageReessayer);
                viewAucunResultat.Children.Add(txtReessayer);
                viewAucunResultat.Children.Add(btnReessayer);

                // Raises the reload event, which reaches OnPageParamsReLoadAcquired once
                // OnSizeAllocated has subscribed it.
                btnReessayer.Clicked += (sender, e) =>
                {
                    ParamsReloadAcquired?.Invoke(this, null);
                };
            }

            // Offsets the content by its own height, so a 500-unit-tall view gets TranslationY
            // 500, ready for ShowPageAsync to slide it back.
            viewContenuAsync.TranslationY = viewContenuAsync.Height;
        }

        protected View ShowPageAsync()
        {
            try
            {
                var aAnimate = new Animation();
                // Both child animations cover 0.2 to 1 of the 1000 ms run, so they start after 200
                // ms. The slide goes from half the current offset to Y, for example from 250 to 0
                // when TranslationY is 500 and Y is 0.
                aAnimate.Add(0.2, 1, new Animation(f => viewContenuAsync.Opacity = f, 0, 1));
                aAnimate.Add(0.2, 1, new Animation(f => viewContenuAsync.TranslationY = f, viewContenuAsync.TranslationY / 2, viewContenuAsync.Y, Easing.CubicOut));

                aAnimate.Commit(this, "ShowPageAnimation", 16, 1000, null, null);

                // The view is returned at once; the animation continues after the method returns.
                return viewContenuAsync;
            }
            catch (Exception ex)
            {
                // Errors are shown in a five-second snackbar, and null is returned so the caller
                // gets no view.
                AppsHelper.Snack(ex.Message, 5000, ex);
                return null;
            }
        }

        protected View ShowReloadAsync()
        {
            // The content is made invisible and put back in place, and the caller gets the
            // no-result panel to display instead.
            viewContenuAsync.Opacity = 0;
            viewContenuAsync.TranslationY = 0;
            return viewAucunResultat;
        }


        #region PRIVATE METHODS

        private void CheckIsSessionValid()
        {
        }

        #endregion

        #region EVENT HANDLERS
        /// <summary>
        /// Raises the same reload event as the retry button's lambda.
        /// </summary>
        private void OnReessayerClicked(object sender, EventArgs e)
        {
            ParamsReloadAcquired?.Invoke(this, null);
        }
        #endregion

    }
}
