/*
 * Code-behind for the main tabbed page: it loads its XAML layout and, each time the page appears,
 * broadcasts a message to leave full-screen mode.
 */
using FormsToolkit;
using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.ViewModels;
using ZalnoZo.XForms.Views.Demande;
using ZalnoZo.XForms.Views.MyApps;
using ZalnoZo.XForms.Views.Notification;
using ZalnoZo.XForms.Views.Profil;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabbedPagePrincipale : TabbedPage
    {
        public TabbedPagePrincipale()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // The message carries no payload, so only subscribers to this exact string react, and
            // they are notified before the base appearing logic runs.
            MessagingService.Current.SendMessage("Message_ExitFullScreen");

            base.OnAppearing();
        }
    }
}
