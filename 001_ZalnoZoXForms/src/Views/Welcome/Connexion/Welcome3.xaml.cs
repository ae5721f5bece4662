/*
 * A compiled-XAML content view whose whole layout comes from its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Welcome.Connexion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Welcome3 : ContentView
    {
		public Welcome3()
		{
			// Builds the markup's child elements; without this call the view is empty.
			InitializeComponent();
		}
    }
}
