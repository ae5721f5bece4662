/*
 * Collects a participant's last name, first name and organisation in a popup. When the entries
 * pass the check, it raises ParamsAddedAcquired with the data, closes itself through
 * PopupNavigation, then clears its fields. Handlers must subscribe before the button is clicked,
 * or the data goes nowhere.
 */
using ZalnoZo.XForms.Models;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.DayToDay.SalleReunion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NouvelleParticipantPopup : PopupPage
    {
        /*-Appel d'event*/
        public event EventHandler<DtoApiParticipantUtilities> ParamsAddedAcquired;

        /*-Variables-*/
        bool DemandeAdded;
        /// <summary>
        /// Replaced on each accepted submission, so the initial instance is never raised.
        /// </summary>
        DtoApiParticipantUtilities args = new DtoApiParticipantUtilities();

        public NouvelleParticipantPopup()
        {
            InitializeComponent();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Skips zero-sized layout passes so HeightRequest is never set to zero.
            if (width > 0 && height > 0)
            {
                this.HeightRequest = height;
            }
        }

        /// <summary>
        /// Bouton de send
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void Ajouter_Clicked(object sender, EventArgs e)
        {
            // Continues only when the helper returns false for all three entries together.
            if (AppsHelper.AreEntriesNullOrEmpty(txtNom, txtPrenom, txtEntretienOrganisme) == false)
            {
                // For example, "Martin" and "Luc" give NomPrenom "Martin Luc".
                args = new DtoApiParticipantUtilities()
                {
                    NomPrenom = txtNom.Text + " " + txtPrenom.Text,
                    EntrepriseOrganisme = txtEntretienOrganisme.Text
                };

                // On déclenche l'événement
                ParamsAddedAcquired?.Invoke(this, args);

                // On cache la pop up.
                await PopupNavigation.Instance.PopAsync();

                // On raz les différents champs.
                txtNom.Text = String.Empty;
                // Clearing happens after closing, so a reused instance reopens empty.
                txtPrenom.Text = String.Empty;
                txtEntretienOrganisme.Text = String.Empty;

                // Hides any validation message left from an earlier failed attempt.
                txtMessage.IsVisible = false;
            }
            else
            {
                txtMessage.Text = "Veuillez renseigner les informations sur les participants";
                txtMessage.IsVisible = true;
            }
        }
    }
}
