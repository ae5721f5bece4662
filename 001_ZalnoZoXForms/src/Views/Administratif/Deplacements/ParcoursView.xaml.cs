/*
 * A Xamarin.Forms content view whose controls are all declared in its XAML, with no behaviour
 * added in code.
 */
using ZalnoZo.XForms.DataServices;
using ZalnoZo.XForms.DataServices.Administratif;
using ZalnoZo.XForms.Model.Administratif;
using ZalnoZo.XForms.Shared.Model.Administratif;
using ZalnoZo.XForms.Views.Commons;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.Deplacements
{
    public partial class ParcoursView : ContentView
    {
        public ParcoursView()
        {
            // Builds the controls from the paired XAML; fields for named elements stay null until
            // this call returns.
            InitializeComponent();
        }
    }
}
