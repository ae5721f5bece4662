/*
 * Partners and conventions page with its own view model. Appearing loads more only while
 * CanLoadMore is true, and the refresh button drops the current filters before reloading.
 */
using System;
using ZalnoZo.XForms.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Social.Partenariat_Conventions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PartenariatsPage : BasePage
    {
        Partenariat_ConventionsViewModel Vm;

        public PartenariatsPage()
        {
            InitializeComponent();
            // Pages pushed from here show an empty back button title.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            BindingContext = Vm = new Partenariat_ConventionsViewModel();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (Vm.CanLoadMore)
                await Vm.GetPartenariats();
        }

        async void RefreshData_Clicked(object sender, EventArgs e)
        {
            Vm.FiltresPartenariatsPopup = null;
            await Vm.GetPartenariats();
        }
    }
}
