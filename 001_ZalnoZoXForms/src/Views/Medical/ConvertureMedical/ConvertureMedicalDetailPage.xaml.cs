/*
 * Detail page bound to one ListeDossier, which hides its content using the app's RedColor when
 * page parameters load and shows it again on size allocation.
 */
using ZalnoZo.XForms.Models;
using System;
using Xamarin.Forms;
using ZalnoZo.XForms.Controles;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Medical.ConvertureMedical
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConvertureMedicalDetailPage : BasePage
    {
        public ConvertureMedicalDetailPage(ListeDossier dossier)
        {
            InitializeComponent();

            // Read after InitializeComponent, which builds Content from the XAML.
            viewContenuAsync = Content;

            BindingContext = dossier;
        }

        public override void OnPageParamsLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsLoadAcquired(sender, e);

            // The lookup and cast throw if the RedColor resource is missing or is not a Color.
            HidePageAsync(Content, (Color)Application.Current.Resources["RedColor"]);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Runs on every size change, not only on the first layout.
            ShowPageAsync();
        }
    }
}
