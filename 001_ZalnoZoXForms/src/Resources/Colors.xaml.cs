/*
 * Resource dictionary compiled from XAML; its constructor loads the entries declared in the paired
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)] 
    public partial class Colors : ResourceDictionary
    {
        public Colors()
        {
            InitializeComponent();
        }
    }
}
