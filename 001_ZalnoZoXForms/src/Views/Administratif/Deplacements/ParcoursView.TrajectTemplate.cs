/*
 * Builds, in code, the card shown for each route in ParcoursView: a bold label for departure and
 * destination names, a date-range label, and edit and delete buttons. Each card binds to its route
 * item, while the buttons reach commands on the root view's binding context.
 */
using Xamarin.Forms;

namespace ZalnoZo.XForms.Views.Administratif.Deplacements
{
    public partial class ParcoursView : ContentView
    {
        private sealed class TrajectTemplateLoader
        {
            internal object[] parentValues;
            internal ParcoursView root;

            internal object LoadDataTemplate()
            {
                var route = new Label { FontAttributes = FontAttributes.Bold };
                // The MultiBinding fills the format in order, so departure "A" and destination "B"
                // show as "A → B".
                route.SetBinding(Label.TextProperty, new MultiBinding { Bindings = { new Binding("SITE_DEPART_NAME"), new Binding("SITE_DESTINATION_NAME") }, StringFormat = "{0} → {1}" });
                var dates = new Label();
                dates.SetBinding(Label.TextProperty, new MultiBinding { Bindings = { new Binding("DateDepart"), new Binding("DateArrive") }, StringFormat = "{0:dd/MM/yyyy HH:mm} au {1:dd/MM/yyyy HH:mm}" });
                var edit = new Button { Text = "Modifier" };
                // Source is root, so the path resolves against the view's BindingContext rather
                // than the route item; the "." parameter hands the command the route item itself.
                edit.SetBinding(Button.CommandProperty, new Binding("BindingContext.OpenEditTrajectCommand", source: root));
                edit.SetBinding(Button.CommandParameterProperty, ".");
                var delete = new Button { Text = "Supprimer" };
                delete.SetBinding(Button.CommandProperty, new Binding("BindingContext.DeleteTrajectCommand", source: root));
                delete.SetBinding(Button.CommandParameterProperty, ".");
                return new Frame
                {
                    HasShadow = false,
                    CornerRadius = 10,
                    Content = new StackLayout { Children = { route, dates, new StackLayout { Orientation = StackOrientation.Horizontal, Children = { edit, delete } } } }
                };
            }
        }
    }
}
