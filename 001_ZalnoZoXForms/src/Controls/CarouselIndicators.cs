/*
 * Draws one dot per item of a bound collection in a horizontal row. The dot at Position is fully
 * opaque and the others are at 0.4. All five bindable properties share one change callback that
 * rebuilds every dot from scratch, so changing the source, Position, size or colour discards the
 * old children and creates new ones. The collection is read only during a rebuild, so items added
 * to it later do not show until some property changes again.
 */
using System;
using System.Collections;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Controls
{
    public class CarouselIndicators : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = Create(nameof(ItemsSource), typeof(IEnumerable), null);
        public static readonly BindableProperty PositionProperty = Create(nameof(Position), typeof(int), 0);
        public static readonly BindableProperty IndicatorHeightProperty = Create(nameof(IndicatorHeight), typeof(double), 10d);
        public static readonly BindableProperty IndicatorWidthProperty = Create(nameof(IndicatorWidth), typeof(double), 10d);
        public static readonly BindableProperty IndicatorColorProperty = Create(nameof(IndicatorColor), typeof(Color), Color.Accent);

        /// <summary>
        /// Every property registered here calls Build when its value changes. A default value does
        /// not fire the callback, so a new control shows no dots until a property such as
        /// ItemsSource is set.
        /// </summary>
        static BindableProperty Create(string name, Type type, object defaultValue) =>
            BindableProperty.Create(name, type, typeof(CarouselIndicators), defaultValue, propertyChanged: (b, o, n) => ((CarouselIndicators)b).Build());

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public int Position { get => (int)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }
        public double IndicatorHeight { get => (double)GetValue(IndicatorHeightProperty); set => SetValue(IndicatorHeightProperty, value); }
        public double IndicatorWidth { get => (double)GetValue(IndicatorWidthProperty); set => SetValue(IndicatorWidthProperty, value); }
        public Color IndicatorColor { get => (Color)GetValue(IndicatorColorProperty); set => SetValue(IndicatorColorProperty, value); }

        public CarouselIndicators()
        {
            Orientation = StackOrientation.Horizontal;
        }

        /// <summary>
        /// Clearing first means repeated calls never stack duplicate dots. Example: with three
        /// items and Position 1, the opacities are 0.4, 1, 0.4. A Position outside 0..count-1
        /// leaves every dot at 0.4.
        /// </summary>
        void Build()
        {
            Children.Clear();
            // A null source leaves the row empty after the clear.
            if (ItemsSource == null) return;
            int i = 0;
            foreach (var item in ItemsSource)
            {
                // CornerRadius is half the width, so equal height and width, such as the 10 by 10
                // defaults, give round dots.
                Children.Add(new BoxView
                {
                    Color = IndicatorColor,
                    Opacity = i++ == Position ? 1 : 0.4,
                    HeightRequest = IndicatorHeight,
                    WidthRequest = IndicatorWidth,
                    CornerRadius = IndicatorWidth / 2,
                    VerticalOptions = LayoutOptions.Center
                });
            }
        }
    }
}
