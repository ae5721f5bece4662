/*
 * Covers the hotel-stay booking screens: browsing and filtering the offer catalogue, booking a
 * stay with family and a companion, listing bookings, accepting or refusing proposals, cancelling,
 * and quoting outside the offer periods. Some tests drive only the phone; others book first
 * through Post, which calls the same server endpoints as the app with a freshly made token, so a
 * booking exists in a known state before the phone opens. Mine reads bookings the seed data
 * already holds for given offer details, and Book places each new stay months from today. Results
 * are checked on screen and on the request objects in the fixture's store.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using ZalnoZo.Phone;

namespace ZalnoZo.XForms.Tests
{
    [Collection("app")]
    public class ConventionHoteliereTests
    {
        readonly AppFixture app;
        public ConventionHoteliereTests(AppFixture app) => this.app = app;

        /// <summary>
        /// Opens the stay centres catalogue; it is ready once the pager shows "1 / 4", the first of
        /// four offers.
        /// </summary>
        Task<PhoneHost> Hotels() => app.OpenAsync("salaoui", "Samira2026!", "Social", "Centres d'éstivages", "1 / 4");

        /// <summary>The first offer's card booked, its stay's dates picked in the calendar.</summary>
        async Task<PhoneHost> Stay(DateTime du, DateTime au)
        {
            var phone = await Hotels();
            phone.Do("tap btnReserver");
            // Booking the first offer opens its form, which shows 250 MAD before the dates are
            // picked.
            phone.WaitFor("250 MAD");
            phone.Do("tap viewDateDebut");
            phone.Do($"date dateDebut {du:yyyy-MM-dd}");
            phone.Do($"date dateFin {au:yyyy-MM-dd}");
            phone.Do("tap Valider");
            return phone;
        }

        /// <summary>A call to the server as the app makes it, with salaoui's token.</summary>
        async Task<JObject> Post(string action, object body)
        {
            using var http = new HttpClient();
            // A new token for the employee is made on each call and sent as a bearer header.
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", app.Store.NewToken(app.Store.User("salaoui"), "", false).Value);
            // Posts the body as JSON to the named ConventionHoteliere action and parses the reply
            // as a JSON object whatever its status code.
            var res = await http.PostAsync($"{app.Url}/mobileapi/ConventionHoteliere/{action}", new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json"));
            return JObject.Parse(await res.Content.ReadAsStringAsync());
        }

        /// <summary>Each test books its own stay, months from today, so none overlaps another nor the edit page's opening quote (tomorrow).</summary>
        async Task<long> Book(string action, int detail, int jours, int nuits, int[] conjoints = null, int[] enfants = null)
        {
            // Arrival is jours days from today and departure nuits days later; null family lists
            // become empty arrays, and each booking made here counts the employee as participant
            // with no companions.
            var r = await Post(action, new { detail_offre_id = detail, dateEntree = DateTime.Today.AddDays(jours), dateSortie = DateTime.Today.AddDays(jours + nuits), listeEnfant = enfants ?? new int[0],
                listeConjoint = conjoints ?? new int[0], isCollabParticipant = true, listeAccompagnateurs = new object[0], telephone = "0661234567" });
            // A failed call fails the test with the server's message.
            Assert.True((bool)r["success"], (string)r["message"]);
            // The new request's id is read from data.demande_id.
            return (long)r["data"]["demande_id"];
        }

        /// <summary>salaoui's booking of data.json on that offer detail (the server adds them before any test books one).</summary>
        ZalnoZo.Server.Request Mine(int detail) => app.Store.Of(app.Store.User("salaoui"), "DemandeReservationHotel").First(r => (int)r.Details["detail_offre_id"] == detail);

        [Fact]
        public async Task CatalogueIsBrowsedAndFilteredBySearchAndDates()
        {
            using var phone = await Hotels();
            // The first offer is on screen before any filter.
            Assert.Contains("Centre Cabo Negro Melvolix", phone.Screen());
            phone.Do("tap iconFilter.png");
            phone.Do("tap viewDateDebut");
            phone.Do($"date dateDebut {DateTime.Today.AddDays(20):yyyy-MM-dd}");
            phone.Do($"date dateFin {DateTime.Today.AddDays(22):yyyy-MM-dd}");
            phone.Do("tap Valider");
            phone.Do("type txtCherche agadir");
            // Valider is tapped once to close the date range and again after the search word to
            // apply both.
            phone.Do("tap Valider");
            // Only one offer matches, so the pager reads 1 / 1.
            var screen = phone.WaitFor("1 / 1");
            Assert.Contains("Hôtel Atlas Melvolix", screen);
            Assert.Contains("Agadir", screen);
        }

        [Fact]
        public async Task AStayIsBookedWithFamilyAndACompanionThenSentOnceTheHouseRulesAreAccepted()
        {
            // Sixty days from today, three nights.
            DateTime du = DateTime.Today.AddDays(60), au = du.AddDays(3);
            using var phone = await Stay(du, au);
            // Three nights at 250 MAD give 750 MAD.
            phone.WaitFor("750 MAD");
            phone.Do("tap btnAddFamille");
            phone.Do("tap ALAOUI Yasmine");
            phone.Do("tap ALAOUI Mehdi");
            phone.Do("tap BtnConfirmer");
            // The two family members raise the total to 1500 MAD, and the companion added below
            // raises it to 2250 MAD.
            phone.WaitFor("1500 MAD");
            phone.Do("tap btnAddAccompagnateur");
            phone.Do("type txtNom BENNIS");
            phone.Do("type txtPrenom Fatima");
            phone.Do("pick pickerLienFamilial Parent");
            phone.Do("tap AJOUTER");
            phone.WaitFor("2250 MAD");
            phone.Do("type txtNumeroTel 0661234567");
            phone.Do("tap btnEnvoyer");
            // Sending asks for confirmation and then for the house rules; the request is read from
            // the store only after they are accepted.
            phone.Do("answer Envoyer");
            phone.Do("tap Accepter");
            // The employee's newest hotel booking by creation time is taken as the one just sent.
            var r = app.Store.Of(app.Store.User("salaoui"), "DemandeReservationHotel").OrderByDescending(x => x.Created).First();
            // The confirmation shows the reference as CH- followed by the request id.
            phone.WaitFor("CH-" + r.Id);
            Assert.Equal("En cours", r.StatusLabel);
            // The stored amount matches the 2250 MAD shown.
            Assert.Equal(2250m, (decimal)r.Details["Montant"]);
            // Four backs return to the dashboard, whose Demandes tab lists the stay with centre,
            // city and both dates.
            foreach (var _ in Enumerable.Range(0, 4)) phone.Do("back");
            phone.Do("tap Demandes");
            Assert.Contains($"Centre Cabo Negro Melvolix (Tétouan) du {du:dd/MM/yyyy} au {au:dd/MM/yyyy}", phone.WaitFor("Demande N° : " + r.Id));
        }

        [Fact]
        public async Task MyBookingsListSentOnesButNotDraftsAndABookingsPaymentIsCancelled()
        {
            // One booking is sent and another only saved, so the list must show the first and hide
            // the draft.
            var sent = await Book("EnvoyerReservation", 31, 90, 4);
            var draft = await Book("EnregistrerReservation", 21, 100, 2);
            // A seeded booking on offer detail 41 whose payment the test cancels from its detail.
            var paiement = Mine(41);
            using var phone = await Hotels();
            phone.Do("tap iconHistory.png");
            var screen = phone.WaitFor("CH-" + sent);
            Assert.Contains("Riad Mogador", screen);
            Assert.Contains("En cours", screen);
            Assert.DoesNotContain("CH-" + draft, screen);
            phone.Do("row CH-" + paiement.Id);
            phone.WaitFor("Annuler le paiement");
            phone.Do("tap Annuler le paiement");
            phone.WaitFor("CH-" + sent);
            // Cancelling the payment sets the payment record with id 903 in the server data to
            // status 313.
            Assert.Equal(313, (int)app.Store.Data["epaiement"]["demandes"].First(d => (long)d["DemandePaiementEnLigneId"] == 903)["StatutId"]);
            phone.Do("type Rechercher zzz");
            screen = phone.Do("back");
            Assert.Contains("Centre Cabo Negro Melvolix", screen);
            // A search with no match followed by back returns to the catalogue without the
            // empty-result message.
            Assert.DoesNotContain("Aucun résultat trouvé", screen);
        }

        [Fact]
        public async Task AProposalIsAcceptedAndAnotherRefusedFromTheDashboard()
        {
            // Two seeded bookings with proposals, on offer details 22 and 23.
            var accepted = Mine(22);
            var refused = Mine(23);
            using var phone = await app.SignInAsync("salaoui", "Samira2026!");
            phone.Do("tap Demandes");
            phone.WaitFor("Demande N° : " + accepted.Id);
            // A dashboard row first opens the short hotel popup; tapping its button, unnamed in
            // the dump, opens the full detail.
            Assert.Contains("popup ShortConvetionHoteliereDetailsPopup", phone.Do("row Demande N° : " + accepted.Id));
            phone.Do("tap ");
            var screen = phone.WaitFor("Accepter la proposition");
            Assert.Contains("Refuser la proposition", screen);
            // This detail offers to accept or refuse the proposal but not to delete it, and lists
            // both family members.
            Assert.DoesNotContain("Supprimer", screen);
            Assert.Contains("ALAOUI Yasmine", screen);
            Assert.Contains("ALAOUI Mehdi", screen);
            phone.Do("tap Accepter la proposition");
            phone.WaitFor("traitée avec succès");
            // The booking was read from the store before the tap, so its new status shows on the
            // same object.
            Assert.Equal("En attente de paiement", accepted.StatusLabel);
            phone.Do("row Demande N° : " + refused.Id);
            phone.Do("tap ");
            phone.WaitFor("Refuser la proposition");
            phone.Do("tap Refuser la proposition");
            Assert.Equal("Refusée", refused.StatusLabel);
        }

        [Fact]
        public async Task ACancelTheStatusNoLongerAllowsIsRefused()
        {
            // A sent booking of five nights, 150 days from today.
            var id = await Book("EnvoyerReservation", 41, 150, 5);
            using var phone = await Hotels();
            phone.Do("tap iconHistory.png");
            phone.WaitFor("CH-" + id);
            var screen = phone.Do("row CH-" + id);
            screen = phone.WaitFor("Annuler");
            // The booking is cancelled through the server while its detail is open, so the Annuler
            // button still on screen leads to an action its status no longer allows.
            await Post("Annuler", new { demande_id = id });
            phone.Do("tap Annuler");
            phone.WaitFor("Action impossible");
            // The store keeps the status set by the direct call.
            Assert.Equal("Annulée", app.Store.Get(id).StatusLabel);
        }

        [Fact]
        public async Task AQuoteOutsideTheOfferPeriodsIsRefused()
        {
            // The latest end date among the first offer's periods; a stay starting ten days later
            // lies outside all of them.
            var fin = app.Store.Ref("offers")[0]["Periodes"].Max(p => (DateTime)p["DateFin"]);
            var mine = app.Store.Of(app.Store.User("salaoui"), "DemandeReservationHotel").Count();
            using var phone = await Stay(fin.AddDays(10), fin.AddDays(12));
            phone.WaitFor("La période choisie n'est pas disponible pour cette offre.");
            // The booking count before and after shows the refused quote stored nothing.
            Assert.Equal(mine, app.Store.Of(app.Store.User("salaoui"), "DemandeReservationHotel").Count());
        }
    }
}
