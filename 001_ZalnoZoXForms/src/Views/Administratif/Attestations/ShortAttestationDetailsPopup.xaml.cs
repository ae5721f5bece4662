/*
 * Shows a short summary of a reservation request in a popup whose bindings read the passed DTO. A
 * tap then fetches the full details from the API, closes the popup and opens the detail page with
 * the result. While the request runs, viewStatut is disabled and greyed out.
 */
using ZalnoZo.Toolkit.Constants;
using ZalnoZo.Toolkit.Models.DTOs;
using ZalnoZo.Toolkit.Services.Handler;
using ZalnoZo.Toolkit.Services.Navigations;
using ZalnoZo.Toolkit.Services.Networks;
using ZalnoZo.Toolkit.Services.Queries;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Views.Administratif.StructurePublic;
using Plugin.Settings;
using System;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.Attestations
{
    public partial class ShortAttestationDetailsPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Kept after construction so the tap handler can read ObjeReunion and
        /// IdDemandeReservation.
        /// </summary>
        DtoApiDemandeReservationSalleShortDetails ShortDetails;

        public ShortAttestationDetailsPopup(
            DtoApiDemandeReservationSalleShortDetails _shortDetails
        )
        {
            InitializeComponent();

            ShortDetails = _shortDetails;
            this.BindingContext = ShortDetails;
        }

        async void GoMore_Clicked(object sender, EventArgs e)
        {
            // When ObjeReunion is null, the tap does nothing.
            if (ShortDetails.ObjeReunion != null)
            {
                IsBusy = true;
                viewStatut.IsEnabled = false;
                viewStatut.BackgroundColor = Color.WhiteSmoke;
                // The path segments are the stored user ID, the current language and the request
                // ID; a missing setting becomes an empty segment.
                var reponse = await ServiceRepository.Get<DtoApiResult>(
                    $"{ApiUrl.GET_MOBILE_ONE_DEMANDE_RESERVATION_SALLE}/Statut/{CrossSettings.Current.GetValueOrDefault(KeysSettings.USER_ID, "")}/{CrossSettings.Current.GetValueOrDefault(KeysSettings.CURRENT_LANG_KEY, "")}/{ShortDetails.IdDemandeReservation}");
                // Only a 200 response with a non-null body and data re-enables viewStatut and
                // navigates; otherwise viewStatut stays disabled and greyed.
                if (reponse != null && reponse.status == StatusCodes.Code200OK && reponse.body != null && reponse.body.Data != null)
                {
                    viewStatut.IsEnabled = true;
                    viewStatut.BackgroundColor = Color.White;
                    var result = reponse.body.Data.ToObject<DtoApiDemandeReservationSalleFullDetails>();
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                    NavigationService.Push(
                        nextPage: new DetailAttestationAccueil(result),
                        currentPage: this.Navigation,
                        title: DemandePageTitles.SHORT_DETAILS_ATTESTATION_EXONERATION_TITLE
                    );
                }
                // Reached whether or not the status check above passed.
                IsBusy = false;
            }
        }
    }
}
