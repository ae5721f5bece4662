/*
 * Builds, in code, the grid that displays one workflow step on the trip detail page. Row 0 holds a
 * separator bar in column 0 and a numbered circle in column 1, with a small comment dot laid over
 * the circle. Row 1, column 1 holds a title of up to two lines. Each part binds to the step item
 * (IsHasSeparator, FlowBackgroundColor, IsHasComment, Order, NOM_GROUPE), so the grid needs such
 * an item as its binding context. Tapping the circle raises WorkFlow_Clicked.
 */
using ZalnoZo.XForms.Controles;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Views.Administratif.Deplacements
{
    /// <summary>
    /// Vue Détail d'un déplacement
    /// </summary>
    public partial class DeplacementDetailPage : BasePage
    {
        /// <summary>
        /// Charger le modèle des colonnes de composants
        /// </summary>
        /// <returns>Grid qui contiendra les composants</returns>
        private object LoadDataTemplate()
        {
            // Auto sizes make each cell fit its content. Row 0 is at least as tall as the 50-high
            // circle, and column 1 is at least as wide as the 90-wide title.
            var parent = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            // These resource lookups need the keys to be present in the application resources when
            // the template is built.
            var separatorStyle = (Style)Application.Current.Resources["SeparatorStyle"];

            var titleChoiceStyle = (Style)Application.Current.Resources["TitleChoiceStyle"];

            // Values set locally here take precedence over any matching setters in separatorStyle.
            var separator = new BoxView
            {
                WidthRequest = 50,
                HeightRequest = 3,
                CornerRadius = new CornerRadius(2),
                Style = separatorStyle
            };
            // Because the separator and the circle both bind FlowBackgroundColor, they always
            // share the step's color.
            separator.SetBinding(VisualElement.IsVisibleProperty, "IsHasSeparator");
            separator.SetBinding(VisualElement.BackgroundColorProperty, "FlowBackgroundColor");
            Grid.SetRow(separator, 0);
            Grid.SetColumn(separator, 0);

            var titleBorderColor = (Color)Application.Current.Resources["LightBackgroundColor"];
            // A CornerRadius of 6 on a 12×12 button draws a circle. End/Start alignment pins it to
            // the top-right corner of the circle's cell.
            var titleButton = new Button
            {
                BorderColor = titleBorderColor,
                BorderWidth = 2,
                BackgroundColor = (Color)Application.Current.Resources["BlueColor"],
                HeightRequest = 12,
                WidthRequest = 12,
                CornerRadius = 6,
                HorizontalOptions = LayoutOptions.End,
                Visual = VisualMarker.Default,
                VerticalOptions = LayoutOptions.Start
            };
            // The dot appears only for steps that carry a comment.
            titleButton.SetBinding(VisualElement.IsVisibleProperty, "IsHasComment");

            var orderLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = Color.White,
                FontSize = 12,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["TitleChoiceStyle"]
            };
            orderLabel.SetBinding(Label.TextProperty, "Order");

            // Zero padding lets the centred order label use the whole 50×50 circle.
            var cornerView = new CornerView
            {
                StyleCorner = ControlStyleCorner.Circle,
                Padding = new Thickness(0.0d),
                WidthRequest = 50,
                HeightRequest = 50,
                Content = orderLabel
            };
            cornerView.SetBinding(VisualElement.BackgroundColorProperty, "FlowBackgroundColor");

            // Wrapping the circle in a button makes the whole disc tappable.
            var workFlowButton = new CustomTemplateButton
            {
                Content = cornerView
            };
            Grid.SetRow(workFlowButton, 0);
            Grid.SetColumn(workFlowButton, 0);
            workFlowButton.Clicked += WorkFlow_Clicked;

            // The comment dot has no row or column set, so it defaults to cell 0,0. Because it is
            // added after workFlowButton, it draws on top of it.
            var titleStackLayout = new Grid
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    workFlowButton,
                    titleButton
                }
            };
            Grid.SetRow(titleStackLayout, 0);
            Grid.SetColumn(titleStackLayout, 1);

            // With a 90 width and MaxLines 2, long group names wrap once and then end in an
            // ellipsis.
            var labelTitle = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 2,
                WidthRequest = 90,
                FontSize = 11,
                Style = titleChoiceStyle
            };
            labelTitle.SetBinding(Label.TextProperty, "NOM_GROUPE");
            Grid.SetRow(labelTitle, 1);
            Grid.SetColumn(labelTitle, 1);

            // Each child sits in its own cell, so the order they are added in does not affect
            // overlap.
            parent.Children.Add(titleStackLayout);
            parent.Children.Add(separator);
            parent.Children.Add(labelTitle);

            return parent;
        }
    }
}
