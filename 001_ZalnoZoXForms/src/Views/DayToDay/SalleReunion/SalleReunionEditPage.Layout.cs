/*
 * Builds the meeting-room edit page in code: a scrolling card of fields bound to the view model,
 * participant counter buttons, templated lists, and action buttons shown by view-model flags.
 */
using FFImageLoading.Forms;
using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Services;
using ZalnoZo.XForms.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.DayToDay.SalleReunion
{
    public partial class SalleReunionEditPage : BasePage
    {
        /// <summary>
        /// Looks up a resource by key in the application resources and casts it, so a missing key
        /// or a wrong type fails while the page is being built.
        /// </summary>
        private static T FindAppResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        /// <summary>
        /// Send, save, cancel and delete show as the booking allows.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = FindAppResource<Color>("LightBackgroundColor");
            Title = "Salle de réunion détail";

            var mainLayout = new StackLayout { Spacing = 15 };

            var responsableLayout = new StackLayout { Spacing = 10 };
            responsableLayout.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            responsableLayout.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IdVP", converter: FindAppResource<IValueConverter>("IsNotNullConverter")));
            responsableLayout.Children.Add(new Label { Text = "Responsable", Style = FindAppResource<Style>("TitleBoldStyle") });
            pickerTypeResponsable = new CustomPicker
            {
                ItemDisplayBinding = new Binding("NomPrenom"),
                Title = "Veuillez Choisir de la liste",
                Style = FindAppResource<Style>("PickerStyle")
            };
            pickerTypeResponsable.SetBinding(Picker.ItemsSourceProperty, "ListeVp");
            pickerTypeResponsable.SetBinding(Picker.SelectedIndexProperty, "SelectedIndexVP");
            responsableLayout.Children.Add(pickerTypeResponsable);
            mainLayout.Children.Add(responsableLayout);

            var entiteLayout = new StackLayout { Spacing = 10 };
            entiteLayout.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            entiteLayout.Children.Add(new Label { Text = "Entité", Style = FindAppResource<Style>("TitleBoldStyle") });
            txtEntite = new ExtendedEntry { Placeholder = "Entités", Style = FindAppResource<Style>("EntryStyle") };
            txtEntite.SetBinding(Entry.TextProperty, "Entite");
            entiteLayout.Children.Add(txtEntite);
            mainLayout.Children.Add(entiteLayout);

            mainLayout.Children.Add(new BoxView { Style = FindAppResource<Style>("SeparatorStyle") });

            var objetLayout = new StackLayout { Spacing = 10 };
            objetLayout.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            objetLayout.Children.Add(new Label { Text = "Object de la réunion", Style = FindAppResource<Style>("TitleBoldStyle") });
            txtObjectReunion = new ExtendedEntry { Placeholder = "Objet", Style = FindAppResource<Style>("EntryStyle") };
            txtObjectReunion.SetBinding(Entry.TextProperty, "ObjectReunion");
            objetLayout.Children.Add(txtObjectReunion);
            mainLayout.Children.Add(objetLayout);

            mainLayout.Children.Add(new BoxView { Style = FindAppResource<Style>("SeparatorStyle") });

            var datesLayout = new StackLayout { Spacing = 20 };
            datesLayout.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");

            var debutGrid = new Grid { ColumnSpacing = 15 };
            var dateDebutLayout = new StackLayout { Spacing = 10 };
            Grid.SetColumn(dateDebutLayout, 0);
            dateDebutLayout.Children.Add(new Label { Text = "Date début", Style = FindAppResource<Style>("TitleBoldStyle") });
            dateDebut = new CustomDatePicker { Style = FindAppResource<Style>("DatePickerStyle") };
            dateDebut.SetBinding(DatePicker.DateProperty, "DateDebutReunion");
            dateDebutLayout.Children.Add(dateDebut);
            debutGrid.Children.Add(dateDebutLayout);
            var heureDebutLayout = new StackLayout { Spacing = 10 };
            Grid.SetColumn(heureDebutLayout, 1);
            heureDebutLayout.Children.Add(new Label { Text = "Heure début", Style = FindAppResource<Style>("TitleBoldStyle") });
            dateHeuredebut = new CustomTimePicker { Style = FindAppResource<Style>("TimePickerStyle") };
            dateHeuredebut.SetBinding(TimePicker.TimeProperty, "HeureDebut");
            heureDebutLayout.Children.Add(dateHeuredebut);
            debutGrid.Children.Add(heureDebutLayout);
            datesLayout.Children.Add(debutGrid);

            var finGrid = new Grid { ColumnSpacing = 15 };
            var dateFinLayout = new StackLayout { Spacing = 10 };
            Grid.SetColumn(dateFinLayout, 0);
            dateFinLayout.Children.Add(new Label { Text = "Date fin", Style = FindAppResource<Style>("TitleBoldStyle") });
            dateFin = new CustomDatePicker { Style = FindAppResource<Style>("DatePickerStyle") };
            dateFin.SetBinding(DatePicker.DateProperty, "DateFinReunion");
            dateFinLayout.Children.Add(dateFin);
            finGrid.Children.Add(dateFinLayout);
            var heureFinLayout = new StackLayout { Spacing = 10 };
            Grid.SetColumn(heureFinLayout, 1);
            heureFinLayout.Children.Add(new Label { Text = "Heure fin", Style = FindAppResource<Style>("TitleBoldStyle") });
            dateHeureFin = new CustomTimePicker { Style = FindAppResource<Style>("TimePickerStyle") };
            dateHeureFin.SetBinding(TimePicker.TimeProperty, "HeureFin");
            heureFinLayout.Children.Add(dateHeureFin);
            finGrid.Children.Add(heureFinLayout);
            datesLayout.Children.Add(finGrid);
            mainLayout.Children.Add(datesLayout);

            mainLayout.Children.Add(new BoxView { Style = FindAppResource<Style>("SeparatorStyle") });

            var participantsCountLayout = new StackLayout
            {
                Spacing = 5,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };
            participantsCountLayout.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            participantsCountLayout.Children.Add(new Label
            {
                Text = "Nombre de participants",
                TextColor = FindAppResource<Color>("DarkTextColor"),
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = 13,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            var moinsButton = new CustomTemplateButton { Padding = new Thickness(0) };
            moinsButton.Clicked += NbrParticipantsMoins_Clicked;
            moinsButton.Content = new Frame
            {
                Padding = new Thickness(0, 8),
                WidthRequest = 30,
                BackgroundColor = FindAppResource<Color>("GrayColor"),
                HasShadow = false,
                CornerRadius = 2,
                Content = new Label
                {
                    Text = "-",
                    TextColor = FindAppResource<Color>("White"),
                    FontAttributes = FontAttributes.Bold,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 12
                }
            };
            participantsCountLayout.Children.Add(moinsButton);

            txtNbrParticipants = new Label
            {
                Text = "0",
                TextColor = FindAppResource<Color>("DarkTextColor"),
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 12
            };
            participantsCountLayout.Children.Add(new Frame
            {
                Padding = new Thickness(5, 12),
                WidthRequest = 30,
                BackgroundColor = FindAppResource<Color>("LightBackgroundColor"),
                HasShadow = false,
                CornerRadius = 2,
                Content = txtNbrParticipants
            });

            var plusButton = new CustomTemplateButton();
            plusButton.Clicked += NbrParticipantsPlus_Clicked;
            plusButton.Padding = new Thickness(0);
            plusButton.Content = new Frame
            {
                Padding = new Thickness(0, 8),
                WidthRequest = 30,
                BackgroundColor = FindAppResource<Color>("GrayColor"),
                HasShadow = false,
                CornerRadius = 2,
                Content = new Label
                {
                    Text = "+",
                    Margin = new Thickness(0),
                    TextColor = FindAppResource<Color>("White"),
                    FontAttributes = FontAttributes.Bold,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 12
                }
            };
            participantsCountLayout.Children.Add(plusButton);
            mainLayout.Children.Add(participantsCountLayout);

            mainLayout.Children.Add(new BoxView { Style = FindAppResource<Style>("SeparatorStyle") });

            var moyensLayout = new StackLayout();
            moyensLayout.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            var moyensHeader = new StackLayout { Spacing = 8, Orientation = StackOrientation.Horizontal };
            moyensHeader.Children.Add(new Label { Text = "Moyen à prévoir", Style = FindAppResource<Style>("TitleBoldStyle") });
            moyensLayout.Children.Add(moyensHeader);
            MoyenSalleReunionLisView = new StackLayout();
            BindableLayout.SetItemTemplate(MoyenSalleReunionLisView,
                (DataTemplate)LoadDataTemplate());
            MoyenSalleReunionLisView.SetBinding(BindableLayout.ItemsSourceProperty, "MoyenSalleReunionListEdit");
            moyensLayout.Children.Add(MoyenSalleReunionLisView);
            mainLayout.Children.Add(moyensLayout);

            mainLayout.Children.Add(new BoxView { Style = FindAppResource<Style>("SeparatorStyle") });

            var participantsLayout = new StackLayout();
            participantsLayout.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            var participantsHeader = new StackLayout { Spacing = 8, Orientation = StackOrientation.Horizontal };
            participantsHeader.Children.Add(new Label { Text = "Participants", Style = FindAppResource<Style>("TitleBoldStyle") });
            participantsLayout.Children.Add(participantsHeader);
            ParticipantsListView = new StackLayout();
            BindableLayout.SetItemTemplate(ParticipantsListView,
                new DataTemplate(new ParticipantTemplate { root = this }.LoadDataTemplate));
            ParticipantsListView.SetBinding(BindableLayout.ItemsSourceProperty, "ListePersonnesEdit");
            participantsLayout.Children.Add(ParticipantsListView);
            mainLayout.Children.Add(participantsLayout);

            borderAction = new BoxView
            {
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = FindAppResource<Color>("LightBorderColor")
            };
            borderAction.SetBinding(VisualElement.IsVisibleProperty, "IsHasAction");
            mainLayout.Children.Add(borderAction);

            btnSend = new CustomButton
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CBText = "ENVOYER",
                CBTextColor = FindAppResource<Color>("White"),
                CBBackgroundColor = FindAppResource<Color>("DarkBlueColor")
            };
            btnSend.SetBinding(VisualElement.IsVisibleProperty, "IsSendAuthorized");
            btnSend.Clicked += Envoyer_Clicked;
            mainLayout.Children.Add(btnSend);

            btnSave = new CustomButton
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CBText = "ENREGISTER",
                CBTextColor = FindAppResource<Color>("White"),
                CBBackgroundColor = FindAppResource<Color>("DarkBlueColor")
            };
            btnSave.SetBinding(VisualElement.IsVisibleProperty, "IsSaveAuthorized");
            btnSave.Clicked += Enregister_Clicked;
            mainLayout.Children.Add(btnSave);

            btnCancel = new CustomButton
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CBText = "ANNULER",
                CBTextColor = FindAppResource<Color>("White"),
                CBBackgroundColor = FindAppResource<Color>("DarkBlueColor")
            };
            btnCancel.SetBinding(VisualElement.IsVisibleProperty, "IsCancelAuthorized");
            btnCancel.Clicked += Annuler_Clicked;
            mainLayout.Children.Add(btnCancel);

            btnDelete = new CustomButton
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CBText = "SUPPRIMER",
                CBTextColor = FindAppResource<Color>("White"),
                CBBackgroundColor = FindAppResource<Color>("DarkBlueColor")
            };
            btnDelete.SetBinding(VisualElement.IsVisibleProperty, "IsDeleteAuthorized");
            btnDelete.Clicked += Supprimer_Clicked;
            mainLayout.Children.Add(btnDelete);

            var card = new Frame
            {
                Style = FindAppResource<Style>("CardStyle"),
                Content = mainLayout
            };
            Content = new ScrollView
            {
                Style = FindAppResource<Style>("ScrollCardStyle"),
                Content = card
            };
        }
    }
}
