/*
 * Resource dictionary filled from its paired, build-time-compiled XAML when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Resources
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Sizes : ResourceDictionary
	{
		public Sizes()
		{
			InitializeComponent();
		}
	}
}
