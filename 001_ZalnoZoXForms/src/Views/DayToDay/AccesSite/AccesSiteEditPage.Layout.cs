using ZalnoZo.XForms.Controles;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Views.DayToDay.AccesSite {
    public partial class AccesSiteEditPage : BasePage {
        /// <summary>
        /// Page resources override app ones; send, save, cancel, delete buttons show as the request allows.
        /// </summary>
        private void InitializeComponent() {
            object Resource(string key) =>
                Resources != null && Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];

            BackgroundColor = (Color)Resource("LightBackgroundColor");
            Title = "Accès site détail";

            refreshView = new RefreshView();
            refreshView.Refreshing += RefreshView_Refreshing;

            var scrollView = new ScrollView { Style = (Style)Resource("ScrollCardStyle") };
            var frame = new Frame { Style = (Style)Resource("CardStyle") };

            var mainLayout = new StackLayout { Spacing = 15 };
            Grid.SetRow(mainLayout, 0);

            var responsableLayout = new StackLayout { Spacing = 10 };
            responsableLayout.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            responsableLayout.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("SelectedIdVP", converter: (IValueConverter)Resource("IsNotNullConverter")));
            responsableLayout.Children.Add(new Label { Text = "Responsable", Style = (Style)Resource("TitleBoldStyle") });

            pickerTypeResponsable = new CustomPicker();
            pickerTypeResponsable.SetBinding(Picker.ItemsSourceProperty, "ListeVp");
            pickerTypeResponsable.SetBinding(Picker.SelectedIndexProperty, "SelectedIndexVP");
            pickerTypeResponsable.ItemDisplayBinding = new Binding("NomPrenom");
            pickerTypeResponsable.Title = "Veuillez choisir de la liste";
            pickerTypeResponsable.Style = (Style)Resource("PickerStyle");
            responsableLayout.Children.Add(pickerTypeResponsable);
            mainLayout.Children.Add(responsableLayout);

            var entiteLayout = new StackLayout { Spacing = 10 };
            entiteLayout.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            entiteLayout.Children.Add(new Label { Text = "Entité", Style = (Style)Resource("TitleBoldStyle") });

            txtEntite = new ExtendedEntry();
            txtEntite.SetBinding(Entry.TextProperty, "EntiteHote");
            txtEntite.Placeholder = "Entité";
            txtEntite.Style = (Style)Resource("EntryStyle");
            entiteLayout.Children.Add(txtEntite);
            mainLayout.Children.Add(entiteLayout);

            mainLayout.Children.Add(new BoxView { Style = (Style)Resource("SeparatorStyle") });

            var datesLayout = new StackLayout { Spacing = 20 };
            datesLayout.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");

            var debutGrid = new Grid { ColumnSpacing = 15 };

            var dateDebutLayout = new StackLayout { Spacing = 10 };
            Grid.SetColumn(dateDebutLayout, 0);
            dateDebutLayout.Children.Add(new Label { Text = "Date début", Style = (Style)Resource("TitleBoldStyle") });
            dateDebut = new CustomDatePicker();
            dateDebut.SetBinding(DatePicker.DateProperty, "DateHeureDebutVisite", BindingMode.OneWay);
            dateDebut.Style = (Style)Resource("DatePickerStyle");
            dateDebutLayout.Children.Add(dateDebut);
            debutGrid.Children.Add(dateDebutLayout);

            var heureDebutLayout = new StackLayout { Spacing = 10 };
            Grid.SetColumn(heureDebutLayout, 1);
            heureDebutLayout.Children.Add(new Label { Text = "Heure début", Style = (Style)Resource("TitleBoldStyle") });
            dateHeuredebut = new CustomTimePicker();
            dateHeuredebut.SetBinding(TimePicker.TimeProperty, "HeureDebutVisite");
            dateHeuredebut.Style = (Style)Resource("TimePickerStyle");
            heureDebutLayout.Children.Add(dateHeuredebut);
            debutGrid.Children.Add(heureDebutLayout);
            datesLayout.Children.Add(debutGrid);

            var finGrid = new Grid { ColumnSpacing = 20 };

            var dateFinLayout = new StackLayout { Spacing = 10 };
            Grid.SetColumn(dateFinLayout, 0);
            dateFinLayout.Children.Add(new Label { Text = "Date fin", Style = (Style)Resource("TitleBoldStyle") });
            dateFin = new CustomDatePicker();
            dateFin.SetBinding(DatePicker.DateProperty, "DateHeureFinVisite", BindingMode.OneWay);
            dateFin.Style = (Style)Resource("DatePickerStyle");
            dateFinLayout.Children.Add(dateFin);
            finGrid.Children.Add(dateFinLayout);

            var heureFinLayout = new StackLayout { Spacing = 10 };
            Grid.SetColumn(heureFinLayout, 1);
            heureFinLayout.Children.Add(new Label { Text = "Heure fin", Style = (Style)Resource("TitleBoldStyle") });
            dateHeureFin = new CustomTimePicker();
            dateHeureFin.SetBinding(TimePicker.TimeProperty, "HeureFinVisite");
            dateHeureFin.Style = (Style)Resource("TimePickerStyle");
            heureFinLayout.Children.Add(dateHeureFin);
            finGrid.Children.Add(heureFinLayout);
            datesLayout.Children.Add(finGrid);
            mainLayout.Children.Add(datesLayout);

            mainLayout.Children.Add(new BoxView { Style = (Style)Resource("SeparatorStyle") });

            var zoneAccesLayout = new StackLayout();
            zoneAccesLayout.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            var zoneAccesHeader = new StackLayout { Spacing = 8, Orientation = StackOrientation.Vertical };
            zoneAccesHeader.Children.Add(new Label { Text = "Zone d'accés", Style = (Style)Resource("TitleBoldStyle") });
            zoneAccesLayout.Children.Add(zoneAccesHeader);

            ZoneAccesListView = new StackLayout();
            ZoneAccesListView.SetBinding(BindableLayout.ItemsSourceProperty, "ZoneAccesListEdit");
            BindableLayout.SetItemTemplate(ZoneAccesListView, LoadDataTemplate());
            zoneAccesLayout.Children.Add(ZoneAccesListView);
            mainLayout.Children.Add(zoneAccesLayout);

            mainLayout.Children.Add(new BoxView { Style = (Style)Resource("SeparatorStyle") });

            var visiteursLayout = new StackLayout();
            visiteursLayout.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            var visiteursHeader = new StackLayout { Spacing = 8, Orientation = StackOrientation.Vertical };
            visiteursHeader.Children.Add(new Label { Text = "Visiteurs", Style = (Style)Resource("TitleBoldStyle") });
            visiteursLayout.Children.Add(visiteursHeader);

            VisiteursListView = new StackLayout();
            VisiteursListView.SetBinding(BindableLayout.ItemsSourceProperty, "VisiteursListEdit");
            BindableLayout.SetItemTemplate(VisiteursListView, CreateVisitorItemTemplate());
            visiteursLayout.Children.Add(VisiteursListView);
            mainLayout.Children.Add(visiteursLayout);

            var ajouterLayout = new StackLayout {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(30, 0)
            };
            ajouterLayout.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            var ajouterVisiteur = new CostumNativeButton {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            ajouterVisiteur.SetValue(Button.ImageProperty, (FileImageSource)"addDarkBlue");
            ajouterVisiteur.Clicked += NouvelleVisiteur_Clicked;
            ajouterLayout.Children.Add(ajouterVisiteur);
            ajouterLayout.Children.Add(new Label {
                Text = "Ajouter un visiteur",
                Style = (Style)Resource("TitleBoldStyle"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            });
            mainLayout.Children.Add(ajouterLayout);

            borderAction = new BoxView();
            borderAction.SetBinding(VisualElement.IsVisibleProperty, "IsHasAction");
            borderAction.Style = (Style)Resource("SeparatorStyle");
            mainLayout.Children.Add(borderAction);

            btnSend = new CustomButton {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CBText = "ENVOYER",
                CBTextColor = (Color)Resource("White"),
                CBBackgroundColor = (Color)Resource("DarkBlueColor"),
            };
            btnSend.SetBinding(VisualElement.IsVisibleProperty, "IsSendAuthorized");
            btnSend.Clicked += Envoyer_Clicked;
            mainLayout.Children.Add(btnSend);

            btnSave = new CustomButton {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CBText = "ENREGISTER",
                CBTextColor = (Color)Resource("White"),
                CBBackgroundColor = (Color)Resource("DarkBlueColor"),
            };
            btnSave.SetBinding(VisualElement.IsVisibleProperty, "IsSaveAuthorized");
            btnSave.Clicked += Enregister_Clicked;
            mainLayout.Children.Add(btnSave);

            btnCancel = new CustomButton();
            btnCancel.SetBinding(VisualElement.IsVisibleProperty, "IsCancelAuthorized");
            btnCancel.HorizontalOptions = LayoutOptions.FillAndExpand;
            btnCancel.CBText = "ANNULER";
            btnCancel.CBTextColor = (Color)Resource("White");
            btnCancel.CBBackgroundColor = (Color)Resource("DarkBlueColor");
            btnCancel.Clicked += Annuler_Clicked;
            mainLayout.Children.Add(btnCancel);

            btnDelete = new CustomButton {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CBText = "SUPPRIMER",
                CBTextColor = (Color)Resource("White"),
                CBBackgroundColor = (Color)Resource("DarkBlueColor"),
            };
            btnDelete.SetBinding(VisualElement.IsVisibleProperty, "IsDeleteAuthorized");
            btnDelete.Clicked += Supprimer_Clicked;
            mainLayout.Children.Add(btnDelete);

            frame.Content = mainLayout;
            scrollView.Content = frame;
            refreshView.Content = scrollView;
            Content = refreshView;
        }
    }
}
