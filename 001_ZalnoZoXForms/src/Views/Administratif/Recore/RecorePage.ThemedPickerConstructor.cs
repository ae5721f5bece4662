/*
 * Builds the page from its compiled XAML, then colors the type picker with theme colors, passing
 * them through ToUwp only on UWP.
 */
using ZalnoZo.Logic.Constants;
using ZalnoZo.Logic.ViewModels.Administratif.Recore;
using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.Styles;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace ZalnoZo.XForms.Views.Administratif.Recore
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecorePage : BasePage
	{
		public RecorePage()
        {
            // Must run first, because it creates pickerTypeRecore from the XAML; touching the
            // picker before it would fail.
            InitializeComponent();

			// Both branches set the same four picker colors from the same theme values.
			if (Device.RuntimePlatform == Device.UWP)
			{
				pickerTypeRecore.DefaultItemForegroundColor = ThemeManager.TabtTextColor.ToUwp();
				pickerTypeRecore.DefaultBackgroundColor = ThemeManager.TabBackgroundColor.ToUwp();
				pickerTypeRecore.DefaultTitleForegroundColor = ThemeManager.TabtTextColor.ToUwp();
				pickerTypeRecore.HighlightTextColor = ThemeManager.BaseColor.ToUwp();
			}
			else
			{
				// Other platforms take the ThemeManager colors unconverted.
				pickerTypeRecore.DefaultItemForegroundColor = ThemeManager.TabtTextColor;
				pickerTypeRecore.DefaultBackgroundColor = ThemeManager.TabBackgroundColor;
				pickerTypeRecore.DefaultTitleForegroundColor = ThemeManager.TabtTextColor;
				pickerTypeRecore.HighlightTextColor = ThemeManager.BaseColor;
			}
		}
	}
}
