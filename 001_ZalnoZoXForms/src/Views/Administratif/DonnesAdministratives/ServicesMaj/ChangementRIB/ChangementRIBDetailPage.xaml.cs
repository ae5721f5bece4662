/*
 * Shows a ChangementRIB detail record by binding the page to the DTO passed in, and lets the user
 * download its attachments. The page is hidden with a blue background once page parameters load
 * and shown again on size allocation. The download handler reads the attachment from the tapped
 * view, downloads it to a local path and opens that path, reporting failures in a snack.
 */
using ZalnoZo.XForms.Interfaces;
using ZalnoZo.XForms.Models;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.ChangementRIB
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangementRIBDetailPage : BasePage
    {
        DtoChangeRIBDetailResponseApi ChangementRIBDetails;
        public ChangementRIBDetailPage(DtoChangeRIBDetailResponseApi _changementRIBDetails)
        {
            InitializeComponent();
            // Captured after InitializeComponent, so it holds the XAML-built content rather than
            // null.
            viewContenuAsync = this.Content;
            ChangementRIBDetails = _changementRIBDetails;
            // The attachments section's visibility is bound through IsNotNullConverter, so an
            // empty list is turned into null to hide it. The change is made on the DTO passed in.
            if (ChangementRIBDetails.TXN_FICHIERS_ATTACHES?.Any() == false)
            {
                // Only an empty, non-null list reaches here; a null list makes the test null
                // rather than false and is left as is.
                ChangementRIBDetails.TXN_FICHIERS_ATTACHES = null;
            }
            BindingContext = ChangementRIBDetails;
            
        }
        public override void OnPageParamsLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsLoadAcquired(sender, e);
            HidePageAsync(Content, (Color)Application.Current.Resources["BlueColor"], false);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Runs on every size allocation, including later layout changes, so ShowPageAsync may
            // be called more than once.
            ShowPageAsync();
        }
        /// <summary>
        /// Pour telecharger les PJ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void DownloadPJ_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                AppsHelper.LoadingShow();
                // If the tapped view's binding context is not an attachment, _attachement is null,
                // building the request throws, and the catch reports it.
                var _attachement = (sender as View)?.BindingContext as DtoWsTransactionAttachementDocumentApi;
                string url = "https://api.example/mobileapi/Administratif/TelechargerPj";
                DtoWsDownloadFileApi downloadFile = new DtoWsDownloadFileApi
                {
                    ATTACHEMENT_ID = _attachement.ATTACHEMENT_ID,
                    ATTACHEMENT_NAME = _attachement.ATTACHEMENT_NAME
                };
                var path = await AppsHelper.DownloadPJFileAsync(url, downloadFile);
                if (path == null)
                {
                    AppsHelper.Snack("Url non valide, merci de réssayer plus tard!");
                    // The finally block still runs on this return, so the loading indicator is
                    // hidden.
                    return;
                }
                Device.BeginInvokeOnMainThread(() =>
                {
                    DependencyService.Get<IOpenLocalPath>().OpenPath(path.LocalPath);
                });
            }
            catch (System.Exception ex)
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
