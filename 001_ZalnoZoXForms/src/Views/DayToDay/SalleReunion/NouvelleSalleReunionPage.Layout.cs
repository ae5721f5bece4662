/*
 * Builds the new meeting-room form page in code, as one part of a partial class.
 * InitializeComponent creates the field controls, wires their events and nests them as
 * RefreshView, ScrollView, card Frame and one vertical StackLayout. Helpers make the repeated
 * titles, separators and counter buttons. Styles and colours come from GetResource by key, and
 * bindings resolve by name against the page's BindingContext.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Essentials;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Controles;
using Acr.UserDialogs;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace ZalnoZo.XForms.Views.DayToDay.SalleReunion
{
    public partial class NouvelleSalleReunionPage : BasePage
    {
        #region Fields
        /// <summary>
        /// These stay null until InitializeComponent runs, which creates, styles and places each
        /// one.
        /// </summary>
        private RefreshView refreshView;
        private CustomPicker pickerTypeResponsable;
        private ExtendedEntry txtEntite;
        private ExtendedEntry txtObjectReunion;
        private CustomDatePicker dateDebut;
        private CustomTimePicker dateHeuredebut;
        private CustomDatePicker dateFin;
        private CustomTimePicker dateHeureFin;
        private Label txtNbrParticipants;
        private StackLayout MoyenListView;
        private StackLayout ParticipantsListView;
        #endregion

        private void InitializeComponent()
        {
            BackgroundColor = GetResource<Color>("LightBackgroundColor");
            Title = "Nouvelle salle de réunion";

            var historiqueItem = new ToolbarItem
            {
                IconImageSource = "iconHistory.png",
                Order = ToolbarItemOrder.Primary
            };
            historiqueItem.SetBinding(MenuItem.CommandProperty, "Historique_Command");
            ToolbarItems.Add(historiqueItem);

            refreshView = new RefreshView();
            pickerTypeResponsable = new CustomPicker();
            txtEntite = new ExtendedEntry();
            txtObjectReunion = new ExtendedEntry();
            dateDebut = new CustomDatePicker();
            dateHeuredebut = new CustomTimePicker();
            dateFin = new CustomDatePicker();
            dateHeureFin = new CustomTimePicker();
            txtNbrParticipants = new Label();
            MoyenListView = new StackLayout();
            ParticipantsListView = new StackLayout();

            refreshView.Refreshing += RefreshView_Refreshing;

            var scrollView = new ScrollView { Style = GetResource<Style>("ScrollCardStyle") };
            var cardFrame = new Frame { Style = GetResource<Style>("CardStyle") };
            var mainLayout = new StackLayout { Spacing = 15 };

            // Responsable
            var responsableLayout = new StackLayout { Spacing = 10 };
            responsableLayout.Children.Add(CreateTitleLabel("Responsable"));
            pickerTypeResponsable.ItemDisplayBinding = new Binding("NomPrenom");
            pickerTypeResponsable.Title = "Veuillez Choisir de la liste";
            pickerTypeResponsable.NextView = txtEntite;
            pickerTypeResponsable.Style = GetResource<Style>("PickerStyle");
            responsableLayout.Children.Add(pickerTypeResponsable);
            mainLayout.Children.Add(responsableLayout);

            // Entité
            var entiteLayout = new StackLayout { Spacing = 10 };
            entiteLayout.Children.Add(CreateTitleLabel("Entité"));
            txtEntite.Placeholder = "Entité";
            txtEntite.NextView = txtObjectReunion;
            txtEntite.Style = GetResource<Style>("EntryStyle");
            entiteLayout.Children.Add(txtEntite);
            mainLayout.Children.Add(entiteLayout);

            mainLayout.Children.Add(CreateSeparator());

            // Objet de la réunion
            var objetLayout = new StackLayout { Spacing = 10 };
            objetLayout.Children.Add(CreateTitleLabel("Object de la réunion"));
            txtObjectReunion.Placeholder = "Objet";
            txtObjectReunion.NextView = dateDebut;
            txtObjectReunion.Style = GetResource<Style>("EntryStyle");
            objetLayout.Children.Add(txtObjectReunion);
            mainLayout.Children.Add(objetLayout);

            // Dates et heures
            var datesLayout = new StackLayout { Spacing = 15 };

            var debutGrid = new Grid { ColumnSpacing = 20 };
            var dateDebutLayout = new StackLayout { Spacing = 10 };
            Grid.SetColumn(dateDebutLayout, 0);
            dateDebutLayout.Children.Add(CreateTitleLabel("Date début"));
            dateDebut.DateSelected += DateDebut_DateSelected;
            dateDebut.Style = GetResource<Style>("DatePickerStyle");
            dateDebutLayout.Children.Add(dateDebut);
            debutGrid.Children.Add(dateDebutLayout);

            var heureDebutLayout = new StackLayout { Spacing = 10 };
            Grid.SetColumn(heureDebutLayout, 1);
            heureDebutLayout.Children.Add(CreateTitleLabel("Heure début"));
            dateHeuredebut.Style = GetResource<Style>("TimePickerStyle");
            heureDebutLayout.Children.Add(dateHeuredebut);
            debutGrid.Children.Add(heureDebutLayout);
            datesLayout.Children.Add(debutGrid);

            var finGrid = new Grid { ColumnSpacing = 20 };
            var dateFinLayout = new StackLayout { Spacing = 10 };
            Grid.SetColumn(dateFinLayout, 0);
            dateFinLayout.Children.Add(CreateTitleLabel("Date fin"));
            dateFin.Style = GetResource<Style>("DatePickerStyle");
            dateFinLayout.Children.Add(dateFin);
            finGrid.Children.Add(dateFinLayout);

            var heureFinLayout = new StackLayout { Spacing = 10 };
            Grid.SetColumn(heureFinLayout, 1);
            heureFinLayout.Children.Add(CreateTitleLabel("Heure fin"));
            dateHeureFin.Style = GetResource<Style>("TimePickerStyle");
            heureFinLayout.Children.Add(dateHeureFin);
            finGrid.Children.Add(heureFinLayout);
            datesLayout.Children.Add(finGrid);

            mainLayout.Children.Add(datesLayout);

            mainLayout.Children.Add(CreateSeparator());

            // Nombre de participants
            var participantsCountLayout = new StackLayout
            {
                Spacing = 5,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };
            participantsCountLayout.Children.Add(new Label
            {
                Text = "Nombre de participants",
                TextColor = GetResource<Color>("DarkTextColor"),
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = 13,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            participantsCountLayout.Children.Add(CreateCounterButton("-", NbrParticipantsMoins_Clicked));

            txtNbrParticipants.Text = "1";
            txtNbrParticipants.Margin = new Thickness(0);
            txtNbrParticipants.TextColor = GetResource<Color>("DarkTextColor");
            txtNbrParticipants.FontAttributes = FontAttributes.Bold;
            txtNbrParticipants.VerticalTextAlignment = TextAlignment.Center;
            txtNbrParticipants.HorizontalTextAlignment = TextAlignment.Center;
            txtNbrParticipants.HorizontalOptions = LayoutOptions.CenterAndExpand;
            txtNbrParticipants.FontSize = 12;
            participantsCountLayout.Children.Add(new Frame
            {
                Padding = new Thickness(5, 12),
                WidthRequest = 30,
                BackgroundColor = GetResource<Color>("LightBackgroundColor"),
                HasShadow = false,
                CornerRadius = 2,
                Content = txtNbrParticipants
            });

            participantsCountLayout.Children.Add(CreateCounterButton("+", NbrParticipantsPlus_Clicked));
            mainLayout.Children.Add(participantsCountLayout);

            mainLayout.Children.Add(CreateSeparator());

            // Moyens à prévoir
            var moyenLayout = new StackLayout();
            var moyenTitleLayout = new StackLayout { Spacing = 8, Orientation = StackOrientation.Horizontal };
            moyenTitleLayout.Children.Add(CreateTitleLabel("Moyen à prévoir"));
            moyenLayout.Children.Add(moyenTitleLayout);
            MoyenListView.SetBinding(BindableLayout.ItemsSourceProperty, "MoyenSalleReunionList");
            MoyenListView.HorizontalOptions = LayoutOptions.FillAndExpand;
            BindableLayout.SetItemTemplate(MoyenListView, new DataTemplate(LoadMoyenTemplate));
            moyenLayout.Children.Add(MoyenListView);
            mainLayout.Children.Add(moyenLayout);

            mainLayout.Children.Add(CreateSeparator());

            // Participants
            var participantsLayout = new StackLayout();
            var participantsTitleLayout = new StackLayout { Spacing = 8, Orientation = StackOrientation.Horizontal };
            participantsTitleLayout.Children.Add(CreateTitleLabel("Participants"));
            participantsLayout.Children.Add(participantsTitleLayout);
            ParticipantsListView.HorizontalOptions = LayoutOptions.FillAndExpand;
            ParticipantsListView.SetBinding(BindableLayout.ItemsSourceProperty, "ParticipantsList");
            BindableLayout.SetItemTemplate(ParticipantsListView, CreateParticipantTemplate());
            participantsLayout.Children.Add(ParticipantsListView);
            mainLayout.Children.Add(participantsLayout);

            // Ajouter un participant
            var ajouterLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(20)
            };
            var ajouterButton = new CostumNativeButton
            {
                ImageSource = "addDarkBlue.png",
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0)
            };
            ajouterButton.Clicked += NouvelleParticipant_Clicked;
            ajouterLayout.Children.Add(ajouterButton);
            ajouterLayout.Children.Add(new Label
            {
                Text = "Ajouter un participant",
                FontSize = 12,
                TextColor = GetResource<Color>("DarkTextColor"),
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold
            });
            mainLayout.Children.Add(ajouterLayout);

            mainLayout.Children.Add(CreateSeparator());

            // Boutons
            var buttonsGrid = new Grid { ColumnSpacing = 20 };

            var annulerButton = new CustomButton
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CBText = "ANNULER",
                CBTextColor = GetResource<Color>("DarkBlueColor"),
                CBBackgroundColor = Color.Transparent,
                CBHasShadow = false,
                StyleCorner = ControlStyleCorner.Default
            };
            Grid.SetColumn(annulerButton, 0);
            annulerButton.Clicked += Annuler_Clicked;
            buttonsGrid.Children.Add(annulerButton);

            var envoyerButton = new CustomButton
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CBText = "ENVOYER",
                CBTextColor = GetResource<Color>("White"),
                CBBackgroundColor = GetResource<Color>("DarkBlueColor")
            };
            Grid.SetColumn(envoyerButton, 1);
            envoyerButton.Clicked += Confirmer_Clicked;
            buttonsGrid.Children.Add(envoyerButton);

            mainLayout.Children.Add(buttonsGrid);

            cardFrame.Content = mainLayout;
            scrollView.Content = cardFrame;
            refreshView.Content = scrollView;
            Content = refreshView;
        }

        private Label CreateTitleLabel(string text)
        {
            return new Label
            {
                Text = text,
                Style = GetResource<Style>("TitleBoldStyle")
            };
        }

        private BoxView CreateSeparator()
        {
            return new BoxView { Style = GetResource<Style>("SeparatorStyle") };
        }

        /// <summary>
        /// Wraps a 30-wide dark-blue Frame holding the text inside a tappable button and attaches
        /// the caller's handler, so the "-" and "+" buttons look the same.
        /// </summary>
        private CustomTemplateButton CreateCounterButton(string text, EventHandler clicked)
        {
            var button = new CustomTemplateButton { Padding = new Thickness(0) };
            button.Clicked += clicked;
            button.Content = new Frame
            {
                Padding = new Thickness(0, 8),
                WidthRequest = 30,
                BackgroundColor = GetResource<Color>("DarkBlueColor"),
                HasShadow = false,
                CornerRadius = 2,
                Content = new Label
                {
                    Text = text,
                    Margin = new Thickness(0),
                    TextColor = GetResource<Color>("White"),
                    FontAttributes = FontAttributes.Bold,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 12
                }
            };
            return button;
        }

        private T GetResource<T>(string key)
        {
            // A key in the page's Resources wins over the same key in the application's. A key
            // missing from both makes the application dictionary lookup throw, and a value of the
            // wrong type makes the cast throw.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            return (T)Xamarin.Forms.Application.Current.Resources[key];
        }
    }
}
