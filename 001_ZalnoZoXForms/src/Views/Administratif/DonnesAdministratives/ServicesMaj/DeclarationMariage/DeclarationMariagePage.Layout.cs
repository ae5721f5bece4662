/*
 * Builds the form in code (text fields, two dates, two bound pickers, an attachment preview,
 * cancel and send buttons) and wires them to page handlers.
 */
using FFImageLoading.Forms;
using ZalnoZo.XForms.Controles;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.DeclarationMariage
{
    public partial class DeclarationMariagePage : BasePage
    {
        /// <summary>
        /// All the named controls are created first because NextView chaining assigns each entry's
        /// successor before that successor is configured.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = Application.Current.Resources;

            refreshView = new RefreshView();
            txtNom = new ExtendedEntry();
            txtPrenom = new ExtendedEntry();
            txtCIN = new ExtendedEntry();
            dateMariage = new CustomDatePicker();
            dateNaissance = new CustomDatePicker();
            pickerTypeRelations = new CustomPicker();
            pickerTypeDocument = new CustomPicker();
            viewAttestation = new CustomTemplateButton();
            imgAttestation = new CachedImage();
            lblAttestationFileExtension = new Label();
            indicatorFile = new ActivityIndicator();
            viewFileAttestation = new Grid();
            lblAttestationFileName = new Label();

            BackgroundColor = (Color)resources["LightBackgroundColor"];
            Title = "Déclaration de mariage";

            refreshView.Refreshing += RefreshView_Refreshing;

            var scroll = new ScrollView();
            scroll.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(15, 8));

            var card = new Frame();
            card.SetValue(StyleProperty, resources["CardStyle"]);

            card.VerticalOptions = LayoutOptions.Start;

            var stack = new StackLayout();
            stack.SetValue(StackLayout.SpacingProperty, 15d);

            #region NOM

            var stack2 = new StackLayout();
            stack2.SetValue(StackLayout.SpacingProperty, 10d);

            txtNom.SetValue(Entry.PlaceholderProperty, "Nom");

            txtNom.NextView = txtPrenom;
            txtNom.SetValue(StyleProperty, resources["EntryStyle"]);
            stack2.Children.Add(txtNom);

            #endregion

            #region PRENOM

            txtPrenom.SetValue(Entry.PlaceholderProperty, "Prénom");

            txtPrenom.NextView = txtCIN;
            txtPrenom.SetValue(StyleProperty, resources["EntryStyle"]);
            stack2.Children.Add(txtPrenom);

            #endregion

            #region CIN

            txtCIN.SetValue(Entry.PlaceholderProperty, "CIN");

            txtCIN.NextView = dateMariage;
            txtCIN.SetValue(StyleProperty, resources["EntryStyle"]);
            stack2.Children.Add(txtCIN);

            stack.Children.Add(stack2);

            var separator = new BoxView();
            separator.SetValue(StyleProperty, resources["SeparatorStyle"]);
            stack.Children.Add(separator);

            #endregion

            #region GRID DATES

            var gridDates = new Grid();
            gridDates.SetValue(Grid.ColumnSpacingProperty, 20d);

            #region DATE MARIAGE

            var stackDateMariage = new StackLayout();
            stackDateMariage.SetValue(StackLayout.SpacingProperty, 10d);
            stackDateMariage.SetValue(Grid.ColumnProperty, 0);

            var lblDateMariage = new Label();
            lblDateMariage.SetValue(Label.TextProperty, "DATE DE MARIAGE");
            lblDateMariage.SetValue(Label.TextColorProperty, resources["DarkTextColor"]);
            lblDateMariage.SetValue(StyleProperty, resources["TitleBoldStyle"]);

            stackDateMariage.Children.Add(lblDateMariage);

            dateMariage.SetValue(DatePicker.TextColorProperty, resources["DarkTextColor"]);
            dateMariage.SetValue(StyleProperty, resources["DatePickerStyle"]);

            stackDateMariage.Children.Add(dateMariage);

            #endregion

            #region DATE NAISSANCE

            var stackDateNaissance = new StackLayout();
            stackDateNaissance.SetValue(StackLayout.SpacingProperty, 10d);
            stackDateNaissance.SetValue(Grid.ColumnProperty, 1);

            var lblDateNaissance = new Label();
            lblDateNaissance.SetValue(Label.TextProperty, "DATE DE NAISSANCE");
            lblDateNaissance.SetValue(Label.TextColorProperty, resources["DarkTextColor"]);
            lblDateNaissance.SetValue(StyleProperty, resources["TitleBoldStyle"]);

            stackDateNaissance.Children.Add(lblDateNaissance);

            dateNaissance.SetValue(StyleProperty, resources["DatePickerStyle"]);

            stackDateNaissance.Children.Add(dateNaissance);

            #endregion

            gridDates.Children.Add(stackDateMariage);
            gridDates.Children.Add(stackDateNaissance);

            stack.Children.Add(gridDates);

            var separator2 = new BoxView();
            separator2.SetValue(StyleProperty, resources["SeparatorStyle"]);
            stack.Children.Add(separator2);

            #endregion

            #region TYPE RELATIONS

            var stackTypeRelations = new StackLayout();
            stackTypeRelations.SetValue(StackLayout.SpacingProperty, 10d);

            var lblPickerTypeRelations = new Label();
            lblPickerTypeRelations.SetValue(Label.TextProperty, "TYPE DE RELATION");
            lblPickerTypeRelations.SetValue(StyleProperty, resources["TitleBoldStyle"]);

            stackTypeRelations.Children.Add(lblPickerTypeRelations);

            pickerTypeRelations.SetValue(Picker.TitleProperty, "Veuillez Choisir de la liste");
            pickerTypeRelations.SetBinding(Picker.ItemsSourceProperty, new Binding("LOVDemandeMariage.TYPE_RELATION.LIST_OF_VALUES"));
            pickerTypeRelations.ItemDisplayBinding = new Binding("Libelle");
            pickerTypeRelations.SetValue(StyleProperty, resources["PickerStyle"]);
            stackTypeRelations.Children.Add(pickerTypeRelations);

            stack.Children.Add(stackTypeRelations);

            var separator3 = new BoxView();
            separator3.SetValue(StyleProperty, resources["SeparatorStyle"]);
            stack.Children.Add(separator3);

            #endregion

            #region TYPE DOCUMENTS

            var stackTypeDocuments = new StackLayout();
            stackTypeDocuments.SetValue(StackLayout.SpacingProperty, 10d);

            var lblPickerTypeDocument = new Label();
            lblPickerTypeDocument.SetValue(Label.TextProperty, "TYPE DE DOCUMENT");
            lblPickerTypeDocument.SetValue(StyleProperty, resources["TitleBoldStyle"]);

            stackTypeDocuments.Children.Add(lblPickerTypeDocument);

            pickerTypeDocument.SetValue(Picker.TitleProperty, "Veuillez Choisir de la liste");
            pickerTypeDocument.SetBinding(Picker.ItemsSourceProperty, new Binding("ListDocumentAttacheType"));
            pickerTypeDocument.ItemDisplayBinding = new Binding("Libelle");
            pickerTypeDocument.SetValue(StyleProperty, resources["PickerStyle"]);
            stackTypeDocuments.Children.Add(pickerTypeDocument);

            stack.Children.Add(stackTypeDocuments);

            var separator4 = new BoxView();
            separator4.SetValue(StyleProperty, resources["SeparatorStyle"]);
            stack.Children.Add(separator4);

            #endregion

            #region ATTESTATION

            var stack3 = new StackLayout();
            stack3.SetValue(StackLayout.SpacingProperty, 20d);
            var stackAttestation = new StackLayout();
            stackAttestation.SetValue(StackLayout.SpacingProperty, 10d);

            var lblAttestation = new Label();
            lblAttestation.SetValue(Label.TextProperty, "ATTESTATION");
            lblAttestation.SetValue(StyleProperty, resources["TitleBoldStyle"]);

            stackAttestation.Children.Add(lblAttestation);

            var lblMessageAttestation = new Label();
            lblMessageAttestation.SetValue(Label.TextProperty, "Veuilliez joindre l'acte de mariage scanné");
            lblMessageAttestation.SetValue(Label.TextColorProperty, resources["DarkTextColor"]);
            lblMessageAttestation.FontSize = 12;
            lblMessageAttestation.SetValue(View.MarginProperty, new Thickness(10, 0, 0, 0));

            stackAttestation.Children.Add(lblMessageAttestation);

            stack3.Children.Add(stackAttestation);

            var floatingTwoButton = new FloatingTwoButton();
            floatingTwoButton.CBFloatingImage = "add_demande.png";
            floatingTwoButton.CBTextOne = "Camera";
            floatingTwoButton.CBTextOneColor = (Color)resources["DarkTextColor"];
            floatingTwoButton.CBTextTwo = "Galerie";
            floatingTwoButton.CBTextTwoColor = (Color)resources["DarkTextColor"];
            floatingTwoButton.CBTextThree = "File";
            floatingTwoButton.CBTextThreeColor = (Color)resources["DarkTextColor"];
            floatingTwoButton.CBImageOne = "iconCamera.png";
            floatingTwoButton.CBImageTwo = "iconGallery.png";
            floatingTwoButton.CBImageThree = "iconAddFile.png";
            floatingTwoButton.CBHasShadow = false;
            floatingTwoButton.CBHeightRequest = 50;
            floatingTwoButton.CBWidthRequest = 50;
            floatingTwoButton.CBImageHeightRequest = 30;
            floatingTwoButton.CBImageWidthRequest = 30;
            floatingTwoButton.ClickedChoiceOne += Camera_Clicked;
            floatingTwoButton.ClickedChoiceTwo += Galerie_Clicked;
            floatingTwoButton.ClickedChoiceThree += File_Clicked;

            stack3.Children.Add(floatingTwoButton);

            viewAttestation.SetValue(IsVisibleProperty, false);
            viewAttestation.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            viewAttestation.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
            viewAttestation.Clicked += OpenFile_Clicked;

            var viewBorder = new Frame();
            viewBorder.SetValue(Frame.CornerRadiusProperty, 20f);
            viewBorder.SetValue(Frame.PaddingProperty, new Thickness(1));
            viewBorder.SetValue(Frame.IsClippedToBoundsProperty, true);
            viewBorder.SetValue(Frame.HasShadowProperty, false);
            viewBorder.SetValue(Frame.BackgroundColorProperty, resources["BorderColor"]);

            var viewGlobal = new Frame();
            viewGlobal.SetValue(Frame.CornerRadiusProperty, 19.5f);
            viewGlobal.SetValue(Frame.PaddingProperty, new Thickness(0));
            viewGlobal.SetValue(Frame.IsClippedToBoundsProperty, true);
            viewGlobal.SetValue(Frame.HasShadowProperty, false);
            viewGlobal.SetValue(Frame.BackgroundColorProperty, resources["White"]);

            var viewFileContentAttestation2 = new Grid();
            viewFileContentAttestation2.SetValue(View.MarginProperty, new Thickness(-1));

            var viewFileContentAttestation = new Grid();

            imgAttestation.SetValue(IsVisibleProperty, false);
            imgAttestation.SetValue(BackgroundColorProperty, Color.WhiteSmoke);
            imgAttestation.SetValue(CachedImage.AspectProperty, Aspect.AspectFill);
            imgAttestation.SetValue(CachedImage.ErrorPlaceholderProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("loading_placeholder.png"));

            viewFileContentAttestation.Children.Add(imgAttestation);

            lblAttestationFileExtension.SetValue(StyleProperty, resources["CellTitleStyle"]);
            lblAttestationFileExtension.FontSize = 20;
            lblAttestationFileExtension.SetValue(Label.FontAttributesProperty, new FontAttributesConverter().ConvertFromInvariantString("Bold,Italic"));
            lblAttestationFileExtension.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            lblAttestationFileExtension.SetValue(View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
            lblAttestationFileExtension.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
            lblAttestationFileExtension.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));

            viewFileContentAttestation.Children.Add(lblAttestationFileExtension);

            var removeFileGesture = new CustomTemplateButton();
            removeFileGesture.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
            removeFileGesture.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);
            removeFileGesture.SetValue(View.MarginProperty, new Thickness(10));
            removeFileGesture.Clicked += DeleteFile_Clicked;

            var viewClose = new CornerView();
            viewClose.SetValue(HeightRequestProperty, 20d);
            viewClose.SetValue(WidthRequestProperty, 20d);
            viewClose.SetValue(Frame.HasShadowProperty, false);
            viewClose.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(5));
            viewClose.SetValue(BackgroundColorProperty, Color.FromHex("#20000000"));

            var imgClose = new CachedImage();
            imgClose.SetValue(CachedImage.SourceProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("iconCloseWhite.png"));
            imgClose.SetValue(View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
            imgClose.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            imgClose.SetValue(CachedImage.AspectProperty, Aspect.AspectFill);

            viewClose.SetValue(ContentView.ContentProperty, imgClose);
            removeFileGesture.SetValue(ContentView.ContentProperty, viewClose);

            viewFileContentAttestation.Children.Add(removeFileGesture);

            indicatorFile.SetValue(ActivityIndicator.ColorProperty, resources["BlueColor"]);
            indicatorFile.SetValue(StyleProperty, resources["IndicatorStyle"]);

            viewFileContentAttestation.Children.Add(indicatorFile);

            viewFileContentAttestation2.Children.Add(viewFileContentAttestation);

            viewFileAttestation.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
            viewFileAttestation.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);

            var color = new BoxView();
            color.SetValue(BackgroundColorProperty, resources["Black"]);
            color.SetValue(BoxView.CornerRadiusProperty, new CornerRadiusTypeConverter().ConvertFromInvariantString("0,20,0,0"));
            color.SetValue(View.MarginProperty, new Thickness(0, 0, 20, 0));
            color.SetValue(OpacityProperty, 0.2);

            viewFileAttestation.Children.Add(color);

            lblAttestationFileName.SetValue(Label.TextColorProperty, Color.White);
            lblAttestationFileName.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
            lblAttestationFileName.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
            lblAttestationFileName.SetValue(View.MarginProperty, new Thickness(10, 0, 40, 1));
            lblAttestationFileName.SetValue(StyleProperty, resources["CellTitleStyle"]);

            viewFileAttestation.Children.Add(lblAttestationFileName);

            viewFileContentAttestation2.Children.Add(viewFileAttestation);

            viewGlobal.SetValue(ContentView.ContentProperty, viewFileContentAttestation2);
            viewBorder.SetValue(ContentView.ContentProperty, viewGlobal);
            viewAttestation.SetValue(ContentView.ContentProperty, viewBorder);

            stack3.Children.Add(viewAttestation);

            stack.Children.Add(stack3);

            var separator5 = new BoxView();
            separator5.SetValue(StyleProperty, resources["SeparatorStyle"]);
            stack.Children.Add(separator5);

            #endregion

            #region BUTTONS

            var stack4 = new Grid();
            stack4.SetValue(Grid.ColumnSpacingProperty, 20d);

            var btnAnnuler = new CustomButton();
            btnAnnuler.SetValue(Grid.ColumnProperty, 0);
            btnAnnuler.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            btnAnnuler.CBText = "ANNULER";
            btnAnnuler.CBTextColor = (Color)resources["BlueColor"];
            btnAnnuler.CBBackgroundColor = Color.Transparent;
            btnAnnuler.CBHasShadow = false;
            btnAnnuler.Clicked += Annuler_Clicked;
            stack4.Children.Add(btnAnnuler);

            var btnConfirmer = new CustomButton();
            btnConfirmer.SetValue(Grid.ColumnProperty, 1);
            btnConfirmer.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            btnConfirmer.CBText = "ENVOYER";
            btnConfirmer.CBTextColor = (Color)resources["White"];
            btnConfirmer.CBBackgroundColor = (Color)resources["BlueColor"];
            btnConfirmer.Clicked += Confirmer_Clicked;
            stack4.Children.Add(btnConfirmer);

            stack.Children.Add(stack4);

            #endregion

            card.SetValue(ContentView.ContentProperty, stack);

            scroll.Content = card;
            refreshView.SetValue(ContentView.ContentProperty, scroll);
            SetValue(ContentPage.ContentProperty, refreshView);
        }
    }
}
