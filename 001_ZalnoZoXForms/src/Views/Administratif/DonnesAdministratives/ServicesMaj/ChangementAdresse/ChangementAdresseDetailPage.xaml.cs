/*
 * Shows the details of an address change request and lets the user download its attachments. The
 * constructor binds the passed DTO to the page; when page parameters arrive, HidePageAsync is
 * called with the BlueColor resource, and each size allocation calls ShowPageAsync. A download
 * click takes the attachment bound to the tapped view, downloads it and opens the local file on
 * the main thread.
 */
using ZalnoZo.XForms.Interfaces;
using ZalnoZo.XForms.Models;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.ChangementAdresse
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangementAdresseDetailPage : BasePage
    {
        DtoChangeAdresseDetailResponseApi ChangementAdresseDetails;
        public ChangementAdresseDetailPage(DtoChangeAdresseDetailResponseApi changementAdresseDetails)
        {
            InitializeComponent();
            // Takes the content that InitializeComponent has just built, so it must come after
            // that call.
            viewContenuAsync = this.Content;

            this.ChangementAdresseDetails = changementAdresseDetails;
            this.BindingContext = ChangementAdresseDetails;
        }

        public override void OnPageParamsLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsLoadAcquired(sender, e);
            HidePageAsync(Content, (Color)Xamarin.Forms.Application.Current.Resources["BlueColor"], false);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Xamarin can allocate size several times, for example on rotation, so ShowPageAsync
            // runs on each of those calls.
            ShowPageAsync();
        }

        async void DownloadPJ_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The finally block hides this indicator on every path: success, null URI or
                // exception.
                AppsHelper.LoadingShow();
                // If the sender is not a View or its binding context is another type, Dto is null
                // and the next access throws into the catch, which shows the message.
                DtoWsTransactionAttachementDocumentApi Dto = (sender as View)?.BindingContext as DtoWsTransactionAttachementDocumentApi;

                string url = "https://portal-api.example/mobileapi/Administratif/TelechargerPj";

                DtoWsDownloadFileApi file = new DtoWsDownloadFileApi
                {
                    ATTACHEMENT_ID = Dto.ATTACHEMENT_ID,
                    ATTACHEMENT_NAME = Dto.ATTACHEMENT_NAME

                };

                Uri uri = await AppsHelper.DownloadPJFileAsync(url, file);
                // A null URI means no local file was produced, so a five-second snack is shown
                // instead.
                if (uri == null)
                    AppsHelper.Snack("Url non valide, merci de réssayer plus tard!", 5000);
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DependencyService.Get<IOpenLocalPath>().OpenPath(uri.LocalPath);
                    });
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
            finally
            { AppsHelper.LoadingHide(); }
        }
    }
}
