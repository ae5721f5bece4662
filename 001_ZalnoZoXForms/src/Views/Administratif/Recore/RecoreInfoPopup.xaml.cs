/*
 * Popup page whose click handler plays a click effect on the tapped view, then opens a web page,
 * showing any failure as a snack message.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.Recore
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecoreInfoPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        public RecoreInfoPopup()
        {
            InitializeComponent();
        }
        async void CNRA_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Awaited first, so the browser opens only after the effect ends.
                await AppsHelper.EffectClick(sender as View);
                await AppsHelper.OpenBrsowserAsync("https://www.cnra.ma");
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
    }
}
