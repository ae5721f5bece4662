/*
 * Filter page for hotel conventions. Radio groups, star toggles, a children picker, a stay
 * interval and a search box with suggestions together fill a DtoFiltresCEAgrees.
 * OnHeaderClickValider raises it through ParamsFilteredAcquired and then pops the page. The stay
 * interval lives in DateDebutFin: ChoisirDates opens a calendar whose selection replaces it, and
 * AfficherDates redraws the six date labels from it. Suggestions come from the list passed to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using ZalnoZo.XForms.Models;

namespace ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE
{
    public partial class FiltresConventionHoteliere_CEPage
    {
        public event EventHandler<DtoFiltresCEAgrees> ParamsFilteredAcquired;
        List<string> ListeRecherche;
        /// <summary>
        /// The default stay is one night, from tomorrow to the day after.
        /// </summary>
        DtoDateInterval DateDebutFin = new DtoDateInterval { DateDebut = DateTime.Today.AddDays(1), DateFin = DateTime.Today.AddDays(2) };

        public FiltresConventionHoteliere_CEPage(List<string> listeRecherche) : this()
        {
            // A null list becomes empty, so the suggestion filter can always enumerate it.
            ListeRecherche = listeRecherche ?? new List<string>();
            rdGroupEtablissment.CGRItemsSource = new Dictionary<string, bool> { { "Centre d'estivage", false }, { "Hôtel", false } };
            rdGroupVue.CGRItemsSource = new Dictionary<string, bool> { { "STANDARD", false }, { "VUE MER", false }, { "VUE PISCINE", false } };
            rdGroupFormule.CGRItemsSource = new Dictionary<string, bool> { { "PC", false }, { "PCM", false }, { "PCI", false } };
            pickerNbrEnfants.ItemsSource = new List<string> { "Autre", "0", "1", "2" };
            pickerNbrEnfants.SelectedIndex = 0;
            viewAutoCompleted.IsVisible = false;
            txtCherche.TextChanged += (s, e) =>
            {
                // Matching is a case-insensitive substring test: typing "MAR" is lowered to "mar"
                // and matches an entry such as "Marrakech". Null entries are skipped, and empty
                // text clears the list and hides the panel.
                var key = (e.NewTextValue ?? "").ToLower();
                var items = key.Length == 0 ? new List<string>() : ListeRecherche.Where(x => x != null && x.ToLower().Contains(key)).ToList();
                AutoCompletedListView.ItemsSource = items;
                viewAutoCompleted.IsVisible = items.Any();
            };
            AutoCompletedListView.ItemTapped += (s, e) =>
            {
                // Setting the text runs the TextChanged handler, which shows the panel again
                // because the tapped entry matches itself, so the panel has to be hidden after
                // this line.
                txtCherche.Text = e.Item as string;
                viewAutoCompleted.IsVisible = false;
            };
            AfficherDates();
        }

        void AfficherDates()
        {
            txtDayDebut.Text = DateDebutFin.DateDebut.ToString("dddd");
            txtMonthDebut.Text = DateDebutFin.DateDebut.ToString("MMMM");
            txtNumberDayDebut.Text = DateDebutFin.DateDebut.ToString("dd");
            txtDayFin.Text = DateDebutFin.DateFin.ToString("dddd");
            txtMonthFin.Text = DateDebutFin.DateFin.ToString("MMMM");
            txtNumberDayFin.Text = DateDebutFin.DateFin.ToString("dd");
        }

        async void OnHeaderClickValider(object sender, EventArgs e)
        {
            // Without a subscriber nothing is sent, but the page still closes. Stars are keyed 5
            // down to 1, each with its toggle's state.
            ParamsFilteredAcquired?.Invoke(this, new DtoFiltresCEAgrees
            {
                SearchKey = txtCherche.Text,
                TypeEtablisment = rdGroupEtablissment.GetSource(),
                TypeVue = rdGroupVue.GetSource(),
                TypeFormule = rdGroupFormule.GetSource(),
                NbrEtoiles = new Dictionary<int, bool> { { 5, rdEtoileFive.CRChecked }, { 4, rdEtoileFour.CRChecked }, { 3, rdEtoileThree.CRChecked }, { 2, rdEtoileTwo.CRChecked }, { 1, rdEtoileOne.CRChecked } },
                DateDebutFin = DateDebutFin,
                NbrEnfant = pickerNbrEnfants.SelectedItem as string ?? "Autre"
            });
            await Navigation.PopAsyncSafe();
        }

        async void OnHeaderClickFermer(object sender, EventArgs e) => await Navigation.PopAsyncSafe();

        async void OnClickAddDateEffetDebut(object sender, EventArgs e) => await ChoisirDates();

        async void OnClickAddDateEffetFin(object sender, EventArgs e) => await ChoisirDates();

        async System.Threading.Tasks.Task ChoisirDates()
        {
            // Both date buttons open the same calendar, preset to the current interval.
            var calendrier = new CECalendrierPage(DateDebutFin.DateDebut, DateDebutFin.DateFin);
            calendrier.DatesSelectedAcquired += (s, dates) =>
            {
                DateDebutFin = dates;
                AfficherDates();
            };
            await Navigation.PushAsyncSingle(calendrier);
        }
    }
}
