/*
 * Builds, in code, the visual tree for one attached-file row: a three-column grid holding an icon
 * button, the file name and type text, and round delete and download buttons. Colors, fonts and
 * styles come from GetResource, which searches the resources of the objects in parentValues and
 * then the application's resources. The two action buttons bind their commands through the element
 * that FindReference locates under the name "this" in those same objects' name scopes. Each call
 * to LoadDataTemplate creates a new, separate set of controls.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ZalnoZo.XForms.Controles;


namespace ZalnoZo.XForms.Views.Administratif.Deplacements
{
    public partial class InformaionsPage : BasePage
    {
        private sealed partial class AttachedFileTemplate
        {
            internal object LoadDataTemplate()
            {
                // The columns are auto-sized for the file button, star-sized for the text so it
                // fills the remaining width, and auto-sized for the actions, all in a single
                // auto-height row.
                var root = new Grid { ColumnSpacing = 15 };
                // Each generated row root gets its own NameScope, so every row's names are
                // registered separately.
                NameScope.SetNameScope(root, new NameScope());
                root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var fileButton = new CsButton
                {
                    CornerRadius = 5,
                    WidthRequest = 40,
                    HeightRequest = 40,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    StyleCorner = ControlStyleCorner.Default
                };
                Grid.SetColumn(fileButton, 0);
                Grid.SetRow(fileButton, 0);
                Grid.SetRowSpan(fileButton, 2);
                // Each resource key goes through GetResource, and a key that no level defines
                // passes null to SetValue.
                fileButton.SetValue(Button.BorderColorProperty, GetResource("LightButtonBorderColor"));
                fileButton.BorderWidth = 1;
                fileButton.SetValue(VisualElement.BackgroundColorProperty, GetResource("LightButtonBackgroundColor"));
                var fileIcon = new FontImageSource();
                fileIcon.SetValue(FontImageSource.FontFamilyProperty, GetResource("FontAwesome"));
                fileIcon.Glyph = "\uf15c";
                fileIcon.SetValue(FontImageSource.ColorProperty, GetResource("LightButtonTextColor"));
                fileIcon.Size = 20;
                fileButton.ImageSource = fileIcon;
                root.Children.Add(fileButton);

                var textStack = new StackLayout
                {
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetRow(textStack, 0);
                Grid.SetColumn(textStack, 1);

                var nameLabel = new Label();
                // The row's binding context is the item it shows, so ATTACHEMENT_NAME is read from
                // that item.
                nameLabel.SetBinding(Label.TextProperty, "ATTACHEMENT_NAME");
                nameLabel.SetValue(Label.TextColorProperty, GetResource("BlackTextColor"));
                nameLabel.SetValue(VisualElement.StyleProperty, GetResource("TitleBoldStyle"));
                textStack.Children.Add(nameLabel);

                var typeLabel = new Label();
                typeLabel.SetValue(Label.TextColorProperty, GetResource("DarkTextColor"));
                typeLabel.SetValue(VisualElement.StyleProperty, GetResource("CellDetailStyle"));
                // The type name sits in a single Span inside FormattedText, so it takes
                // LightTextColor while the label itself keeps DarkTextColor and CellDetailStyle.
                var typeSpan = new Span();
                typeSpan.SetBinding(Span.TextProperty, "TYPE_NAME");
                typeSpan.SetValue(Span.TextColorProperty, GetResource("LightTextColor"));
                typeSpan.FontAttributes = FontAttributes.None;
                var formattedText = new FormattedString();
                formattedText.Spans.Add(typeSpan);
                typeLabel.FormattedText = formattedText;
                textStack.Children.Add(typeLabel);
                root.Children.Add(textStack);

                var actionsStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 5,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(actionsStack, 2);
                Grid.SetRow(actionsStack, 0);

                var deleteButton = new CsButton
                {
                    HeightRequest = 35,
                    WidthRequest = 35,
                    Opacity = 0.8,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    StyleCorner = ControlStyleCorner.Circle,
                    BackgroundColor = Color.White
                };
                // The binding source is the element named "this", not the row item, so the path
                // starts with BindingContext to reach DeleteDetailFileCommand on that element's
                // context.
                deleteButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.DeleteDetailFileCommand", source: FindReference("this")));
                // "." passes the row's own binding context as the parameter, so the command
                // receives the file item the row displays.
                deleteButton.SetBinding(Button.CommandParameterProperty, ".");
                var deleteIcon = new FontImageSource();
                deleteIcon.SetValue(FontImageSource.FontFamilyProperty, GetResource("AppFontFamily"));
                deleteIcon.Glyph = "\ue911";
                deleteIcon.SetValue(FontImageSource.ColorProperty, GetResource("Red"));
                deleteIcon.Size = 16;
                deleteButton.ImageSource = deleteIcon;
                actionsStack.Children.Add(deleteButton);

                var downloadButton = new CsButton
                {
                    HeightRequest = 35,
                    WidthRequest = 35,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    StyleCorner = ControlStyleCorner.Circle,
                    BackgroundColor = Color.White
                };
                // This follows the same pattern as the delete button: the command comes from the
                // named element's context and the parameter is the row item.
                downloadButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.DownloadDetailFileCommand", source: FindReference("this")));
                downloadButton.SetBinding(Button.CommandParameterProperty, ".");
                var downloadIcon = new FontImageSource();
                downloadIcon.SetValue(FontImageSource.FontFamilyProperty, GetResource("AppFontFamily"));
                downloadIcon.Glyph = "\ue909";
                downloadIcon.SetValue(FontImageSource.ColorProperty, GetResource("LightTextColor"));
                downloadIcon.Size = 18;
                downloadButton.ImageSource = downloadIcon;
                actionsStack.Children.Add(downloadButton);

                root.Children.Add(actionsStack);
                // The grid is returned as object, and a new tree is built on every call.
                return root;
            }

            private object GetResource(string key)
            {
                // Objects are checked in the order parentValues yields them, and the first
                // VisualElement whose Resources holds the key wins. For example, if two parents
                // both define "Red", the earlier one's value is used.
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        return value;
                }
                // Application-level resources are the fallback, and the ?. guards against
                // Application.Current or its Resources being null.
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;
                // Null means the key exists at no level searched.
                return null;
            }

            private object FindReference(string name)
            {
                foreach (var parent in parentValues)
                {
                    // Only BindableObjects can carry a name scope, and objects without one are
                    // skipped by the ?. on GetNameScope.
                    if (parent is BindableObject bindable)
                    {
                        var value = NameScope.GetNameScope(bindable)?.FindByName(name);
                        // The first scope that resolves the name ends the search, so later objects
                        // are not consulted.
                        if (value != null)
                            return value;
                    }
                }
                // Null is returned when no scope registers the name.
                return null;
            }
        }
    }
}
