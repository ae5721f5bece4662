/*
 * A radio row made of a 20-point circular Frame dot beside a Label. Every bindable property change
 * reruns Apply, which fills the dot with CRColor when checked and with CRLightColor otherwise. A
 * tap while enabled flips CRChecked and then raises CheckedChanged with the new state. Only taps
 * raise the event: setting CRChecked in code updates the dot silently, which
 * CustomGroupRadioButton relies on when it clears the other rows.
 */
using System;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Controles
{
    public class CustomRadioButton : Frame
    {
        /// <summary>
        /// CRChecked is TwoWay by default, so a binding on it receives the tapped state.
        /// </summary>
        public static readonly BindableProperty CRCheckedProperty = Create(nameof(CRChecked), typeof(bool), false, BindingMode.TwoWay);
        public static readonly BindableProperty CRColorProperty = Create(nameof(CRColor), typeof(Color), Color.Accent);
        public static readonly BindableProperty CRLightColorProperty = Create(nameof(CRLightColor), typeof(Color), Color.Transparent);
        public static readonly BindableProperty CRTextProperty = Create(nameof(CRText), typeof(string), null);
        public static readonly BindableProperty CRTextColorProperty = Create(nameof(CRTextColor), typeof(Color), Color.Default);
        public static readonly BindableProperty CRFontSizeProperty = Create(nameof(CRFontSize), typeof(double), 14d);

        /// <summary>
        /// The optional mode parameter lets CRChecked differ from the other properties, which stay
        /// OneWay.
        /// </summary>
        static BindableProperty Create(string name, Type type, object defaultValue, BindingMode mode = BindingMode.OneWay) =>
            BindableProperty.Create(name, type, typeof(CustomRadioButton), defaultValue, mode, propertyChanged: (b, o, n) => ((CustomRadioButton)b).Apply());

        public bool CRChecked { get => (bool)GetValue(CRCheckedProperty); set => SetValue(CRCheckedProperty, value); }
        public Color CRColor { get => (Color)GetValue(CRColorProperty); set => SetValue(CRColorProperty, value); }
        public Color CRLightColor { get => (Color)GetValue(CRLightColorProperty); set => SetValue(CRLightColorProperty, value); }
        public string CRText { get => (string)GetValue(CRTextProperty); set => SetValue(CRTextProperty, value); }
        public Color CRTextColor { get => (Color)GetValue(CRTextColorProperty); set => SetValue(CRTextColorProperty, value); }
        public double CRFontSize { get => (double)GetValue(CRFontSizeProperty); set => SetValue(CRFontSizeProperty, value); }

        public event EventHandler<EventArgs<bool>> CheckedChanged;

        readonly Frame dot;
        readonly Label label;

        public CustomRadioButton()
        {
            Padding = 0;
            HasShadow = false;
            BackgroundColor = Color.Transparent;
            // A width and height of 20 with a corner radius of 10 make the dot a circle.
            dot = new Frame { Padding = 0, HasShadow = false, WidthRequest = 20, HeightRequest = 20, CornerRadius = 10, VerticalOptions = LayoutOptions.Center };
            label = new Label { VerticalOptions = LayoutOptions.Center };
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { dot, label } };
            // Applies the defaults to the new controls, because property-changed handlers do not
            // fire for default values.
            Apply();
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() =>
            {
                if (!IsEnabled) return;
                CRChecked = !CRChecked;
                // The event is raised after the toggle, so handlers see the new value and can
                // override it.
                CheckedChanged?.Invoke(this, new EventArgs<bool>(CRChecked));
            }) });
        }

        void Apply()
        {
            // Guards against property changes that arrive before the constructor has created dot
            // and label.
            if (dot == null) return;
            dot.BorderColor = CRColor;
            dot.BackgroundColor = CRChecked ? CRColor : CRLightColor;
            label.Text = CRText;
            label.TextColor = CRTextColor;
            label.FontSize = CRFontSize;
            // The label is collapsed when there is no text, leaving just the dot.
            label.IsVisible = !string.IsNullOrEmpty(CRText);
        }
    }
}
