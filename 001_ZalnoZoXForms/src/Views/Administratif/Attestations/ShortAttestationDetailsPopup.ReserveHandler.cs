/*
 * Handles the popup's Reserver button: it loads the reservation for ShortDetails.DemandeId through
 * a new ConventionHoteliere_CEViewModel. When a reservation is found, it closes the popup and
 * switches the toolbar, status bar and navigation bar to the green theme.
 */
using System;
using FormsToolkit;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.Attestations
{
    public partial class ShortAttestationDetailsPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        private async void cl_hotelier_btn_Reserver_Clicked(object sender, EventArgs e)
        {
            try
            {
                ConventionHoteliere_CEViewModel cvVm = new ConventionHoteliere_CEViewModel();
                DtoMobileConsulterDemandeOutput reservationDetails = await cvVm.GetReservationDetails(ShortDetails.DemandeId);

                // A null result leaves the popup open and the bars unchanged. Errors, including a
                // MainPage that is not a NavigationPage, are shown as a snack.
                if (reservationDetails != null)
                {
                    await PopupNavigation.Instance.PopAsync(true);
                    MessagingService.Current.SendMessage("ChangeToolbar", false);
                    MessagingService.Current.SendMessage("ChangeStatutBarColor", (Color)Application.Current.Resources["GreenColor"]);
                    ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["GreenColor"];
                    ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
                }


            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
    }
}
