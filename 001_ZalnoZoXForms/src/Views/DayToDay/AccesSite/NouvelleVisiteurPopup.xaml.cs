/*
 * Popup page that collects a visitor's last name, first name, function, company or organisation
 * and ID number. When all five entries are filled, the add button builds a visitor, hands it to
 * subscribers of ParamsAddedAcquired, closes the popup and blanks the form; otherwise it shows a
 * warning and stays open.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FormsToolkit;
using System.Linq.Expressions;
using Rg.Plugins.Popup.Services;
using Plugin.Settings;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Controles;

namespace ZalnoZo.XForms.Views.DayToDay.AccesSite
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NouvelleVisiteurPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        #region Variable
        /// <summary>
        /// Holds the most recently built visitor; replaced on each successful add.
        /// </summary>
        DtoVisiteur Visiteur;
        /// <summary>
        /// Raised before the popup is popped, so subscribers receive the visitor while the popup is
        /// still on the stack.
        /// </summary>
        public event EventHandler<DtoVisiteur> ParamsAddedAcquired;
        #endregion
        //----------------------------------------------------------------------------

        #region Constructor
        public NouvelleVisiteurPopup()
        {
            InitializeComponent();
        }

        public NouvelleVisiteurPopup(DtoVisiteur visiteurs)
        {
            InitializeComponent();
        }
        #endregion
        //----------------------------------------------------------------------------

        #region Events 
        /// <summary>
        /// Ajout du visiteur saisi, transmis a l'appelant puis fermeture de la popup
        /// </summary>
        private async void Ajouter_Clicked(object sender, EventArgs e)
        {
            if (AppsHelper.AreEntriesNullOrEmpty(txtNom, txtPrenom, txtFonction, txtEntrepriseOrganisme, txtNbrPieceIdentite) == false)
            {
                // The name joins last and first name with one space, e.g. "Dupont" and "Marie"
                // give "Dupont Marie"; the GSM field is always empty here.
                Visiteur = new DtoVisiteur
                {
                    NomPrenomVisiteur = txtNom.Text + " " + txtPrenom.Text,
                    NumeroPieceIdentite = txtNbrPieceIdentite.Text,
                    EntrepriseOrganisme = txtEntrepriseOrganisme.Text,
                    GSMVisiteur = "",
                    FonctionVisiteur = txtFonction.Text
                };
                // With no subscriber, the visitor is simply dropped and the popup still closes.
                ParamsAddedAcquired?.Invoke(this, Visiteur);
                await PopupNavigation.Instance.PopAsync();
                // Clearing after the close leaves the fields blank if this same instance is shown
                // again.
                txtNom.Text = string.Empty; txtPrenom.Text = string.Empty; txtFonction.Text = string.Empty;
                txtEntrepriseOrganisme.Text = string.Empty; txtNbrPieceIdentite.Text = string.Empty;
                txtMessage.IsVisible = false;
            }
            else
            {
                // The popup stays open so the user can complete the missing entries.
                txtMessage.Text = "Veuillez renseigner les informations sur les visiteurs";
                txtMessage.IsVisible = true;
            }
        }
        #endregion
        //----------------------------------------------------------------------------
    }
}
