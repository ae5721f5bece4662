/*
 * A popup page whose content comes from its XAML markup.
 */
using Rg.Plugins.Popup.Pages;

namespace ZalnoZo.XForms.Views.Administratif.RCAR
{
    public partial class RCARInfoPopup : PopupPage
    {
        public RCARInfoPopup()
        {
            // Builds the XAML-declared layout onto this page.
            InitializeComponent();
        }
    }
}
