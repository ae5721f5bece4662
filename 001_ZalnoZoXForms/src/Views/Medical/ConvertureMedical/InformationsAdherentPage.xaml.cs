/*
 * Binds a medical record to the page, hides its content with the app's red colour once page
 * parameters load, and shows it again on each layout pass.
 */
using ZalnoZo.XForms.Helpers;
using ZalnoZo.XForms.Models;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Medical.ConvertureMedical
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformationsAdherentPage : BasePage
    {
        public InformationsAdherentPage(DtoMobileMedical convertureMedica)
        {
            InitializeComponent();

            // Captured after InitializeComponent, which is what builds Content.
            this.viewContenuAsync = this.Content;
            BindingContext = convertureMedica;

            
        }
        public override void OnPageParamsLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsLoadAcquired(sender, e);
            // Needs a Color resource keyed "RedColor"; a missing key throws.
            HidePageAsync(this.Content, (Color)Application.Current.Resources["RedColor"]);
        }

        

        protected override void OnSizeAllocated(double width, double height)
        {
           
            base.OnSizeAllocated(width, height);
            // Size allocation can occur repeatedly, so showing repeats too.
            this.ShowPageAsync();
        }

       

    }
}
