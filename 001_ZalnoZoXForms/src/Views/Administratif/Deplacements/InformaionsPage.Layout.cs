/*
 * Builds this page's view tree in code as four cards (mission object, description, type, attached
 * files) stacked in a scroll view inside a refresh view. Each editable field shares one Grid cell
 * between an input shown when InformationsEditMode is true and a read-only label hidden through
 * the inverting converter, so only one of them is visible at a time. The helpers below resolve
 * resources from the page first, then from the application.
 */
using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.Deplacements
{
    public partial class InformaionsPage : BasePage
    {
        /// <summary>
        /// Names are registered and the fields assigned only at the end, once the whole tree
        /// exists, so the code-behind can read these inputs.
        /// </summary>
        private void InitializeComponent()
        {
            var invertBooleanConverter = FindResource<IValueConverter>("InvertBooleanConverter");

            BackgroundColor = FindResource<Color>("LightBackgroundColor");
            Title = "Informations";

            var refreshView = new RefreshView();
            var scrollView = new ScrollView { Padding = new Thickness(15, 20) };
            var mainLayout = new StackLayout { Spacing = 20 };

            // Objet de la mission
            var objectHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                HorizontalOptions = LayoutOptions.Start
            };
            objectHeader.Children.Add(CreateHeaderIcon("\uE917", 6));
            objectHeader.Children.Add(CreateTitleLabel("Objet de la mission"));

            var objectEntry = new ExtendedEntry { Placeholder = "Ecrire ici" };
            objectEntry.SetBinding(VisualElement.IsVisibleProperty, "InformationsEditMode");
            objectEntry.Style = FindResource<Style>("EntryStyle");

            var objectLabel = new Label();
            objectLabel.SetBinding(Label.TextProperty, "DetailObjectMission");
            objectLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("InformationsEditMode", converter: invertBooleanConverter));
            objectLabel.Style = FindResource<Style>("CellDetailStyle");

            var objectGrid = new Grid();
            objectGrid.Children.Add(objectEntry);
            objectGrid.Children.Add(objectLabel);

            var objectLayout = new StackLayout { Spacing = 15 };
            objectLayout.Children.Add(objectHeader);
            objectLayout.Children.Add(objectGrid);
            mainLayout.Children.Add(CreateCard(objectLayout));

            // Description
            var descriptionHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                HorizontalOptions = LayoutOptions.Start
            };
            descriptionHeader.Children.Add(CreateHeaderIcon("\uE910", 7));
            descriptionHeader.Children.Add(CreateTitleLabel("Description"));

            var commentEditor = new CustomEditor { Placeholder = "Ecrire ici" };
            commentEditor.SetBinding(VisualElement.IsVisibleProperty, "InformationsEditMode");
            commentEditor.Style = FindResource<Style>("EntryStyle");

            var commentLabel = new Label();
            commentLabel.SetBinding(Label.TextProperty, "DetailCommentMission");
            commentLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("InformationsEditMode", converter: invertBooleanConverter));
            commentLabel.Style = FindResource<Style>("CellDetailStyle");

            var commentGrid = new Grid();
            commentGrid.Children.Add(commentEditor);
            commentGrid.Children.Add(commentLabel);

            var descriptionLayout = new StackLayout { Spacing = 15 };
            descriptionLayout.Children.Add(descriptionHeader);
            descriptionLayout.Children.Add(commentGrid);
            mainLayout.Children.Add(CreateCard(descriptionLayout));

            // Type de mission
            var typeHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                HorizontalOptions = LayoutOptions.Start
            };
            typeHeader.Children.Add(CreateHeaderIcon("\uE919", 7));

            var typeValueSpan = new Span
            {
                TextColor = FindResource<Color>("LightTextColor"),
                FontAttributes = FontAttributes.None
            };
            typeValueSpan.SetBinding(Span.TextProperty, "DetailTypeMission.Libelle");
            var typeFormattedText = new FormattedString();
            typeFormattedText.Spans.Add(new Span { Text = "Type" });
            typeFormattedText.Spans.Add(new Span { Text = " : " });
            typeFormattedText.Spans.Add(typeValueSpan);

            var typeDetailLabel = CreateTitleLabel(null);
            typeDetailLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("InformationsEditMode", converter: invertBooleanConverter));
            typeDetailLabel.VerticalOptions = LayoutOptions.FillAndExpand;
            typeDetailLabel.VerticalTextAlignment = TextAlignment.Center;
            typeDetailLabel.FormattedText = typeFormattedText;
            typeHeader.Children.Add(typeDetailLabel);

            var typeEditLabel = CreateTitleLabel("Type");
            typeEditLabel.SetBinding(VisualElement.IsVisibleProperty, "InformationsEditMode");
            typeEditLabel.VerticalOptions = LayoutOptions.FillAndExpand;
            typeEditLabel.VerticalTextAlignment = TextAlignment.Center;
            typeHeader.Children.Add(typeEditLabel);

            var typeMissionPicker = new CustomPicker { Title = "Veuillez choisir" };
            typeMissionPicker.SetBinding(VisualElement.IsVisibleProperty, "InformationsEditMode");
            typeMissionPicker.SetBinding(Picker.ItemsSourceProperty, "DeplacementInitEdit.ListTypeMission");
            typeMissionPicker.SetBinding(Picker.SelectedItemProperty, "DetailTypeMission");
            typeMissionPicker.ItemDisplayBinding = new Binding("Libelle");
            typeMissionPicker.Style = FindResource<Style>("PickerStyle");

            var typeLayout = new StackLayout { Spacing = 15 };
            typeLayout.Children.Add(typeHeader);
            typeLayout.Children.Add(typeMissionPicker);
            mainLayout.Children.Add(CreateCard(typeLayout));

            // Documents joints
            var filesHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            filesHeader.Children.Add(CreateHeaderIcon("\uE915", 6));

            var filesTitle = CreateTitleLabel("Documents joints");
            filesTitle.VerticalOptions = LayoutOptions.FillAndExpand;
            filesTitle.VerticalTextAlignment = TextAlignment.Center;
            filesHeader.Children.Add(filesTitle);

            var addFileButton = new CsButton
            {
                CornerRadius = 5,
                Padding = new Thickness(8),
                WidthRequest = 40,
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                StyleCorner = ControlStyleCorner.Default,
                BorderColor = FindResource<Color>("LightButtonBorderColor"),
                BorderWidth = 1,
                BackgroundColor = FindResource<Color>("LightButtonBackgroundColor"),
                ImageSource = CreateIcon("\uE908", "MediumButtonTextColor")
            };
            addFileButton.SetBinding(Button.CommandProperty, "AddDetailFileCommand");
            filesHeader.Children.Add(addFileButton);

            var filesLayout = new StackLayout { Spacing = 15 };
            var filesGrid = new Grid();
            var filesFrame = CreateCard(filesLayout);

            var attachedFilesLayout = new StackLayout { Spacing = 10 };
            attachedFilesLayout.SetBinding(VisualElement.IsVisibleProperty, "IsHasDetailsFiles");
            attachedFilesLayout.SetBinding(BindableLayout.ItemsSourceProperty, "AttachedFilesList");
            var attachedFileTemplateLoader = new AttachedFileTemplate();
            var attachedFileTemplate = new DataTemplate(attachedFileTemplateLoader.LoadDataTemplate);
            attachedFileTemplateLoader.parentValues = new object[]
            {
                attachedFileTemplate, attachedFilesLayout, filesGrid, filesLayout, filesFrame,
                mainLayout, scrollView, refreshView, this
            };
            attachedFileTemplateLoader.root = this;
            BindableLayout.SetItemTemplate(attachedFilesLayout, attachedFileTemplate);
            filesGrid.Children.Add(attachedFilesLayout);

            var noResultView = new ViewAucunResultat { Scale = 0.8 };
            noResultView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHasDetailsFiles", converter: invertBooleanConverter));
            noResultView.NavColor = FindResource<Color>("BlueColor");
            filesGrid.Children.Add(noResultView);

            filesLayout.Children.Add(filesHeader);
            filesLayout.Children.Add(filesGrid);
            mainLayout.Children.Add(filesFrame);

            scrollView.Content = mainLayout;
            refreshView.Content = scrollView;
            Content = refreshView;

            Xamarin.Forms.Internals.INameScope nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("this", this);
            nameScope.RegisterName("entryObjectMission", objectEntry);
            nameScope.RegisterName("editorComment", commentEditor);
            nameScope.RegisterName("pickerTypeMission", typeMissionPicker);
            nameScope.RegisterName("viewAucunResultat", noResultView);

            this.@this = this;
            entryObjectMission = objectEntry;
            editorComment = commentEditor;
            pickerTypeMission = typeMissionPicker;
            viewAucunResultat = noResultView;
        }

        private Frame CreateCard(View content)
        {
            return new Frame
            {
                Padding = new Thickness(20, 20),
                Style = FindResource<Style>("CardStyle"),
                Content = content
            };
        }

        private ImageButton CreateHeaderIcon(string glyph, double padding)
        {
            return new ImageButton
            {
                HeightRequest = 26,
                WidthRequest = 26,
                CornerRadius = 13,
                IsEnabled = false,
                Padding = new Thickness(padding),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = FindResource<Color>("DarkBackgroundColor"),
                Source = CreateIcon(glyph, "White")
            };
        }

        private FontImageSource CreateIcon(string glyph, string colorKey)
        {
            return new FontImageSource
            {
                FontFamily = FindResource<OnPlatform<string>>("AppFontFamily"),
                Glyph = glyph,
                Color = FindResource<Color>(colorKey)
            };
        }

        private Label CreateTitleLabel(string text)
        {
            var label = new Label
            {
                TextColor = FindResource<Color>("BlackTextColor"),
                Style = FindResource<Style>("TitleBoldStyle")
            };
            // A null text leaves Text unset; the type card uses this and sets FormattedText
            // instead.
            if (text != null)
                label.Text = text;
            return label;
        }

        private T FindResource<T>(string key)
        {
            // Page resources take priority over application ones; a value of another type fails
            // this cast.
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }
    }
}
