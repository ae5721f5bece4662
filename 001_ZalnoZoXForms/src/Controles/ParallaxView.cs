/*
 * A parallax layout: a Grid stacks a header at the top with a scroll view over it. As the body
 * scrolls, the header moves up by a fraction of the offset set by HeaderScrollSpeed.
 */
using Xamarin.Forms;

namespace ZalnoZo.XForms.Controles
{
    public class ParallaxView : Grid
    {
        readonly ContentView header = new ContentView { VerticalOptions = LayoutOptions.Start };
        readonly ContentView body = new ContentView();
        readonly ScrollView scroll = new ScrollView();

        public View HeaderContent { get => header.Content; set => header.Content = value; }
        public View BodyContent { get => body.Content; set => body.Content = value; }
        public Thickness BodyMargin { get => body.Margin; set => body.Margin = value; }
        public double HeaderScrollSpeed { get; set; } = 2;

        public ParallaxView()
        {
            scroll.Content = body;
            // With the default speed of 2, scrolling down 100 units lifts the header by 50.
            scroll.Scrolled += (sender, e) => header.TranslationY = -e.ScrollY / HeaderScrollSpeed;
            Children.Add(header);
            Children.Add(scroll);
        }
    }
}
