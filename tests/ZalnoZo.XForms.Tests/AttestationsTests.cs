/*
 * Drives the mobile app through the shared app fixture to check the work-certificate screens:
 * sending a request, listing it, searching, filtering by type and opening its detail. Each test
 * opens a phone signed in as an employee on the certificates page through OpenAttestations, acts
 * on it with text commands through phone.Do, and compares the screen dump with what the fixture's
 * store received, read back through Requests. Requests are either made through the UI or seeded
 * into the store before the phone opens, so the first load already sees them. The store is shared,
 * so tests compare counts before and after instead of assuming it is empty.
 */
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using ZalnoZo.Phone;

namespace ZalnoZo.XForms.Tests
{
    /// <summary>
    /// Joins the "app" collection so every test class shares the one AppFixture, and xUnit runs the
    /// classes of one collection one after another rather than in parallel.
    /// </summary>
    [Collection("app")]
    public class AttestationsTests
    {
        readonly AppFixture app;
        public AttestationsTests(AppFixture app) => this.app = app;

        /// <summary>
        /// Signs in and walks the menu to the certificates page; the last argument is the text the
        /// page shows once loaded, here the default certificate type, so the type picker is filled
        /// before the test acts.
        /// </summary>
        Task<PhoneHost> OpenAttestations(string login, string password) =>
            app.OpenAsync(login, password, "viewEspaceAdministratif", "Attestations", "Attestation de travail");

        /// <summary>
        /// Every request the store holds for that user under the certificate service code, as an
        /// array so its Length can be compared before and after an action; the tests take Last() as
        /// the one just sent.
        /// </summary>
        Server.Request[] Requests(string login) => app.Store.Of(app.Store.User(login), "MELVOLIX_ETAT").ToArray();

        [Fact]
        public async Task RequestedCertificateIsListedAndSearched()
        {
            using var phone = await OpenAttestations("salaoui", "Samira2026!");
            // This certificate type is not offered on the page for this user.
            Assert.DoesNotContain("Attestation IR par périodé", phone.Screen());
            phone.Do("pick pickerTypeAssistation Attestation de travail");
            // One tap on + raises the copy count, which the stored request then shows as 2.
            phone.Do("tap +");
            phone.Do("type txtMotif Dossier bancaire");
            phone.Do("tap ENVOYER");
            // Waiting for the list page means the send has finished before the store is read
            // below.
            var screen = phone.WaitFor("AttestationsPage");
            // The certificate sent is the first item of ListeAttestations in the details of the
            // user's newest request.
            var sent = (JObject)Requests("salaoui").Last().Details["ListeAttestations"][0];
            Assert.Equal(2, (int)sent["NBR_COPIE"]);
            Assert.Equal("Dossier bancaire", (string)sent["MOTIF_DEMANDE"]);
            var id = (string)sent["TR_ID"];
            // The list row joins type, request number and status with " | ", and the number shown
            // is the TR_ID the app sent.
            Assert.Contains($"Attestation de travail | Demande N° : {id} | En cours", screen);
            Assert.Contains("Demande envoyée", screen);

            // Search filters as text is typed: an unmatched term shows the empty message, and the
            // request's own number finds it again.
            Assert.Contains("Aucun résultat trouvé", phone.Do("type txtSearch zzz"));
            Assert.Contains($"Demande N° : {id}", phone.Do($"type txtSearch {id}"));
        }

