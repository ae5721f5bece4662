/*
 * Builds the visual tree for one family-member row in code and returns it. The tree nests as Grid,
 * then Frame, then a horizontal StackLayout holding a bold name label and a close-icon button. The
 * label's text comes from the row's BindingContext. The button routes clicks to the page's
 * RemoveFamille_Clicked handler.
 */
using ZalnoZo.XForms.Controles;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE
{
    public partial class ConventionHoteliere_CEEditPage : BasePage
    {
        /// <summary>
        /// Each call creates a new, independent tree, so rows share no controls. The outer Grid is
        /// returned typed as object.
        /// </summary>
        private object LoadDataTemplate()
        {
            Frame elementFrame = new Frame()
            {
                Padding = new Thickness(1),
                CornerRadius = 8,
                OutlineColor = (Color)Application.Current.Resources["LightBackgroundColor"],
                IsClippedToBounds = true,
                HasShadow = false
            };

            Grid grid = new Grid()
            {
                Padding = new Thickness(0, 5)
            };

            StackLayout contentLayout = new StackLayout()
            {
                Padding = new Thickness(10),
                Orientation = StackOrientation.Horizontal
            };

            StackLayout labelLayout = new StackLayout();

            Label nomPrenomLabel = new Label()
            {
                TextColor = (Color)Application.Current.Resources["DarkTextColor"],
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold
            };
            // No Source is set, so "NomPrenom" resolves against whichever object becomes this
            // row's inherited BindingContext.
            nomPrenomLabel.SetBinding(Label.TextProperty, "NomPrenom");
            labelLayout.Children.Add(nomPrenomLabel);
            contentLayout.Children.Add(labelLayout);

            CustomButton removeButton = new CustomButton()
            {
                CBImage = ImageSource.FromFile("iconCloseGray.png"),
                Padding = 0,
                CBBackgroundColor = Color.Transparent,
                CBHasShadow = false,
                CBImageHeightRequest = 25,
                CBImageWidthRequest = 25,
                StyleCorner = ControlStyleCorner.Default,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            // Every row built subscribes its own button to the same page-level handler.
            removeButton.Clicked += RemoveFamille_Clicked;

            contentLayout.Children.Add(removeButton);
            elementFrame.Content = contentLayout;
            // The Grid's vertical padding of 5 puts space above and below each framed row.
            grid.Children.Add(elementFrame);
            return grid;
        }
    }
}
