/*
 * Drives a Xamarin.Forms page for filing a marriage declaration. GetInitDonneePersonnelle loads
 * form data for the "DM" request through the shared view model, binds it to the page and
 * preselects the pickers. The camera, gallery and file handlers keep the chosen attachment in
 * AttachmentFileData and show a preview. Confirmer_Clicked posts the typed fields and, once the
 * server accepts them, uploads the attachment under the returned transaction id before opening the
 * history page. InitDonneePersonnelle acts as a cache: while it is set, loading is skipped, so
 * pull-to-refresh must null it to force a new fetch.
 */
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static ZalnoZo.XForms.Helpers.Settings;

namespace ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.DeclarationMariage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeclarationMariagePage : BasePage
    {
        /// <summary>
        /// Shared view model from the caller; it supplies the init data and is handed on to the
        /// history page after a successful submission.
        /// </summary>
        private readonly AdministratifViewModel Vm;
        /// <summary>
        /// Cached init data that is also the BindingContext. Null means nothing has loaded yet, or
        /// the last load returned nothing, and only then does GetInitDonneePersonnelle fetch again.
        /// </summary>
        private DtoApiWsInitDonneePersonnelle InitDonneePersonnelle;
        /// <summary>
        /// Attachment picked by the camera, gallery or file handlers. Null means none, so
        /// Confirmer_Clicked skips both the extension check and the upload.
        /// </summary>
        private DtoAttachmentFilesData AttachmentFileData;

        public DeclarationMariagePage(AdministratifViewModel vm)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            // Stores the XAML-built content in the base page's field before later code sets
            // Content from ShowPageAsync or ShowReloadAsync.
            viewContenuAsync = Content;
            Vm = vm;
        }

        /// <summary>
        /// Runs on every appearance, but the null check in GetInitDonneePersonnelle means a return
        /// from another page keeps the filled form instead of reloading it.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await GetInitDonneePersonnelle();
        }

        public async System.Threading.Tasks.Task GetInitDonneePersonnelle()
        {
            try
            {
                // Guard that makes repeated calls cheap; refresh clears the field first so this
                // branch runs again.
                if (InitDonneePersonnelle == null)
                {
                    InitDonneePersonnelle = await Vm.InitDonneePersonnelle("DM");

                    if (InitDonneePersonnelle != null)
                    {
                        // The "M_MELVOLIX" entry is removed before binding, so the picker never
                        // offers it and the loop below indexes into the list the picker shows.
                        InitDonneePersonnelle.LOVDemandeMariage.TYPE_RELATION.LIST_OF_VALUES = InitDonneePersonnelle.LOVDemandeMariage.TYPE_RELATION.LIST_OF_VALUES.Where(x => x.Code != "M_MELVOLIX").ToList();
                        BindingContext = InitDonneePersonnelle;

                        if (InitDonneePersonnelle.ListDocumentAttacheType != null && InitDonneePersonnelle.ListDocumentAttacheType.Count > 0)
                        {
                            pickerTypeDocument.SelectedIndex = 1;
                        }

                        // Selects the relation whose Code equals DEFAULT_VALUE, indexing the
                        // filtered list the picker shows. With codes [A, B, C] and default "B",
                        // SelectedIndex becomes 1; with no match the picker stays unselected and
                        // TYPE_RELATION is sent as null.
                        for (int i = 0; i < InitDonneePersonnelle.LOVDemandeMariage.TYPE_RELATION.LIST_OF_VALUES.Where(x => x.Code != "M_MELVOLIX").Count(); i++)
                        {
                            if (InitDonneePersonnelle.LOVDemandeMariage.TYPE_RELATION.LIST_OF_VALUES[i].Code == InitDonneePersonnelle.LOVDemandeMariage.TYPE_RELATION.DEFAULT_VALUE)
                            {
                                pickerTypeRelations.SelectedIndex = i;
                            }
                        }

                        // Shows the form only when data arrived; a null result swaps in the reload
                        // view, from which OnPageParamsReLoadAcquired retries the load.
                        Content = ShowPageAsync();
                    }
                    else
                    {
                        Content = ShowReloadAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                // Load errors end as a snackbar and the page keeps whatever Content it had.
                AppsHelper.Snack(ex.Message, exception: ex);
            }
        }

        public override void OnPageParamsLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsLoadAcquired(sender, e);
            // Hides the current content with the app's "BlueColor" resource while the base page
            // signals loading.
            HidePageAsync(Content, (Color)Application.Current.Resources["BlueColor"]);
        }

        public override async void OnPageParamsReLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsReLoadAcquired(sender, e);

            // Fetches again only if InitDonneePersonnelle is still null, which is the case after
            // an empty result.
            await GetInitDonneePersonnelle();
        }

        #region Events & Gestures

        /// <summary>
        /// Pull-to-refresh resets the form when online; offline, it just stops the spinner and
        /// warns.
        /// </summary>
        private async void RefreshView_Refreshing(object sender, System.EventArgs e)
        {
            if (AppsHelper.IsConnected())
            {
                refreshView.IsRefreshing = true;

                // Clearing the cache, the preview and the attachment makes
                // GetInitDonneePersonnelle fetch fresh data and prevents uploading a file picked
                // before the refresh.
                InitDonneePersonnelle = null;
                viewAttestation.IsVisible = false;
                AttachmentFileData = null;

                await GetInitDonneePersonnelle();

                // GetInitDonneePersonnelle catches its own exceptions, so this line is reached and
                // the spinner stops.
                refreshView.IsRefreshing = false;
            }
            else
            {
                refreshView.IsRefreshing = false;
                AppsHelper.Snack("Vous n'êtes pas connéctés !");
            }
        }

        public async void Confirmer_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                if (InitDonneePersonnelle != null)
                {
                    // Rejects an unsupported attachment extension before anything is sent, so the
                    // declaration and its file stay consistent.
                    if (AttachmentFileData != null && !AppsHelper.IsPJFileAuthorized(AttachmentFileData.FileExtension))
                    {
                        AppsHelper.Snack("Le format du fichier non supporté");
                        return;
                    }

                    AppsHelper.LoadingShow();

                    // StepId comes from the first step's Code parsed as an int. An empty ListSteps
                    // makes FirstOrDefault return null, and the exception ends in the catch below
                    // as a snackbar.
                    var params_service = new DtoApiDeclarerMariageRequest()
                    {
                        StepId = int.Parse(InitDonneePersonnelle.ListSteps.FirstOrDefault().Code),
                        DemandeDetails = new DtoDeclarationMariageDetailRequestApi
                        {
                            NOM = txtNom.Text,
                            PRENOM = txtPrenom.Text,
                            DATE_NAISSANCE = dateNaissance.Date.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                            DATE_MARIAGE = dateMariage.Date.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                            CIN = txtCIN.Text,
                            MATRICULE = Matricule,
                            TYPE_RELATION = (pickerTypeRelations.SelectedItem as DtoApiWsKeyValue)?.Code,
                        }
                    };

                    var result = await httpREST.RESTHelper.GetRequest<DtoApiWsTransactionResponse>("https://api.example/mobileapi/Administratif/DeclarerMariage", httpREST.enums.HttpVerbs.POST, null, params_service);

                    if (!result.success)
                    {
                        // A plain failure message without data is shown once; otherwise each
                        // server error is listed.
                        if (result.data == null && !string.IsNullOrWhiteSpace(result.message))
                        {
                            AppsHelper.Snack(result.message);
                            return;
                        }

                        // Each error stays up for 1500 ms and the await keeps the next one from
                        // covering it. Three errors take about 4.5 s, with the loader still
                        // visible until finally runs.
                        int durationMessage = 1500;
                        foreach (var eachError in result.data.RESPONSE_ERRORS)
                        {
                            AppsHelper.Snack(eachError.ERROR_MESSAGE, durationMessage);
                            await System.Threading.Tasks.Task.Delay(durationMessage);
                        }
                    }
                    else
                    {
                        AppsHelper.Snack("Demande envoyé");

                        // Sets the flag on the shared view model before the history page is opened
                        // with it.
                        Vm.CanLoadMore = true;

                        // upload fichier
                        if (AttachmentFileData != null)
                        {
                            AttachmentFileData.FileCodeService = EnumDocumentAttachement.MariageDocumentAttachement.ToString();
                            AttachmentFileData.FileTransactionId = result.data.TR_ID;
                            // The document type comes from the picker's selected item; with
                            // nothing selected it is null.
                            AttachmentFileData.FileType = (pickerTypeDocument.SelectedItem as DtoApiWsKeyValue)?.Code;

                            var resultAttFile = await AppsHelper.UploadAdministratifPjAsync(AttachmentFileData);

                            if (!resultAttFile.success)
                            {
                                AppsHelper.Snack(resultAttFile.message);
                            }
                            else
                            {
                                AppsHelper.Snack("La piéce jointe envoyé");
                            }
                        }

                        // The history page gets the same view model, so the flag set above is
                        // visible there.
                        await Navigation.PushAsyncSingle(new HistoriqueDonnesAdministrativesPage(Vm));
                    }
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, exception: ex);
            }
            finally
            {
                // Always hides the loader, including after the early returns for a bad extension
                // or a bare failure message.
                AppsHelper.LoadingHide();
            }
        }

        public async void Annuler_Clicked(object sender, System.EventArgs e)
        {
            // Leaves without sending; nothing is stored.
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Captures a photo and makes it the attachment, shown as an image preview 300 units high.
        /// </summary>
        async void Camera_Clicked(object sender, EventArgs e)
        {
            try
            {
                AppsHelper.ShowIndicator(indicatorFile);

                var file = await AppsHelper.TakePhoto();
                if (file != null)
                {
                    // The stream is opened once and captured by the lambda that
                    // ImageSource.FromStream calls.
                    var fileStream = file.GetStream();

                    imgAttestation.Source = ImageSource.FromStream(() => fileStream);

                    lblAttestationFileExtension.IsVisible = false;
                    lblAttestationFileName.Text = System.IO.Path.GetFileName(file.Path);

                    imgAttestation.IsVisible = true;
                    viewAttestation.HeightRequest = 300;
                    viewAttestation.IsVisible = true;

                    // FileExtension keeps its dot (".jpg"), the form IsPJFileAuthorized receives
                    // at confirmation.
                    AttachmentFileData = new DtoAttachmentFilesData { FileName = System.IO.Path.GetFileName(file.Path), FileExtension = System.IO.Path.GetExtension(file.Path), FilePath = file.Path };
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, exception: ex);
            }
            finally
            {
                AppsHelper.HideIndicator(indicatorFile);
            }
        }

        /// <summary>
        /// Same flow as Camera_Clicked, with the photo picked from the gallery.
        /// </summary>
        async void Galerie_Clicked(object sender, EventArgs e)
        {
            try
            {
                AppsHelper.ShowIndicator(indicatorFile);

                var file = await AppsHelper.PickPhoto();
                if (file != null)
                {
                    var fileStream = file.GetStream();

                    imgAttestation.Source = ImageSource.FromStream(() => fileStream);

                    lblAttestationFileExtension.IsVisible = false;
                    lblAttestationFileName.Text = System.IO.Path.GetFileName(file.Path);

                    imgAttestation.IsVisible = true;
                    viewAttestation.HeightRequest = 300;
                    viewAttestation.IsVisible = true;

                    AttachmentFileData = new DtoAttachmentFilesData { FileName = System.IO.Path.GetFileName(file.Path), FileExtension = System.IO.Path.GetExtension(file.Path), FilePath = file.Path };
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, exception: ex);
            }
            finally
            {
                AppsHelper.HideIndicator(indicatorFile);
            }
        }

        /// <summary>
        /// Accepts any picked file. Pictures get a 300-unit image preview; other files get a
        /// 100-unit box showing their extension instead.
        /// </summary>
        async void File_Clicked(object sender, EventArgs e)
        {
            try
            {
                AppsHelper.ShowIndicator(indicatorFile);

                var pickedFile = await AppsHelper.PickFile();

                if (pickedFile != null)
                {
                    var extensionFile = System.IO.Path.GetExtension(pickedFile.FileName);

                    if (AppsHelper.IsPicture(extensionFile))
                    {
                        // This lambda calls GetStream each time, unlike the camera and gallery
                        // handlers, which reuse one stream.
                        imgAttestation.Source = ImageSource.FromStream(() => pickedFile.GetStream());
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

                        // Turns ".pdf" into "PDF" for the extension label.
                        lblAttestationFileExtension.Text = extensionFile.ToUpper().Replace(".", string.Empty);
                        lblAttestationFileName.Text = pickedFile.FileName;
                    }

                    // The attachment is replaced only after the preview succeeds; an exception
                    // above leaves the earlier value.
                    AttachmentFileData = new DtoAttachmentFilesData { FileName = pickedFile.FileName, FileExtension = extensionFile, FilePath = pickedFile.FilePath };
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, exception: ex);
                // On error the preview box is hidden.
                viewAttestation.IsVisible = false;
            }
            finally
            {
                AppsHelper.HideIndicator(indicatorFile);
            }
        }

        void OpenFile_Clicked(object sender, EventArgs e)
        {
            // Opening the file is dispatched to the main thread through the platform's
            // IOpenLocalPath service, which receives the attachment's stored path.
            Device.BeginInvokeOnMainThread(() =>
            {
                DependencyService.Get<Interfaces.IOpenLocalPath>().OpenPath(AttachmentFileData.FilePath);
            });
        }

        /// <summary>
        /// Hides the preview and drops the attachment, so Confirmer_Clicked sends the declaration
        /// without any upload.
        /// </summary>
        void DeleteFile_Clicked(object sender, EventArgs e)
        {
            viewAttestation.IsVisible = false;
            AttachmentFileData = null;
        }
        #endregion
    }
}
