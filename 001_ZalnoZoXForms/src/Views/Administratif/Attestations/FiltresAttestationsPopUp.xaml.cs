using System.Collections.Generic;

using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.Attestations
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FiltresAttestationsPopUp : PopupPage
    {
        #region Constructeur

        /// <summary>
        /// Pop-up page for filtering certificates, built on the Rg.Plugins.Popup page type.
        /// </summary>
        public FiltresAttestationsPopUp(List<string> listAutoCompleted, Dictionary<string, bool> listRadioButton)
        {
            // Loads the compiled XAML; this must run before anything defined in the markup is
            // touched.
            InitializeComponent();
        }
        #endregion
    }
}
