/*
 * Builds the reservation detail page in code from one DtoMobileConsulterDemandeOutput: summary
 * labels, the family member and companion lists, then one button per action the reservation
 * allows. Accept, refuse, cancel and delete go through AjouterAction, which adds a button only
 * when its flag is set and, on a successful answer, shows a confirmation and leaves the page.
 * Cancelling the payment is added separately and leaves the page on any non-null answer, whether
 * or not it reports success.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;

namespace ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE
{
    public partial class ConventionHoteliere_CEDetailPage
    {
        readonly ConventionHoteliere_CEViewModel Vm;
        readonly DtoMobileConsulterDemandeOutput Reservation;

        public ConventionHoteliere_CEDetailPage(ConventionHoteliere_CEViewModel vm, DtoMobileConsulterDemandeOutput reservation)
        {
            Vm = vm;
            Reservation = reservation;
            Title = "Réservation " + reservation.NumeroDemande;
            BindingContext = reservation;
            var accompagnateurs = new StackLayout();
            // Companions and family members are listed through bindable layouts, each with its own
            // item template.
            BindableLayout.SetItemTemplate(accompagnateurs, LoadDataTemplate());
            BindableLayout.SetItemsSource(accompagnateurs, reservation.ListeAccompagnateurs);
            var famille = new StackLayout();
            BindableLayout.SetItemTemplate(famille, CreateNomPrenomItemTemplate());
            BindableLayout.SetItemsSource(famille, reservation.ListEnfantConjoint);
            var view = new StackLayout
            {
                Padding = 15,
                Children =
                {
                    new Label { Text = reservation.Etablissement, FontAttributes = FontAttributes.Bold },
                    new Label { Text = reservation.Ville },
                    new Label { Text = reservation.formule },
                    new Label { Text = reservation.DateEntree.ToString("dd/MM/yyyy") + " - " + reservation.DateSortie.ToString("dd/MM/yyyy") },
                    new Label { Text = reservation.Statut },
                    famille,
                    accompagnateurs
                }
            };
            // Buttons appear in call order below the summary; each lambda reads DemandeId from the
            // Reservation field when tapped.
            AjouterAction(view, reservation.IsAccepterPropositionAuthorized, "Accepter la proposition", () => Vm.AccepterReservation(Reservation.DemandeId));
            AjouterAction(view, reservation.IsRefuserPropositionAuthorized, "Refuser la proposition", () => Vm.RefuserReservation(Reservation.DemandeId));
            // Cancellation is sent with an empty commentaire.
            AjouterAction(view, reservation.IsCancelAuthorized, "Annuler", () => Vm.AnnulerReservation(new DtoMobileAnnulerDemandeInput { demande_id = Reservation.DemandeId, commentaire = "" }));
            AjouterAction(view, reservation.IsDeleteAuthorized, "Supprimer", () => Vm.SupprimerReservation(Reservation.DemandeId));
            if (reservation.IsPayementAuthorized)
            {
                var annulerPaiement = new Button { Text = "Annuler le paiement" };
                annulerPaiement.Clicked += async (s, e) =>
                {
                    var result = await Vm.CancelPayement(Reservation.DemandeId);
                    if (result != null)
                        await Navigation.PopAsyncSafe();
                };
                view.Children.Add(annulerPaiement);
            }
            Content = new ScrollView { Content = view };
        }

        /// <summary>
        /// Adds nothing when isAuthorized is false; otherwise the button awaits action each time it
        /// is tapped.
        /// </summary>
        void AjouterAction(StackLayout view, bool isAuthorized, string text, Func<Task<DtoMobileAnnulerDemandeOutput>> action)
        {
            if (!isAuthorized)
                return;
            var button = new Button { Text = text };
            button.Clicked += async (s, e) =>
            {
                var result = await action();
                // A null answer or success false leaves the user on the page with no message.
                if (result != null && result.success)
                {
                    AppsHelper.Snack("Votre demande a été traitée avec succès.");
                    await Navigation.PopAsyncSafe();
                }
            };
            view.Children.Add(button);
        }
    }
}
