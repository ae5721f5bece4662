/*
 * A two-segment toggle of side-by-side buttons in a grid. The private isOne flag picks which
 * segment is highlighted. SwitchOne and SwitchTwo set the flag and reapply the styling, so code
 * can change the selection without raising any event. A button click does the same and then raises
 * ClickedSwitchOne or ClickedSwitchTwo. Every bindable property change also reruns Apply.
 */
using System;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Controles
{
    public class CustomSwitch : ContentView
    {
        public static readonly BindableProperty CSTextDarkProperty = Create(nameof(CSTextDark), typeof(string), null);
        public static readonly BindableProperty CSTextLightProperty = Create(nameof(CSTextLight), typeof(string), null);
        public static readonly BindableProperty CSDarkColorProperty = Create(nameof(CSDarkColor), typeof(Color), Color.Accent);
        public static readonly BindableProperty CSLightColorProperty = Create(nameof(CSLightColor), typeof(Color), Color.LightGray);
        public static readonly BindableProperty CSFontSizeProperty = Create(nameof(CSFontSize), typeof(double), 14d);

        static BindableProperty Create(string name, Type type, object defaultValue) =>
            BindableProperty.Create(name, type, typeof(CustomSwitch), defaultValue, propertyChanged: (b, o, n) => ((CustomSwitch)b).Apply());

        public string CSTextDark { get => (string)GetValue(CSTextDarkProperty); set => SetValue(CSTextDarkProperty, value); }
        public string CSTextLight { get => (string)GetValue(CSTextLightProperty); set => SetValue(CSTextLightProperty, value); }
        public Color CSDarkColor { get => (Color)GetValue(CSDarkColorProperty); set => SetValue(CSDarkColorProperty, value); }
        public Color CSLightColor { get => (Color)GetValue(CSLightColorProperty); set => SetValue(CSLightColorProperty, value); }
        public double CSFontSize { get => (double)GetValue(CSFontSizeProperty); set => SetValue(CSFontSizeProperty, value); }

        public event EventHandler ClickedSwitchOne;
        public event EventHandler ClickedSwitchTwo;

        readonly Button one;
        readonly Button two;
        /// <summary>
        /// Starts on the first segment. This flag is not bindable, so only the Switch methods or
        /// clicks change it.
        /// </summary>
        bool isOne = true;

        public CustomSwitch()
        {
            one = new Button { CornerRadius = 0 };
            two = new Button { CornerRadius = 0 };
            // The state is updated before the event is raised, so handlers see the new highlight
            // already applied.
            one.Clicked += (sender, e) => { SwitchOne(); ClickedSwitchOne?.Invoke(this, EventArgs.Empty); };
            two.Clicked += (sender, e) => { SwitchTwo(); ClickedSwitchTwo?.Invoke(this, EventArgs.Empty); };
            var grid = new Grid { ColumnSpacing = 0 };
            // Columns 0 and 1 of the same row place the segments side by side with no gap, because
            // of the zero column spacing.
            grid.Children.Add(one, 0, 0);
            grid.Children.Add(two, 1, 0);
            Content = grid;
            Apply();
        }

        public void SwitchOne()
        {
            isOne = true;
            Apply();
        }

        public void SwitchTwo()
        {
            isOne = false;
            Apply();
        }

        void Apply()
        {
            // Guards against property changes that arrive before the constructor has created the
            // buttons.
            if (one == null) return;
            one.Text = CSTextDark;
            two.Text = CSTextLight;
            one.FontSize = two.FontSize = CSFontSize;
            // The selected segment gets the dark background and white text, and the other gets the
            // light background with dark text. With isOne true, one is dark on white and two is
            // light with dark text.
            one.BackgroundColor = isOne ? CSDarkColor : CSLightColor;
            two.BackgroundColor = isOne ? CSLightColor : CSDarkColor;
            one.TextColor = isOne ? Color.White : CSDarkColor;
            two.TextColor = isOne ? CSDarkColor : Color.White;
        }
    }
}
