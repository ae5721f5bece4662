/*
 * Resource dictionary whose entries come from its paired XAML markup.
 */
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Resources
{
    public partial class Styles : Xamarin.Forms.ResourceDictionary
    {
        public Styles()
        {
            // Without this call, the XAML-defined entries never load.
            InitializeComponent();
        }
    }
}
