/*
 * Binds the page to the given SalleReunionViewModel and, each time it appears, asks the view model
 * to load meeting-room requests while its CanLoadMore is true.
 */
using Xamarin.Forms.Xaml;
using ZalnoZo.XForms.ViewModels;

namespace ZalnoZo.XForms.Views.DayToDay.SalleReunion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalleReunionPage : BasePage
    {
        SalleReunionViewModel Vm;

        public SalleReunionPage(SalleReunionViewModel vm)
        {
            InitializeComponent();
            Vm = vm;
            BindingContext = Vm;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (Vm.CanLoadMore)
                await Vm.GetSalleReunion();
        }
    }
}
