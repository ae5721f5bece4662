/*
 * Lets a guest enter a document reference and check it. The controls unlock in a fixed order:
 * typing a reference enables the robot radio, and checking that radio enables the verify button.
 * Verifying shows a loading indicator and checks connectivity. After two seconds it reports that
 * the reference matches no document.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZalnoZo.XForms.Controles;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.FilePicker;
using Newtonsoft.Json;
using Acr.UserDialogs;
using Plugin.Settings;
using System.Net.Http;
using System.Net.Http.Headers;

namespace ZalnoZo.XForms.Views.Welcome.Guest
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class E_DocumentPage : ContentPage
    {
        public E_DocumentPage()
        {
            InitializeComponent();
            // The page closes through ReturnClicked, which pops it from the modal stack, rather
            // than through a navigation bar.
            NavigationPage.SetHasNavigationBar(this, false);
            entryAttestastion.TextChanged += EntryAttestastion_TextChanged;
        }

        private void EntryAttestastion_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Clearing the reference also unchecks the radio and disables the button, so the user
            // must tick the radio again. Non-empty text only re-enables the radio and leaves the
            // button as it was.
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                radioRobot.CRChecked = false;
                radioRobot.IsEnabled = false;
                radioRobot.CRColor = (Color)Xamarin.Forms.Application.Current.Resources["GrayColor"];
                btnVerifer.IsEnabled = false;
                btnVerifer.CBBackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["GrayColor"];
            }
            else
            {
                radioRobot.IsEnabled = true;
                radioRobot.CRColor = (Color)Xamarin.Forms.Application.Current.Resources["Accent"];
            }
        }
        private void Robot_Checked(object sender, EventArgs<bool> e)
        {
            // The radio can still report a change while the reference is empty; in that case the
            // button state is left untouched and the user is told the reference is required.
            if (string.IsNullOrEmpty(entryAttestastion.Text))
            {
                AppsHelper.Snack("Référence est obligatoire", 5000, null);
                return;
            }
            if (e.Value)
            {
                btnVerifer.IsEnabled = true;
                btnVerifer.CBBackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["Accent"];
            }
            else
            {
                btnVerifer.IsEnabled = false;
                btnVerifer.CBBackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["GrayColor"];
            }
        }
        private async void Verifer_Clicked(object sender, EventArgs e)
        {
            try
            {
                AppsHelper.LoadingShow();
                // Returning here still runs the finally block, so the loading indicator shown
                // above is hidden.
                if (!AppsHelper.IsConnected())
                {
                    AppsHelper.Snack("Vous n'êtes pas connéctés !", 5000, null);
                    return;
                }
                await Task.Delay(2000);
                AppsHelper.Snack("Cette référence ne correspond à aucun document", 5000, null);
            }
            catch (Exception ex)
            {

                // The exception object is passed along with its message.
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
            finally
            {
                AppsHelper.LoadingHide();
            }
        }
        private async void Download_Clicked(object sender, EventArgs e)
        {
            try
            {
            }
            finally
            {
                AppsHelper.LoadingHide();
            }
        }

        private async void ReturnClicked(object sender, EventArgs e)
        {
            try
            {
                // Catching here keeps a failed pop from escaping the async void handler, which
                // would otherwise leave the exception unobserved by any caller.
                await Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {

                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
    }
}
