/*
 * Builds the item template for a list on the room edit page, where each item becomes a tappable
 * custom button wrapping a rounded, bordered frame with a title bound to Libelle and a faded radio
 * image bound to RadioImage.
 */
using FFImageLoading.Forms;
using ZalnoZo.XForms.Controles;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.DayToDay.SalleReunion
{
    public partial class SalleReunionEditPage : BasePage
    {
        private object LoadDataTemplate()
        {
            // The factory runs once for each created item, so every item gets its own controls and
            // repeats the resource lookups below; a missing resource key throws at that point.
            var dataTemplate = new DataTemplate(() =>
            {
                var grid = new CustomTemplateButton
                {
                    Padding = new Thickness(0, 5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };

                var label = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    Style = (Style)Application.Current.Resources["CellTitleStyle"],
                };
                // Binding paths are strings resolved against the item's binding context at
                // runtime, so a renamed property just shows nothing.
                label.SetBinding(Label.TextProperty, "Libelle");

                var image = new CachedImage
                {
                    Opacity = 0.5,
                    HeightRequest = 22,
                    WidthRequest = 22,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                };
                image.SetBinding(CachedImage.SourceProperty, "RadioImage");

                // The 1-unit padding keeps the outline visible around the content, and clipping
                // holds the children inside the 8-unit rounded corners.
                Frame frame = new Frame
                {
                    OutlineColor = (Color)Application.Current.Resources["LightBackgroundColor"],
                    Padding = new Thickness(1),
                    IsClippedToBounds = true,
                    CornerRadius = 8,
                    HasShadow = false,
                    Content = new StackLayout
                    {
                        Padding = new Thickness(10),
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            label,
                            image
                        }
                    }
                };

                grid.Content = frame;
                return grid;
            });

            return dataTemplate;
        }
    }
}
