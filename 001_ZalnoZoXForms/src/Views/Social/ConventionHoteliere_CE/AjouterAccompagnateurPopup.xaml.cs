/*
 * Popup form that collects a companion's last name, first name and family relationship, and hands
 * the result to subscribers of ParamsAddedAccompagnateurAcquired. The relationship picker is
 * filled once, sorted by label, in the constructor. When the picker's item has id 0,
 * PickerLienfamilial_SelectedIndexChanged shows a free-text field and sets isAutreLienFamilial,
 * which Ajouter_Clicked later reads. On valid input Ajouter_Clicked builds a DtoAccompagnateur,
 * raises the event, pops the top popup and clears the form; on invalid input it shows an inline
 * message instead.
 */
using ZalnoZo.XForms.ViewModels;
using ZalnoZo.XForms.Models;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FormsToolkit;
using FFImageLoading.Forms;
using Xamarin.Essentials;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Microsoft.AppCenter.Analytics;
using Rg.Plugins.Popup.Pages;



namespace ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    /// <summary>
    /// Classe <see cref="AjouterAccompagnateurPopup" />.
    /// </summary>
    /// <seealso cref="Rg.Plugins.Popup.Pages.PopupPage" />
    public partial class AjouterAccompagnateurPopup : PopupPage
    {

        #region Events
        /// <summary>
        /// Déclenche l'evenement ParamsAddedAccompagnateurAcquired
        /// </summary>
        public event EventHandler<DtoAccompagnateur> ParamsAddedAccompagnateurAcquired;

        #endregion

        #region Private properties

        /// <summary>
        /// La mes autres lien familiaux
        /// </summary>
        private bool isAutreLienFamilial;

        private DtoAccompagnateur Accompagnateur;

        /// <summary>
        /// Replaced by a new object on each successful add, so each subscriber gets a distinct
        /// instance per add.
        /// </summary>
        private DtoAccompagnateur args = new DtoAccompagnateur();
        #endregion

        /// <summary>
        /// Initialise uen nouvelle instance de la classe <see cref="AjouterAccompagnateurPopup" />.
        /// </summary>
        /// <param name="_listLienFamilial">La list lien familial.</param>
        public AjouterAccompagnateurPopup(List<ListeLienFamilial> _listLienFamilial)
        {
            InitializeComponent();
            // A null list throws here. An empty list leaves ItemsSource unset, so the picker shows
            // no choices and the relationship check in Ajouter_Clicked can only pass through the
            // free-text field.
            if (_listLienFamilial.Count > 0)
            {
                pickerLienFamilial.ItemsSource = _listLienFamilial.OrderBy(x => x.libelle_lienfamilial).ToList();
            }
        }

        /// <summary>
        /// Clics sur le bouton ajouter pour ajouter l'accompagnateur
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Ajouter_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Teste si les zones ne sont pas vides
                if (!string.IsNullOrEmpty(txtNom.Text) && !string.IsNullOrEmpty(txtPrenom.Text))
                {

                    // Passes when a normal picker item is chosen, or when the free-text field has
                    // text. For example, choosing the id 0 item and leaving the text empty fails
                    // both branches and shows the message.
                    if ((pickerLienFamilial.SelectedItem != null && !isAutreLienFamilial) || !string.IsNullOrEmpty(txtAutreLienFamilial.Text))
                    {
                        // When isAutreLienFamilial is true, lienfamilial holds the typed text,
                        // while id_lienfamilial still holds the chosen item's id, 0.
                        args = new DtoAccompagnateur()
                        {
                            Nom = txtNom.Text,
                            Prenom = txtPrenom.Text,
                            id_lienfamilial = (pickerLienFamilial.SelectedItem as ListeLienFamilial)?.id_lienfamilial,
                            lienfamilial = isAutreLienFamilial==true ? txtAutreLienFamilial.Text : (pickerLienFamilial.SelectedItem as ListeLienFamilial)?.libelle_lienfamilial,
                            autreLienFamiliale = txtAutreLienFamilial.Text
                        };

                        // Subscribers run before the popup is removed, so they see the data while
                        // the page is still on the popup stack.
                        ParamsAddedAccompagnateurAcquired?.Invoke(this, args);

                        // Pops whatever popup is on top of the stack rather than this instance
                        // specifically.
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();

                        // The fields are cleared after closing, so the same instance opens empty
                        // if it is pushed again.
                        txtNom.Text = string.Empty;
                        txtPrenom.Text = string.Empty;
                        txtAutreLienFamilial.Text = string.Empty;
                        // Setting the index to -1 raises SelectedIndexChanged, which hides the
                        // free-text field and clears isAutreLienFamilial.
                        pickerLienFamilial.SelectedIndex = -1;

                        txtMessage.Text = string.Empty;
                        txtMessage.IsVisible = false;

                        

                    }
                    else
                    {
                        txtMessage.Text = "Veuillez renseigner les informations sur les accompagnateurs";
                        txtMessage.IsVisible = true;
                    }
                }
                else
                {
                    txtMessage.Text = "Veuillez renseigner les informations sur les accompagnateurs";
                    txtMessage.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from PopAsync, is shown as a snackbar. The form is
                // left as it was.
                AppsHelper.Snack(ex.Message, 5000 ,ex);

            }

        }


        /// <summary>
        /// Methode sur le changement de valeurs du picker lien familial
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PickerLienfamilial_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Si l'identifiant = 0 (Autre lien familial)
            if ((pickerLienFamilial.SelectedItem as ListeLienFamilial)?.id_lienfamilial == 0)
            {
                // On rend visible l'entry autre lien familial
                txtAutreLienFamilial.IsVisible = true;
                // Only id 0 turns on free-text mode. Any other item, or no selection, turns it off
                // in the else branch.
                isAutreLienFamilial = true;
            }
            else
            {
                txtAutreLienFamilial.IsVisible = false;
                isAutreLienFamilial = false;
            }
        }

        protected override bool OnBackgroundClicked()
        {
            return true;
        }
    }
}
