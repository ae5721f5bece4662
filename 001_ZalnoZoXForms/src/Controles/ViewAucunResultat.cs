/*
 * Shows a centred, faded placeholder made of an icon above a bold label, both at 0.2 opacity. The
 * NavColor property sets only the label's text colour, through its change callback; the image
 * keeps its own look.
 */
using Xamarin.Forms;

namespace ZalnoZo.XForms.Controles
{
    public class ViewAucunResultat : StackLayout
    {
        /// <summary>
        /// The callback runs only when the value changes, so a page that leaves NavColor at
        /// Color.Default keeps the label's default text colour.
        /// </summary>
        public static readonly BindableProperty NavColorProperty =
            BindableProperty.Create(nameof(NavColor), typeof(Color), typeof(ViewAucunResultat), Color.Default,
                propertyChanged: (b, o, n) => ((ViewAucunResultat)b).label.TextColor = (Color)n);

        public Color NavColor
        {
            get => (Color)GetValue(NavColorProperty);
            set => SetValue(NavColorProperty, value);
        }

        readonly Label label;

        public ViewAucunResultat()
        {
            HorizontalOptions = LayoutOptions.CenterAndExpand;
            VerticalOptions = LayoutOptions.CenterAndExpand;
            Padding = new Thickness(50, 0);
            Spacing = 10;
            label = new Label
            {
                Opacity = 0.2,
                Text = "Aucun résultat trouvé !",
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold
            };
            // The icon is added before the label, so it sits above the text in this stack's
            // default vertical layout.
            Children.Add(new Image { Opacity = 0.2, Source = "iconNotFound.png", HeightRequest = 60, WidthRequest = 60 });
            Children.Add(label);
        }
    }
}
