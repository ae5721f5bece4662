/*
 * Builds in code a form for requesting site access: a responsable picker, a host entity entry,
 * start and end date and time pickers, selectable access zones, a visitor list and cancel and send
 * buttons, bound to one AccesSiteViewModel. Actualiser fills the defaults from the view model's
 * OnActualiser result, and pull-to-refresh and a successful send run it again. Confirmer_Clicked
 * gathers the selected zones, the visitors, the combined date-times and the picked IdVP into a
 * single POST, shows the returned message and, on success, runs the history command. OnAppearing
 * resizes the controls on Android, rebuilds the visitor rows and takes in any entity left in
 * SessionUtilisateur.EntiteSelectionner.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.httpREST.enums;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using ZalnoZo.XForms.Controles;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.DayToDay.AccesSite
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NouvelleAccesSitePage : BasePage
    {
        #region Controles
        private RefreshView refreshView;
        private CustomPicker pickerTypeResponsable;
        private ExtendedEntry txtEntite;
        private CustomDatePicker dateDebut;
        private CustomTimePicker dateHeuredebut;
        private CustomDatePicker dateFin;
        private CustomTimePicker dateHeureFin;
        private StackLayout ZoneAccesListView;
        private StackLayout VisiteursListView;
        #endregion

        #region Constructeur
        /// <summary>
        /// Serves as the page's BindingContext and holds the zone and visitor lists that the send
        /// step reads.
        /// </summary>
        private AccesSiteViewModel ViewModel;

        public NouvelleAccesSitePage()
        {
            // Must come first: the control fields are only assigned inside this method, so the
            // SetBinding call below would fail on a null picker otherwise.
            InitializeComponent();
            ViewModel = new AccesSiteViewModel();
            BindingContext = ViewModel;
            pickerTypeResponsable.SetBinding(Picker.ItemsSourceProperty, "ListeVp");
            // Not awaited, so the constructor returns before the defaults arrive, and the controls
            // are filled once the task completes.
            Actualiser();
        }
        #endregion

        #region Mise en page

        private void InitializeComponent()
        {
            BackgroundColor = Ressource<Color>("LightBackgroundColor");
            Title = "Nouvel accès site";

            ToolbarItem historique = new ToolbarItem { Order = ToolbarItemOrder.Primary };
            historique.SetValue(MenuItem.IconProperty, (FileImageSource)"iconHistory.png");
            historique.SetBinding(MenuItem.CommandProperty, "Historique_Command");
            ToolbarItems.Add(historique);

            refreshView = new RefreshView();
            refreshView.Refreshing += RefreshView_Refreshing;

            ScrollView scroll = new ScrollView { Style = Ressource<Style>("ScrollCardStyle") };
            Frame carte = new Frame { Style = Ressource<Style>("CardStyle") };
            StackLayout contenu = new StackLayout { Spacing = 15 };
            Grid.SetRow(contenu, 0);

            // Responsable
            StackLayout responsable = new StackLayout { Spacing = 10 };
            responsable.Children.Add(Titre("Responsable"));
            pickerTypeResponsable = new CustomPicker
            {
                Title = "Veuillez choisir de la liste",
                ItemDisplayBinding = new Binding("NomPrenom"),
                Style = Ressource<Style>("PickerStyle")
            };
            responsable.Children.Add(pickerTypeResponsable);
            contenu.Children.Add(responsable);

            // Entité
            StackLayout entite = new StackLayout { Spacing = 10 };
            entite.Children.Add(Titre("Entité"));
            txtEntite = new ExtendedEntry
            {
                Placeholder = "Entité",
                Style = Ressource<Style>("EntryStyle")
            };
            entite.Children.Add(txtEntite);
            contenu.Children.Add(entite);
            pickerTypeResponsable.NextView = txtEntite;

            contenu.Children.Add(new BoxView { Style = Ressource<Style>("SeparatorStyle") });

            // Dates
            StackLayout dates = new StackLayout { Spacing = 15 };

            Grid debut = new Grid { ColumnSpacing = 20 };
            StackLayout dateDebutLayout = new StackLayout { Spacing = 10 };
            Grid.SetColumn(dateDebutLayout, 0);
            dateDebutLayout.Children.Add(Titre("Date début"));
            dateDebut = new CustomDatePicker { Style = Ressource<Style>("DatePickerStyle") };
            dateDebut.DateSelected += DateDebut_DateSelected;
            dateDebutLayout.Children.Add(dateDebut);
            debut.Children.Add(dateDebutLayout);

            StackLayout heureDebutLayout = new StackLayout { Spacing = 10 };
            Grid.SetColumn(heureDebutLayout, 1);
            heureDebutLayout.Children.Add(Titre("Heure début"));
            dateHeuredebut = new CustomTimePicker { Style = Ressource<Style>("TimePickerStyle") };
            heureDebutLayout.Children.Add(dateHeuredebut);
            debut.Children.Add(heureDebutLayout);
            dates.Children.Add(debut);

            Grid fin = new Grid { ColumnSpacing = 20 };
            StackLayout dateFinLayout = new StackLayout { Spacing = 10 };
            Grid.SetColumn(dateFinLayout, 0);
            dateFinLayout.Children.Add(Titre("Date fin"));
            dateFin = new CustomDatePicker { Style = Ressource<Style>("DatePickerStyle") };
            dateFinLayout.Children.Add(dateFin);
            fin.Children.Add(dateFinLayout);

            StackLayout heureFinLayout = new StackLayout { Spacing = 10 };
            Grid.SetColumn(heureFinLayout, 1);
            heureFinLayout.Children.Add(Titre("Heure fin"));
            dateHeureFin = new CustomTimePicker { Style = Ressource<Style>("TimePickerStyle") };
            heureFinLayout.Children.Add(dateHeureFin);
            fin.Children.Add(heureFinLayout);
            dates.Children.Add(fin);

            contenu.Children.Add(dates);
            txtEntite.NextView = dateDebut;

            contenu.Children.Add(new BoxView { Style = Ressource<Style>("SeparatorStyle") });

            // Zones d'accès
            StackLayout zoneAcces = new StackLayout();
            StackLayout zoneAccesEntete = new StackLayout { Spacing = 8, Orientation = StackOrientation.Horizontal };
            zoneAccesEntete.Children.Add(Titre("Zone d'accés"));
            zoneAcces.Children.Add(zoneAccesEntete);
            ZoneAccesListView = new StackLayout();
            ZoneAccesListView.SetBinding(BindableLayout.ItemsSourceProperty, "ZoneAccesList");
            BindableLayout.SetItemTemplate(ZoneAccesListView, CreerZoneAccesTemplate());
            zoneAcces.Children.Add(ZoneAccesListView);
            contenu.Children.Add(zoneAcces);

            contenu.Children.Add(new BoxView { Style = Ressource<Style>("SeparatorStyle") });

            // Visiteurs
            StackLayout visiteurs = new StackLayout();
            StackLayout visiteursEntete = new StackLayout { Spacing = 8, Orientation = StackOrientation.Horizontal };
            visiteursEntete.Children.Add(Titre("Visiteurs"));
            visiteurs.Children.Add(visiteursEntete);
            VisiteursListView = new StackLayout();
            VisiteursListView.SetBinding(BindableLayout.ItemsSourceProperty, "VisiteursList");
            VisiteurTemplate visiteurTemplate = new VisiteurTemplate { root = this };
            BindableLayout.SetItemTemplate(VisiteursListView, new DataTemplate(visiteurTemplate.LoadDataTemplate));
            visiteurs.Children.Add(VisiteursListView);
            contenu.Children.Add(visiteurs);

            // Ajouter un visiteur
            StackLayout ajouter = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(30, 0)
            };
            CostumNativeButton ajouterVisiteur = new CostumNativeButton
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            ajouterVisiteur.SetValue(Button.ImageProperty, (FileImageSource)"addDarkBlue");
            ajouterVisiteur.Clicked += NouvelleVisiteur_Clicked;
            ajouter.Children.Add(ajouterVisiteur);
            Label ajouterTitre = Titre("Ajouter un visiteur");
            ajouterTitre.HorizontalOptions = LayoutOptions.CenterAndExpand;
            ajouterTitre.HorizontalTextAlignment = TextAlignment.Center;
            ajouter.Children.Add(ajouterTitre);
            contenu.Children.Add(ajouter);

            contenu.Children.Add(new BoxView { Style = Ressource<Style>("SeparatorStyle") });

            // Boutons
            Grid boutons = new Grid { ColumnSpacing = 20 };
            CustomButton annuler = new CustomButton
            {
                CBText = "ANNULER",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CBTextColor = Ressource<Color>("DarkBlueColor"),
                CBBackgroundColor = Color.Transparent,
                CBHasShadow = false,
                StyleCorner = ControlStyleCorner.Default
            };
            Grid.SetColumn(annuler, 0);
            annuler.Clicked += Annuler_Clicked;
            boutons.Children.Add(annuler);

            CustomButton envoyer = new CustomButton
            {
                CBText = "ENVOYER",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CBTextColor = Ressource<Color>("White"),
                CBBackgroundColor = Ressource<Color>("DarkBlueColor")
            };
            Grid.SetColumn(envoyer, 1);
            envoyer.Clicked += Confirmer_Clicked;
            boutons.Children.Add(envoyer);
            contenu.Children.Add(boutons);

            carte.Content = contenu;
            scroll.Content = carte;
            refreshView.Content = scroll;
            Content = refreshView;
        }

        private static Label Titre(string texte)
        {
            return new Label { Text = texte, Style = Ressource<Style>("TitleBoldStyle") };
        }

        private static T Ressource<T>(string cle)
        {
            // Casts directly, so a resource stored under this key with another type throws
            // InvalidCastException.
            return (T)Application.Current.Resources[cle];
        }

        #endregion

        #region Events

        protected override void OnAppearing()
        {
            AndroidControlSize();
            AfficherVisiteur();

            if (SessionUtilisateur.EntiteSelectionner != null)
            {
                txtEntite.Text = SessionUtilisateur.EntiteSelectionner.Name;
                // Cleared after use so the chosen entity is applied once and later appearances
                // keep what the user typed.
                SessionUtilisateur.EntiteSelectionner = null;
            }
        }

        #region Refreshable
        private async void RefreshView_Refreshing(object sender, EventArgs e)
        {
            await Actualiser();
            AfficherVisiteur();
            // Reset only after the reload and the visitor rebuild, so the spinner covers both.
            refreshView.IsRefreshing = false;
        }
        #endregion

        #region Click

        private void NouvelleVisiteur_Clicked(object sender, EventArgs e)
        {
            // A null selection passes through as null, but an item that is not a DtoVP makes the
            // cast throw.
            DtoVP type = (DtoVP)pickerTypeResponsable.SelectedItem;

            // Passes true when the picked responsable's IdVP equals ConstanteApp.Zero, false when
            // none is picked yet.
            ViewModel.OuvrirVisiteurAccesSitePage_Command.Execute(type?.IdVP == ConstanteApp.Zero);
        }

        private async void Annuler_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private async void Confirmer_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Paired with LoadingHide in finally, so the loader closes on success, failure or
                // exception alike.
                AppsHelper.LoadingShow();
                // Each date picker gives a day at midnight and its time picker adds the time of
                // day, so a day plus 14:30 becomes that day at 14:30. IdVP is null when no
                // responsable is picked.
                DtoApiAccesSiteCreateInput param = new DtoApiAccesSiteCreateInput()
                {
                    EntiteHote = txtEntite.Text,
                    SelectedAcces = ViewModel.ZoneAccesList.Where(x => x.IsSelected).Select(d => d.ZoneId).ToList(),
                    Visiteurs = ViewModel.VisiteursList.ToList(),
                    DateHeureDebutVisite = dateDebut.Date.Add(dateHeuredebut.Time),
                    DateHeureFinVisite = dateFin.Date.Add(dateHeureFin.Time),
                    IdVP = (pickerTypeResponsable.SelectedItem as DtoVP)?.IdVP,
                    IsSaveToBrouillon = false
                };
                var response = await RESTHelper.GetRequest<DtoApiAccesSiteCreateOutput>(AppUrls.CreateDemandeAcces, HttpVerbs.POST, null, param, "application/json", "");
                AppsHelper.Snack(response.message, 5000);
                if (response.success)
                {
                    ViewModel.CanLoadMore = true;
                    await Actualiser();
                    ViewModel.Historique_Command.Execute(null);
                }
            }
            catch (Exception ex)
            {
                // Errors are only reported in a snackbar; the page stays open with its entries
                // intact.
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
            finally
            {
                AppsHelper.LoadingHide();
            }
        }

        private void Zone_Clicked(object sender, EventArgs e)
        {
            CustomTemplateButton bouton = (CustomTemplateButton)sender;
            DtoZone zone = (DtoZone)bouton.BindingContext;
            // Flips the model flag, then copies it to the first CustomRadioButton in the
            // StackLayout inside the button's Frame, so the button content must keep that exact
            // shape or the casts throw.
            zone.IsSelected = !zone.IsSelected;
            ((StackLayout)((Frame)bouton.Content).Content).Children.OfType<CustomRadioButton>().First().CRChecked = zone.IsSelected;
        }

        private void RemoveVisiteur_Clicked(object sender, EventArgs e)
        {
            // Gets null when the sender is not a View or its context is not a DtoVisiteur.
            ViewModel.RemoveVisiteur.Execute((sender as View)?.BindingContext as DtoVisiteur);
        }
        #endregion

        #region DatePicker / TimePicker

        void DateDebut_DateSelected(object sender, DateChangedEventArgs e)
        {
            // Picking a start day moves the end day to match; the end time is left as it was.
            dateFin.Date = dateDebut.Date;
        }

        #endregion
        #endregion

        #region Methodes
        private async Task Actualiser()
        {
            DtoApiAccesSiteInitierCreateOutput init = await ViewModel.OnActualiser();
            // A null result leaves every control as it was.
            if (init == null)
                return;
            // As on the meeting-room page, each default DateTime is split between the pickers: the
            // date part goes to the date picker and TimeOfDay to the time picker.
            txtEntite.Text = init.EntiteHote;
            dateDebut.Date = init.DateHeureDebutVisite.Date;
            dateHeuredebut.Time = init.DateHeureDebutVisite.TimeOfDay;
            dateFin.Date = init.DateHeureFinVisite.Date;
            dateHeureFin.Time = init.DateHeureFinVisite.TimeOfDay;
        }

        private void AndroidControlSize()
        {
            // Android draws pickers and entries shorter than their styles expect.
            if (Device.RuntimePlatform == Device.Android)
                foreach (View vue in new View[] { pickerTypeResponsable, txtEntite, dateDebut, dateHeuredebut, dateFin, dateHeureFin })
                    vue.HeightRequest = 45;
        }

        private void AfficherVisiteur()
        {
            // Iterates over a copy because removing from Children while enumerating it would
            // throw.
            foreach (View view in VisiteursListView.Children.ToList())
            {
                VisiteursListView.Children.Remove(view);
            }
            // Then the list is bound again, so the bindable layout shows each visitor anew.
            BindableLayout.SetItemsSource(VisiteursListView, null);
            VisiteursListView.SetBinding(BindableLayout.ItemsSourceProperty, "VisiteursList");
        }

        #endregion

        private sealed partial class VisiteurTemplate
        {
            /// <summary>
            /// Set when the template is created, giving the visitor rows a reference back to this
            /// page.
            /// </summary>
            internal NouvelleAccesSitePage root;
        }
    }
}