        [Fact]
        public async Task CertificateDetailOpensFromTheListAndTheDashboard()
        {
            var user = app.Store.User("salaoui");
            // Seeded with 3 copies and a motif before the phone opens, so the history loads it on
            // its first fetch.
            var certificate = new JObject { ["NOM_ATTESTATION"] = "Attestation de salaire", ["NBR_COPIE"] = 3, ["MOTIF_DEMANDE"] = "Crédit immobilier" };
            var r = app.Store.Add(user, "MELVOLIX_ETAT", "ADMINISTRATIF", "Attestation de salaire", "Attestation de salaire", "ENCOURS", "En cours",
                new JObject { ["ListeAttestations"] = new JArray(certificate) });
            using var phone = await OpenAttestations("salaoui", "Samira2026!");
            // The history icon opens the certificate list; WaitFor lets its asynchronous load
            // finish before the row is tapped.
            phone.Do("tap iconHistory.png");
            phone.WaitFor($"Demande N° : {r.Id}");
            var screen = phone.Do($"row Demande N° : {r.Id}");
            Assert.Contains("AttestationsDetailPage", screen);
            Assert.Contains("Crédit immobilier", screen);
            // In the screen dump each value is its own "label:" line right after its heading, so
            // the copy count 3 follows NOMBRE COPIE.
            Assert.Contains("NOMBRE COPIE\nlabel: 3", screen);

            // Backs out to the home screen so the same request can be opened a second way, from
            // the dashboard's Demandes tab.
            phone.Do("back"); phone.Do("back"); phone.Do("back"); phone.Do("back");
            phone.Do("tap Demandes");
            phone.WaitFor($"Demande N° : {r.Id}");
            screen = phone.Do($"row Demande N° : {r.Id}");
            // Here it waits on the motif, since the detail can still be loading when the row tap
            // returns.
            Assert.Contains("AttestationsDetailPage", phone.WaitFor("Crédit immobilier"));
        }

        [Fact]
        public async Task MyCertificatesAreFilteredByType()
        {
            var user = app.Store.User("salaoui");
            // Two requests of different types are seeded so the type filter has one to keep and
            // one to drop.
            var period = app.Store.Add(user, "MELVOLIX_ETAT", "ADMINISTRATIF", "Attestation de salaire par période", "Attestation de salaire par période", "ENCOURS", "En cours");
            var tax = app.Store.Add(user, "MELVOLIX_ETAT", "ADMINISTRATIF", "Attestation de non déduction d'impôt", "Attestation de non déduction d'impôt", "ENCOURS", "En cours");
            using var phone = await OpenAttestations("salaoui", "Samira2026!");
            phone.Do("tap iconHistory.png");
            phone.WaitFor($"Demande N° : {tax.Id}");
            phone.Do("tap Filtrer");
            phone.Do("tap Attestation de non déduction d'impôt");
            // Filtering on one type keeps only that type's request.
            var screen = phone.Do("tap APPLIQUER LES FILTRES");
            Assert.Contains($"Demande N° : {tax.Id}", screen);
            Assert.DoesNotContain($"Demande N° : {period.Id}", screen);

            phone.Do("tap Filtrer");
            // Tapping the same type again clears it, so applying the filters shows both requests
            // and no empty message.
            phone.Do("tap Attestation de non déduction d'impôt");
            screen = phone.Do("tap APPLIQUER LES FILTRES");
            Assert.Contains($"Demande N° : {tax.Id}", screen);
            Assert.Contains($"Demande N° : {period.Id}", screen);
            Assert.DoesNotContain("Aucun résultat trouvé", screen);
        }

        [Fact]
        public async Task SendWithNoTypePickedSendsNothing()
        {
            using var phone = await OpenAttestations("yidrissi", "Youssef2026!");
            // Taken before sending because other tests add to the same store; only a change in
            // count is checked.
            var before = Requests("yidrissi").Length;
            // With no type picked the app stops on a toast, and the unchanged count shows nothing
            // was stored.
            Assert.Contains("toast: Veuillez choisir le type d'attestation", phone.Do("tap ENVOYER"));
            Assert.Equal(before, Requests("yidrissi").Length);
        }

        [Fact]
        public async Task TooManyCopiesAreRefusedByTheServer()
        {
            using var phone = await OpenAttestations("yidrissi", "Youssef2026!");
            var before = Requests("yidrissi").Length;
            phone.Do("pick pickerTypeAssistation Attestation d'accident de travail");
            phone.Do("tap +");
            var screen = phone.Do("tap ENVOYER");
            // This type allows 1 copy, so after one + the send is refused with a toast, the form
            // stays open and the count shows nothing was stored.
            Assert.Contains("toast: Attestation d'accident de travail : 1 copies au maximum", screen);
            Assert.Contains("NouvelleAttestationPage", screen);
            Assert.Equal(before, Requests("yidrissi").Length);
        }
    }
}
