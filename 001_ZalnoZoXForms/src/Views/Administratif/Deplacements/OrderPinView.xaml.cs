/*
 * Wraps one order string in a StackLayout whose bindings resolve against the view itself, exposing
 * the string read-only as Order.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.Deplacements
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderPinView : StackLayout
    {
        private string _order;

        public OrderPinView(string order)
        {
            InitializeComponent();
            _order = order;
            // Set after _order is assigned, because Order raises no change notification for
            // bindings to pick up later.
            this.BindingContext = this;
        }

        public string Order
        {
        	get { return _order; }
        }
    }
}
