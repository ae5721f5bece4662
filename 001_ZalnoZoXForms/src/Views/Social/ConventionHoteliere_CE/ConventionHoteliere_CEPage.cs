/*
 * Shows a hotel-agreement catalogue in a carousel whose cells all share the page's view model. The
 * catalogue loads on first appearance and reloads, with filters cleared, on refresh. Load errors
 * appear in a five-second snackbar instead of escaping the async void handlers.
 */
using System;
using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.ViewModels;
using PanCardView;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE
{
    public partial class ConventionHoteliere_CEPage : BasePage
    {
        ConventionHoteliere_CEViewModel Vm;

        public ConventionHoteliere_CEPage()
        {
            //Désactivé  titremenu
            NavigationPage.SetBackButtonTitle(this, string.Empty);

            InitializeComponent();
            Vm = new ConventionHoteliere_CEViewModel();
            // Each generated cell receives the same view model instance, so cells and page work on
            // shared state.
            this.carouselConventionHoteliere.ItemTemplate = new DataTemplate(() =>
            {
                return new ConventionHoteliere_CECell(Vm);
            });
            this.BindingContext = Vm;
        }



        protected override async void OnAppearing()
        {
            base.OnAppearing();

            try
            {


                // Loads only while no data is held, so returning to the page does not fetch again.
                if (Vm.ConventionHoteliereData == null)
                {
                    await Vm.GetCatalogue();


                }



            }

            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex); // error exception
            }

        }

        async void RefreshData_Clicked(object sender, EventArgs e)
        {

            try
            {

                Vm.FiltresConventionHoteliere_CEPage = null;
                await Vm.GetCatalogue();


            }

            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex); // error exception
            }

        }



    }
}
