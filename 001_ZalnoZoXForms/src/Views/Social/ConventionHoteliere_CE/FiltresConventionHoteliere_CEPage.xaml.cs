using Plugin.Settings.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZalnoZo.DataObjects.Offre;
using ZalnoZo.DataObjects.CE;
using ZalnoZo.DataObjects;
using ZalnoZo.XForms.Controles.DatePicker;
using ZalnoZo.XForms.Services.CE_ConventionHoteliere;

namespace ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FiltresConventionHoteliere_CEPage : BasePage
    {
        public FiltresConventionHoteliere_CEPage ()
		{
			// Named controls such as txtCherche and pickerNbrEnfants stay null until this call
			// builds the XAML tree.
			InitializeComponent ();
        }
    }
}
