namespace ZalnoZo.XForms.Views.Administratif.Deplacements {
    using Xamarin.Forms;
    using ZalnoZo.XForms.Controles;
    
    
    public partial class AjouterTrajetPage : global::ZalnoZo.XForms.Views.BasePage {
        
        private global::ZalnoZo.XForms.Controles.CustomPicker pickerDepart;
        
        private global::ZalnoZo.XForms.Controles.CustomDatePicker dateDepart;
        
        private global::ZalnoZo.XForms.Controles.CustomTimePicker timeDepart;
        
        private global::ZalnoZo.XForms.Controles.CustomPicker pickerArrive;
        
        private global::ZalnoZo.XForms.Controles.CustomDatePicker dateArrive;
        
        private global::ZalnoZo.XForms.Controles.CustomTimePicker timeArrive;
        
        private global::ZalnoZo.XForms.Controles.CustomPicker pickerHebergement;
        
        private global::ZalnoZo.XForms.Controles.CustomPicker pickerRestauration;
        
        private global::ZalnoZo.XForms.Controles.CustomPicker pickerTransport;
        
        private global::ZalnoZo.XForms.Controles.CustomEditor editorComment;
        
        private global::ZalnoZo.XForms.Controles.CsButton buttonEditTraject;
        
        private global::ZalnoZo.XForms.Controles.CsButton buttonAddTraject;
        
        private T FindResource<T>(string key) {
            object value;
            if (this.Resources != null && this.Resources.TryGetValue(key, out value)) {
                return (T)value;
            }
            return (T)Application.Current.Resources[key];
        }
        
        private Label CreateTitleLabel(string text) {
            Label label = new Label();
            label.Style = FindResource<Style>("TitleBoldStyle");
            label.TextColor = FindResource<Color>("BlackTextColor");
            label.Text = text;
            return label;
        }
        
        private CustomPicker CreatePicker(string displayPath) {
            CustomPicker picker = new CustomPicker();
            picker.Title = "Veuillez choisir";
            picker.ItemDisplayBinding = new Binding(displayPath);
            picker.Style = FindResource<Style>("PickerStyle");
            return picker;
        }
        
        private CsButton CreateButton(string text) {
            CsButton button = new CsButton();
            button.Text = text;
            button.Margin = new Thickness(20, 20, 20, 0);
            button.TextColor = FindResource<Color>("White");
            button.BackgroundColor = FindResource<Color>("BlueColor");
            button.StyleCorner = global::ZalnoZo.XForms.Controles.ControlStyleCorner.RoundCorner;
            return button;
        }
        
