/*
 * Sets up this edit page's list so each item appears as a rounded, bordered card with a title line
 * bound to NomPrenom and a detail line bound to EntrepriseOrganisme.
 */
using ZalnoZo.DTO;
using ZalnoZo.DTO.Refs;
using ZalnoZo.Services;
using ZalnoZo.Services.Helpers;
using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.Languages;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.DayToDay.SalleReunion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalleReunionEditPage : BasePage
    {
        public SalleReunionEditPage()
        {
            // Must come first: it creates listView from the XAML, which the next statement uses.
            InitializeComponent();

            // This factory runs for each row created, so every row gets its own controls, whose
            // bindings resolve against that row's item.
            this.listView.ItemTemplate = new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(0, 5),
                };

                // The colour key is looked up when a row is built, and a missing key throws then.
                var cardFrame = new Frame
                {
                    OutlineColor = (Color)Application.Current.Resources["LightBackgroundColor"],
                    IsClippedToBounds = true,
                    HasShadow = false,
                    CornerRadius = 8f,
                    Padding = new Thickness(1),
                };

                var stackLayout = new StackLayout();
                {
                    var label = new Label()
                    {
                        Style = (Style)Application.Current?.Resources["CellTitleStyle"],
                    };

                    // nameof makes renaming the property a compile error here rather than a
                    // silently empty label.
                    label.SetBinding(Label.TextProperty, new Binding(nameof(SalleReunionCRO.NomPrenom)));

                    stackLayout.Children.Add(label);
                }
                {
                    var label = new Label()
                    {
                        Style = (Style)Application.Current?.Resources["CellDetailStyle"]
                    };

                    label.SetBinding(Label.TextProperty, new Binding(nameof(SalleReunionCRO.EntrepriseOrganisme)));

                    stackLayout.Children.Add(label);
                }

                // Wrapping in a padded stack keeps the text 10 units inside the frame's border.
                cardFrame.Content = new StackLayout() { Padding = 10, Orientation = StackOrientation.Vertical, Children = { stackLayout } };
                grid.Children.Add(cardFrame);

                return grid;
            });
        }
    }
}
