/*
 * Shows a short request summary in a popup bound to the DTO passed in. Its button fetches the full
 * record through a new view model, closes all popups, sends toolbar and status-bar messages, turns
 * the navigation bar green with white text and pushes a detail page given that view model and
 * record.
 */
using System;
using System.Runtime.CompilerServices;
using ZalnoZo.XForms.Models;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZalnoZo.XForms.ViewModels;
using Rg.Plugins.Popup.Services;
using FormsToolkit;

namespace ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShortConvetionHoteliereDetailsPopup : PopupPage
    {
        /// <summary>
        /// Kept so the click handler can reuse DemandeId and NumeroDemande after construction.
        /// </summary>
        DtoApiDemandeCHShortDetails ShortConvetionHoteliereDetails;
        public ShortConvetionHoteliereDetailsPopup(DtoApiDemandeCHShortDetails _shortConvetionHoteliereDetails)
        {
            InitializeComponent();
            ShortConvetionHoteliereDetails = _shortConvetionHoteliereDetails;
            this.BindingContext = ShortConvetionHoteliereDetails;
        }

        async void More_Clicked(object sender, EventArgs e)
        {
            try
            {
				ConventionHoteliere_CEViewModel conventionModel = new ConventionHoteliere_CEViewModel();

				DtoMobileConsulterDemandeOutput vDemandeCongeDetails = await conventionModel.GetReservationDetails(ShortConvetionHoteliereDetails.DemandeId);

				// On a null result nothing happens: the popup stays open and no message is shown.
				if (vDemandeCongeDetails != null)
				{
                    await PopupNavigation.Instance.PopAllAsync();
                    MessagingService.Current.SendMessage<bool>("ChangeToolbar", false);
                    // The bar recoloring that follows casts MainPage to NavigationPage, so any
                    // other main page throws and ends in the catch below.
                    MessagingService.Current.SendMessage<Color>("ChangeStatutBarColor", (Color)Application.Current.Resources["GreenColor"]);

                    ((NavigationPage)Application.Current.MainPage).BarBackgroundColor =  (Color)Application.Current.Resources["GreenColor"];
                    ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;

                    // Overwrites whatever identifiers the fetch returned with those from the short
                    // details.
                    vDemandeCongeDetails.DemandeId = ShortConvetionHoteliereDetails.DemandeId;
                    vDemandeCongeDetails.NumeroDemande = ShortConvetionHoteliereDetails.NumeroDemande;

				    await Application.Current.MainPage.Navigation.PushAsyncSingle(new ConventionHoteliere_CEDetailPage(conventionModel, vDemandeCongeDetails));
				    conventionModel = null;
				    vDemandeCongeDetails = null;
				}
			}
			catch (Exception ex)
			{
				// Any failure, including the fetch or the casts, becomes a five-second snack
				// showing the exception message.
				AppsHelper.Snack(ex.Message, 5000, ex);
			}
        }
    }
}
