/*
 * Builds the item template for a list of access zones, where each row is a tappable button
 * wrapping a rounded frame that holds a label bound to Libelle and a radio button bound to
 * IsSelected. Colours come from GetResource, and every row's click goes to Zone_Clicked.
 */
using Acr.UserDialogs;
using FFImageLoading.Forms;
using FormsToolkit;
using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.DayToDay.AccesSite
{
    public partial class NouvelleAccesSitePage : BasePage
    {
        private DataTemplate CreerZoneAccesTemplate()
        {
            // The factory runs once per rendered item, so each row gets its own controls and its
            // own Clicked subscription, and its bindings resolve against that item.
            return new DataTemplate(() =>
            {
                var libelle = new Label
                {
                    TextColor = GetResource<Color>("BlackTextColor"),
                    FontSize = 14,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.Start
                };
                libelle.SetBinding(Label.TextProperty, "Libelle");

                // The radio button is disabled so it only shows the item's IsSelected state, and
                // taps reach the enclosing button instead.
                var selection = new CustomRadioButton
                {
                    IsEnabled = false,
                    CRColor = GetResource<Color>("DarkBlueColor"),
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                selection.SetBinding(CustomRadioButton.CRCheckedProperty, "IsSelected");

                var contenu = new StackLayout
                {
                    Padding = new Thickness(10),
                    Orientation = StackOrientation.Horizontal
                };
                contenu.Children.Add(libelle);
                contenu.Children.Add(selection);

                var cadre = new Frame
                {
                    Padding = new Thickness(1),
                    CornerRadius = 8,
                    HasShadow = false,
                    OutlineColor = GetResource<Color>("LightBackgroundColor"),
                    IsClippedToBounds = true,
                    Content = contenu
                };

                var bouton = new CustomTemplateButton
                {
                    Padding = new Thickness(0, 5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Content = cadre
                };
                bouton.Clicked += Zone_Clicked;

                return bouton;
            });
        }

        private T GetResource<T>(string key)
        {
            // Page resources win over application resources, so a page can override a colour. A
            // key found in neither makes the application indexer throw, and a value of another
            // type fails the cast.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }
    }
}
