/*
 * Builds, in code, the list entry views for a meeting room's participants and equipment items.
 * Each entry is styled with values that FindStaticResource looks up first in the page's resources,
 * then in the application's. Participant entries come from a DataTemplate whose remove button
 * calls RemoveParticipant_Clicked. LoadMoyenTemplate instead returns one finished view: a button
 * framing a label and a radio, whose clicks go to Moyen_Clicked.
 */
using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.Resources;
using ZalnoZo.XForms.Services;
using ZalnoZo.XForms.ViewModels;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.DayToDay.SalleReunion
{
    [XamlFilePath("Views/DayToDay/SalleReunion/NouvelleSalleReunionPage.xaml")]
    public partial class NouvelleSalleReunionPage : BasePage
    {
        // List entry for a participant: name, organisation and a remove button.
        private DataTemplate CreateParticipantTemplate()
        {
            // The factory lambda runs once for each entry the list creates, so every entry gets
            // its own views and its own Clicked subscription, and its bindings resolve against
            // that entry's item.
            return new DataTemplate(() =>
            {
                // The grid's vertical padding of 5 puts the gap between entries outside the
                // frame's border.
                var grid = new Grid
                {
                    Padding = new Thickness(0, 5)
                };

                // A 1-unit padding leaves only a thin outlined border, and clipping keeps the
                // content inside the rounded corners.
                var frame = new Frame
                {
                    Padding = new Thickness(1),
                    CornerRadius = 8f,
                    OutlineColor = (Color)FindStaticResource("LightBackgroundColor"),
                    IsClippedToBounds = true,
                    HasShadow = false
                };

                var row = new StackLayout
                {
                    Padding = new Thickness(10),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal
                };

                var texts = new StackLayout();

                var nameLabel = new Label();
                // The binding path is resolved on each entry's item when the list runs, not when
                // it compiles.
                nameLabel.SetBinding(Label.TextProperty, "NomPrenom");
                nameLabel.Style = (Style)FindStaticResource("CellTitleStyle");
                texts.Children.Add(nameLabel);

                var organisationLabel = new Label();
                organisationLabel.SetBinding(Label.TextProperty, "EntrepriseOrganisme");
                organisationLabel.Style = (Style)FindStaticResource("CellDetailStyle");
                texts.Children.Add(organisationLabel);

                row.Children.Add(texts);

                var removeButton = new CustomButton();
                // EndAndExpand pushes the button to the right end of the horizontal row, after the
                // text stack.
                removeButton.SetValue(View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
                removeButton.CBBackgroundColor = Color.Transparent;
                removeButton.CBHasShadow = false;
                removeButton.SetValue(CustomButton.CBImageProperty, ImageSource.FromFile("iconCloseGray.png"));
                removeButton.CBPadding = new Thickness(0);
                // Padding is cleared through both the CB property and the bindable
                // PaddingProperty.
                removeButton.SetValue(CustomButton.PaddingProperty, new Thickness(0));
                removeButton.CBImageHeightRequest = 25;
                removeButton.CBImageWidthRequest = 25;
                // Every entry subscribes the same handler, so which participant was tapped can
                // only be told from the sender.
                removeButton.Clicked += RemoveParticipant_Clicked;
                row.Children.Add(removeButton);

                frame.Content = row;
                grid.Children.Add(frame);
                return grid;
            });
        }

        // List entry for an equipment item: its name and a radio showing whether it is chosen.
        private object LoadMoyenTemplate()
        {
            // No DataTemplate is made here: each call builds one new view and returns it typed as
            // object.
            var libelle = new Label
            {
                TextColor = (Color)FindStaticResource("BlackTextColor"),
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start
            };
            libelle.SetBinding(Label.TextProperty, "Libelle");
            // Disabled, the radio only displays the IsSelected binding, and taps are handled by
            // the surrounding button.
            var radio = new CustomRadioButton
            {
                IsEnabled = false,
                CRColor = (Color)FindStaticResource("DarkBlueColor"),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            radio.SetBinding(CustomRadioButton.CRCheckedProperty, "IsSelected");
            var bouton = new CustomTemplateButton
            {
                Padding = new Thickness(0, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = new Frame
                {
                    Padding = new Thickness(1),
                    CornerRadius = 8,
                    HasShadow = false,
                    OutlineColor = (Color)FindStaticResource("LightBackgroundColor"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    IsClippedToBounds = true,
                    Content = new StackLayout { Padding = new Thickness(10), Orientation = StackOrientation.Horizontal, Children = { libelle, radio } }
                }
            };
            // All equipment entries share this handler, so the tapped item must be found from the
            // sender.
            bouton.Clicked += Moyen_Clicked;
            return bouton;
        }

        private object FindStaticResource(string key)
        {
            // Page resources are checked first, so they override an application-wide entry with
            // the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // A missing key gives null: the Style casts then yield no style, while the Color casts
            // throw, because null cannot be unboxed to Color.
            return null;
        }
    }
}
