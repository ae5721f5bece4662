/*
 * Builds, in code, the item template for a list of selectable entries: each item shows a bound
 * title and a half-transparent radio image inside a rounded, outlined frame, wrapped in a tappable
 * custom button. Style and colour keys are looked up on the page first, then on the application. A
 * picker change handler reads the selection inside a try block and reports any exception through a
 * snack message.
 */
using FFImageLoading.Forms;
using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.Helpers;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.DayToDay.AccesSite
{
    public partial class AccesSiteEditPage : BasePage
    {
        DataTemplate LoadDataTemplate()
        {
            // The factory runs for each created cell, so every item gets its own view tree; the
            // bindings resolve against that item's context and expect properties named Libelle and
            // RadioImage.
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    Style = (Style)FindResource("CellTitleStyle")
                };
                label.SetBinding(Label.TextProperty, "Libelle");

                var image = new CachedImage
                {
                    Opacity = 0.5,
                    HeightRequest = 22,
                    WidthRequest = 22,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                image.SetBinding(CachedImage.SourceProperty, "RadioImage");

                var stack = new StackLayout
                {
                    Padding = new Thickness(10),
                    Orientation = StackOrientation.Horizontal,
                    Children = { label, image }
                };

                var frame = new Frame
                {
                    Padding = new Thickness(1),
                    CornerRadius = 8,
                    HasShadow = false,
                    OutlineColor = (Color)FindResource("LightBackgroundColor"),
                    IsClippedToBounds = true,
                    Content = stack
                };

                return new CustomTemplateButton
                {
                    Padding = new Thickness(0, 5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Content = frame
                };
            });
        }

        private object FindResource(string key)
        {
            // A page resource wins over an application one with the same key; if neither holds the
            // key, the application dictionary indexer throws KeyNotFoundException.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private async void pickerTypeResponsable_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var item = pickerTypeResponsable.SelectedItem;
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
    }
}
