/*
 * Binds the page to the given AccesSiteViewModel and, each time the page appears, asks it to load
 * site access data, but only while its CanLoadMore is true.
 */
using Xamarin.Forms.Xaml;
using ZalnoZo.XForms.ViewModels;

namespace ZalnoZo.XForms.Views.DayToDay.AccesSite
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccesSitePage : BasePage
    {
        AccesSiteViewModel Vm;

        public AccesSitePage(AccesSiteViewModel vm)
        {
            InitializeComponent();
            Vm = vm;
            BindingContext = Vm;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (Vm.CanLoadMore)
                await Vm.GetAccesSite();
        }
    }
}
