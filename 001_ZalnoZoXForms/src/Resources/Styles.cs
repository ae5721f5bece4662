using Xamarin.Forms.Xaml;

using ZalnoZo.XForms.Source.CustomElements;

namespace ZalnoZo.XForms.Resources
{
    [XamlFilePath( "Resources/Values/Styles.xaml" )]
    public partial class Styles : Xamarin.Forms.ResourceDictionary
    {
        public Styles()
        {
            // Loads the XAML-defined styles; skipping it leaves the dictionary empty.
            InitializeComponent();
        }
    }
}
