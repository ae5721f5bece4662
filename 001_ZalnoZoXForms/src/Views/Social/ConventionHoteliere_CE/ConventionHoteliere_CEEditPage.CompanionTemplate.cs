/*
 * Builds, in code, the view for one accompanying person: a rounded frame holding a bold label and
 * a close button. The label's formatted text joins a bound NomPrenom span, a literal space and a
 * smaller bound lienfamilial span, all resolved against the BindingContext the frame inherits.
 * LoadDataTemplate creates a fresh tree on each call, so items share no spans or buttons. The
 * button's click is routed to RemoveAccompagnateur_Clicked through root.
 */
using ZalnoZo.XForms.Controles;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Span = Xamarin.Forms.Span;

namespace ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE
{
    public partial class ConventionHoteliere_CEEditPage : BasePage
    {
        private sealed partial class AccompagnateurTemplate
        {
            /// <summary>
            /// Returns a new, unshared Frame on every call; bindings stay unresolved until a
            /// BindingContext reaches the frame.
            /// </summary>
            internal object LoadDataTemplate()
            {
                Span nomPrenomSpan = new Span();
                nomPrenomSpan.SetBinding(Span.TextProperty, new Binding("NomPrenom"));
                // Size 12 and attributes "None" override the label's 14-point Bold, so the family
                // link shows smaller and not bold after the name.
                Span lienFamilialSpan = new Span
                {
                    FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("12"),
                    FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("None")
                };
                lienFamilialSpan.SetBinding(Span.TextProperty, new Binding("lienfamilial"));
                // Declared outside the initializer so the inline assignment below captures the
                // button, letting the Clicked handler be attached once the tree is built.
                CustomButton removeButton;
                Frame frame = new Frame
                {
                    Padding = 10.0,
                    CornerRadius = 8f,
                    OutlineColor = (Color)Application.Current.Resources["LightBackgroundColor"],
                    IsClippedToBounds = true,
                    HasShadow = false,
                    Content = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            new Label
                            {
                                TextColor = (Color)Application.Current.Resources["DarkTextColor"],
                                FontSize = 14.0,
                                FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold"),
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
                                FormattedText = new FormattedString
                                {
                                    Spans =
                                    {
                                        nomPrenomSpan,
                                        new Span
                                        {
                                            Text=" "
                                        },
                                        lienFamilialSpan
                                    }
                                }
                            },
                            (removeButton = new CustomButton
                            {
                                CBImage = "iconCloseGray.png",
                                Padding = 0.0,
                                CBBackgroundColor = Color.Transparent,
                                CBHasShadow = false,
                                CBImageHeightRequest = 25,
                                CBImageWidthRequest = 25,
                                StyleCorner = ControlStyleCorner.Default,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.EndAndExpand
                            })
                        }
                    }
                };
                // Gives each frame its own name scope, so names inside one item cannot clash with
                // the page's scope or another item's.
                NameScope.SetNameScope(frame, new NameScope());
                // Each frame built adds one subscription to the same handler, with the clicked
                // button as sender.
                removeButton.Clicked += root.RemoveAccompagnateur_Clicked;
                return frame;
            }
        }
    }
}
