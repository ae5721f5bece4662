/*
 * Shows a short summary of an access request in a popup, binding its controls directly to the
 * given details object. Its More button builds an action request holding the request id and the
 * current profile, closes every open popup, restyles the status bar and navigation bar, and then
 * opens the edit page with that request.
 */
using System;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.DayToDay.AccesSite
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShortAccesSiteDetailPopup : PopupPage
    {
        DtoApiDemandeAccesShortDetails ShortAccesSiteDetails;
        public ShortAccesSiteDetailPopup(DtoApiDemandeAccesShortDetails shortAccesSiteDetails)
        {
            InitializeComponent();
            ShortAccesSiteDetails = shortAccesSiteDetails;
            BindingContext = ShortAccesSiteDetails;
        }

        private async void More_Clicked(object sender, EventArgs e)
        {
            DtoApiAccesSiteActionRequest shortAccesSiteDetailToSend = new DtoApiAccesSiteActionRequest();
            shortAccesSiteDetailToSend.DemandeId = ShortAccesSiteDetails.DemandeId;
            shortAccesSiteDetailToSend.Profile = App.ServiceParProfil.profil.ToString();

            await PopupNavigation.Instance.PopAllAsync(true);

            FormsToolkit.MessagingService.Current.SendMessage("ChangeToolbar", false);
            // The DarkBlueColor resource is sent to status bar listeners and also set on the bar
            // below; a missing key throws, and the cast fails if the resource is not a Color.
            FormsToolkit.MessagingService.Current.SendMessage("ChangeStatutBarColor", (Color)Application.Current.Resources["DarkBlueColor"]);
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["DarkBlueColor"];
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;

            await Application.Current.MainPage.Navigation.PushAsyncSingle(new AccesSiteEditPage(new AccesSiteViewModel(), shortAccesSiteDetailToSend), true);
        }
    }
}
