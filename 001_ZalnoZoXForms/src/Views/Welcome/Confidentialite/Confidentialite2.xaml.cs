/*
 * Backs a Xamarin.Forms content view whose layout is defined in compiled XAML.
 */
using FormsToolkit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Welcome.Confidentialite
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Confidentialite2 : ContentView
    {
        public Confidentialite2()
        {
            // Builds the XAML-declared children; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
