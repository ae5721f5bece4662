/*
 * Shows the signed-in user's profile, recolors the shared navigation bar and status bar each time
 * it appears, opens the privacy page modally, and logs out. Every handler catches its own
 * exceptions and shows them as a snack message instead of letting them escape.
 */
using System;
using System.Net.Http;
using FormsToolkit;
using ZalnoZo.XForms.Helpers;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Views.Login;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Profil
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilPage : BasePage
    {
        public ProfilPage()
        {
            this.InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            var user = App.UserInfo;
            // Binds to the object App.UserInfo holds at construction, so assigning a new object to
            // App.UserInfo later does not update this page.
            BindingContext = user;

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The casts assume the root page is a NavigationPage; a different root, or a missing
            // resource key, ends up in the catch below.
            try
            {
                
                ((Xamarin.Forms.NavigationPage)Xamarin.Forms.Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["BarBackgroundColor"];
                ((Xamarin.Forms.NavigationPage)Xamarin.Forms.Application.Current.MainPage).BarTextColor = (Color)Application.Current.Resources["BarBackgroundColor"];
                MessagingService.Current.SendMessage("ChangeStatutBarColor", (Color)Application.Current.Resources["DarkTextColor"]);              
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message);
            }

        }



        async void Confidentialite_Clicked(object sender, EventArgs e)
        {
            try
            {
                await Application.Current.MainPage.Navigation.PushModalAsyncSingle(new Welcome.Confidentialite.ConfidentialitePage(), true);
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
        async void Logout_Clicked(object sender, EventArgs e)
        {
            try
            {
                Settings.ClearSettings();
                App.IsLogout = true;
                // Replacing the root page discards the whole navigation stack, so back navigation
                // cannot return to this page.
                Application.Current.MainPage = new NavigationPage(new LoginF5Page());
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
    }
}
