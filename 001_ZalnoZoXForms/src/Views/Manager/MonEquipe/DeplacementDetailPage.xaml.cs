/*
 * Xamarin.Forms page that creates its own DeplacementViewModel only when it appears without a
 * binding context.
 */
using ZalnoZo.XForms.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Manager.MonEquipe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeplacementDetailPage : BasePage
    {
        public DeplacementDetailPage()
        {
            InitializeComponent();
        }
        protected override async void OnAppearing()
        {
            // A binding context assigned before the page appears is kept; otherwise the new view
            // model gets this page's Navigation.
            if (BindingContext == null) BindingContext = new DeplacementViewModel(this.Navigation);
            base.OnAppearing();
        }
    }
}
