/*
 * Displays one attestation's details by binding the page to the object passed in. The base page is
 * given the XAML-built content, which is hidden with the app's BlueColor once page parameters load
 * and shown again on each size allocation.
 */
using ZalnoZo.XForms.Helpers;
using ZalnoZo.XForms.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.Attestations
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttestationsDetailPage : BasePage
    {
        #region Private variables
        DtoApiWsAttestationDetails AttestationDetails;
        #endregion
        
        #region Constructor
        public AttestationsDetailPage(DtoApiWsAttestationDetails attestationDetails)
        {
            InitializeComponent();
            // Must follow InitializeComponent, since only then does Content hold the view built
            // from XAML.
            viewContenuAsync = Content;
            AttestationDetails = attestationDetails;
            BindingContext = AttestationDetails;
        }
        #endregion

        #region Methods

        #region OnPageParamsLoadAcquired method
        public override void OnPageParamsLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsLoadAcquired(sender, e);

            // The cast fails unless the application resources hold a Color under BlueColor.
            HidePageAsync(Content, (Color)Application.Current.Resources["BlueColor"], false);
        }
        #endregion
        #region OnSizeAllocated method
        protected override void OnSizeAllocated(double width, double height)
        {
            // Xamarin can call this several times, for example on rotation, so ShowPageAsync may
            // run more than once.
            base.OnSizeAllocated(width, height);
            
            // Visualisation du contenu
            // Lancement du CallBack
            ShowPageAsync();
        }

        #endregion

        #endregion
    }
}
