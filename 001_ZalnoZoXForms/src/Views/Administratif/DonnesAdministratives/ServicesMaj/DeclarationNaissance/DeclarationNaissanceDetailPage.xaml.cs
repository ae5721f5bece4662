/*
 * Shows the details of one birth declaration, bound as the page's BindingContext, and lets the
 * user download and open its attached documents. The page is hidden through the base class once
 * its parameters load and shown again on every size allocation. A download fetches the file into a
 * local path and then opens it on the main thread through a platform service.
 */
using ZalnoZo.XForms.Interfaces;
using ZalnoZo.XForms.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.DeclarationNaissance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeclarationNaissanceDetailPage : BasePage
    {
        DtoDeclarationEnfantDetailResponseApi DeclarationNaissanceDetails;

        public DeclarationNaissanceDetailPage(DtoDeclarationEnfantDetailResponseApi declarationNaissanceDetails)
        {
            InitializeComponent();
            viewContenuAsync = this.Content;

            this.DeclarationNaissanceDetails = declarationNaissanceDetails;

            // An empty attachment list is replaced with null, so bindings see null whenever there
            // are no attachments, whether the list was empty or missing.
            if (DeclarationNaissanceDetails.TXN_FICHIERS_ATTACHES != null && DeclarationNaissanceDetails.TXN_FICHIERS_ATTACHES.Count <= 0)
            {
                DeclarationNaissanceDetails.TXN_FICHIERS_ATTACHES = null;
            }

            BindingContext = DeclarationNaissanceDetails;
        }

        public override void OnPageParamsLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsLoadAcquired(sender, e);

            // The "BlueColor" key must exist in the application resources, since the dictionary
            // indexer throws on a missing key.
            HidePageAsync(Content, (Color)Application.Current.Resources["BlueColor"], false);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            ShowPageAsync();
        }

        private async void DownloadPJ_Clicked(object sender, EventArgs e)
        {
            try
            {
                AppsHelper.LoadingShow();

                // The attachment comes from the BindingContext of the tapped view, which is the
                // list item it belongs to.
                var detail = (sender as View)?.BindingContext as DtoWsTransactionAttachementDocumentApi;

                var urlApi = "https://mobile-api.example/mobileapi/Administratif/TelechargerPj";

                var requet = new DtoWsDownloadFileApi()
                {
                    ATTACHEMENT_ID = detail.ATTACHEMENT_ID,
                    ATTACHEMENT_NAME = detail.ATTACHEMENT_NAME
                };

                var uri = await AppsHelper.DownloadPJFileAsync(urlApi, requet);

                // A null uri means no local file was obtained, so the user is told and the method
                // returns, while the finally block still hides the loader.
                if (uri == null)
                {
                    //Reponse vide            
                    AppsHelper.Snack($"Url non valide, merci de réssayer plus tard!");
                    return;
                }

                // Open the file
                Device.BeginInvokeOnMainThread(() =>
                {
                    // OpenPath runs on the main thread through the platform implementation
                    // resolved by DependencyService.
                    DependencyService.Get<IOpenLocalPath>().OpenPath(uri.LocalPath);
                });
            }
            catch (Exception ex)
            {
                AppsHelper.Snack($"{ex.Message}", 5000, ex);
            }
            finally
            {
                // Runs on every path, including the early return and exceptions, so the loader
                // never stays visible.
                AppsHelper.LoadingHide();
            }
        }
    }
}
