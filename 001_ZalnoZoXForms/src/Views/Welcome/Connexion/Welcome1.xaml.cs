/*
 * Once built, this content view waits a quarter second, grows its image to 1.2 times its size over
 * one second, then eases it back to normal.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Welcome.Connexion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Welcome1 : ContentView
    {
        public Welcome1()
        {
            InitializeComponent();

            LoadView();
        }

        private async void LoadView()
        {
            await Task.Delay(250);

            await myImg.ScaleTo(1.2, 1000, Easing.CubicInOut);
            // Not awaited, so the method returns while the one-second shrink back to scale 1 is
            // still running.
            myImg.ScaleTo(1, 1000, Easing.CubicOut);
        }
    }
}
