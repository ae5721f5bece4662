/*
 * Partial Xamarin.Forms view whose visual content is built from its XAML markup when constructed.
 */
using Xamarin.Forms;

namespace ZalnoZo.XForms.Views.Administratif.Deplacements
{
    public partial class ConfirmationView : ContentView
    {
        public ConfirmationView()
        {
            InitializeComponent();
        }
    }
}
