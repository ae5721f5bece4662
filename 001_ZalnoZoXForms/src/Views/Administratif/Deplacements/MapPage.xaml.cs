/*
 * Each time the page appears, it runs GetWeatherCommand on its binding context if that is a
 * DeplacementViewModel, and skips the call for any other context or null.
 */
using System.Net.Http;
using ZalnoZo.XForms.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.Deplacements
{
    public partial class MapPage : BasePage
    {
        public MapPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            (BindingContext as DeplacementViewModel)?.GetWeatherCommand.Execute(null);
        }
    }
}
