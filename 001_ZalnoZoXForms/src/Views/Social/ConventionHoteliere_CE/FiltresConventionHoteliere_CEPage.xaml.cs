/*
 * Code-behind for a Xamarin.Forms page whose controls are declared in its XAML, compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FiltresConventionHoteliere_CEPage : BasePage
    {
        public FiltresConventionHoteliere_CEPage ()
		{
			// Builds the XAML-declared controls; named elements stay null until this call runs.
			InitializeComponent ();
        }
    }
}
