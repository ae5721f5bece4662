/*
 * Reservation history screen built in code on the view model it shares with the catalogue. A
 * search bar runs Cherche_Command on each text change, and a list bound to HistoriqueReservation
 * reloads on pull and on each appearing. A tapped row fetches its details and opens
 * ConventionHoteliere_CEDetailPage. Because the search changes the shared IsBusy, the value read
 * at construction is put back when the page disappears.
 */
using System;
using Xamarin.Forms;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;

namespace ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE
{
    public class HistoriqueConventionHoteliere_CEPage : BasePage
    {
        readonly ConventionHoteliere_CEViewModel Vm;
        // The catalogue's no-result panel shows the shared view model's IsBusy, which the search here sets.
        readonly bool IsBusyCatalogue;

        public HistoriqueConventionHoteliere_CEPage(ConventionHoteliere_CEViewModel vm)
        {
            Title = "Mes réservations";
            Vm = vm;
            // Read once here, so the restored value is the one the catalogue had when this page
            // was created, not when it last appeared.
            IsBusyCatalogue = vm.IsBusy;
            BindingContext = Vm;
            var txtCherche = new SearchBar { Placeholder = "Rechercher" };
            txtCherche.TextChanged += (s, e) => Vm.Cherche_Command.Execute(e.NewTextValue);
            var listView = new ListView
            {
                HasUnevenRows = true,
                IsPullToRefreshEnabled = true,
                ItemTemplate = new DataTemplate(() =>
                {
                    var numero = new Label { FontAttributes = FontAttributes.Bold };
                    numero.SetBinding(Label.TextProperty, "NumeroDemande");
                    var etablissement = new Label();
                    etablissement.SetBinding(Label.TextProperty, "Etablissement");
                    var dates = new Label();
                    dates.SetBinding(Label.TextProperty, "DateEntreeSortie");
                    var statut = new Label();
                    statut.SetBinding(Label.TextProperty, "StatutActuel");
                    return new ViewCell { View = new StackLayout { Padding = 10, Children = { numero, etablissement, dates, statut } } };
                })
            };
            listView.SetBinding(ListView.ItemsSourceProperty, "HistoriqueReservation");
            listView.Refreshing += async (s, e) => { await Vm.GetHistoriqueReservation(); listView.IsRefreshing = false; };
            listView.ItemTapped += async (s, e) =>
            {
                // Clearing the selection removes the row highlight after each tap.
                listView.SelectedItem = null;
                var reservation = (DtoMobileHistoriqueReservation)e.Item;
                var details = await Vm.GetReservationDetails(reservation.Id);
                // Without details the tap ends and the page stays where it is.
                if (details == null)
                    return;
                // The tapped row's id and number are written into the details before they are
                // shown.
                details.DemandeId = reservation.Id;
                details.NumeroDemande = reservation.NumeroDemande;
                await Navigation.PushAsyncSingle(new ConventionHoteliere_CEDetailPage(Vm, details));
            };
            Content = new StackLayout { Children = { txtCherche, listView } };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                await Vm.GetHistoriqueReservation();
            }
            catch (Exception ex)
            {
                // A failed load is shown as a snack message instead of escaping the async void
                // handler.
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Vm.IsBusy = IsBusyCatalogue;
        }
    }
}
