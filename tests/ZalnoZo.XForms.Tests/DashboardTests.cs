/*
 * Checks the dashboard's Demandes and Tâches lists: which requests appear, in what order, how a
 * refresh reloads them, and which popup or page each kind of request opens. Add seeds a request
 * straight into the store with a random six-character suffix on its label and a backdated creation
 * time, so tests can set the list order and find their own rows. Row gives the position of a
 * request's number in the screen dump, or -1 when absent, which turns order and presence checks
 * into integer comparisons. Users and devices are changed on the store between screens to see how
 * the app reacts on refresh.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;
using ZalnoZo.Server;

namespace ZalnoZo.XForms.Tests
{
    [Collection("app")]
    public class DashboardTests
    {
        readonly AppFixture app;
        public DashboardTests(AppFixture app) => this.app = app;

        Request Add(string owner, string code, string univers, string name, string status, string label, int daysAgo, JObject details = null, string approver = null)
        {
            // The label is the name plus the first six hex characters of a new Guid, so repeated
            // seeds of one service get distinct labels.
            var r = app.Store.Add(app.Store.User(owner), code, univers, name, name + " " + Guid.NewGuid().ToString("N")[..6], status, label, details, approver);
            // Set after Add, so daysAgo decides where the request sorts: 0 is now, 3 is three days
            // back.
            r.Created = DateTime.Now.AddDays(-daysAgo);
            return r;
        }

        /// <summary>
        /// Character position of the row in the dump: a lower value means earlier in the dump, and
        /// -1 means not listed.
        /// </summary>
        static int Row(string screen, Request r) => screen.IndexOf("Demande N° : " + r.Id);

        [Fact]
        public async Task DemandesMergesBothListsKeepsTheKnownServicesNewestFirst()
        {
            // Five requests: access 3 days old, room 1, certificate 2, and two made now under
            // services the test expects to be left out.
            var access = Add("yidrissi", "DemandeAcces", "DAY2DAY", "Accès Site", "ENCOURS", "En cours", 3);
            var room = Add("yidrissi", "ReservationSalleReunion", "DAY2DAY", "Salles de Réunions", "VALIDE", "Validée", 1);
            var certificate = Add("yidrissi", "MELVOLIX_ETAT", "ADMINISTRATIF", "Attestations", "REFUS", "Refusée", 2);
            var phoneChange = Add("yidrissi", "CHGT_PHONE", "ADMINISTRATIF", "Changement de téléphone", "ENCOURS", "En cours", 0);
            var partner = Add("yidrissi", "PartenariatSocial", "SOCIAL", "Partenariats", "ENCOURS", "En cours", 0);
            app.Store.User("yidrissi").HasAcceptedCNDPMobile = true;
            using var phone = await app.SignInAsync("yidrissi", "Youssef2026!");
            var screen = phone.Do("tap Demandes");
            screen = phone.WaitFor("Demande N° : " + access.Id);
            // Newest first: room (1 day) before certificate (2) before access (3); the
            // phone-change and partnership requests are absent though newer.
            Assert.True(Row(screen, room) >= 0 && Row(screen, certificate) > Row(screen, room) && Row(screen, access) > Row(screen, certificate), screen);
            // The certificate's status code REFUS appears on screen as well.
            Assert.Contains("REFUS", screen);
            Assert.Equal(-1, Row(screen, phoneChange));
            Assert.Equal(-1, Row(screen, partner));

            // Clearing the user's devices makes the next refresh show the unvalidated-device
            // warning, keep the access and room rows, and drop the certificate.
            app.Store.User("yidrissi").Devices.Clear();
            screen = phone.Do("refresh DemandesListView");
            Assert.Contains("Cet appareil n'est pas encore validé", screen);
            Assert.True(Row(screen, access) >= 0 && Row(screen, room) >= 0, screen);
            Assert.Equal(-1, Row(screen, certificate));
        }

        [Fact]
        public async Task RefreshAfterAnEmptyFirstLoadShowsTheNewRequests()
        {
            // A new user with no requests, so the first load of Demandes is empty.
            app.Store.Users.Add(new User { Login = "mnaciri", Password = "Mounir2026!", Nom = "NACIRI", Prenom = "Mounir", HasAcceptedCNDPMobile = true });
            using var phone = await app.SignInAsync("mnaciri", "Mounir2026!");
            phone.Do("tap Demandes");
            phone.WaitFor("Aucun résultat trouvé !");
            // Added after the empty list is shown, so the refresh must bring it in and clear the
            // empty message.
            var access = Add("mnaciri", "DemandeAcces", "DAY2DAY", "Accès Site", "ENCOURS", "En cours", 0);
            var screen = phone.Do("refresh DemandesListView");
            Assert.True(Row(screen, access) >= 0, screen);
            Assert.DoesNotContain("Aucun résultat trouvé !", screen);
        }

        [Fact]
        public async Task EachShortDetailKindOpensItsPopup()
        {
            // One request per short-detail kind, each with the details its popup prints.
            var hotel = Add("salaoui", "DemandeReservationHotel", "SOCIAL", "Centres d'estivage", "ENCOURS", "En cours", 0,
                new JObject { ["Etablissement"] = "Centre Ifrane Melvolix", ["Ville"] = "Ifrane", ["NombreAdultes"] = 2 });
            var access = Add("salaoui", "DemandeAcces", "DAY2DAY", "Accès Site", "ENCOURS", "En cours", 0,
                new JObject { ["DateDebutVisite"] = "20/01/2027", ["NombreVisiteur"] = 3 });
            var room = Add("salaoui", "ReservationSalleReunion", "DAY2DAY", "Salles de Réunions", "VALIDE", "Validée", 0,
                new JObject { ["ObjetReunion"] = "Revue trimestrielle", ["NombreParticipant"] = 8 });
            using var phone = await app.SignInAsync("salaoui", "Samira2026!");
            phone.Do("tap Demandes");
            // The room request was seeded last, and waiting on it confirms the list has loaded.
            phone.WaitFor("Demande N° : " + room.Id);

            var screen = phone.Do("row Demande N° : " + hotel.Id);
            Assert.Contains("popup ShortConvetionHoteliereDetailsPopup", screen);
            Assert.Contains("Centre Ifrane Melvolix", screen);
            // Back closes the popup before the next row is tapped.
            phone.Do("back");

            screen = phone.Do("row Demande N° : " + access.Id);
            Assert.Contains("popup ShortAccesSiteDetailPopup", screen);
            Assert.Contains("20/01/2027", screen);
            // The popup's unnamed button opens the full edit page of that kind.
            Assert.Contains("AccesSiteEditPage", phone.Do("tap "));
            phone.Do("back");

            screen = phone.Do("row Demande N° : " + room.Id);
            Assert.Contains("popup ShortSalleReunionDetailPopup", screen);
            Assert.Contains("Revue trimestrielle", screen);
            Assert.Contains("SalleReunionEditPage", phone.Do("tap "));
        }

        [Fact]
        public async Task TasksListShowsWhatWaitsForTheManager()
        {
            // A certificate request of another employee with the manager as approver, so it
            // belongs in his tasks; own is his own request for the Demandes list.
            var leave = Add("yidrissi", "MELVOLIX_ETAT", "ADMINISTRATIF", "Attestations", "ENCOURS", "En cours", 0, null, "kbennani");
            var own = Add("kbennani", "MELVOLIX_ETAT", "ADMINISTRATIF", "Attestations", "ENCOURS", "En cours", 0);
            using var phone = await app.SignInAsync("kbennani", "Karim2026!");
            phone.Do("tap Demandes");
            // Waiting on his own request confirms Demandes has loaded before switching tabs.
            phone.WaitFor("Demande N° : " + own.Id);
            phone.Do("tap Tâches");
            phone.Do("refresh TachesListView");
            // Task rows read as the requester's first and last name, a colon, then the request
            // label.
            phone.WaitFor("Youssef IDRISSI : " + leave.Content);
            // The phone's screen prints both lists; the one shown is the one drawn opaque.
            var shown = ZalnoZo.Phone.Phone.Ui.Invoke(() => ZalnoZo.Phone.Phone.Chain.OfType<Views.Demande.DemandePage>().Single().FindByName<ListView>("TachesListView").Opacity);
            // The read above runs on the UI thread and needs exactly one DemandePage in the page
            // chain, since Single throws otherwise.
            Assert.Equal(1, shown);
            // Refusing the task removes it from the list shown after the tap.
            Assert.DoesNotContain(leave.Content, phone.Do("tap refuser.png"));
        }
    }
}
