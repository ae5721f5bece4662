/*
 * Hides this page's own navigation bar and, each time the page appears, recolours the app's root
 * navigation bar from application resources and sends a status bar colour message; any failure is
 * shown as a snackbar.
 */
using System;
using ZalnoZo.XForms.Views;
using FormsToolkit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Color = Xamarin.Forms.Color;

namespace ZalnoZo.XForms.Views.Notification
{
    public partial class NotificationPage : BasePage
    {
        public NotificationPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The casts assume the main page is a NavigationPage and that each resource key
            // exists; otherwise the step throws and control jumps to the catch.
            try
            {
                ((NavigationPage) Application.Current.MainPage).BarBackgroundColor =
                    (Color)Application.Current.Resources["BarBackgroundColor"];
                ((NavigationPage) Application.Current.MainPage).BarTextColor =  (Color)Application.Current.Resources["BarBackgroundColor"];
                MessagingService.Current.SendMessage<Color>("ChangeStatutBarColor",
                    (Color) Application.Current.Resources["DarkTextColor"]);
            }
            catch (Exception exception)
            {
                // The error is reported rather than rethrown, so the page still appears.
                AppsHelper.Snack(exception.Message, 5000,exception);
            }
        }
    }
}
