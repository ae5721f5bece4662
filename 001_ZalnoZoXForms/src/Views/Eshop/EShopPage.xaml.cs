/*
 * Page deriving from BasePage; its constructor only loads the XAML layout.
 */
using Xamarin.Forms;

namespace ZalnoZo.XForms.Views.Eshop
{
    public partial class EShopPage : BasePage
    {
        public EShopPage()
        {
            // Builds the controls declared in the paired XAML file.
            InitializeComponent();
        }
    }
}
