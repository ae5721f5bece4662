using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Resources/Values/Styles.xaml")]
    public partial class Styles : ResourceDictionary
    {
    }
}
