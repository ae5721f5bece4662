using Xamarin.Forms;
using ZalnoZo.XForms.Controles;

namespace ZalnoZo.XForms.Views.DayToDay.AccesSite {

    public partial class NouvelleAccesSitePage : BasePage {
        private sealed partial class VisiteurTemplate
        {
            /// <summary>
            /// Builds one visitor row: name and organisation come from the item's BindingContext,
            /// plus a remove button. Each call creates fresh controls, because a view can have only
            /// one parent.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    Padding = new Thickness(0.0, 5.0)
                };

                var frame = new Frame
                {
                    Padding = new Thickness(1.0),
                    CornerRadius = 8f,
                    IsClippedToBounds = true,
                    HasShadow = false
                };
                frame.OutlineColor = (Color)FindResource("LightBackgroundColor");

                var content = new StackLayout
                {
                    Padding = new Thickness(10.0),
                    Orientation = StackOrientation.Horizontal
                };

                var texts = new StackLayout();

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, "NomPrenomVisiteur");
                nameLabel.Style = (Style)FindResource("CellTitleStyle");
                texts.Children.Add(nameLabel);

                var companyLabel = new Label();
                companyLabel.SetBinding(Label.TextProperty, "EntrepriseOrganisme");
                companyLabel.Style = (Style)FindResource("CellDetailStyle");
                texts.Children.Add(companyLabel);

                content.Children.Add(texts);

                var removeButton = new CustomButton
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                removeButton.CBBackgroundColor = Color.Transparent;
                removeButton.CBHasShadow = false;
                removeButton.SetValue(CustomButton.CBImageProperty, ImageSource.FromFile("iconCloseGray.png"));
                removeButton.CBPadding = new Thickness(0.0);
                removeButton.SetValue(CustomButton.PaddingProperty, new Thickness(0.0));
                removeButton.CBImageHeightRequest = 25;
                removeButton.CBImageWidthRequest = 25;
                // root must be set before this runs. FindResource tolerates a null root, but
                // reading a handler through it here throws.
                removeButton.Clicked += root.RemoveVisiteur_Clicked;
                content.Children.Add(removeButton);

                frame.Content = content;
                grid.Children.Add(frame);
                return grid;
            }

            /// <summary>
            /// Page resources take precedence over application ones. A key absent from both throws
            /// from the application dictionary's indexer.
            /// </summary>
            private object FindResource(string key)
            {
                if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out var value))
                    return value;
                return Application.Current.Resources[key];
            }
        }
    }
}
