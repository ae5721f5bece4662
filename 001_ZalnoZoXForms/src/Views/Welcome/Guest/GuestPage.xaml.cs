/*
 * Guest landing page with three buttons: one opens the document page modally, one opens an
 * external web page, and one closes this modal page. Each handler is async void, so each wraps its
 * await in try/catch and shows any failure's message in a five-second snack instead of letting it
 * escape the event.
 */
using ZalnoZo.XForms.Controles;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using ZalnoZo.XForms.Helpers;
using Plugin.Settings;

namespace ZalnoZo.XForms.Views.Welcome.Guest
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GuestPage : ContentPage
    {
        public GuestPage()
        {
            InitializeComponent();
            // Hides the bar when this page sits inside a NavigationPage.
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
        }

        private async void Verifer_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Uses the application's main page navigation rather than this page's, with
                // animation on.
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsyncSingle(new E_DocumentPage(), true);
            }
            catch (Exception ex)
            {

                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        private async void About_Clicked(object sender, EventArgs e)
        {
            try
            {
                await AppsHelper.OpenBrsowserAsync("https://www.ocpgroup.example");
            }
            catch (Exception ex)
            {

                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        private async void CollaborateurClicked(object sender, EventArgs e)
        {
            try
            {
                // Removes the topmost modal page, returning to the page beneath; this expects the
                // guest page to have been shown modally.
                await this.Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {

                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
    }
}
