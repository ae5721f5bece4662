/*
 * Lets the user declare a child. It loads the initial data and value lists for the "DECL_ENF"
 * request through the view model, binds them to the page, preselects picker defaults and switches
 * the content between the form and a reload view. The user chooses a sex, relation, spouse and
 * birth date, and may add one attachment from the camera, the gallery or the file picker; that
 * attachment waits in AttachmentFileData until submission. Confirmer_Clicked posts the
 * declaration, and only if that succeeds does it upload the attachment under the returned
 * transaction id and open the history page. Pull-to-refresh clears the cached data so the next
 * fetch really reloads.
 */
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.httpREST.enums;
using ZalnoZo.XForms.Interfaces;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media.Abstractions;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.DeclarationNaissance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class DeclarationNaissancePage : BasePage
    {
        #region Private Members
        /// <summary>
        /// Shared view model, used to fetch the initial data and passed on to the history page
        /// after a successful submission.
        /// </summary>
        readonly AdministratifViewModel Vm;
        /// <summary>
        /// Cached initial data; null means not loaded yet, and GetInitDonneePersonnelle only calls
        /// the server while it is null.
        /// </summary>
        DtoApiWsInitDonneePersonnelle InitDonneePersonnelle;
        /// <summary>
        /// The single pending attachment; each new pick replaces it, delete and refresh set it to
        /// null, and while it is null nothing is uploaded on confirmation.
        /// </summary>
        DtoAttachmentFilesData AttachmentFileData;
        /// <summary>
        /// The SexeEnum name ("M" or "F") sent as SEXE; it starts as "M" and is changed only by the
        /// two sex buttons.
        /// </summary>
        string SelectedSexe;
        #endregion

        #region Constructors
        public DeclarationNaissancePage(AdministratifViewModel vm)
        {
            // Resource colors used by the sex buttons to style the selected choice (blue) and the
            // unselected one (border color).
            BlueColor = (Color)Application.Current.Resources["BlueColor"];
            BorderColor = (Color)Application.Current.Resources["BorderColor"];

            SelectedSexe = SexeEnum.M.ToString();

            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, string.Empty);

            // Comes after InitializeComponent, because only then does Content hold the layout
            // built from XAML.
            viewContenuAsync = Content;

            Vm = vm;
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Runs on every appearance, but the fetch below does nothing once the data is cached.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await GetInitDonneePersonnelle();
        }
        #endregion

        #region Events
        /// <summary>
        /// Fetches and binds the initial data once, preselects the pickers, then shows the form, or
        /// the reload view if the view model returned null.
        /// </summary>
        public async Task GetInitDonneePersonnelle()
        {
            try
            {
                if (InitDonneePersonnelle == null)
                {
                    InitDonneePersonnelle = await Vm.InitDonneePersonnelle("DECL_ENF");

                    if (InitDonneePersonnelle != null)
                    {
                        // Binding the page to the loaded data lets the XAML bindings resolve
                        // against it before the pickers are preselected.
                        BindingContext = InitDonneePersonnelle;

                        if (InitDonneePersonnelle.ListDocumentAttacheType != null && InitDonneePersonnelle.ListDocumentAttacheType.Count > 0)
                        {
                            // When the document type list has entries, the entry at index 1 is
                            // preselected.
                            pickerTypeDocument.SelectedIndex = 1;
                        }

                        if (InitDonneePersonnelle.ListDocumentAttacheType?.Any() == true)
                        {
                            pickerTypeDocument.SelectedIndex = 1;
                        }

                        // Selects the relation whose Code equals DEFAULT_VALUE; for example, codes
                        // ["P","M"] with default "M" give index 1. The loop does not break, so the
                        // last match wins, and with no match the selection is left as it was.
                        for (int i = 0; i < InitDonneePersonnelle.LOVDeclarationEnfant.TYPE_RELATION.LIST_OF_VALUES.Count; i++)
                        {
                            if (InitDonneePersonnelle.LOVDeclarationEnfant.TYPE_RELATION.LIST_OF_VALUES[i].Code == InitDonneePersonnelle.LOVDeclarationEnfant.TYPE_RELATION.DEFAULT_VALUE)
                            {
                                pickerTypeRelations.SelectedIndex = i;
                            }
                        }

                        // Same default lookup for the spouse picker.
                        for (int i = 0; i < InitDonneePersonnelle.LOVDeclarationEnfant.CONJOINT.LIST_OF_VALUES.Count; i++)
                        {
                            if (InitDonneePersonnelle.LOVDeclarationEnfant.CONJOINT.LIST_OF_VALUES[i].Code == InitDonneePersonnelle.LOVDeclarationEnfant.CONJOINT.DEFAULT_VALUE)
                            {
                                pickerConjoint.SelectedIndex = i;
                            }
                        }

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
                // Any failure, including a null list of values, ends up in a five-second message
                // instead of propagating out of the async void callers.
                AppsHelper.Snack(ex.Message, 5000, exception: ex);
            }
        }
        /// <summary>
        /// Hides the current content through the base page, using the blue resource color.
        /// </summary>
        public override void OnPageParamsLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsLoadAcquired(sender, e);

            HidePageAsync(Content, (Color)Application.Current.Resources["BlueColor"], false);
        }
        /// <summary>
        /// A reload request fetches again, but only has an effect while InitDonneePersonnelle is
        /// still null.
        /// </summary>
        public override async void OnPageParamsReLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsReLoadAcquired(sender, e);

            await GetInitDonneePersonnelle();
        }
        /// <summary>
        /// Pull-to-refresh: when online it drops the cached data and the attachment so everything
        /// is fetched again; when offline it just stops the spinner and warns.
        /// </summary>
        async void RefreshView_Refreshing(object sender, EventArgs e)
        {
            if (AppsHelper.IsConnected())
            {
                refreshView.IsRefreshing = true;

                InitDonneePersonnelle = null;
                AttachmentFileData = null;

                // Hides the preview of the attachment that was just dropped.
                viewAttestation.IsVisible = false;

                await GetInitDonneePersonnelle();

                refreshView.IsRefreshing = false;
            }
            else
            {
                refreshView.IsRefreshing = false;

                AppsHelper.Snack("Vous n'êtes pas connéctés !");
            }
        }
        /// <summary>
        /// Marks male as selected (blue border, text and colored icon), greys out female, and
        /// records "M".
        /// </summary>
        void Masculin_Clicked(object sender, EventArgs e)
        {
            viewMasculin.BorderColor = BlueColor;
            txtMasculin.TextColor = BlueColor;
            imgMasculin.Source = "iconMale.png";

            viewFeminin.BorderColor = BorderColor;
            txtFeminin.TextColor = BorderColor;
            imgFeminin.Source = "iconFemaleGray.png";

            SelectedSexe = SexeEnum.M.ToString();
        }
        /// <summary>
        /// Mirror of Masculin_Clicked: female is shown in blue and "F" is recorded.
        /// </summary>
        void Feminin_Clicked(object sender, EventArgs e)
        {
            viewMasculin.BorderColor = BorderColor;
            txtMasculin.TextColor = BorderColor;
            imgMasculin.Source = "iconMaleGray.png";

            viewFeminin.BorderColor = BlueColor;
            txtFeminin.TextColor = BlueColor;
            imgFeminin.Source = "iconFemale.png";

            SelectedSexe = SexeEnum.F.ToString();
        }
        /// <summary>
        /// Submits the declaration and then the optional attachment; nothing happens until the
        /// initial data is loaded.
        /// </summary>
        async void Confirmer_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (InitDonneePersonnelle != null)
                {
                    // The extension is checked before the spinner and before any network call, so
                    // an unsupported attachment blocks the whole submission.
                    if (AttachmentFileData != null && !AppsHelper.IsPJFileAuthorized(AttachmentFileData.FileExtension))
                    {
                        AppsHelper.Snack("Le format du fichier non supporté");
                        return;
                    }

                    // Matched by LoadingHide in finally, which runs on every exit, including the
                    // early returns.
                    AppsHelper.LoadingShow();

                    // StepId comes from the first step code and CONJOINT from the chosen spouse
                    // code, both through int.Parse, so a non-numeric code throws and is reported
                    // by the catch. The birth date is formatted like 2020-03-05T00:00:00Z, with T
                    // and Z written as literal characters.
                    DtoApiDeclarerEnfantRequest DtoToSend = new DtoApiDeclarerEnfantRequest()
                    {
                        StepId = int.Parse(InitDonneePersonnelle.ListSteps?.FirstOrDefault().Code),

                        DemandeDetails = new DtoDeclarationEnfantDetailRequestApi()
                        {
                            NOM = txtNom.Text,
                            PRENOM = txtPrenom.Text,
                            SEXE = SelectedSexe,
                            CONJOINT = int.Parse((pickerConjoint.SelectedItem as DtoApiWsKeyValue)?.Code),
                            TYPE_RELATION = (pickerTypeRelations.SelectedItem as DtoApiWsKeyValue)?.Code,
                            DATE_NAISSANCE = datepickerDateNaissance.Date.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                        },
                    };

                    // Posts the request body; the response carries success, message and data.
                    RESTServiceResponse<DtoApiWsTransactionResponse> dtoApiWsTransactionResponse =
                            await RESTHelper.GetRequest<DtoApiWsTransactionResponse>("https://mobile-api.example/mobileapi/Administratif/DeclarerEnfant",
                                HttpVerbs.POST, null, DtoToSend);

                    if (!dtoApiWsTransactionResponse.success)
                    {
                        // A failure with no data but with a message is reported through that
                        // message alone.
                        if (dtoApiWsTransactionResponse.data == null && !string.IsNullOrWhiteSpace(dtoApiWsTransactionResponse.message))
                        {
                            AppsHelper.Snack(dtoApiWsTransactionResponse.message);
                            return;
                        }

                        // Otherwise each server error is shown for 1500 ms and awaited, so they
                        // appear one after another; three errors take about 4.5 seconds.
                        int durationMessage = 1500;
                        foreach (ResponseApiError dto in dtoApiWsTransactionResponse.data.RESPONSE_ERRORS)
                        {
                            AppsHelper.Snack(dto.ERROR_MESSAGE, durationMessage);
                            await Task.Delay(durationMessage);
                        }

                        return;
                    }

                    AppsHelper.Snack("Demande envoyé");

                    // Set after a successful post, on the same view model the history page
                    // receives.
                    Vm.CanLoadMore = true;

                    // The upload needs TR_ID from the declaration response, so it can only follow
                    // a successful post. An upload failure only shows a message, and navigation
                    // still goes ahead.
                    if (AttachmentFileData != null)
                    {
                        // Tags the file with the child declaration service code and with the
                        // document type chosen in the picker.
                        AttachmentFileData.FileCodeService = EnumDocumentAttachement.EnfantDocumentAttachement.ToString();
                        AttachmentFileData.FileTransactionId = dtoApiWsTransactionResponse.data.TR_ID;

                        AttachmentFileData.FileType = (pickerTypeDocument.SelectedItem as DtoApiWsKeyValue)?.Code;

                        RESTServiceResponse<DtoAttacherPJResponseApi> fileResponse = await AppsHelper.UploadAdministratifPjAsync(AttachmentFileData);

                        if (!fileResponse.success)
                        {
                            AppsHelper.Snack(fileResponse.message);
                        }
                        else
                        {
                            AppsHelper.Snack("La piéce jointe envoyé");
                        }
                    }

                    await Navigation.PushAsyncSingle(new HistoriqueDonnesAdministrativesPage(Vm));
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, exception: ex);
            }
            finally
            {
                AppsHelper.LoadingHide();
            }
        }
        async void Annuler_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Takes a photo, shows it as a 300-high preview with the file name, hides the extension
        /// badge and records the path and extension for upload.
        /// </summary>
        async void Camera_Clicked(object sender, EventArgs e)
        {
            try
            {
                AppsHelper.ShowIndicator(indicatorFile);

                MediaFile myMediaFile = await AppsHelper.TakePhoto(string.Empty);

                if (myMediaFile != null)
                {
                    System.IO.Stream fileStream = myMediaFile.GetStream();

                    // The image source returns the stream captured when the photo was taken.
                    imgAttestation.Source = ImageSource.FromStream(() => fileStream);

                    lblAttestationFileExtension.IsVisible = false;

                    lblAttestationFileName.Text = System.IO.Path.GetFileName(myMediaFile.Path);

                    imgAttestation.IsVisible = true;

                    viewAttestation.HeightRequest = 300;

                    viewAttestation.IsVisible = true;

                    AttachmentFileData = new DtoAttachmentFilesData()
                    {
                        FileName = System.IO.Path.GetFileName(myMediaFile.Path),
                        FileExtension = System.IO.Path.GetExtension(myMediaFile.Path),
                        FilePath = myMediaFile.Path,
                    };
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, exception: ex);
            }
            finally
            {
                AppsHelper.HideIndicator(indicatorFile);
            }
        }
        /// <summary>
        /// Same as Camera_Clicked, but the photo comes from the gallery.
        /// </summary>
        async void Galerie_Clicked(object sender, EventArgs e)
        {
            try
            {
                AppsHelper.ShowIndicator(indicatorFile);

                MediaFile myMediaFile = await AppsHelper.PickPhoto();

                if (myMediaFile != null)
                {
                    System.IO.Stream fileStream = myMediaFile.GetStream();

                    imgAttestation.Source = ImageSource.FromStream(() => fileStream);

                    lblAttestationFileExtension.IsVisible = false;

                    lblAttestationFileName.Text = System.IO.Path.GetFileName(myMediaFile.Path);

                    imgAttestation.IsVisible = true;

                    viewAttestation.HeightRequest = 300;

                    viewAttestation.IsVisible = true;

                    AttachmentFileData = new DtoAttachmentFilesData()
                    {
                        FileName = System.IO.Path.GetFileName(myMediaFile.Path),
                        FileExtension = System.IO.Path.GetExtension(myMediaFile.Path),
                        FilePath = myMediaFile.Path,
                    };
                }
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, exception: ex);
            }
            finally
            {
                AppsHelper.HideIndicator(indicatorFile);
            }
        }
        /// <summary>
        /// Picks any file. Pictures get an image preview 300 high; other files get a 100-high box
        /// showing the file name and an extension badge.
        /// </summary>
        async void File_Clicked(object sender, EventArgs e)
        {
            try
            {
                FileData pickedFile;

                String extension;

                AppsHelper.ShowIndicator(indicatorFile);

                pickedFile = await AppsHelper.PickFile();

                if (pickedFile != null)
                {
                    extension = System.IO.Path.GetExtension(pickedFile.FileName);

                    if (AppsHelper.IsPicture(extension))
                    {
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

                        // For example, ".pdf" becomes "PDF".
                        lblAttestationFileExtension.Text = extension.ToUpper().Replace(".", string.Empty);
                        lblAttestationFileName.Text = pickedFile.FileName;
                    }

                    // The extension recorded here is the one checked by Confirmer_Clicked.
                    AttachmentFileData = new DtoAttachmentFilesData()
                    {
                        FileName = pickedFile.FileName,
                        FileExtension = extension,
                        FilePath = pickedFile.FilePath,
                    };
                }

            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, exception: ex);
                // Hides the preview when picking or displaying the file fails.
                viewAttestation.IsVisible = false;
            }
            finally
            {
                AppsHelper.HideIndicator(indicatorFile);
            }
        }

        /// <summary>
        /// Opens the stored file path through the platform's IOpenLocalPath service, on the main
        /// thread.
        /// </summary>
        void OpenFile_Clicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                DependencyService.Get<IOpenLocalPath>().OpenPath(AttachmentFileData.FilePath);
            });
        }

        /// <summary>
        /// Hides the preview and drops the attachment, so confirmation sends only the declaration.
        /// </summary>
        void DeleteFile_Clicked(object sender, EventArgs e)
        {
            viewAttestation.IsVisible = false;
            AttachmentFileData = null;
        }
        #endregion
    }
}
