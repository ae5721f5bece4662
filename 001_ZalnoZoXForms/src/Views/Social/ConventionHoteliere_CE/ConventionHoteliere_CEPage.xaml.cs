using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.ViewModels;
using PanCardView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConventionHoteliere_CEPage : BasePage
    {
        
    }
}
