/*
 * Loads the page's compiled XAML layout, then gives the page a fixed title.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.DayToDay.SalleReunion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NouvelleSalleReunionPage : BasePage
    {
        public NouvelleSalleReunionPage()
        {
            InitializeComponent();

            // Set after InitializeComponent, so this value replaces any title the XAML assigns.
            Title = "Nouvelle Réunion";
        }
    }
}
