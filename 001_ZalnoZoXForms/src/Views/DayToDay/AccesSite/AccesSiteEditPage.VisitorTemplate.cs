/*
 * Builds the per-item cell template for the visitor list: a padded grid wraps a rounded,
 * shadowless frame whose horizontal stack holds a vertical stack of two labels bound to
 * NomPrenomVisiteur and EntrepriseOrganisme. Colours and styles come from FindStaticResource,
 * which checks the page's resources before the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.DayToDay.AccesSite
{
    public partial class AccesSiteEditPage : BasePage
    {
        private DataTemplate CreateVisitorItemTemplate()
        {
            // The factory lambda runs for each cell created, so every item gets its own view tree,
            // and the bindings resolve against that item's BindingContext.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(0, 5)
                };

                var frame = new Frame
                {
                    Padding = new Thickness(1),
                    CornerRadius = 8f,
                    OutlineColor = (Color)FindStaticResource("LightBackgroundColor"),
                    IsClippedToBounds = true,
                    HasShadow = false
                };

                var outerStack = new StackLayout
                {
                    Padding = new Thickness(10),
                    Orientation = StackOrientation.Horizontal
                };

                var innerStack = new StackLayout();

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, "NomPrenomVisiteur");
                nameLabel.Style = (Style)FindStaticResource("CellTitleStyle");
                innerStack.Children.Add(nameLabel);

                var companyLabel = new Label();
                companyLabel.SetBinding(Label.TextProperty, "EntrepriseOrganisme");
                companyLabel.Style = (Style)FindStaticResource("CellDetailStyle");
                innerStack.Children.Add(companyLabel);

                outerStack.Children.Add(innerStack);
                frame.Content = outerStack;
                grid.Children.Add(frame);

                return grid;
            });
        }

        private object FindStaticResource(string key)
        {
            // A page-level entry wins over an application entry with the same key; otherwise the
            // application dictionary indexer is used, which throws when the key is absent there
            // too.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }
    }
}
