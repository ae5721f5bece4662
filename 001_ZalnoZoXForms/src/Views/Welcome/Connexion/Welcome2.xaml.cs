/*
 * Defines a Xamarin.Forms view whose layout comes from its compiled XAML and is built when the
 * view is constructed.
 */
using System.Net.Http;
using System.Net.Http.Headers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Welcome.Connexion
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Welcome2 : ContentView
    {
		public Welcome2()
		{
			// Creates the controls declared in XAML, so named elements exist only after this call
			// returns.
			InitializeComponent();
		}


		async void LoadView() 
		{
		}
    }
}
