/*
 * Builds the item views for the spouse and child lists of the administrative data page. Both
 * nested templates produce the same view: a padded stack holding a label bound to NomPrenom and a
 * styled separator. Colours and the separator style come from FindResource, which checks the
 * page's resources before the application's.
 */
using Xamarin.Forms;

namespace ZalnoZo.XForms.Views.Administratif.DonnesAdministratives {
    public partial class DonnesAdministrativesPage {

        /// <summary>
        /// Page resources win over application ones for the same key. A null page, a missing
        /// application or an absent key yields null, so callers guard every result.
        /// </summary>
        private static object FindResource(DonnesAdministrativesPage page, string key) {
            object value;
            if (page != null && page.Resources != null && page.Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        private sealed class ConjointItemTemplate {
            /// <summary>
            /// If this is null, only application resources are searched.
            /// </summary>
            internal DonnesAdministrativesPage root;

            internal object LoadDataTemplate() {
                var layout = new StackLayout {
                    Padding = new Thickness(15, 0),
                    Spacing = 0
                };
                // The pattern match leaves the default background when the resource is missing or
                // is not a Color.
                if (FindResource(root, "White") is Color background)
                    layout.BackgroundColor = background;

                var label = new Label {
                    Margin = new Thickness(0, 10)
                };
                // The path is resolved against each item's binding context when the row is shown.
                label.SetBinding(Label.TextProperty, "NomPrenom");
                if (FindResource(root, "DarkTextColor") is Color textColor)
                    label.TextColor = textColor;
                layout.Children.Add(label);

                var separator = new BoxView();
                // The as cast gives null for a missing or non-Style resource, leaving the
                // separator unstyled.
                separator.Style = FindResource(root, "SeparatorStyle") as Style;
                layout.Children.Add(separator);
                return layout;
            }
        }

        private sealed class EnfantItemTemplate {
            internal DonnesAdministrativesPage root;

            /// <summary>
            /// Mirrors the spouse template line for line; edit both to keep the two lists alike.
            /// </summary>
            internal object LoadDataTemplate() {
                var layout = new StackLayout {
                    Padding = new Thickness(15, 0),
                    Spacing = 0
                };
                if (FindResource(root, "White") is Color background)
                    layout.BackgroundColor = background;

                var label = new Label {
                    Margin = new Thickness(0, 10)
                };
                label.SetBinding(Label.TextProperty, "NomPrenom");
                if (FindResource(root, "DarkTextColor") is Color textColor)
                    label.TextColor = textColor;
                layout.Children.Add(label);

                var separator = new BoxView();
                separator.Style = FindResource(root, "SeparatorStyle") as Style;
                layout.Children.Add(separator);
                return layout;
            }
        }
    }
}
