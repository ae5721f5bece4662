/*
 * Resource dictionary whose entries come from its paired XAML, loaded when constructed.
 */
namespace ZalnoZo.XForms.Resources
{
    public partial class ControlTemplates : global::Xamarin.Forms.ResourceDictionary
    {
        public ControlTemplates()
        {
            InitializeComponent();
        }
    }
}
