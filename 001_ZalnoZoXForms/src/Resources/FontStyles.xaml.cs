/*
 * Resource dictionary compiled from XAML; construction loads the entries declared in its paired
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)] 
    public partial class FontStyles : ResourceDictionary
    {
        public FontStyles()
        {
            InitializeComponent();
        }
    }
}
