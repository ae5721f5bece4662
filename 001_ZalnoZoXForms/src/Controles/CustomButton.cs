/*
 * Builds a button from a Frame wrapping a transparent Button. The Frame supplies background,
 * shadow and corner shape, and the Button supplies text, image and font. Each bindable property's
 * change handler calls Apply, which copies every current value onto the two inner controls. So
 * setting any one property reapplies them all, and the order in which properties are set does not
 * matter. Clicks are forwarded as this control's Clicked event only while it is enabled. A resize
 * handler on the frame recomputes the corner radius from the measured height for the Circle and
 * RoundCorner styles.
 */
using System;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Controles
{
    public class CustomButton : ContentView
    {
        #region Propriétés

        public static readonly BindableProperty CBTextProperty = Create(nameof(CBText), typeof(string), null);
        public static readonly BindableProperty CBTextColorProperty = Create(nameof(CBTextColor), typeof(Color), Color.Default);
        public static readonly BindableProperty CBBackgroundColorProperty = Create(nameof(CBBackgroundColor), typeof(Color), Color.Transparent);
        public static readonly BindableProperty CBImageProperty = Create(nameof(CBImage), typeof(ImageSource), null);
        public static readonly BindableProperty CBHasShadowProperty = Create(nameof(CBHasShadow), typeof(bool), true);
        public static readonly BindableProperty CBImageHeightRequestProperty = Create(nameof(CBImageHeightRequest), typeof(double), -1d);
        public static readonly BindableProperty CBImageWidthRequestProperty = Create(nameof(CBImageWidthRequest), typeof(double), -1d);
        public static readonly BindableProperty CBPaddingProperty = Create(nameof(CBPadding), typeof(Thickness), new Thickness(10));
        public static readonly BindableProperty CBCornerRaduisProperty = Create(nameof(CBCornerRaduis), typeof(int), 0);
        public static readonly BindableProperty CBFontAttributesProperty = Create(nameof(CBFontAttributes), typeof(FontAttributes), FontAttributes.Bold);
        public static readonly BindableProperty CBFontSizeProperty = Create(nameof(CBFontSize), typeof(double), 14d);
        public static readonly BindableProperty CBSpacingProperty = Create(nameof(CBSpacing), typeof(double), 6d);
        public static readonly BindableProperty CBHeightRequestProperty = Create(nameof(CBHeightRequest), typeof(double), -1d);
        public static readonly BindableProperty CBHorizontalOptionsProperty = Create(nameof(CBHorizontalOptions), typeof(LayoutOptions), LayoutOptions.FillAndExpand);
        public static readonly BindableProperty ImageAlignmentProperty = Create(nameof(ImageAlignment), typeof(Button.ButtonContentLayout.ImagePosition), Button.ButtonContentLayout.ImagePosition.Left);

        /// <summary>
        /// Shared factory: each property gets this control as its owner and a change handler that
        /// reruns Apply on the instance whose value changed.
        /// </summary>
        static BindableProperty Create(string name, Type type, object defaultValue) =>
            BindableProperty.Create(name, type, typeof(CustomButton), defaultValue, propertyChanged: (b, o, n) => ((CustomButton)b).Apply());

        public string CBText { get => (string)GetValue(CBTextProperty); set => SetValue(CBTextProperty, value); }
        public Color CBTextColor { get => (Color)GetValue(CBTextColorProperty); set => SetValue(CBTextColorProperty, value); }
        public Color CBBackgroundColor { get => (Color)GetValue(CBBackgroundColorProperty); set => SetValue(CBBackgroundColorProperty, value); }
        public ImageSource CBImage { get => (ImageSource)GetValue(CBImageProperty); set => SetValue(CBImageProperty, value); }
        public bool CBHasShadow { get => (bool)GetValue(CBHasShadowProperty); set => SetValue(CBHasShadowProperty, value); }
        public double CBImageHeightRequest { get => (double)GetValue(CBImageHeightRequestProperty); set => SetValue(CBImageHeightRequestProperty, value); }
        public double CBImageWidthRequest { get => (double)GetValue(CBImageWidthRequestProperty); set => SetValue(CBImageWidthRequestProperty, value); }
        public Thickness CBPadding { get => (Thickness)GetValue(CBPaddingProperty); set => SetValue(CBPaddingProperty, value); }
        public int CBCornerRaduis { get => (int)GetValue(CBCornerRaduisProperty); set => SetValue(CBCornerRaduisProperty, value); }
        public FontAttributes CBFontAttributes { get => (FontAttributes)GetValue(CBFontAttributesProperty); set => SetValue(CBFontAttributesProperty, value); }
        public double CBFontSize { get => (double)GetValue(CBFontSizeProperty); set => SetValue(CBFontSizeProperty, value); }
        public double CBSpacing { get => (double)GetValue(CBSpacingProperty); set => SetValue(CBSpacingProperty, value); }
        public double CBHeightRequest { get => (double)GetValue(CBHeightRequestProperty); set => SetValue(CBHeightRequestProperty, value); }
        public LayoutOptions CBHorizontalOptions { get => (LayoutOptions)GetValue(CBHorizontalOptionsProperty); set => SetValue(CBHorizontalOptionsProperty, value); }
        public Button.ButtonContentLayout.ImagePosition ImageAlignment { get => (Button.ButtonContentLayout.ImagePosition)GetValue(ImageAlignmentProperty); set => SetValue(ImageAlignmentProperty, value); }

        /// <summary>
        /// These plain aliases read and write the CB properties, so setting Text also goes through
        /// Apply.
        /// </summary>
        public string Text { get => CBText; set => CBText = value; }
        public Color TextColor { get => CBTextColor; set => CBTextColor = value; }
        public FontAttributes FontAttributes { get => CBFontAttributes; set => CBFontAttributes = value; }

        /// <summary>
        /// This is an ordinary property, not a bindable one, so changing it does not rerun Apply.
        /// Its default, RoundCorner, means CBCornerRaduis is ignored unless the style is set to
        /// Default.
        /// </summary>
        public ControlStyleCorner StyleCorner { get; set; } = ControlStyleCorner.RoundCorner;

        public event EventHandler Clicked;

        #endregion

        protected readonly Frame frame;
        protected readonly Button button;

        public CustomButton()
        {
            button = new Button { BackgroundColor = Color.Transparent };
            // Binds the inner button's IsEnabled to this view's IsEnabled, so disabling the
            // wrapper also disables the real button.
            button.SetBinding(IsEnabledProperty, new Binding(nameof(IsEnabled), source: this));
            button.Clicked += (sender, e) =>
            {
                // A second check, so Clicked is not raised if a click arrives while the view is
                // disabled.
                if (IsEnabled)
                    Clicked?.Invoke(this, e);
            };
            frame = new Frame { Padding = 0, IsClippedToBounds = true, Content = button };
            Content = frame;
            // Pushes the default values onto the controls that were just created, because
            // property-changed handlers do not run for defaults.
            Apply();

            frame.SizeChanged += (sender, e) =>
            {
                // Heights of zero or below come from layout passes before measurement and would
                // give a zero radius.
                if (frame.Height <= 0) return;
                switch (StyleCorner)
                {
                    case ControlStyleCorner.Circle:
                        frame.WidthRequest = frame.Height;
                        // A frame height of 50 gives WidthRequest 50 and CornerRadius 25, a
                        // circle.
                        frame.CornerRadius = (float)frame.Height / 2;
                        break;
                    case ControlStyleCorner.RoundCorner:
                        frame.CornerRadius = (float)frame.Height / 2;
                        break;
                }
            };
        }

        protected virtual void Apply()
        {
            // Property changes that arrive before the constructor has created the button would
            // otherwise dereference null.
            if (button == null) return;
            button.Text = CBText;
            button.TextColor = CBTextColor;
            button.ImageSource = CBImage;
            button.FontAttributes = CBFontAttributes;
            button.FontSize = CBFontSize;
            button.Padding = CBPadding;
            button.HeightRequest = CBHeightRequest;
            // The image position and the spacing between image and text are combined into one
            // ButtonContentLayout, rebuilt on every call.
            button.ContentLayout = new Button.ButtonContentLayout(ImageAlignment, CBSpacing);
            frame.HorizontalOptions = CBHorizontalOptions;
            frame.BackgroundColor = CBBackgroundColor;
            frame.HasShadow = CBHasShadow;
            // For Circle and RoundCorner the resize handler owns CornerRadius, so the fixed radius
            // is applied only for Default.
            if (StyleCorner == ControlStyleCorner.Default)
                frame.CornerRadius = CBCornerRaduis;
        }
    }
}
