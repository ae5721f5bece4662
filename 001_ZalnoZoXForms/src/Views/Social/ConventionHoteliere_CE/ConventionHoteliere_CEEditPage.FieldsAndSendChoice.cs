/*
 * Part of the reservation edit page. Six properties reach the day-name, month and day-number
 * labels inside the start and end date views by name, and an action sheet lets the user choose
 * between saving and sending.
 */
using System;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE
{
    public partial class ConventionHoteliere_CEEditPage : BasePage
    {
        Color GreenColor, BorderColor;
        Label txtDayDebut => Modele(viewDateDebut, "txtDayDebut");
        Label txtMonthDebut => Modele(viewDateDebut, "txtMonthDebut");
        Label txtNumberDayDebut => Modele(viewDateDebut, "txtNumberDayDebut");
        Label txtDayFin => Modele(viewDateFin, "txtDayFin");
        Label txtMonthFin => Modele(viewDateFin, "txtMonthFin");
        Label txtNumberDayFin => Modele(viewDateFin, "txtNumberDayFin");

        /// <summary>
        /// Looks up the label by name in the first logical child of the templated view, which is
        /// the root of its applied control template, so the template has to be in place first.
        /// </summary>
        static Label Modele(TemplatedView view, string name) => ((Element)((IElementController)view).LogicalChildren[0]).FindByName<Label>(name);

        private sealed partial class AccompagnateurTemplate
        {
            internal ConventionHoteliere_CEEditPage root;
        }

        private async void envoyerPopup(object sender, EventArgs e)
        {
            var choix = await DisplayActionSheet("Réservation", "Annuler", null, "Enregistrer", "Envoyer");
            // Cancelling or dismissing the sheet matches neither choice, so nothing happens.
            if (choix == "Enregistrer")
                Enregistrer_Clicked(sender, e);
            else if (choix == "Envoyer")
                Envoyer_Clicked(sender, e);
        }
    }
}