        private void InitializeComponent() {
            this.BackgroundColor = FindResource<Color>("LightBackgroundColor");
            
            ToolbarItem resetItem = new ToolbarItem();
            resetItem.Text = "Réinitialiser";
            resetItem.Order = ToolbarItemOrder.Primary;
            resetItem.Clicked += this.ResetTraject_Clicked;
            this.ToolbarItems.Add(resetItem);
            
            // Departure
            this.pickerDepart = CreatePicker("SiteLibelle");
            this.pickerDepart.SelectedIndexChanged += this.PickerDepart_SelectedIndexChanged;
            
            this.dateDepart = new CustomDatePicker();
            Grid.SetColumn(this.dateDepart, 0);
            this.dateDepart.Style = FindResource<Style>("DatePickerStyle");
            
            this.timeDepart = new CustomTimePicker();
            this.timeDepart.Format = "HH:mm";
            Grid.SetColumn(this.timeDepart, 1);
            this.timeDepart.Style = FindResource<Style>("TimePickerStyle");
            
            Grid departTimeGrid = new Grid();
            departTimeGrid.ColumnSpacing = 20;
            departTimeGrid.Children.Add(this.dateDepart);
            departTimeGrid.Children.Add(this.timeDepart);
            
            StackLayout departFields = new StackLayout();
            departFields.Spacing = 20;
            departFields.Children.Add(this.pickerDepart);
            departFields.Children.Add(departTimeGrid);
            
            StackLayout departSection = new StackLayout();
            departSection.Children.Add(CreateTitleLabel("Départ"));
            departSection.Children.Add(departFields);
            
            // Arrival
            this.pickerArrive = CreatePicker("SiteLibelle");
            Grid.SetColumn(this.pickerArrive, 0);
            this.pickerArrive.SelectedIndexChanged += this.PickerArrive_SelectedIndexChanged;
            
            this.dateArrive = new CustomDatePicker();
            Grid.SetColumn(this.dateArrive, 0);
            this.dateArrive.Style = FindResource<Style>("DatePickerStyle");
            
            this.timeArrive = new CustomTimePicker();
            this.timeArrive.Format = "HH:mm";
            Grid.SetColumn(this.timeArrive, 1);
            this.timeArrive.Style = FindResource<Style>("TimePickerStyle");
            
            Grid arriveTimeGrid = new Grid();
            arriveTimeGrid.ColumnSpacing = 20;
            arriveTimeGrid.Children.Add(this.dateArrive);
            arriveTimeGrid.Children.Add(this.timeArrive);
            
            StackLayout arriveFields = new StackLayout();
            arriveFields.Spacing = 20;
            arriveFields.Children.Add(this.pickerArrive);
            arriveFields.Children.Add(arriveTimeGrid);
            
            StackLayout arriveSection = new StackLayout();
            arriveSection.Children.Add(CreateTitleLabel("Arrivée"));
            arriveSection.Children.Add(arriveFields);
            
            StackLayout trajectCard = new StackLayout();
            trajectCard.Padding = new Thickness(15, 20);
            trajectCard.Spacing = 20;
            trajectCard.BackgroundColor = FindResource<Color>("White");
            trajectCard.Children.Add(departSection);
            trajectCard.Children.Add(arriveSection);
            
            // Logistics
            Label logistiqueLabel = new Label();
            logistiqueLabel.Text = "Logistique";
            logistiqueLabel.TextColor = FindResource<Color>("BlackTextColor");
            logistiqueLabel.FontAttributes = FontAttributes.None;
            logistiqueLabel.Style = FindResource<Style>("TitleBoldStyle");
            
            BoxView separator = new BoxView();
            separator.Style = FindResource<Style>("SeparatorStyle");
            separator.Margin = new Thickness(0, 20);
            
            this.pickerHebergement = CreatePicker("Libelle");
            StackLayout hebergementLayout = new StackLayout();
            Grid.SetRow(hebergementLayout, 0);
            Grid.SetColumn(hebergementLayout, 0);
            hebergementLayout.Children.Add(CreateTitleLabel("Hébergement"));
            hebergementLayout.Children.Add(this.pickerHebergement);
            
            this.pickerRestauration = CreatePicker("Libelle");
            Grid.SetColumn(this.pickerRestauration, 0);
            StackLayout restaurationLayout = new StackLayout();
            Grid.SetRow(restaurationLayout, 0);
            Grid.SetColumn(restaurationLayout, 1);
            restaurationLayout.Children.Add(CreateTitleLabel("Restauration"));
            restaurationLayout.Children.Add(this.pickerRestauration);
            
            this.pickerTransport = CreatePicker("Libelle");
            StackLayout transportLayout = new StackLayout();
            Grid.SetRow(transportLayout, 1);
            Grid.SetColumn(transportLayout, 0);
            transportLayout.Children.Add(CreateTitleLabel("Transport"));
            transportLayout.Children.Add(this.pickerTransport);
            
            this.editorComment = new CustomEditor();
            this.editorComment.Placeholder = "Ecrire ici";
            this.editorComment.SetBinding(Editor.TextProperty, new Binding("AddedTrajectComment"));
            this.editorComment.HeightRequest = 100;
            this.editorComment.SetValue(ZalnoZo.XForms.Controles.CustomEditor.PaddingProperty, new Thickness(20));
            this.editorComment.Style = FindResource<Style>("EditorStyle");
            StackLayout commentLayout = new StackLayout();
            Grid.SetRow(commentLayout, 2);
            Grid.SetColumn(commentLayout, 0);
            Grid.SetColumnSpan(commentLayout, 2);
            commentLayout.Children.Add(CreateTitleLabel("Commentaire"));
            commentLayout.Children.Add(this.editorComment);
            
            Grid logistiqueGrid = new Grid();
            logistiqueGrid.RowSpacing = 15;
            logistiqueGrid.ColumnSpacing = 20;
            logistiqueGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            logistiqueGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            logistiqueGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            logistiqueGrid.Children.Add(hebergementLayout);
            logistiqueGrid.Children.Add(restaurationLayout);
            logistiqueGrid.Children.Add(transportLayout);
            logistiqueGrid.Children.Add(commentLayout);
            
            StackLayout logistiqueSection = new StackLayout();
            logistiqueSection.Children.Add(logistiqueLabel);
            logistiqueSection.Children.Add(separator);
            logistiqueSection.Children.Add(logistiqueGrid);
            
            // Actions
            this.buttonEditTraject = CreateButton("MODIFIER");
            this.buttonEditTraject.Clicked += this.EditTraject_Clicked;
            
            this.buttonAddTraject = CreateButton("AJOUTER");
            this.buttonAddTraject.Clicked += this.AddTraject_Clicked;
            
            Grid buttonsGrid = new Grid();
            buttonsGrid.Children.Add(this.buttonEditTraject);
            buttonsGrid.Children.Add(this.buttonAddTraject);
            
            StackLayout logistiqueCard = new StackLayout();
            logistiqueCard.Padding = new Thickness(15, 20);
            logistiqueCard.Spacing = 20;
            logistiqueCard.BackgroundColor = FindResource<Color>("White");
            logistiqueCard.Children.Add(logistiqueSection);
            logistiqueCard.Children.Add(buttonsGrid);
            
            StackLayout mainLayout = new StackLayout();
            mainLayout.Spacing = 20;
            mainLayout.Children.Add(trajectCard);
            mainLayout.Children.Add(logistiqueCard);
            
            ScrollView scrollView = new ScrollView();
            scrollView.Padding = new Thickness(0, 20);
            scrollView.Content = mainLayout;
            
            RefreshView refreshView = new RefreshView();
            refreshView.Content = scrollView;
            
            this.Content = refreshView;
        }
    }
}
