/*
 * A Xamarin.Forms page that sends a bank account number change request and can attach one photo or
 * file to it. When the page appears, it loads setup data through the view model once, binds it,
 * and shows either the form or a reload view. The camera, gallery and file handlers each replace
 * the shared AttachmentFileData field and update the preview area, and delete clears them.
 * Confirmer_Clicked posts the request first. Only if that succeeds and a file is held does it
 * upload the file under the returned transaction id, and it then opens the history page.
 */
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.httpREST.enums;
using ZalnoZo.XForms.Interfaces;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.ChangementRIB
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangementRIBPage : BasePage
    {
        /// <summary>
        /// The view model given by the caller. It loads the setup data, receives the CanLoadMore
        /// flag after a submission, and is passed on to the history page.
        /// </summary>
        private readonly AdministratifViewModel Vm;

        /// <summary>
        /// Cached setup data. Null means not loaded yet, and GetInitDonneePersonnelle fetches only
        /// while it is null, so a refresh must null it first.
        /// </summary>
        private DtoApiWsInitDonneePersonnelle InitDonneePersonnelle;

        /// <summary>
        /// The single pending attachment, or null when none is chosen. Each picker handler replaces
        /// it, and Confirmer_Clicked uploads it after the request succeeds.
        /// </summary>
        private DtoAttachmentFilesData AttachmentFileData;
     
        public ChangementRIBPage(AdministratifViewModel vm)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, string.Empty);
          
            // Keeps the content built from XAML in the base page's viewContenuAsync before the
            // load code starts assigning other views to Content.
            viewContenuAsync = Content;
            Vm = vm;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, but the null guard inside turns it into a no-op once the
            // data has loaded.
            await GetInitDonneePersonnelle();
        }

        public async Task GetInitDonneePersonnelle()
        {
            try
            {
                if (InitDonneePersonnelle == null)
                {
                    // If the call returns null, the field stays null and the reload view is shown,
                    // so the next appearance or reload tries again.
                    InitDonneePersonnelle = await Vm.InitDonneePersonnelle("CHANG_RIB");
                    if (InitDonneePersonnelle != null)
                    {
                        BindingContext = InitDonneePersonnelle;

                        if (InitDonneePersonnelle.ListDocumentAttacheType != null && InitDonneePersonnelle.ListDocumentAttacheType.Count > 0)
                        {
                            // Preselects the entry at index 1 as the default document type
                            // whenever the list has any entries.
                            pickerTypeDocument.SelectedIndex = 1;
                        }

                        Content = ShowPageAsync();
                    }
                    else
                        Content = ShowReloadAsync();
                }
            }
            catch (Exception ex)
            {
                // Load errors show in a five-second snack with the exception passed along, and
                // Content is left unchanged.
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        public override void OnPageParamsLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsLoadAcquired(sender, e);

            // The blue colour is read from the application resources by key, and a missing key
            // throws here.
            HidePageAsync(Content, (Color)Application.Current.Resources["BlueColor"], false);
        }

        public override async void OnPageParamsReLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsReLoadAcquired(sender, e);
            // Goes through the same cached load, so it fetches again only if the earlier attempt
            // left the cache null.
            await GetInitDonneePersonnelle();
        }

        private async void RefreshView_Refreshing(object sender, EventArgs e)
        {
            // When offline, nothing is reset, so the current form and any chosen attachment stay
            // in place.
            if (AppsHelper.IsConnected())
            {
                refreshView.IsRefreshing = true;

                // Clearing the cache forces a new fetch. Hiding the preview and dropping the
                // attachment also resets the form to its empty state.
                InitDonneePersonnelle = null;
                viewAttestation.IsVisible = false;
                AttachmentFileData = null;

                await GetInitDonneePersonnelle();

                refreshView.IsRefreshing = false;
            }
            else
            {
                refreshView.IsRefreshing = false;
                AppsHelper.Snack("Vous n'êtes pas connéctés !", 5000);
            }
        }

        public async void Confirmer_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (InitDonneePersonnelle != null)
                {
                    // The extension check applies only when a file is attached. Returning here
                    // still runs the finally block's LoadingHide.
                    if ((AttachmentFileData != null && !AppsHelper.IsPJFileAuthorized(AttachmentFileData.FileExtension)))
                    {
                        AppsHelper.Snack("Le format du fichier non supporté", 5000);
                        return;
                    }

                    AppsHelper.LoadingShow();

                    // StepId is the first step's Code parsed as an int. DATE_VALIDITE is today's
                    // UTC date, so its time part is always 00:00:00. The account number is sent as
                    // typed, with no local check.
                    DtoApiChangementRIBApiRequest request = new DtoApiChangementRIBApiRequest
                    {
                        StepId = int.Parse(InitDonneePersonnelle.ListSteps.FirstOrDefault().Code),

                        DemandeDetails = new DtoChangeRIBDetailRequestApi
                        {
                            DATE_VALIDITE = DateTime.UtcNow.Date.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                            NUMERO_COMPTE = txtRib.Text,
                        }
                    };

                    RESTServiceResponse<DtoApiWsTransactionResponse> response = await RESTHelper.GetRequest<DtoApiWsTransactionResponse>("https://myapi.example/mobileapi/Administratif/ChangerRib", HttpVerbs.POST, null, request, "application/json", "");

                    if (!response.success)
                    {
                        // A failure that has a message but no data is reported with that single
                        // message.
                        if (response.data == null && !string.IsNullOrWhiteSpace(response.message))
                        {
                            AppsHelper.Snack(response.message, 5000);
                            return;
                        }
                        // Affichage des messages d'erreurs
                        int durationMessage = 1500;
                        foreach (ResponseApiError item in response.data.RESPONSE_ERRORS)
                        {
                            AppsHelper.Snack(item.ERROR_MESSAGE, durationMessage);
                            await Task.Delay(durationMessage);
                        }
                        return;
                    }

                    AppsHelper.Snack("Demande envoyé", 5000);
                    // The view model flag is set only after the request succeeds.
                    Vm.CanLoadMore = true;

                    if (AttachmentFileData != null)
                    {
                        AttachmentFileData.FileCodeService = EnumDocumentAttachement.RibDocumentAttachement.ToString();
                        // The attachment is tied to the new transaction through TR_ID, which is
                        // why the upload can only run after a successful request.
                        AttachmentFileData.FileTransactionId = response.data.TR_ID;
                        // The file type is the Code of the item chosen in the picker, or null if
                        // nothing is selected.
                        AttachmentFileData.FileType = (pickerTypeDocument.SelectedItem as DtoApiWsKeyValue)?.Code;

                        RESTServiceResponse<DtoAttacherPJResponseApi> response2 = await AppsHelper.UploadAdministratifPjAsync(AttachmentFileData);

                        // A failed upload only shows its message. The request is already recorded,
                        // so navigation to the history page still happens.
                        if (!response2.success)
                        {
                            AppsHelper.Snack(response2.message, 5000);
                        }
                        else
                        {
                            AppsHelper.Snack("La piéce jointe envoyé", 5000);
                        }
                    }

                    await Navigation.PushAsyncSingle(new HistoriqueDonnesAdministrativesPage(Vm), true);
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
            finally
            {
                // Runs on every path, including the early returns, so the loading overlay never
                // stays on screen.
                AppsHelper.LoadingHide();
            }
        }

        public async void Annuler_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private async void Camera_Clicked(object sender, EventArgs e)
        {
            try
            {
                AppsHelper.ShowIndicator(indicatorFile);
                // A cancelled capture returns null, and the previous attachment and preview then
                // stay as they were.
                Plugin.Media.Abstractions.MediaFile file = await AppsHelper.TakePhoto("");
                if (file != null)
                {
                    Stream fileStream = file.GetStream();
                    // The stream is opened once, and the lambda hands back that same stream
                    // instance each time the image source asks for it.
                    imgAttestation.Source = ImageSource.FromStream(() => { return fileStream; });

                    lblAttestationFileExtension.IsVisible = false;

                    lblAttestationFileName.Text = Path.GetFileName(file.Path);
                    imgAttestation.IsVisible = true;
                    // Image previews get a height of 300, while non-image files in File_Clicked
                    // get 100.
                    viewAttestation.HeightRequest = 300;
                    viewAttestation.IsVisible = true;

                    // The extension is kept so that Confirmer_Clicked can check it before sending.
                    AttachmentFileData = new DtoAttachmentFilesData
                    {
                        FileName = Path.GetFileName(file.Path),
                        FileExtension = Path.GetExtension(file.Path),
                        FilePath = file.Path
                    };
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
            finally
            {
                AppsHelper.HideIndicator(indicatorFile);
            }
        }

        private async void Galerie_Clicked(object sender, EventArgs e)
        {
            try
            {
                AppsHelper.ShowIndicator(indicatorFile);
                // Same flow as Camera_Clicked, except the image comes from the gallery picker.
                Plugin.Media.Abstractions.MediaFile file = await AppsHelper.PickPhoto();
                if (file != null)
                {
                    Stream fileStream = file.GetStream();
                    imgAttestation.Source = ImageSource.FromStream(() => { return fileStream; });

                    lblAttestationFileExtension.IsVisible = false;

                    lblAttestationFileName.Text = Path.GetFileName(file.Path);
                    imgAttestation.IsVisible = true;
                    viewAttestation.HeightRequest = 300;
                    viewAttestation.IsVisible = true;

                    AttachmentFileData = new DtoAttachmentFilesData
                    {
                        FileName = Path.GetFileName(file.Path),
                        FileExtension = Path.GetExtension(file.Path),
                        FilePath = file.Path
                    };
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
            finally
            {
                AppsHelper.HideIndicator(indicatorFile);
            }
        }

        private async void File_Clicked(object sender, EventArgs e)
        {
            try
            {
                AppsHelper.ShowIndicator(indicatorFile);

                Plugin.FilePicker.Abstractions.FileData pickedFile = await AppsHelper.PickFile();

                if (pickedFile != null)
                {
                    string extension = Path.GetExtension(pickedFile.FileName);

                    // Decides by extension whether to show an image preview or only a badge with
                    // the extension text.
                    if (AppsHelper.IsPicture(extension))
                    {
                        // Unlike the camera and gallery handlers, this lambda calls GetStream each
                        // time the source is read.
                        imgAttestation.Source = ImageSource.FromStream(() => { return pickedFile.GetStream(); });

                        lblAttestationFileExtension.IsVisible = false;

                        lblAttestationFileName.Text = pickedFile.FileName;
                        imgAttestation.IsVisible = true;
                        viewAttestation.HeightRequest = 300;
                        viewAttestation.IsVisible = true;
                    }
                    else
                    {
                        imgAttestation.IsVisible = false;
                        viewAttestation.IsVisible = true;
                        lblAttestationFileExtension.IsVisible = true;
                        viewAttestation.HeightRequest = 100;
                        viewAttestation.IsVisible = true;
                        // The extension badge is shown in capitals without its dot, so ".pdf"
                        // becomes "PDF".
                        lblAttestationFileExtension.Text = extension.ToUpper().Replace(".", string.Empty);
                        lblAttestationFileName.Text = pickedFile.FileName;
                    }

                    AttachmentFileData = new DtoAttachmentFilesData
                    {
                        FileName = pickedFile.FileName,
                        FileExtension = extension,
                        FilePath = pickedFile.FilePath
                    };
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
                // On an error the preview is hidden, but AttachmentFileData keeps whatever value
                // it had before.
                viewAttestation.IsVisible = false;
            }
            finally
            {
                AppsHelper.HideIndicator(indicatorFile);
            }
        }

        private void OpenFile_Clicked(object sender, EventArgs e)
        {
            // Asks the platform's IOpenLocalPath service, on the main thread, to open the stored
            // file path.
            Device.BeginInvokeOnMainThread(() =>
            {
                DependencyService.Get<IOpenLocalPath>().OpenPath(AttachmentFileData.FilePath);
            });
        }

        private void DeleteFile_Clicked(object sender, EventArgs e)
        {
            viewAttestation.IsVisible = false;
            // With the field null, Confirmer_Clicked skips both the extension check and the
            // upload.
            AttachmentFileData = null;
        }
    }
}
