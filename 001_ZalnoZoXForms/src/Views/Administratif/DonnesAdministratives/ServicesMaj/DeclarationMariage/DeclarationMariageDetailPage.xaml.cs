/*
 * Shows the details of one marriage declaration by binding the given response object to the page,
 * and lets the user download and open its attached files. The constructor prepares and binds the
 * data; the inherited page hooks hide the content once parameters are acquired and show it again
 * on each layout pass. Each attachment button carries its own attachment as binding context, which
 * the click handler turns into a download request.
 */
using FFImageLoading;
using FFImageLoading.Forms;
using ZalnoZo.XForms.Interfaces;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Services;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.DeclarationMariage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeclarationMariageDetailPage : BasePage
    {
        /// <summary>
        /// The same instance passed by the caller, also used as the page's BindingContext.
        /// </summary>
        DtoDeclarationMariageDetailResponseApi DeclarationMariageDetails;

        public DeclarationMariageDetailPage(DtoDeclarationMariageDetailResponseApi declarationMariageDetails)
        {
            InitializeComponent();
            viewContenuAsync = this.Content; ;
            DeclarationMariageDetails = declarationMariageDetails;
            // An empty list becomes null so IsNotNullConverter hides the attachments section. The
            // caller's object is modified.
            if (DeclarationMariageDetails.TXN_FICHIERS_ATTACHES != null && DeclarationMariageDetails.TXN_FICHIERS_ATTACHES.Count <= 0)
                DeclarationMariageDetails.TXN_FICHIERS_ATTACHES = null;
            BindingContext    = DeclarationMariageDetails; 
        }

        public override void OnPageParamsLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsLoadAcquired(sender, e);
            // Throws if the "BlueColor" resource is missing or is not a Color.
            HidePageAsync(Content, (Color)Application.Current.Resources["BlueColor"]);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Runs on every size allocation, such as rotation, and is not awaited.
            ShowPageAsync();

        }

        private async void DownloadPJ_Clicked(object sender, EventArgs e)
        {
            try
            {
                AppsHelper.LoadingShow();

                // The button's binding context is the attachment row it belongs to; any other type
                // gives null, and the exception below is caught and shown as a snack.
                var donneesPJSelect = (sender as View)?.BindingContext as DtoWsTransactionAttachementDocumentApi;
                var urlDown = "https://api.example/mobileapi/Administratif/TelechargerPj";

                var valuesToSend = new DtoWsDownloadFileApi
                {
                    ATTACHEMENT_ID = donneesPJSelect.ATTACHEMENT_ID,
                    ATTACHEMENT_NAME = donneesPJSelect.ATTACHEMENT_NAME
                };

                var path = await AppsHelper.DownloadPJFileAsync(urlDown, valuesToSend);

                // A null path means the download gave no file; the finally block still hides the
                // loader.
                if (path == null)
                {
                    AppsHelper.Snack("Url non valide, merci de réssayer plus tard!");
                    return;
                }

                // Opening the file goes through a platform service on the UI thread, using the
                // local path of the returned Uri.
                Device.BeginInvokeOnMainThread(() =>
                {
                    DependencyService.Get<IOpenLocalPath>().OpenPath(path.LocalPath);
                });
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
            finally
            {
                AppsHelper.LoadingHide();
            }
        }
    }
}
