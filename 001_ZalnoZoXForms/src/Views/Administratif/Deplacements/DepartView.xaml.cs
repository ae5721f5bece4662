/*
 * Code-behind for a reusable Xamarin.Forms view whose layout comes from XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.Deplacements
{
    public partial class DepartView : ContentView
    {
        public DepartView()
        {
            // Builds the XAML layout; named elements stay unset until this runs.
            InitializeComponent();
        }
    }
}
