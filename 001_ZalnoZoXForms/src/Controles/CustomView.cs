/*
 * A borderless Frame whose background becomes a two-stop linear gradient. The start and end
 * colours and the angle in degrees are bindable properties, and changing any one rebuilds the
 * brush.
 */
using System;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Controles
{
    public class CustomView : Frame
    {
        public static readonly BindableProperty BackgroundGradientStartColorProperty = Create(nameof(BackgroundGradientStartColor), typeof(Color), Color.Default);
        public static readonly BindableProperty BackgroundGradientEndColorProperty = Create(nameof(BackgroundGradientEndColor), typeof(Color), Color.Default);
        public static readonly BindableProperty BackgroundGradientAngleProperty = Create(nameof(BackgroundGradientAngle), typeof(double), 0d);

        static BindableProperty Create(string name, Type type, object defaultValue) =>
            BindableProperty.Create(name, type, typeof(CustomView), defaultValue, propertyChanged: (b, o, n) => ((CustomView)b).Apply());

        public Color BackgroundGradientStartColor { get => (Color)GetValue(BackgroundGradientStartColorProperty); set => SetValue(BackgroundGradientStartColorProperty, value); }
        public Color BackgroundGradientEndColor { get => (Color)GetValue(BackgroundGradientEndColorProperty); set => SetValue(BackgroundGradientEndColorProperty, value); }
        public double BackgroundGradientAngle { get => (double)GetValue(BackgroundGradientAngleProperty); set => SetValue(BackgroundGradientAngleProperty, value); }

        public CustomView()
        {
            // No brush exists until one of the gradient properties changes, because
            // property-changed handlers do not fire for defaults.
            HasShadow = false;
        }

        void Apply()
        {
            // The angle is converted to radians. The start and end points lie on a circle of
            // radius 0.5 around the centre (0.5, 0.5). For example, 0 degrees gives (0, 0.5) to
            // (1, 0.5), left to right, and 90 degrees gives (0.5, 0) to (0.5, 1), top to bottom.
            var angle = BackgroundGradientAngle * Math.PI / 180;
            Background = new LinearGradientBrush(new GradientStopCollection
            {
                new GradientStop(BackgroundGradientStartColor, 0),
                new GradientStop(BackgroundGradientEndColor, 1)
            }, new Point(0.5 - Math.Cos(angle) / 2, 0.5 - Math.Sin(angle) / 2), new Point(0.5 + Math.Cos(angle) / 2, 0.5 + Math.Sin(angle) / 2));
        }
    }
}
