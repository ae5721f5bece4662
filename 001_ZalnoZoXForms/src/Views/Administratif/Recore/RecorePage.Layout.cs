/*
 * Builds the RECORE page's whole view tree in code: a type picker, three information panels and a
 * contact card, all stacked inside a scrolling card. Colors and styles are looked up by key in the
 * application resources, and small factory methods give the repeated labels, frames and buttons a
 * shared look. The picker, the three panels and the contact name, mail and phone elements are kept
 * in fields for the page's other members to use. The panels start hidden.
 */
using System;
using FFImageLoading.Forms;
using ZalnoZo.XForms.Controles;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ZalnoZo.XForms.Views.Administratif.Recore
{
    public partial class RecorePage : BasePage
    {
        /// <summary>
        /// Every field used elsewhere is assigned only here, so it stays null until this method has
        /// run.
        /// </summary>
        void InitializeComponent()
        {
            Title = "Recore";
            BackgroundColor = Resource<Color>("LightBackgroundColor");

            var infoItem = new ToolbarItem
            {
                Icon = "info_blanc.png",
                Order = ToolbarItemOrder.Primary
            };
            infoItem.Clicked += Info_Clicked;
            ToolbarItems.Add(infoItem);

            pickerTypeRecore = new CustomPicker
            {
                StyleId = "pickerTypeRecore",
                Title = "Type recore",
                Style = Resource<Style>("PickerStyle")
            };
            pickerTypeRecore.SelectedIndexChanged += PickerTypeRecore_SelectedIndexChanged;
            pickerTypeRecore.ItemsSource = new string[] { "Affiliation", "Avance", "Rachat" };

            // Affiliation
            var affiliationFirstDocument = CreateDetailLabel("1 - Formulaire de demande d'affiliation RECORE remplie et signé.");
            affiliationFirstDocument.FontSize = 12;

            viewAffiliation = new ContentView
            {
                StyleId = "viewAffiliation",
                IsVisible = false,
                Content = new StackLayout
                {
                    Spacing = 15,
                    Children =
                    {
                        CreateInfoFrame("Tout collaborateur souhaitant s'affilier au régime RECORE est tenue de déposer les documents ci-dessous au service du personnel"),
                        new StackLayout
                        {
                            Children =
                            {
                                CreateSectionTitle("❖ Pièces à fournir", 10),
                                affiliationFirstDocument,
                                CreateDetailLabel("2 - Copie de la carte Nationale d'Identité Electronique(CNIE) en cours de validité.")
                            }
                        }
                    }
                }
            };

            // Avance
            var avanceFirstCondition = CreateDetailLabel("✦ Le montant de l'avance peut aller jusqu'à 80% du montant constitué. Ce montant est disponible sur votre compte RECORE sur le site de la CNRA (www.CNRA.ma)");
            avanceFirstCondition.FontSize = 12;
            var avanceFirstDocument = CreateDetailLabel("1- Le formulaire CNRA à télécharger, remplir et signer");
            avanceFirstDocument.FontSize = 12;

            viewAvance = new ContentView
            {
                StyleId = "viewAvance",
                IsVisible = false,
                Content = new StackLayout
                {
                    Spacing = 15,
                    Children =
                    {
                        CreateInfoFrame("L'avance aur contrat RECORE est un crédit sur le compte RECORE auquel l'affilié peut prétendre à partir de 3 ans de cotisations"),
                        new StackLayout
                        {
                            Children =
                            {
                                CreateSectionTitle("❖ Conditions", 5),
                                avanceFirstCondition,
                                CreateDetailLabel("✦ La durée maximale des remboursements peut aller jusqu'à un maximum de 24 mois"),
                                CreateDetailLabel("✦ Le montant minimal à demander est 5000 DH")
                            }
                        },
                        new StackLayout
                        {
                            Children =
                            {
                                CreateSectionTitle("❖ Pièces à fournir", 5),
                                avanceFirstDocument,
                                CreateDetailLabel("2- Une attestation de RIB cachetée et signée avec logo, ou un spécimen de chèque"),
                                CreateDetailLabel("3- Copie de CIN légalisée récemment, «3 mois de validité»")
                            }
                        },
                        CreateDepositLabel()
                    }
                }
            };

            // Rachat
            var rachatFirstDocument = CreateDetailLabel("1- Le formulaire CNRA à télécharger, remplir et signer");
            rachatFirstDocument.FontSize = 12;

            viewRachat = new ContentView
            {
                StyleId = "viewRachat",
                IsVisible = false,
                Content = new StackLayout
                {
                    Spacing = 15,
                    Children =
                    {
                        CreateInfoFrame("Tout affilié qui ne peut pas prétendre à une pension au titre du présent régime et qui justifie au moins 3 années de cotisations, peut demander le rachat total de ses cotisations salariales"),
                        new StackLayout
                        {
                            Children =
                            {
                                CreateSectionTitle("❖ Pièces à fournir", 5),
                                rachatFirstDocument,
                                CreateDetailLabel("2 - Une attestation de RIB cachetée et signée avec logo, ou un spécimen de chèque"),
                                CreateDetailLabel("3 - Copie de CIN légalisée récemment, «3 mois de validité»")
                            }
                        },
                        CreateDepositLabel()
                    }
                }
            };

            // Contact
            labelFullName = new Label
            {
                StyleId = "labelFullName",
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                Style = Resource<Style>("CellDetailStyle")
            };
            labelMail = new Span { StyleId = "labelMail" };
            labelPhone = new Span { StyleId = "labelPhone" };

            var contactInfo = new StackLayout
            {
                Spacing = 5,
                Children =
                {
                    labelFullName,
                    CreateContactLabel("Email : ", labelMail),
                    CreateContactLabel("Tel : ", labelPhone)
                }
            };
            Grid.SetColumn(contactInfo, 0);

            var contactButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 10,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    CreateContactButton("iconEmail.png", Mail_Clicked),
                    CreateContactButton("iconPhone.png", Phone_Clicked)
                }
            };
            Grid.SetColumn(contactButtons, 1);

            var contactGrid = new Grid { ColumnSpacing = 5 };
            contactGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            contactGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            contactGrid.Children.Add(contactInfo);
            contactGrid.Children.Add(contactButtons);

            var contactFrame = new Frame
            {
                Padding = new Thickness(10),
                CornerRadius = 8,
                OutlineColor = Resource<Color>("LightBackgroundColor"),
                IsClippedToBounds = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false,
                Content = contactGrid
            };

            var contactSection = new StackLayout
            {
                Children =
                {
                    CreateSectionTitle("❖ Personnes à contacter", 10),
                    contactFrame
                }
            };

            Content = new ScrollView
            {
                Style = Resource<Style>("ScrollCardStyle"),
                Content = new Frame
                {
                    Style = Resource<Style>("CardStyle"),
                    Content = new StackLayout
                    {
                        Spacing = 15,
                        Children =
                        {
                            new StackLayout
                            {
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Spacing = 15,
                                Children =
                                {
                                    pickerTypeRecore,
                                    viewAffiliation,
                                    viewAvance,
                                    viewRachat,
                                    contactSection
                                }
                            }
                        }
                    }
                }
            };
        }

        T Resource<T>(string key)
        {
            // A missing key, or a value of another type, throws here instead of yielding a
            // default.
            return (T)Application.Current.Resources[key];
        }

        Frame CreateInfoFrame(string text)
        {
            return new Frame
            {
                BackgroundColor = Color.White,
                CornerRadius = 5,
                Padding = new Thickness(10),
                IsClippedToBounds = true,
                HasShadow = false,
                BorderColor = Resource<Color>("BorderColor"),
                Content = new Label
                {
                    Text = text,
                    TextColor = Resource<Color>("LightTextColor"),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 12
                }
            };
        }

        /// <summary>
        /// Only the bottom side gets a margin; for example, 10 gives Thickness(0, 0, 0, 10).
        /// </summary>
        Label CreateSectionTitle(string text, double bottomMargin)
        {
            return new Label
            {
                Text = text,
                TextColor = Resource<Color>("BlueColor"),
                Style = Resource<Style>("CellTitleStyle"),
                Margin = new Thickness(0, 0, 0, bottomMargin)
            };
        }

        Label CreateDetailLabel(string text)
        {
            return new Label
            {
                Text = text,
                Style = Resource<Style>("CellDetailLightStyle")
            };
        }

        Label CreateDepositLabel()
        {
            return new Label
            {
                TextColor = Resource<Color>("LightTextColor"),
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                TextDecorations = TextDecorations.Underline,
                Text = "Le dossier doit être déposé au service RH"
            };
        }

        /// <summary>
        /// The caption span is created fresh, but the value span is the caller's own object.
        /// Setting its Text later, for example on the labelMail field, updates this label in place.
        /// </summary>
        Label CreateContactLabel(string caption, Span value)
        {
            var formattedText = new FormattedString();
            formattedText.Spans.Add(new Span { Text = caption });
            formattedText.Spans.Add(value);

            return new Label
            {
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Style = Resource<Style>("CellDetailLightStyle"),
                FontSize = 12,
                FormattedText = formattedText
            };
        }

        /// <summary>
        /// A 40 by 40 frame with a corner radius of 20 draws a circle. The 12-unit image margin
        /// leaves a 16 by 16 icon area in its center.
        /// </summary>
        CustomTemplateButton CreateContactButton(string icon, EventHandler clicked)
        {
            var button = new CustomTemplateButton
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Content = new Frame
                {
                    HasShadow = false,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Padding = new Thickness(0),
                    WidthRequest = 40,
                    HeightRequest = 40,
                    CornerRadius = 20,
                    IsClippedToBounds = true,
                    BackgroundColor = Color.FromHex("#10000000"),
                    Content = new CachedImage
                    {
                        Source = icon,
                        Margin = new Thickness(12),
                        Opacity = 0.8
                    }
                }
            };
            // The caller's handler fires on a tap anywhere on the circular content.
            button.Clicked += clicked;
            return button;
        }
    }
}
