/*
 * A Grid-based control that exposes its text, image sources, colors, margin and effect layout as
 * two-way bindable properties. After a delay it starts an endlessly repeating scale animation on
 * the imgEffect element, and when tapped it plays a short press effect before raising Clicked.
 * InitializeComponent must run before InfiniteScale, because the animation callbacks write to
 * imgEffect, which the XAML half creates.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Controles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomEspaceButton : Grid
    {
        /// <summary>
        /// Each property is registered under the name of its CB-prefixed wrapper below, with this
        /// control as owner and two-way binding as the default mode.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create("CBText", typeof(string), typeof(CustomEspaceButton), default(string), BindingMode.TwoWay);
        public static readonly BindableProperty SourceProperty = BindableProperty.Create("CBSource", typeof(string), typeof(CustomEspaceButton), default(string), BindingMode.TwoWay);
        public static readonly BindableProperty BackgroundProperty = BindableProperty.Create("CBBackground", typeof(string), typeof(CustomEspaceButton), default(string), BindingMode.TwoWay);
        public static readonly BindableProperty BackgroundEffectProperty = BindableProperty.Create("CBBackgroundEffect", typeof(string), typeof(CustomEspaceButton), default(string), BindingMode.TwoWay);
        public static readonly BindableProperty EffectVerticalOptionsProperty = BindableProperty.Create("CBEffectVerticalOptions", typeof(LayoutOptions), typeof(CustomEspaceButton), LayoutOptions.Start, BindingMode.TwoWay);
        public static readonly BindableProperty EffectHorizontalOptionsProperty = BindableProperty.Create("CBEffectHorizontalOptions", typeof(LayoutOptions), typeof(CustomEspaceButton), LayoutOptions.Start, BindingMode.TwoWay);
        /// <summary>
        /// The delay is in seconds, because InfiniteScale multiplies it by 1000 (default 1 gives
        /// 1000 ms).
        /// </summary>
        public static readonly BindableProperty EffectDelayProperty = BindableProperty.Create("CBEffectDelay", typeof(int), typeof(CustomEspaceButton), 1, BindingMode.TwoWay);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create("CBBackgroundColor", typeof(Color), typeof(CustomEspaceButton), Color.Transparent, BindingMode.TwoWay);
        public static readonly BindableProperty MarginProperty = BindableProperty.Create("CBMargin", typeof(Thickness), typeof(CustomEspaceButton), new Thickness(0, 0, 0, 0), BindingMode.TwoWay);
        public CustomEspaceButton()
        {
            InitializeComponent();

            // Not awaited, so the constructor returns while the delay is still pending;
            // CBEffectDelay is read synchronously on entry, so the delay uses the value held at
            // construction.
            InfiniteScale();
        }

        public async void InfiniteScale()
        {
            await System.Threading.Tasks.Task.Delay(CBEffectDelay * 1000);

            // Next(10) yields 0 to 9, so values 0 to 4 pick the enlarge variant and 5 to 9 pick
            // the shrink variant, each with equal odds.
            if (new Random().Next(10) < 5)
            {
                // Returning when an animation of this name is already committed keeps a second
                // loop from being stacked on the same element.
                if (this.AnimationIsRunning("EnlargeEffectAnimation"))
                    return;

                Animation _animation = new Animation();

                // Over the 40000 ms length, 0 to 0.3 is the first 12 s (scale 1 to 1.5), 0.3 to
                // 0.7 the next 16 s (1.5 to 0.9) and the last 12 s goes back to 1, so each pass
                // ends at its starting scale and the repeat has no jump.
                _animation.Add(0, 0.3, new Animation(f => imgEffect.Scale = f, 1, 1.5));
                _animation.Add(0.3, 0.7, new Animation(f => imgEffect.Scale = f, 1.5, 0.9));
                _animation.Add(0.7, 1, new Animation(f => imgEffect.Scale = f, 0.9, 1));

                // The repeat callback always returns true, so the loop runs until the named
                // animation is aborted.
                _animation.Commit(this, "EnlargeEffectAnimation",
                    length: 40000, repeat: () => true);
            }
            else
            {
                if (this.AnimationIsRunning("ShrinkEffectAnimation"))
                    return;

                Animation _animation = new Animation();

                // The same timing as the enlarge variant, with the dip to 0.9 before the peak of
                // 1.5.
                _animation.Add(0, 0.3, new Animation(f => imgEffect.Scale = f, 1, 0.9));
                _animation.Add(0.3, 0.7, new Animation(f => imgEffect.Scale = f, 0.9, 1.5));
                _animation.Add(0.7, 1, new Animation(f => imgEffect.Scale = f, 1.5, 1));

                _animation.Commit(this, "ShrinkEffectAnimation",
                    length: 40000, repeat: () => true);
            }
        }

        public string CBText
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string CBSource
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public string CBBackground
        {
            get => (string)GetValue(BackgroundProperty);
            set => SetValue(BackgroundProperty, value);
        }

        public string CBBackgroundEffect
        {
            get => (string)GetValue(BackgroundEffectProperty);
            set => SetValue(BackgroundEffectProperty, value);
        }

        public LayoutOptions CBEffectVerticalOptions
        {
            get => (LayoutOptions)GetValue(EffectVerticalOptionsProperty);
            set => SetValue(EffectVerticalOptionsProperty, value);
        }

        public LayoutOptions CBEffectHorizontalOptions
        {
            get => (LayoutOptions)GetValue(EffectHorizontalOptionsProperty);
            set => SetValue(EffectHorizontalOptionsProperty, value);
        }

        public int CBEffectDelay
        {
            get => (int)GetValue(EffectDelayProperty);
            set => SetValue(EffectDelayProperty, value);
        }

        public Color CBBackgroundColor
        {
            get => (Color)GetValue(BackgroundColorProperty);
            set => SetValue(BackgroundColorProperty, value);
        }

        public Thickness CBMargin
        {
            get => (Thickness)GetValue(MarginProperty);
            set => SetValue(MarginProperty, value);
        }

        public event EventHandler Clicked;

        /// <summary>
        /// Disables the control, shrinks it to 0.95 and back over two 50 ms steps, and only then
        /// raises Clicked with the original sender and arguments.
        /// </summary>
        private async void Espace_Tapped(object sender, EventArgs e)
        {
            CustomEspaceButton _Item = sender as CustomEspaceButton;

            try
            {
                _Item.IsEnabled = false;

                // Each step is skipped while a ScaleTo animation is already running on the
                // control.
                if (!_Item.AnimationIsRunning("ScaleTo"))
                    await _Item.ScaleTo(0.95, 50, Easing.CubicOut);

                if (!_Item.AnimationIsRunning("ScaleTo"))
                    await _Item.ScaleTo(1, 50, Easing.CubicIn);

                Clicked?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                // Exceptions from the press effect or from the synchronous part of Clicked
                // handlers end here instead of escaping the async void handler.
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
            finally
            {
                // Runs on success and on failure, so the control never stays disabled after a tap.
                _Item.IsEnabled = true;
            }
        }
    }
}
