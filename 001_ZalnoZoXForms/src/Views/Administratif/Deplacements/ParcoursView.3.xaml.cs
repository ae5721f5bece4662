using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.Deplacements
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParcoursView : ContentView
    {
        public ParcoursView()
        {
            // Loads the compiled XAML, which declares no content, so Content stays empty.
            InitializeComponent();
        }
   }
}
