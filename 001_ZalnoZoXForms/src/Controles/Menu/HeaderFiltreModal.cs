/*
 * A filter-dialog header laid out in a three-column grid: a Fermer button on the left, a bold
 * Filtres title in the centre, and a Valider button on the right. Each button forwards its click
 * as this view's own event, with this view as the sender.
 */
using System;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Controles.Menu
{
    public class HeaderFiltreModal : ContentView
    {
        public event EventHandler OnClickValider;
        public event EventHandler OnClickFermer;

        public HeaderFiltreModal()
        {
            var fermer = new Button { Text = "Fermer", BackgroundColor = Color.Transparent, HorizontalOptions = LayoutOptions.Start };
            var valider = new Button { Text = "Valider", BackgroundColor = Color.Transparent, HorizontalOptions = LayoutOptions.End };
            fermer.Clicked += (sender, e) => OnClickFermer?.Invoke(this, e);
            valider.Clicked += (sender, e) => OnClickValider?.Invoke(this, e);
            var grid = new Grid { Padding = new Thickness(10, 0) };
            grid.Children.Add(fermer, 0, 0);
            grid.Children.Add(new Label { Text = "Filtres", FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center }, 1, 0);
            grid.Children.Add(valider, 2, 0);
            Content = grid;
        }
    }
}
