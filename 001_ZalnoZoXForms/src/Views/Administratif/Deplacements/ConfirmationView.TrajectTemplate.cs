/*
 * Builds, in code, a card that shows one journey's details through data bindings. The layout has a
 * bordered frame with the departure and destination site names and the departure and arrival
 * times. Below a separator come three label-and-value rows for accommodation, meals and transport,
 * then another separator and a shaded comment box. Every style, colour, font family and converter
 * is fetched through FindResource, which tries the view's own resources before the application's.
 * Each bound label is wired through WithText so that it can sit inline inside the nested
 * collection initializers.
 */
using ZalnoZo.XForms.Resources;
using ZalnoZo.XForms.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.Deplacements
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmationView : ContentView
    {
        /// <summary>
        /// Builds and returns a new view tree on each call, so no controls are shared between
        /// items. Every Binding path is resolved against the BindingContext the tree later
        /// receives, so that object needs properties with these exact names. Resources are read
        /// once while the tree is built and assigned as plain values, not as dynamic references, so
        /// a resource changed afterwards is not reflected in an existing card. A key that cannot be
        /// found, or a resource of the wrong type, makes the build throw at the cast.
        /// </summary>
        internal object LoadDataTemplate()
        {
            // The outer frame draws a rounded border in the blue resource colour with no shadow,
            // and clips its children to the rounded corners. Its single child is a vertical stack
            // whose 15-unit spacing separates the header block, the separators, the three detail
            // rows and the comment box.
            return new Frame() {
                BorderColor = (Color)FindResource("BlueColor"),
                HasShadow = false,
                CornerRadius = 10,
                Padding = new Thickness(15,15),
                IsClippedToBounds = true,
                Content = new StackLayout() {
                    Spacing = 15,
                    Children =
                    {
                        new StackLayout() {
                            // The header block stacks two rows vertically, because StackLayout
                            // defaults to vertical orientation: the route row on top and the dates
                            // row below.
                            Children =
                            {
                                new StackLayout () {
                                    // Route row: the departure site name, then a small glyph image
                                    // 10 units wide, then the destination site name. Both names
                                    // use the same bold title style and dark colour.
                                    Orientation = StackOrientation.Horizontal,
                                    Spacing = 10,
                                    Children =
                                    {
                                        WithText(new Label ()
                                        {
                                            Style = (Style)FindResource("TitleBoldStyle"),
                                            TextColor = (Color)FindResource("DarkTextColor")
                                        }, new Binding("SITE_DEPART_NAME")),
                                        new Image() {
                                            WidthRequest = 10,
                                            Source = new FontImageSource() {
                                                FontFamily = (OnPlatform<string>)FindResource("AppFontFamily"),
                                                Glyph = "\uE90B",
                                                Color = (Color)FindResource("DarkTextColor")
                                            }
                                        },
                                        WithText(new Label ()
                                        {
                                            Style = (Style)FindResource("TitleBoldStyle"),
                                            TextColor = (Color)FindResource("DarkTextColor")
                                        }, new Binding("SITE_DESTINATION_NAME"))
                                    }
                                },
                                new StackLayout () {
                                    Orientation = StackOrientation.Horizontal,
                                    Children =
                                    {
                                        new StackLayout() {
                                            // Departure time group: a 15-unit icon, then the
                                            // DateDepart value. The "{0:dd/MM/yyyy HH:mm}" format
                                            // shows the day, month and four-digit year, then the
                                            // time on a 24-hour clock. The arrival group after the
                                            // fixed "au" label uses the same format but has no
                                            // icon.
                                            Orientation = StackOrientation.Horizontal,
                                            Spacing = 5,
                                            Children =
                                            {
                                                new Image() {
                                                    // The icon is a font glyph drawn from the app's icon
                                                    // font, whose family name comes from an
                                                    // OnPlatform<string> resource so that each platform
                                                    // can name it differently. Only the width is
                                                    // requested, so the height follows from the layout.
                                                    WidthRequest = 15,
                                                    Source = new FontImageSource() {
                                                        FontFamily = (OnPlatform<string>)FindResource("AppFontFamily"),
                                                        Glyph = "\uE907",
                                                        Color = (Color)FindResource("LightTextColor")
                                                    }
                                                },
                                                WithText(new Label()
                                                {
                                                    Style = (Style)FindResource("CellDetailStyle"),
                                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                                    VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
                                                    TextColor = (Color)FindResource("DarkTextColor")
                                                }, new Binding("DateDepart", stringFormat: "{0:dd/MM/yyyy HH:mm}"))
                                            }
                                        },
                                        new Label() {
                                            Style = (Style)FindResource("CellDetailStyle"),
                                            TextColor = (Color)FindResource("LightTextColor"),
                                            Text = "au"
                                        },
                                        new StackLayout() {
                                            Orientation = StackOrientation.Horizontal,
                                            Spacing = 5,
                                            Children =
                                            {
                                                WithText(new Label()
                                                {
                                                    Style = (Style)FindResource("CellDetailStyle"),
                                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                                    VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
                                                    TextColor = (Color)FindResource("DarkTextColor")
                                                }, new Binding("DateArrive", stringFormat: "{0:dd/MM/yyyy HH:mm}"))
                                            }
                                        }
                                    }
                                }
                            }
                        },
                        new BoxView() { Style = (Style)FindResource("SeparatorStyle") },
                        new Grid () {
                            ColumnDefinitions =
                            {
                                new ColumnDefinition() { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") },
                                new ColumnDefinition() { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") }
                            },
                            Children = 
                            {
                                new StackLayout() {

                                    // Left cell of the accommodation row: an icon and the fixed
                                    // "Hébergement" caption. It is added to Grid.Children without
                                    // a position, so it lands in column 0, row 0. That column is
                                    // Auto-sized, so it is only as wide as this caption, and the
                                    // star column takes the rest of the width.
                                    Orientation = StackOrientation.Horizontal,
                                    Spacing = 5,
                                    Children =
                                    {
                                        new Image {
                                            // Caption icon for the accommodation row, sized and
                                            // coloured like the other detail-row icons.
                                            WidthRequest = 15,
                                            Source = new FontImageSource() {
                                                FontFamily = (OnPlatform<string>)FindResource("AppFontFamily"),
                                                Glyph = "\uE918",
                                                Color = (Color)FindResource("LightTextColor")
                                            }
                                        },
                                        new Label() {
                                            Style = (Style)FindResource("CellDetailStyle"),
                                            TextColor = (Color)FindResource("DarkTextColor"),
                                            FontSize = 12,
                                            Text = "Hébergement"
                                        }
                                    }
                                },
                                {
                                    WithText(new Label() {
                                        HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End"),
                                        FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold"),
                                        Style = (Style)FindResource("CellDetailStyle"),
                                        FontSize = 12,
                                        TextColor = (Color)FindResource("BlackTextColor")
                                    }, new Binding("MODE_HEBERGEMENT_NAME", converter: (IValueConverter)FindResource("ValueToVisibilityConverter"))),
                                    1, 0
                                }
                            }
                        },
                        new Grid () {
                            ColumnDefinitions =
                            {
                                new ColumnDefinition() { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") },
                                new ColumnDefinition() { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") }
                            },
                            Children = 
                            {
                                new StackLayout() {

                                    // Left cell of the meals row, built the same way as the
                                    // accommodation row but captioned "Restauration". The value
                                    // label beside it is added with the initializer form { view,
                                    // 1, 0 }, which calls Grid.Children.Add(view, left, top). That
                                    // places it in column 1, row 0, where the "End" alignment
                                    // keeps its bold text flush right.
                                    Orientation = StackOrientation.Horizontal,
                                    Spacing = 5,
                                    Children =
                                    {
                                        new Image {
                                            // Caption icon for the meals row. Only the glyph
                                            // differs from the other rows' icons.
                                            WidthRequest = 15,
                                            Source = new FontImageSource() {
                                                FontFamily = (OnPlatform<string>)FindResource("AppFontFamily"),
                                                Glyph = "\uE91E",
                                                Color = (Color)FindResource("LightTextColor")
                                            }
                                        },
                                        new Label() {
                                            Style = (Style)FindResource("CellDetailStyle"),
                                            TextColor = (Color)FindResource("DarkTextColor"),
                                            FontSize = 12,
                                            Text = "Restauration"
                                        }
                                    }
                                },
                                {
                                    WithText(new Label() {
                                        HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End"),
                                        FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold"),
                                        Style = (Style)FindResource("CellDetailStyle"),
                                        FontSize = 12,
                                        TextColor = (Color)FindResource("BlackTextColor")
                                    }, new Binding("MODE_RESTAURATION_NAME", converter: (IValueConverter)FindResource("ValueToVisibilityConverter"))),
                                    1, 0
                                }
                            }
                        },
                        new Grid () {
                            ColumnDefinitions =
                            {
                                new ColumnDefinition() { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") },
                                new ColumnDefinition() { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") }
                            },
                            Children = 
                            {
                                new StackLayout() {

                                    // Left cell of the transport row. It has the same structure as
                                    // the two rows above, and its value comes from
                                    // MODE_TRANSPORT_NAME. Like the other two values, it passes
                                    // through the ValueToVisibilityConverter resource before it
                                    // reaches Label.Text, so the text shown is whatever that
                                    // converter returns for the bound value.
                                    Orientation = StackOrientation.Horizontal,
                                    Spacing = 5,
                                    Children =
                                    {
                                        new Image {
                                            // Caption icon for the transport row. It follows the
                                            // same 15-unit width and light colour convention.
                                            WidthRequest = 15,
                                            Source = new FontImageSource() {
                                                FontFamily = (OnPlatform<string>)FindResource("AppFontFamily"),
                                                Glyph = "\uE91D",
                                                Color = (Color)FindResource("LightTextColor")
                                            }
                                        },
                                        new Label() {
                                            Style = (Style)FindResource("CellDetailStyle"),
                                            TextColor = (Color)FindResource("DarkTextColor"),
                                            FontSize = 12,
                                            Text = "Transport"
                                        }
                                    }
                                },
                                {
                                    WithText(new Label() {
                                        HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End"),
                                        FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold"),
                                        Style = (Style)FindResource("CellDetailStyle"),
                                        FontSize = 12,
                                        TextColor = (Color)FindResource("BlackTextColor")
                                    }, new Binding("MODE_TRANSPORT_NAME", converter: (IValueConverter)FindResource("ValueToVisibilityConverter"))),
                                    1, 0
                                }
                            }
                        },
                        new BoxView() { Style = (Style)FindResource("SeparatorStyle") },
                        new Frame() {
                            HasShadow = false,
                            CornerRadius = 5,
                            Padding = new Thickness(15,15),
                            IsClippedToBounds = true,
                            BackgroundColor = (Color)FindResource("LightBackgroundColor"),
                            Content = new StackLayout() {
                                Children =
                                {
                                    new Label() 
                                    { 
                                        // Bold "Commentaire" heading inside the shaded inner
                                        // frame. The bound label below it shows COMMENT_TRAJET
                                        // after the same converter resource used by the detail
                                        // rows.
                                        FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold"),
                                        Style = (Style)FindResource("CellDetailSmallStyle"), 
                                        TextColor = (Color)FindResource("DarkTextColor"),
                                        Text = "Commentaire"
                                    },
                                    WithText(new Label() 
                                    { 
                                        TextColor = (Color)FindResource("BlackTextColor"),
                                        Style = (Style)FindResource("CellDetailSmallStyle")
                                    }, new Binding("COMMENT_TRAJET", converter: (IValueConverter)FindResource("ValueToVisibilityConverter")))
                                }
                            }
                        }
                    }
                }
            }; 
        }

        /// <summary>
        /// Resolves a resource key by checking this view's own ResourceDictionary first, so a local
        /// definition overrides an application-wide one with the same key. The caller casts the
        /// returned object to the expected type, so a mismatch fails there and not here.
        /// </summary>
        private object FindResource(string key)
        {
            // TryGetValue keeps a key that is missing locally from throwing, which lets the lookup
            // fall through to the application level.
            if (Resources.TryGetValue(key, out var value))
                return value;
            // Second and last lookup level. The dictionary indexer throws when the key is absent
            // from the application resources too, so every key used above must be defined in one
            // of the two places. This also assumes Application.Current is set when the template is
            // built.
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Helper that binds a label's Text and hands back the same label instance, so a bound
        /// label can be created inside a Children collection initializer, where a separate
        /// SetBinding statement is not possible.
        /// </summary>
        private static Label WithText(Label label, BindingBase binding)
        {
            // Only the Text property is bound. Style, colours and alignment stay as the values
            // already assigned in the object initializer.
            label.SetBinding(Label.TextProperty, binding);
            // The label returned is the one passed in, not a copy, so the caller's settings and
            // the new binding stay on a single object.
            return label;
        }
    }
}
