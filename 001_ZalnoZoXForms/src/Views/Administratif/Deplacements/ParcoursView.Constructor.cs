/*
 * Creates a Xamarin.Forms content view whose layout is compiled from XAML and built on
 * construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.Deplacements
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParcoursView : ContentView
    {
        public ParcoursView()
        {
            // Builds the XAML-defined elements, so code using them must come after this call.
            InitializeComponent();
        }
   }
}
