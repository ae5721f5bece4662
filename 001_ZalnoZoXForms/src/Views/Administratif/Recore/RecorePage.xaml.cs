using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.Recore
{
    /// <summary>
    /// Vue : Page Récoré
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecorePage : BasePage
    {
        #region Variables

        /// <summary>
        /// Pop-up d'information
        /// </summary>
        private RecoreInfoPopup RecoreInfoPopup;

        #endregion

        #region Constructeurs

        /// <summary>
        /// Constructeur
        /// </summary>
        public RecorePage()
        {
            // Composants d'initialisation
            InitializeComponent();

            // Init. de la vue actuelle
            this.viewContenuAsync = this.Content;

            // Défaut du picker
            pickerTypeRecore.SelectedIndex = 0; // première valeur de la liste
        }

        #endregion

        #region Méthodes

        /// <summary>
        /// Quand les paramètres de la page sont chargé > cache la page
        /// </summary>
        public override void OnPageParamsLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsLoadAcquired(sender, e);

            // Cache la page
            this.HidePageAsync(Content, (Color)Application.Current.Resources["BlueColor"], false);
        }

        /// <summary>
        /// Sur changement de taille de la vue
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            // OnSizeAllocated can run on every size change, so ShowPageAsync may be called more
            // than once.
            base.OnSizeAllocated(width, height);

            // Montre la page
            this.ShowPageAsync();
        }

        /// <summary>
        /// Evt. changement de valeur du picker récoré
        /// </summary>
        private void PickerTypeRecore_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The case strings must match the picker's items exactly. An item that matches no case
            // changes nothing, so the previous contact details stay on screen.
            try
            {
                // Valeurs possibles
                switch (pickerTypeRecore.SelectedItem as string)
                {
                    // Type affiliation
                    case "Affiliation":
                        // Each case passes the other two views here before showing its own, so
                        // only the selected type's view is set visible.
                        AppsHelper.DivisibleViews(new List<View>() { viewAvance, viewRachat });
                        viewAffiliation.IsVisible = true;

                        // -- Personnes de contact
                        labelFullName.Text = "Mr DUPONT JEAN";
                        labelMail.Text = "jean.dupont@contact.example";
                        labelPhone.Text = "06 00 00 00 01";
                        break;

                    // Type avance
                    case "Avance":
                        AppsHelper.DivisibleViews(new List<View>() { viewAffiliation, viewRachat });
                        viewAvance.IsVisible = true;

                        // -- Personnes de contact
                        labelFullName.Text = "Mme Martin Claire";
                        labelMail.Text = "c.martin@contact.example";
                        labelPhone.Text = "06 00 00 00 02";
                        break;

                    // Type rachat
                    case "Rachat":
                        AppsHelper.DivisibleViews(new List<View>() { viewAffiliation, viewAvance });
                        viewRachat.IsVisible = true;

                        // -- Personnes de contact
                        labelFullName.Text = "Mme Martin Claire";
                        // Rachat shows the same contact as Avance, so a change to that contact
                        // must be made in both cases.
                        labelMail.Text = "c.martin@contact.example";
                        labelPhone.Text = "06 00 00 00 02";
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user for 5000 ms instead of being thrown out of the
                // event handler.
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        /// <summary>
        /// Appuie bouton info
        /// </summary>
        private async void Info_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Affiche pop-up
                if (RecoreInfoPopup == null)
                    RecoreInfoPopup = new RecoreInfoPopup();

                // The popup instance is created on the first tap and reused on later taps.
                await PopupNavigation.Instance.PushPopupAsyncSingle(RecoreInfoPopup, true);
            }
            catch (Exception ex)
            {
                // This catch keeps exceptions from escaping the async void handler, where nothing
                // could observe them.
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        /// <summary>
        /// Appuie bouton téléphone
        /// </summary>
        private void Phone_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The number dialled is the text shown in the label, so it always follows the
                // current picker selection.
                PhoneDialer.Open(labelPhone.Text);
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        /// <summary>
        /// Appuie bouton mail
        /// </summary>
        private async void Mail_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The recipient is read from the label, so it always matches the displayed
                // contact.
                var message = new EmailMessage()
                {
                    Subject = "", // défaut pas de sujet
                    Body = "", // défaut pas de corps
                    To = new List<string>() { labelMail.Text }
                };
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {
                // This catch must stay before the general Exception catch, which would otherwise
                // take this case and fail to compile.
                AppsHelper.Snack("Le courrier électronique n'est pas pris en charge sur cet appareil", 5000, null);
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        #endregion
    }
}
