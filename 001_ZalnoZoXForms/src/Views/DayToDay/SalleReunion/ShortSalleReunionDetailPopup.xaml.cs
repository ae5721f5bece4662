/*
 * Shows a popup bound to a short summary of a room reservation request. Tapping "more" closes
 * every open popup, recolors the navigation bar dark blue and opens the edit page for that
 * request.
 */
using ZalnoZo.XForms.Models;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.DayToDay.SalleReunion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShortSalleReunionDetailPopup : PopupPage
    {
        /// <summary>
        /// Kept after construction so the click handler can read DemandeId.
        /// </summary>
        DtoApiDemandeReservationSalleShortDetails ShortSalleReunionDetails;
        public ShortSalleReunionDetailPopup(DtoApiDemandeReservationSalleShortDetails shortSalleReunionDetails)
        {
            InitializeComponent();

            ShortSalleReunionDetails = shortSalleReunionDetails;

            BindingContext = ShortSalleReunionDetails;
        }

        async void More_Clicked(object sender, EventArgs e)
        {
            // The request carries the summary's id and the current profile as text.
            DtoApiSalleReunionRequest getType = new DtoApiSalleReunionRequest()
            {
                DemandeId = ShortSalleReunionDetails.DemandeId,
                Profile = App.ServiceParProfil.profil.ToString(),
            };

            // Closes this popup and any others before navigating.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();

            #region Change NavBar Color        
            FormsToolkit.MessagingService.Current.SendMessage("ChangeToolbar", false);

            // The cast assumes MainPage is a NavigationPage, or an InvalidCastException is thrown.
            FormsToolkit.MessagingService.Current.SendMessage("ChangeStatutBarColor", (Color)Application.Current.Resources["DarkBlueColor"]);
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["DarkBlueColor"];
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;

            #endregion

            // The edit page receives a new view model plus the request built above.
            await Application.Current.MainPage.Navigation.PushAsyncSingle(new SalleReunionEditPage(new ViewModels.SalleReunionViewModel(), getType));

        }
    }
}
