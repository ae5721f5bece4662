/*
 * Adds the popup's status grid and short-details field; GoMore_Clicked only closes the popup by
 * popping the top entry of the Rg popup stack.
 */
using System;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using ZalnoZo.XForms.Models;

namespace ZalnoZo.XForms.Views.Administratif.Attestations
{
    public partial class ShortAttestationDetailsPopup
    {
        private Grid viewStatut;
        private DtoApiDemandeReservationSalleShortDetails ShortDetails;

        async void GoMore_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
