/*
 * Code-behind for a resource dictionary whose entries come from its paired XAML, which is compiled
 * at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

using ZalnoZo.XForms.Controles;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Resources
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GlobalStyles : ResourceDictionary
	{
		public GlobalStyles()
		{
			// Without this call the dictionary stays empty.
			InitializeComponent();
		}
	}
}
