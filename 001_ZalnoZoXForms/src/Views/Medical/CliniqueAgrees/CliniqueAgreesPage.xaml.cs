/*
 * Lists health establishments in a carousel bound to one view model, fetching them when the page
 * appears and again on a refresh tap after the view model's filter popup is cleared. Fetch errors
 * become a five-second snack message.
 */
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using System;
using System.Xml.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Medical.CliniqueAgrees
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CliniqueAgreesPage : BasePage
    {
        
        EtablissementViewModel Vm;
        FiltresCliniqueAgreesPopup FiltresCliniqueAgreesPopup;

        public CliniqueAgreesPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            Vm = new EtablissementViewModel();
            // Every cell from this template gets the same Vm, so cell actions work on the page's
            // state.
            carouselCliniqueAgrees.ItemTemplate = new DataTemplate(() => new CliniqueAgreesCell(Vm));
            this.BindingContext = Vm;

        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                // Appearing again fetches only while the view model reports more to load.
                if (Vm.CanLoadMore == true)
                {
                    await Vm.GetEtablissements();
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        void Phone_Clicked(object sender, EventArgs e)
        {
            var view = (sender as View);
            var itemModel = view?.BindingContext as DtoMobileEtablissementSante;

            var tel = itemModel?.Telephone;

            // The command still runs with a null tel when the sender's binding context isn't an
            // establishment.
            Vm.Phone_Command.Execute(tel);
        }


        async void RefreshData_Clicked(object sender, EventArgs e)
        {
            try
            {
                Vm.FiltresCliniqueAgreesPopup = null;
                await Vm.GetEtablissements();
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
    }
}
