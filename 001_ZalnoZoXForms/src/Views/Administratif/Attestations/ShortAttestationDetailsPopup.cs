/*
 * Builds, in code, a popup card that shows one booking's details through bindings resolved against
 * the page's BindingContext. The constructor runs InitializeComponent, which sets the entry
 * animation, builds a header with the ID and status badge, fills a two-column grid through
 * AddDetailRow, and overlaps a round icon on the card. Colors are looked up by key in the
 * application resources.
 */
#pragma warning disable CS0105
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Animations;
using Xamarin.Forms;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms.Xaml;
using ZalnoZo.XForms.Controles;
#pragma warning restore CS0105

using FFImageLoading.Svg.Forms;

namespace ZalnoZo.XForms.Views.Administratif.Attestations
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShortAttestationDetailsPopup : PopupPage
    {
        public ShortAttestationDetailsPopup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The icon sits in row 0 with a bottom margin of -40, and the scroll view's top margin of
        /// 50 leaves room for it to overlap the card.
        /// </summary>
        private void InitializeComponent()
        {
            Animation = new ScaleAnimation
            {
                PositionIn = MoveAnimationOptions.Right,
                PositionOut = MoveAnimationOptions.Right,
                ScaleIn = 1.2,
                ScaleOut = 1,
                DurationIn = 400,
                DurationOut = 300,
                EasingIn = Easing.SpringOut,
                EasingOut = Easing.SpringIn,
                HasBackgroundAnimation = true
            };

            var rootGrid = new Grid
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(20),
                RowSpacing = 0
            };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Header: request code and status badge
            var headerLayout = new StackLayout
            {
                Padding = new Thickness(10, 15),
                Spacing = 8,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = GetResourceColor("LightBackgroundColor")
            };
            headerLayout.Children.Add(new Label
            {
                Text = "ID CODE:",
                FontSize = 12,
                TextColor = GetResourceColor("DarkTextColor"),
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            });

            var codeLabel = new Label
            {
                FontSize = 12,
                TextColor = GetResourceColor("DarkTextColor"),
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            codeLabel.SetBinding(Label.TextProperty, "DemandeId");
            headerLayout.Children.Add(codeLabel);

            var statusGrid = new Grid
            {
                Padding = new Thickness(5, 2),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            statusGrid.SetBinding(VisualElement.BackgroundColorProperty, "EtatBackground");
            var statusLabel = new Label
            {
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 12,
                FontAttributes = FontAttributes.Italic
            };
            statusLabel.SetBinding(Label.TextProperty, "CodeStatut");
            statusGrid.Children.Add(statusLabel);
            headerLayout.Children.Add(statusGrid);
            viewStatut = statusGrid;

            // Details
            var detailsGrid = new Grid
            {
                Padding = new Thickness(10, 0),
                RowSpacing = 15,
                ColumnSpacing = 5
            };
            AddDetailRow(detailsGrid, 0, "Etablissement", "Etablissement");
            AddDetailRow(detailsGrid, 1, "Type Etablissement", "TitreDetail");
            AddDetailRow(detailsGrid, 2, "Ville", "Ville");
            AddDetailRow(detailsGrid, 3, "Numéro de réservation", "NumeroDemande");
            AddDetailRow(detailsGrid, 4, "Période", "Date");
            AddDetailRow(detailsGrid, 5, "Vue", "DetailOffre");
            AddDetailRow(detailsGrid, 6, "Nombre Adultes", "NombreAdultes");
            AddDetailRow(detailsGrid, 7, "Nombre Enfant", "NombreEnfants");
            AddDetailRow(detailsGrid, 8, "Nombre Accompagnateurs", "NombreAccompagnateurs");

            var separator = new BoxView
            {
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = GetResourceColor("LightBorderColor"),
                Margin = new Thickness(10, 0)
            };

            var moreButton = new CustomButton
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CBText = "PLUS",
                CBTextColor = GetResourceColor("White"),
                CBBackgroundColor = GetResourceColor("GreenColor"),
                CBCornerRaduis = 20
            };
            moreButton.Clicked += GoMore_Clicked;

            var bodyLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 10,
                Padding = new Thickness(15)
            };
            bodyLayout.Children.Add(detailsGrid);
            bodyLayout.Children.Add(separator);
            bodyLayout.Children.Add(moreButton);

            var contentLayout = new StackLayout { Spacing = 20 };
            contentLayout.Children.Add(headerLayout);
            contentLayout.Children.Add(bodyLayout);

            var scrollView = new ScrollView
            {
                Margin = new Thickness(0, 50, 0, 0),
                Content = contentLayout
            };

            var cardFrame = new Frame
            {
                BackgroundColor = Color.White,
                IsClippedToBounds = true,
                CornerRadius = 20,
                Padding = new Thickness(0),
                Content = scrollView
            };

            var cardGrid = new Grid { VerticalOptions = LayoutOptions.Center };
            Grid.SetRow(cardGrid, 1);
            cardGrid.Children.Add(cardFrame);
            rootGrid.Children.Add(cardGrid);

            // Round icon overlapping the card
            var iconFrame = new Frame
            {
                Margin = new Thickness(0, 0, 0, -40),
                HasShadow = false,
                BackgroundColor = Color.White,
                Padding = new Thickness(4),
                CornerRadius = 44,
                HeightRequest = 80,
                WidthRequest = 80,
                HorizontalOptions = LayoutOptions.Center,
                Content = new Image
                {
                    Source = ImageSource.FromFile("iconAttestation.png"),
                    Aspect = Aspect.AspectFit
                }
            };
            rootGrid.Children.Add(iconFrame);

            Content = rootGrid;
        }

        /// <summary>
        /// Puts a bold fixed title in column 0 and a label bound to bindingPath in column 1, so
        /// each call needs its own row index to avoid stacking.
        /// </summary>
        private static void AddDetailRow(Grid grid, int row, string title, string bindingPath)
        {
            var titleLabel = new Label
            {
                Text = title,
                TextColor = GetResourceColor("DarkTextColor"),
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(titleLabel, row);
            Grid.SetColumn(titleLabel, 0);
            grid.Children.Add(titleLabel);

            var valueLabel = new Label
            {
                TextColor = GetResourceColor("DarkTextColor"),
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center
            };
            valueLabel.SetBinding(Label.TextProperty, bindingPath);
            Grid.SetRow(valueLabel, row);
            Grid.SetColumn(valueLabel, 1);
            grid.Children.Add(valueLabel);
        }

        private static Color GetResourceColor(string key)
        {
            // The cast needs the resource stored under key to be a Color.
            return (Color)Application.Current.Resources[key];
        }
    }
}
