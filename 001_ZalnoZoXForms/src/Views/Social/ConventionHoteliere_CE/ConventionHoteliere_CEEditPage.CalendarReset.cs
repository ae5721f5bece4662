/*
 * Replaces the page's calendar page with a new one and reconnects its date-selection event to this
 * page's handler.
 */
using FFImageLoading.Forms;
using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.Helpers;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Services;
using PanCardView.Extensions;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConventionHoteliere_CEEditPage : BasePage
    {
        private void ResetCalendrierPage()
        {
            // Both dates are default(DateTime), which is DateTime.MinValue (01/01/0001).
            CECalendrierPage = new CECalendrierPage(default(DateTime), default(DateTime));
            // The new instance has no subscribers, so without this its selections never reach
            // OnDatesSelectedAcquired.
            CECalendrierPage.DatesSelectedAcquired += OnDatesSelectedAcquired;
        }
    }
}
