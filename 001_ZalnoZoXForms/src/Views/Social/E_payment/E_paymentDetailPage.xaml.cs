/*
 * Builds a payment-request detail screen in code: a status header, a list of payment lines, and a
 * total panel whose cancel and pay buttons show or hide through bound flags.
 */
using ZalnoZo.XForms.Controles;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Social.E_payment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class E_paymentDetailPage : BasePage
    {
        private ListView DetailEpaymentListView;
        private Label txtMontant;
        private CustomButtonEpayement btnCancel;
        private CustomButtonEpayement btnPayement;

        public E_paymentDetailPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Looks keys up only in the application-wide resources, not in the page's own.
        /// </summary>
        private static object FindResource(string key)
        {
            return Application.Current.Resources[key];
        }

        private void InitializeComponent()
        {
            BackgroundColor = (Color)FindResource("LightBackgroundColor");
            Title = "Détail";

            var rootGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(100) });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Header: request number and status
            var headerGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(headerGrid, 0);

            var headerStack = new StackLayout
            {
                Spacing = 5,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var lblDemande = new Label
            {
                TextColor = (Color)FindResource("Black"),
                FontSize = 14,
                FontAttributes = FontAttributes.Bold
            };
            lblDemande.SetBinding(Label.TextProperty, new Binding("DetailDemandePaiement.NumDemande", stringFormat: "Demande ID: {0}"));
            var noIdTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("DetailDemandePaiement.NumDemande") { TargetNullValue = "" },
                Value = ""
            };
            noIdTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Demande ID: -" });
            lblDemande.Triggers.Add(noIdTrigger);
            headerStack.Children.Add(lblDemande);

            var statutView = new CornerView();
            statutView.SetBinding(VisualElement.BackgroundColorProperty, new Binding(
                "DetailDemandePaiement.EtatBackground",
                converter: (IValueConverter)FindResource("AlphaToColorConverter"),
                converterParameter: "0.1"));
            statutView.Style = (Style)FindResource("StatutViewStyle");

            var statutLabel = new Label
            {
                MaxLines = 2
            };
            statutLabel.SetBinding(Label.TextProperty, new Binding("DetailDemandePaiement.StatutActuel"));
            statutLabel.SetBinding(Label.TextColorProperty, new Binding("DetailDemandePaiement.EtatBackground"));
            statutLabel.Style = (Style)FindResource("StatutTextStyle");
            statutView.Content = statutLabel;
            headerStack.Children.Add(statutView);

            headerGrid.Children.Add(headerStack);
            rootGrid.Children.Add(headerGrid);

            // Background below the header
            var background = new BoxView
            {
                Margin = new Thickness(0, 100, 0, 0),
                BackgroundColor = (Color)FindResource("LightBackgroundColor")
            };
            Grid.SetRow(background, 0);
            Grid.SetRowSpan(background, 2);
            rootGrid.Children.Add(background);

            // Payment lines
            var listGrid = new Grid();
            Grid.SetRow(listGrid, 0);
            Grid.SetRowSpan(listGrid, 2);

            var listStack = new StackLayout
            {
                Spacing = 40,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 100, 0, 0)
            };

            DetailEpaymentListView = new ListView(ListViewCachingStrategy.RecycleElementAndDataTemplate)
            {
                StyleId = "DetailEpaymentListView",
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsPullToRefreshEnabled = false,
                SeparatorVisibility = SeparatorVisibility.None,
                SeparatorColor = Color.Transparent,
                HasUnevenRows = true,
                BackgroundColor = (Color)FindResource("LightBackgroundColor"),
                ItemTemplate = new DataTemplate(LoadDataTemplate),
                Footer = new StackLayout
                {
                    Padding = new Thickness(0, 0, 0, 240),
                    BackgroundColor = Color.Transparent
                }
            };
            DetailEpaymentListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("DetailDemandePaiement.ListeLignesDePaiementEnLigne"));
            listStack.Children.Add(DetailEpaymentListView);

            listGrid.Children.Add(listStack);
            rootGrid.Children.Add(listGrid);

            // Total and actions
            var bottomGrid = new Grid
            {
                Padding = new Thickness(15, 15),
                VerticalOptions = LayoutOptions.EndAndExpand,
                RowSpacing = 0
            };
            Grid.SetRow(bottomGrid, 1);
            Grid.SetRowSpan(bottomGrid, 1);
            bottomGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            bottomGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var totalFrame = new Frame
            {
                BackgroundColor = (Color)FindResource("GreenColor"),
                VerticalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(0, 0, 0, 10),
                IsClippedToBounds = true,
                CornerRadius = 20,
                HasShadow = false
            };
            Grid.SetRow(totalFrame, 1);

            var frameStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(20, 20, 20, 10),
                Spacing = 10
            };

            var montantStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            montantStack.Children.Add(new Label
            {
                Text = "MONTANT TOTAL À PAYER",
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            });

            txtMontant = new Label
            {
                StyleId = "txtMontant",
                FontSize = 25,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            txtMontant.SetBinding(Label.TextProperty, new Binding("DetailDemandePaiement.MontantPaiementTotal", stringFormat: "{0} MAD"));
            montantStack.Children.Add(txtMontant);
            frameStack.Children.Add(montantStack);

            var buttonsStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };

            btnCancel = new CustomButtonEpayement
            {
                StyleId = "btnCancel",
                CBText = "ANNULER LE PAIEMENT",
                CBLabelHeightRequest = 20,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CBFontAttributes = FontAttributes.None,
                CBHasShadow = false,
                CBPadding = new Thickness(20, 15),
                Margin = new Thickness(10, 0),
                CBFontSize = 13,
                CBBackgroundColor = (Color)FindResource("White"),
                CBTextColor = (Color)FindResource("BlackTextColor")
            };
            btnCancel.SetValue(CustomButtonEpayement.CBHorizontalOptionsProperty, LayoutOptions.Center);
            btnCancel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCancelVisible"));
            btnCancel.Clicked += btnCancel_Clicked;
            buttonsStack.Children.Add(btnCancel);

            btnPayement = new CustomButtonEpayement
            {
                StyleId = "btnPayement",
                CBText = "PAYER",
                CBLabelHeightRequest = 20,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CBFontAttributes = FontAttributes.None,
                CBHasShadow = false,
                CBPadding = new Thickness(20, 15),
                Margin = new Thickness(10, 0),
                CBFontSize = 13,
                CBBackgroundColor = (Color)FindResource("White"),
                CBTextColor = (Color)FindResource("BlackTextColor")
            };
            btnPayement.SetValue(CustomButtonEpayement.CBHorizontalOptionsProperty, LayoutOptions.Center);
            btnPayement.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPayVisible"));
            btnPayement.Clicked += btnPayement_Clicked;
            buttonsStack.Children.Add(btnPayement);

            frameStack.Children.Add(buttonsStack);
            totalFrame.Content = frameStack;
            bottomGrid.Children.Add(totalFrame);
            rootGrid.Children.Add(bottomGrid);

            Content = rootGrid;
        }
    }
}
