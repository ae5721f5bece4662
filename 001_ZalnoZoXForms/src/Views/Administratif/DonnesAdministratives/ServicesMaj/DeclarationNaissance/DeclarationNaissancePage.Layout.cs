/*
 * Builds the birth-declaration form in code, wiring sex buttons, list pickers bound to the binding
 * context, an attachment preview and send or cancel handlers.
 */
using FFImageLoading.Forms;
using ZalnoZo.XForms.Controles;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.DeclarationNaissance {
    /// <summary>
    /// DeclarationNaissancePage
    /// </summary>
    public partial class DeclarationNaissancePage : BasePage {

        private void InitializeComponent() {
            BackgroundColor = (Color)FindStaticResource("LightBackgroundColor");
            Title = "Déclaration de naissance";

            // Nom / Prénom
            txtNom = new ExtendedEntry {
                Placeholder = "Nom",
                Style = (Style)FindStaticResource("EntryStyle")
            };
            txtNom.SetBinding(Entry.TextProperty, "LOVDeclarationEnfant.NOM.DEFAULT_VALUE");
            txtPrenom = new ExtendedEntry {
                Placeholder = "Prénom",
                Style = (Style)FindStaticResource("EntryStyle")
            };
            var stackNom = new StackLayout {
                Spacing = 10,
                Children = { txtNom, txtPrenom }
            };

            // Sexe
            var lblSexe = new Label {
                Style = (Style)FindStaticResource("TitleBoldStyle"),
                Text = "SEXE"
            };

            txtMasculin = new Label {
                Text = "Masculin",
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = (Color)FindStaticResource("BlueColor"),
                FontSize = 12
            };
            imgMasculin = new CachedImage {
                Style = (Style)FindStaticResource("BaseFFImage"),
                Source = "iconMale.png",
                ErrorPlaceholder = "info.png",
                Aspect = Aspect.AspectFit,
                HeightRequest = 20,
                WidthRequest = 20
            };
            viewMasculin = new Frame {
                HasShadow = false,
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                BorderColor = (Color)FindStaticResource("BlueColor"),
                Content = new StackLayout {
                    Padding = new Thickness(10),
                    Children = { txtMasculin, imgMasculin }
                }
            };
            var buttonMasculin = new CustomTemplateButton {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = viewMasculin
            };
            Grid.SetColumn(buttonMasculin, 0);
            buttonMasculin.Clicked += Masculin_Clicked;

            txtFeminin = new Label {
                Text = "Féminin",
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = (Color)FindStaticResource("BorderColor"),
                FontSize = 12
            };
            imgFeminin = new CachedImage {
                Style = (Style)FindStaticResource("BaseFFImage"),
                Source = "iconFemaleGray.png",
                ErrorPlaceholder = "info.png",
                Aspect = Aspect.AspectFit,
                HeightRequest = 20,
                WidthRequest = 20
            };
            viewFeminin = new Frame {
                HasShadow = false,
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                BorderColor = (Color)FindStaticResource("BorderColor"),
                Content = new StackLayout {
                    Padding = new Thickness(10),
                    Children = { txtFeminin, imgFeminin }
                }
            };
            var buttonFeminin = new CustomTemplateButton {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = viewFeminin
            };
            Grid.SetColumn(buttonFeminin, 1);
            buttonFeminin.Clicked += Feminin_Clicked;

            var gridSexe = new Grid {
                ColumnSpacing = 20,
                Padding = new Thickness(40, 0),
                Children = { buttonMasculin, buttonFeminin }
            };

            // Conjoint
            pickerConjoint = new CustomPicker {
                Title = "Veuillez Choisir de la liste",
                ItemDisplayBinding = new Binding("Libelle"),
                Style = (Style)FindStaticResource("PickerStyle")
            };
            pickerConjoint.SetBinding(Picker.ItemsSourceProperty, "LOVDeclarationEnfant.CONJOINT.LIST_OF_VALUES");
            var stackConjoint = new StackLayout {
                Spacing = 10,
                Children = {
                    new Label {
                        Text = "CONJOINT",
                        Style = (Style)FindStaticResource("TitleBoldStyle")
                    },
                    pickerConjoint
                }
            };

            // Type relation
            pickerTypeRelations = new CustomPicker {
                Title = "Veuillez Choisir de la liste",
                ItemDisplayBinding = new Binding("Libelle"),
                Style = (Style)FindStaticResource("PickerStyle")
            };
            pickerTypeRelations.SetBinding(Picker.ItemsSourceProperty, "LOVDeclarationEnfant.TYPE_RELATION.LIST_OF_VALUES");
            var stackTypeRelation = new StackLayout {
                Spacing = 10,
                Children = {
                    new Label {
                        Text = "TYPE RELATION",
                        Style = (Style)FindStaticResource("TitleBoldStyle"),
                        IsVisible = false
                    },
                    pickerTypeRelations
                }
            };

            // Date naissance
            datepickerDateNaissance = new CustomDatePicker {
                Style = (Style)FindStaticResource("DatePickerStyle")
            };
            var stackDateNaissance = new StackLayout {
                Spacing = 10,
                Children = {
                    new Label {
                        Text = "DATE NAISSANCE",
                        Style = (Style)FindStaticResource("TitleBoldStyle")
                    },
                    datepickerDateNaissance
                }
            };

            // Type de document
            pickerTypeDocument = new CustomPicker {
                Title = "Veuillez Choisir de la liste",
                ItemDisplayBinding = new Binding("Libelle"),
                Style = (Style)FindStaticResource("PickerStyle")
            };
            pickerTypeDocument.SetBinding(Picker.ItemsSourceProperty, "ListDocumentAttacheType");
            var stackTypeDocument = new StackLayout {
                Spacing = 10,
                Children = {
                    new Label {
                        Text = "TYPE DE DOCUMENT",
                        Style = (Style)FindStaticResource("TitleBoldStyle")
                    },
                    pickerTypeDocument
                }
            };

            // Attestation
            var stackAttestationTitle = new StackLayout {
                Spacing = 10,
                Children = {
                    new Label {
                        Text = "ATTESTATION",
                        Style = (Style)FindStaticResource("TitleBoldStyle")
                    },
                    new Label {
                        Text = "Veuilliez joindre l'attestation de naissance scannée",
                        TextColor = (Color)FindStaticResource("DarkTextColor"),
                        FontSize = 12,
                        Margin = new Thickness(10, 0, 0, 0)
                    }
                }
            };

            var floatingButton = new FloatingTwoButton {
                CBFloatingImage = "add_demande.png",
                CBTextOne = "Camera",
                CBTextTwo = "Galerie",
                CBTextThree = "File",
                CBTextOneColor = (Color)FindStaticResource("DarkTextColor"),
                CBTextTwoColor = (Color)FindStaticResource("DarkTextColor"),
                CBTextThreeColor = (Color)FindStaticResource("DarkTextColor"),
                CBImageOne = "iconCamera.png",
                CBImageTwo = "iconGallery.png",
                CBImageThree = "iconAddFile.png",
                CBHasShadow = false,
                CBHeightRequest = 50,
                CBWidthRequest = 50,
                CBImageHeightRequest = 30,
                CBImageWidthRequest = 30
            };
            floatingButton.ClickedChoiceOne += Camera_Clicked;
            floatingButton.ClickedChoiceTwo += Galerie_Clicked;
            floatingButton.ClickedChoiceThree += File_Clicked;

            imgAttestation = new CachedImage {
                IsVisible = false,
                BackgroundColor = Color.WhiteSmoke,
                Aspect = Aspect.AspectFill,
                ErrorPlaceholder = "loading_placeholder.png"
            };

            lblAttestationFileExtension = new Label {
                Style = (Style)FindStaticResource("CellTitleStyle"),
                FontSize = 20,
                FontAttributes = FontAttributes.Bold | FontAttributes.Italic,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            var buttonDeleteFile = new CustomTemplateButton {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(10),
                Content = new CornerView {
                    HeightRequest = 20,
                    WidthRequest = 20,
                    HasShadow = false,
                    Padding = new Thickness(5),
                    BackgroundColor = new Color(0, 0, 0, 0.125490203499794),
                    Content = new CachedImage {
                        Source = "iconCloseWhite.png",
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Aspect = Aspect.AspectFill
                    }
                }
            };
            buttonDeleteFile.Clicked += DeleteFile_Clicked;

            indicatorFile = new ActivityIndicator {
                Color = (Color)FindStaticResource("BlueColor"),
                Style = (Style)FindStaticResource("IndicatorStyle")
            };

            var gridFile = new Grid {
                Children = { imgAttestation, lblAttestationFileExtension, buttonDeleteFile, indicatorFile }
            };

            lblAttestationFileName = new Label {
                TextColor = Color.White,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(10, 0, 40, 1),
                Style = (Style)FindStaticResource("CellTitleStyle")
            };

            viewFileAttestation = new Grid {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Start,
                Children = {
                    new BoxView {
                        BackgroundColor = (Color)FindStaticResource("Black"),
                        CornerRadius = new CornerRadius(0, 20, 0, 0),
                        Margin = new Thickness(0, 0, 20, 0),
                        Opacity = 0.2
                    },
                    lblAttestationFileName
                }
            };

            viewAttestation = new CustomTemplateButton {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new Frame {
                    CornerRadius = 20f,
                    Padding = new Thickness(1),
                    IsClippedToBounds = true,
                    HasShadow = false,
                    BackgroundColor = (Color)FindStaticResource("BorderColor"),
                    Content = new Frame {
                        CornerRadius = 19.5f,
                        Padding = new Thickness(0),
                        IsClippedToBounds = true,
                        HasShadow = false,
                        BackgroundColor = (Color)FindStaticResource("White"),
                        Content = new Grid {
                            Margin = new Thickness(-1),
                            Children = { gridFile, viewFileAttestation }
                        }
                    }
                }
            };
            viewAttestation.Clicked += OpenFile_Clicked;

            var stackAttestation = new StackLayout {
                Spacing = 20,
                Children = { stackAttestationTitle, floatingButton, viewAttestation }
            };

            // Boutons
            var buttonAnnuler = new CustomButton {
                CBText = "ANNULER",
                CBTextColor = (Color)FindStaticResource("BlueColor"),
                CBBackgroundColor = Color.Transparent,
                CBHasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(buttonAnnuler, 0);
            buttonAnnuler.Clicked += Annuler_Clicked;

            var buttonEnvoyer = new CustomButton {
                CBText = "ENVOYER",
                CBTextColor = (Color)FindStaticResource("White"),
                CBBackgroundColor = (Color)FindStaticResource("BlueColor"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(buttonEnvoyer, 1);
            buttonEnvoyer.Clicked += Confirmer_Clicked;

            var gridButtons = new Grid {
                ColumnSpacing = 20,
                Children = { buttonAnnuler, buttonEnvoyer }
            };

            var stackForm = new StackLayout {
                Spacing = 20,
                Children = {
                    lblSexe,
                    gridSexe,
                    CreateSeparator(),
                    stackConjoint,
                    CreateSeparator(),
                    stackTypeRelation,
                    CreateSeparator(),
                    stackDateNaissance,
                    CreateSeparator(),
                    stackTypeDocument,
                    CreateSeparator(),
                    stackAttestation,
                    CreateSeparator(),
                    gridButtons
                }
            };

            txtNom.NextView = txtPrenom;
            txtPrenom.NextView = pickerConjoint;

            refreshView = new RefreshView {
                Content = new ScrollView {
                    Padding = new Thickness(15, 8),
                    Content = new Frame {
                        Style = (Style)FindStaticResource("CardStyle"),
                        Content = new StackLayout {
                            Spacing = 15,
                            Children = { stackNom, CreateSeparator(), stackForm }
                        }
                    }
                }
            };
            refreshView.Refreshing += RefreshView_Refreshing;

            Content = refreshView;
        }

        private BoxView CreateSeparator() {
            return new BoxView {
                Style = (Style)FindStaticResource("SeparatorStyle")
            };
        }

        /// <summary>
        /// Looks in the page's own resources first, then the application's; a key found in neither
        /// yields null.
        /// </summary>
        private object FindStaticResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var localValue))
                return localValue;
            object value = null;
            Application.Current?.Resources?.TryGetValue(key, out value);
            return value;
        }
    }
}
