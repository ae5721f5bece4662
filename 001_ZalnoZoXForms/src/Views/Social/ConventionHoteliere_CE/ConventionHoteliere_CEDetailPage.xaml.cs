/*
 * Builds the item template for a detail page: each cell is a styled frame holding one label whose
 * text joins a bold bound name, a space and a smaller plain bound relation.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Services;
using FFImageLoading.Forms;
using ZalnoZo.XForms.ViewModels;

namespace ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE
{
    public partial class ConventionHoteliere_CEDetailPage : BasePage
    {
        #region Private Views
        DataTemplate LoadDataTemplate()
        {
            // The factory runs for each created cell, so every cell gets its own frame, label and
            // spans, with bindings resolving against that cell's item.
            return new DataTemplate(() =>
            {
                var result = new Frame { Style = (Style)Application.Current.Resources["SmallCellStyle"] };

                var label = new Label
                {
                    TextColor = (Color)Application.Current.Resources["DarkTextColor"],
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,

                };

                var formattedString = new FormattedString();

                var nameSpan = new Span();
                nameSpan.SetBinding(Span.TextProperty, "NomPrenom");
                formattedString.Spans.Add(nameSpan);

                // A literal space keeps the two bound values from running together.
                formattedString.Spans.Add(new Span { Text = " " });

                // Overrides the label's 14-point bold, so this part reads as secondary text.
                var relationSpan = new Span { FontSize = 12, FontAttributes = FontAttributes.None };
                relationSpan.SetBinding(Span.TextProperty, "lienfamilial");
                formattedString.Spans.Add(relationSpan);

                // The name span sets no font of its own, so it takes the label's 14-point bold.
                label.FormattedText = formattedString;

                result.Content = label;

                return result;
            });
        }
        #endregion
    }

}
