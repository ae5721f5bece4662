/*
 * Builds the view in code: a list of trips bound to TrajectsList, followed by an add-trip button
 * bound to OpenAddTrajectViewCommand. Colors and styles come from the view's resources first, then
 * the application's.
 */
namespace ZalnoZo.XForms.Views.Administratif.Deplacements
{
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    using ZalnoZo.XForms.Controles;

    public partial class ParcoursView : ContentView
    {
        private ContentView @this;

        private void InitializeComponent()
        {
            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("this", this);
            if (StyleId == null)
            {
                StyleId = "this";
            }
            @this = this;

            var mainLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10, 0),
                Spacing = 20
            };

            var trajectsLayout = new StackLayout
            {
                Spacing = 10
            };
            trajectsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "TrajectsList");

            var trajectTemplate = new DataTemplate();
            var trajectTemplateLoader = new TrajectTemplateLoader
            {
                parentValues = new object[] { trajectTemplate, trajectsLayout, mainLayout, this },
                root = this
            };
            ((IDataTemplate)trajectTemplate).LoadTemplate = trajectTemplateLoader.LoadDataTemplate;
            BindableLayout.SetItemTemplate(trajectsLayout, trajectTemplate);
            mainLayout.Children.Add(trajectsLayout);

            var addTrajectLayout = new StackLayout
            {
                Spacing = 15,
                Padding = new Thickness(20),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var addTrajectButton = new CsButton
            {
                HeightRequest = 60,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(addTrajectButton, 0);
            Grid.SetColumn(addTrajectButton, 0);
            addTrajectButton.BackgroundColor = (Color)GetResource("BlueColor");
            addTrajectButton.Style = (Style)GetResource("ButtonChoiceStyle");
            addTrajectButton.StyleCorner = ControlStyleCorner.Circle;
            addTrajectButton.SetBinding(Button.CommandProperty, "OpenAddTrajectViewCommand");
            addTrajectButton.ImageSource = new FontImageSource
            {
                FontFamily = (OnPlatform<string>)GetResource("AppFontFamily"),
                Glyph = "\uE908",
                Color = (Color)GetResource("White"),
                Size = 40
            };
            addTrajectLayout.Children.Add(addTrajectButton);

            var addTrajectLabel = new Label
            {
                Text = "AJOUTER UN TRAJET"
            };
            addTrajectLabel.TextColor = (Color)GetResource("BlackTextColor");
            addTrajectLabel.Style = (Style)GetResource("TitleChoiceStyle");
            addTrajectLayout.Children.Add(addTrajectLabel);

            mainLayout.Children.Add(addTrajectLayout);

            Content = mainLayout;
        }

        /// <summary>
        /// Local resources take precedence; if neither dictionary has the key, the method returns
        /// null.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object localValue))
            {
                return localValue;
            }
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out object appValue))
            {
                return appValue;
            }
            return null;
        }
    }
}
