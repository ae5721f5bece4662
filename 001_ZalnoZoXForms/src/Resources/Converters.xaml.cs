/*
 * Resource dictionary compiled from XAML and filled from its paired markup when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZalnoZo.XForms.Controls;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Conveters;

namespace ZalnoZo.XForms.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Converters : ResourceDictionary
    {
        public Converters()
        {
            // The dictionary holds none of the markup's entries until this call completes.
            InitializeComponent();
        }
    }
}
