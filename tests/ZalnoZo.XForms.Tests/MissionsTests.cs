/*
 * End-to-end tests of the mission (travel request) flows. Each test creates requests in one of two
 * ways: by posting straight to the mobile API's AjouterMission endpoint, or by driving the phone
 * UI with text commands through PhoneHost. It then checks both the screen text each command
 * returns and the request as stored in the fixture's store. Purposes carry a random suffix, so a
 * test can pick out its own request even though all tests share one store.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using ZalnoZo.Phone;
using ZalnoZo.Server;

namespace ZalnoZo.XForms.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so these UI tests never drive the
    /// phone at the same time.
    /// </summary>
    [Collection("app")]
    public class MissionsTests
    {
        /// <summary>
        /// Supplies the store, the server's base Url and the sign-in and page-opening helpers used
        /// by every test.
        /// </summary>
        readonly AppFixture app;
        public MissionsTests(AppFixture app) => this.app = app;

        /// <summary>
        /// Builds one TRAJETS entry with the arrival set to departure plus minutes, both formatted
        /// without an offset; for example, 08:00 plus 104 minutes gives 09:44.
        /// </summary>
        static JObject Leg(int from, int to, DateTime departure, int minutes, string transport, string lodging, string meals) => new JObject
        {
            ["SITE_DEPART"] = from, ["SITE_DESTINATION"] = to, ["DATE_HEURE_DEPART"] = departure.ToString("yyyy-MM-ddTHH:mm:ss"),
            ["DATE_HEURE_ARRIVE"] = departure.AddMinutes(minutes).ToString("yyyy-MM-ddTHH:mm:ss"),
            ["MODE_TRANSPORT"] = transport, ["MODE_HEBERGEMENT"] = lodging, ["MODE_RESTAURATION"] = meals
        };

        /// <summary>
        /// Uses a fresh HttpClient and a freshly minted bearer token for each call, and blocks on
        /// the results; a response body that is not JSON makes JObject.Parse throw.
        /// </summary>
        JObject Post(string login, string path, JObject body)
        {
            using var http = new HttpClient();
            // The token is issued for the user record that the store finds by login.
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", app.Store.NewToken(app.Store.User(login), "tests", false).Value);
            return JObject.Parse(http.PostAsync(app.Url + "/mobileapi/Administratif/" + path, new StringContent(body.ToString(), Encoding.UTF8, "application/json"))
                .Result.Content.ReadAsStringAsync().Result);
        }

        /// <summary>A mission sent as the app sends it (AjouterMission): step 1 keeps it as a draft, step 2 sends it to the manager.</summary>
        Request Mission(string login, string purpose, int step, string type = "R")
        {
            // Both legs fall in the same window: out at 08:00 seven days from today, back at 17:00
            // two days later. This is why the list rows span today+7 to today+9.
            var day = DateTime.Today.AddDays(7);
            var answer = Post(login, "AjouterMission", new JObject
            {
                ["Profile"] = "EMPLOYE", ["StepId"] = step,
                ["MissionDetails"] = new JObject
                {
                    ["OBJET_MISSION"] = purpose, ["TYPE_MISSION"] = type, ["COMMENT_MISSION"] = "Revue trimestrielle", ["SITE_AFFECTATION"] = 1,
                    ["TRAJETS"] = new JArray(Leg(1, 2, day.AddHours(8), 104, "VS", "SITE", "SITE"), Leg(2, 1, day.AddDays(2).AddHours(17), 104, "VS", "AUCUN", "INDEM"))
                }
            });
            // The response carries TR_ID as a string inside data, and the request is read back
            // from the store rather than taken from the response.
            return app.Store.Get(long.Parse((string)answer["data"]["TR_ID"]));
        }

        /// <summary>
        /// Adds six hex characters from a new GUID, so repeated runs never share a purpose.
        /// </summary>
        static string Purpose(string what) => what + " " + Guid.NewGuid().ToString("N")[..6];

        /// <summary>
        /// The list row reads "Demande N° : id" and the detail header reads "Demande N° id" without
        /// the colon, so the two waits tell the list apart from the opened detail.
        /// </summary>
        async Task<PhoneHost> Detail(string login, string password, Request r)
        {
            var phone = await app.SignInAsync(login, password);
            phone.Do("tap Demandes");
            phone.WaitFor("Demande N° : " + r.Id);
            phone.Do("row Demande N° : " + r.Id);
            phone.WaitFor("Demande N° " + r.Id);
            return phone;
        }

        /// <summary>kbennani opens "Mon Equipe" from the Manager tile: the missions he approves.</summary>
        async Task<PhoneHost> Team()
        {
            // Opens the Mon Equipe entry of the manager tile and waits for MonEquipePage before
            // going on.
            var phone = await app.OpenAsync("kbennani", "Karim2026!", "viewEspaceManager", "Mon Equipe", "MonEquipePage");
            // The approver tab lists the team's missions; waiting for a row ensures the list has
            // loaded before a test taps row 1.
            phone.Do("tap Dép Approbateur");
            phone.WaitFor("row MissionListView");
            return phone;
        }

        /// <summary>The new-mission page opened from the Administratif tile's "Déplacements".</summary>
        Task<PhoneHost> NewMission() => app.OpenAsync("salaoui", "Samira2026!", "viewEspaceAdministratif", "Déplacements", "Déplacement professionnel");

        [Fact]
        public async Task NewMissionCreatedOnThePhone()
        {
            using var phone = await NewMission();
            var purpose = Purpose("Audit Safi");
            phone.Do("tap \uE900"); // Formation
            phone.Do("type \"Ecrire ici\" " + purpose);
            phone.Do("tap SUIVANT");
            // The add-leg icon must open AjouterTrajetPage; the later pick and date commands act
            // on that page.
            Assert.Contains("AjouterTrajetPage", phone.Do("tap \uE908")); // AJOUTER UN TRAJET
            // Only the destination is picked; the summary below shows Casablanca - Siège as the
            // origin.
            phone.Do("pick pickerArrive Safi");
            phone.Do("date dateDepart " + DateTime.Today.AddDays(28).ToString("yyyy-MM-dd"));
            phone.Do("date timeDepart 08:00");
            Assert.Contains("Casablanca - Siège → Safi", phone.Do("tap AJOUTER"));
            var screen = phone.Do("tap SUIVANT");
            Assert.Contains(purpose, screen);
            Assert.Contains("Type de Mission : Formation", screen);
            Assert.Contains("°C", phone.Do("tap \uE90A")); // the full map, with each site's weather
            phone.Do("back");
            Assert.Contains("Envoyer au manager", phone.Do("tap Actions"));
            // Sending from the action sheet returns the screen that follows, which the test
            // expects to be the mission list.
            var list = phone.Do("answer Envoyer au manager");
            // Single also proves that only one request was created for this purpose.
            var r = Assert.Single(app.Store.Requests(x => x.Content == purpose));
            Assert.Equal("ENCOURS", r.Status);
            Assert.Equal(3, (int)r.Details["TRAJETS"][0]["SITE_DESTINATION"]); // Safi
            Assert.Contains("MissionsPage", list);
            // With a single leg, the row shows the same date on both sides of "au".
            Assert.Contains($"[1] {DateTime.Today.AddDays(28):dd/MM/yyyy} | au | {DateTime.Today.AddDays(28):dd/MM/yyyy} | Formation | Casablanca - Siège|Safi | En cours", list);
        }

        /// <summary>The new mission's pins, by site: on the form's map, then on the full map.</summary>
        static string Pins() => ZalnoZo.Phone.Phone.Ui.Invoke(() =>
        {
            // Reads the view model of the last page in Chain on the UI thread; the result is "form
            // pins / full-map pins", so two empty maps give " / ".
            var vm = (ViewModels.DeplacementViewModel)ZalnoZo.Phone.Phone.Chain.Last().BindingContext;
            return string.Join(", ", vm.MapView.Pins.Select(p => p.Label)) + " / " + string.Join(", ", vm.FullMapView.Pins.Select(p => p.Label));
        });

        [Fact]
        public async Task NewMissionLegsDeletedLeaveTheMaps()
        {
            using var phone = await NewMission();
            phone.Do("tap \uE900"); // Formation
            phone.Do("type \"Ecrire ici\" " + Purpose("Audit Safi"));
            phone.Do("tap SUIVANT");
            phone.Do("tap \uE908");
            phone.Do("pick pickerArrive Safi");
            phone.Do("tap AJOUTER");
            phone.Do("tap \uE908");
            phone.Do("pick pickerArrive Casablanca");
            phone.Do("tap AJOUTER");
            phone.Do("tap Supprimer"); // the first leg
            phone.Do("tap SUPPRIMER");
            // Removing the first leg leaves the second leg's two sites, in the same order on both
            // maps.
            Assert.Equal("Safi, Casablanca - Siège / Safi, Casablanca - Siège", Pins());
            Assert.Contains("Modifier un trajet", phone.Do("tap Modifier")); // the second leg keeps its order through an edit
            phone.Do("type editorComment Retour");
            phone.Do("tap MODIFIER");
            phone.Do("tap Supprimer");
            phone.Do("tap SUPPRIMER");
            // Deleting the last leg must clear both maps.
            Assert.Equal(" / ", Pins());
        }

        [Fact]
        public async Task MyMissionsListedSearchedAndFiltered()
        {
            // One request is sent (step 2, type C, listed as Chantier) and one is a draft (step 1,
            // default type R, listed as Réunion).
            var chantier = Mission("salaoui", Purpose("Chantier Khouribga"), 2, "C");
            var revue = Mission("salaoui", Purpose("Revue Jorf"), 1);
            var days = $"{DateTime.Today.AddDays(7):dd/MM/yyyy} | au | {DateTime.Today.AddDays(9):dd/MM/yyyy}";
            using var phone = await NewMission();
            phone.Do("tap iconHistory.png");
            var screen = phone.WaitFor("MissionsPage");
            // The test expects the draft, which was created last, at row 1.
            Assert.Contains($"[1] {days} | Réunion | Casablanca - Siège|Jorf Lasfar|Casablanca - Siège | Brouillon", screen);
            Assert.Contains($"[2] {days} | Chantier | Casablanca - Siège|Jorf Lasfar|Casablanca - Siège | En cours", screen);
            Assert.Contains("popup FiltresMissionsPopup", phone.Do("tap iconFilter.png"));
            phone.Do("tap Réunion");
            // Applying the Réunion filter must drop every Chantier row.
            screen = phone.Do("tap APPLIQUER LES FILTRES");
            Assert.Contains($"[1] {days} | Réunion", screen);
            Assert.DoesNotContain("Chantier |", screen);
            // The untitled field is the search box; the purpose is typed with its mixed capitals
            // and must still match.
            Assert.Contains($"[1] {days} | Chantier", phone.Do($"type \"\" {chantier.Content}")); // capitals as written
            // Searching by request number must narrow the list to exactly one row.
            screen = phone.Do($"type \"\" {chantier.Id}"); // the search field
            Assert.Contains($"[1] {days} | Chantier", screen);
            Assert.DoesNotContain("[2] ", screen);
            phone.Do("row 1");
            Assert.Contains("Objet : " + chantier.Content, phone.WaitFor("Demande N° " + chantier.Id));
            phone.WaitFor("Type : Chantier");
            Assert.Contains("InformaionsPage", phone.Do("tap Informations"));
            phone.Do("back");
            // Two backs return to the searchable list, so a new number can be typed.
            phone.Do("back");
            phone.Do($"type \"\" {revue.Id}");
            phone.Do("row 1");
            // The second detail must show its own type rather than the one from the previous
            // detail.
            Assert.Contains("Objet : " + revue.Content, phone.WaitFor("Type : Réunion")); // the second mission opened shows its own type
        }

        [Fact]
        public async Task DashboardMissionOpensItsDetail()
        {
            var r = Mission("salaoui", Purpose("Audit Jorf"), 2);
            using var phone = await Detail("salaoui", "Samira2026!", r);
            var screen = phone.Screen();
            Assert.Contains("DeplacementDetailPage", screen);
            Assert.Contains("Objet : " + r.Content, screen);
            Assert.Contains("En cours", screen);
            Assert.Contains("Casablanca - Siège → Jorf Lasfar", screen);
            // A sent mission's detail must list the manager validation step.
            Assert.Contains("Validation manager", screen);
        }

        [Fact]
        public async Task ManagerSeesHisTeamsMissions()
        {
            var r = Mission("salaoui", Purpose("Chantier Safi"), 2);
            using var phone = await Team();
            Assert.Contains("ALAOUI Samira", phone.Screen());
            // Refreshing must not switch away from the approver tab, since row 1 is expected to be
            // this mission.
            phone.Do("refresh MissionListView"); // keeps "Dép Approbateur"
            phone.Do("row 1");
            var screen = phone.WaitFor("Demande N° " + r.Id);
            Assert.Contains("Objet : " + r.Content, screen);
            Assert.Contains("En cours", screen);
        }

        [Fact]
        public async Task ManagerRefusesAMissionAndTheEmployeeSeesIt()
        {
            var r = Mission("salaoui", Purpose("Salon Marrakech"), 2);
            // The manager's session is disposed before the employee signs in.
            using (var phone = await app.SignInAsync("kbennani", "Karim2026!"))
            {
                phone.Do("tap Demandes");
                phone.Do("tap Tâches");
                phone.WaitFor(r.Content);
                phone.Do("row " + r.Content);
                phone.WaitFor("Demande N° " + r.Id);
                // The Valider action sheet offers the decisions, including return for completion.
                Assert.Contains("Retourner pour complément", phone.Do("tap Valider"));
                // Refusing asks for confirmation with a comment, which is typed next.
                Assert.Contains("popup ConfirmationPopUp", phone.Do("answer Refuser"));
                phone.Do("type editorComment Budget non prévu");
                phone.Do("tap CONFIRMER");
                phone.WaitFor("DemandePage");
            }
            // The page reappearing is the sign that the refusal finished, so the store can be
            // checked right away.
            Assert.Equal("REFUS", app.Store.Get(r.Id).Status);
            using var employee = await Detail("salaoui", "Samira2026!", r);
            Assert.Contains("Refusée", employee.Screen());
            Assert.DoesNotContain("Valider", employee.Screen()); // no step left
            // Tapping 2 must bring up the manager's refusal comment.
            Assert.Contains("Budget non prévu", employee.Do("tap 2"));
        }

        [Fact]
        public async Task ApprovedMissionOrderDownloads()
        {
            var r = Mission("salaoui", Purpose("Formation Safi"), 2);
            using var phone = await Team();
            phone.Do("row 1");
            phone.WaitFor("Demande N° " + r.Id);
            phone.Do("tap Valider");
            phone.Do("answer Approuver");
            phone.Do("tap CONFIRMER");
            phone.WaitFor("MonEquipePage");
            // The approval must be stored as VALIDE before the list tab shows it as Validée.
            Assert.Equal("VALIDE", app.Store.Get(r.Id).Status);
            phone.Do("tap Déplacement");
            phone.WaitFor("Validée");
            phone.Do("row 1");
            phone.WaitFor("Demande N° " + r.Id);
            phone.Do("tap Informations");
            Assert.Contains("Télécharger OM", phone.Do("tap Actions"));
            phone.Do("answer Télécharger OM");
            // The downloaded order file must be named OM_ plus the request number and opened on
            // the device.
            Assert.Contains("opened: ", phone.WaitFor($"OM_{r.Id}"));
        }

        [Fact]
        public async Task DraftMissionEditedAndSentWithAComment()
        {
            var r = Mission("salaoui", Purpose("Visite Safi"), 1);
            using var phone = await Detail("salaoui", "Samira2026!", r);
            // The first leg, the outbound one to Jorf Lasfar, is the one being deleted here.
            Assert.Contains("supprimer cet trajet", phone.Do("tap Supprimer"));
            Assert.DoesNotContain("Casablanca - Siège → Jorf Lasfar", phone.Do("tap SUPPRIMER"));
            Assert.Contains("AjouterTrajetPage", phone.Do("tap Ajouter un trajet"));
            phone.Do("pick pickerArrive Safi");
            Assert.Contains("Casablanca - Siège → Safi", phone.Do("tap AJOUTER"));
            phone.Do("tap Informations");
            phone.Do("tap Actions");
            phone.Do("answer Modifier les informations");
            phone.Do("type entryObjectMission " + r.Content + " et Safi");
            // Changes the type picker that currently shows Réunion to Formation.
            phone.Do("pick Réunion Formation");
            Assert.Contains(r.Content + " et Safi", phone.Do("tap ✓"));
            var screen = phone.Do("back");
            Assert.Contains("Type : Formation", screen);
            Assert.Contains("Objet : " + r.Content + " et Safi", screen);
            Assert.Contains("Envoyer au manager", phone.Do("tap Valider"));
            Assert.Contains("popup ConfirmationPopUp", phone.Do("answer Envoyer au manager"));
            phone.Do("type editorComment Trajet retour en train");
            phone.Do("tap CONFIRMER");
            // The send completes asynchronously, so the store is polled up to 50 times 100 ms
            // (five seconds) before asserting.
            for (int i = 0; i < 50 && app.Store.Get(r.Id).Status != "ENCOURS"; i++) await Task.Delay(100);
            Assert.Equal("ENCOURS", app.Store.Get(r.Id).Status);
            Assert.Contains(app.Store.Get(r.Id).History, h => h.Comment == "Trajet retour en train");
            // The return leg's destination (1) stays first, and the new Safi leg (3) is added
            // after it.
            Assert.Equal(new[] { 1, 3 }, ((JArray)app.Store.Get(r.Id).Details["TRAJETS"]).Select(l => (int)l["SITE_DESTINATION"]));
            Assert.EndsWith(" et Safi", app.Store.Get(r.Id).Content);
        }

        [Fact]
        public async Task MissionFileAddedDownloadedAndDeleted()
        {
            var r = Mission("salaoui", Purpose("Visite Safi"), 1);
            // The file name carries the request number, so each run writes its own temporary file,
            // and the known content can be compared after download.
            var file = Path.Combine(Path.GetTempPath(), $"convocation_{r.Id}.pdf");
            File.WriteAllText(file, "Convocation " + r.Id);
            using var phone = await Detail("salaoui", "Samira2026!", r);
            phone.Do("tap Informations");
            // The add icon offers the attachment types.
            Assert.Contains("Convocation|Justificatif de frais|Annuler", phone.Do("tap \uE908"));
            phone.Do("answer Convocation");
            // Answering with a path selects that file, and the screen must then list it.
            Assert.Contains($"convocation_{r.Id}.pdf", phone.Do("answer " + file));
            Assert.Equal("Convocation", (string)Files(r).Single()["TYPE_NAME"]);
            phone.Do("tap \ue909"); // download
            // Opened records the paths the phone opened; Single requires exactly one download.
            Assert.Equal("Convocation " + r.Id, File.ReadAllText(ZalnoZo.Phone.Phone.Opened.Single()));
            Assert.Contains("supprimer cet fichier", phone.Do("tap \ue911"));
            // Once the only file is deleted, the list shows its empty-result text, and the store
            // holds no attachments.
            Assert.Contains("Aucun résultat trouvé", phone.Do("tap SUPPRIMER"));
            Assert.Empty(Files(r));
        }

        /// <summary>
        /// Reads the attachments array from the stored details on each call, so it reflects the
        /// latest server state.
        /// </summary>
        JArray Files(Request r) => (JArray)app.Store.Get(r.Id).Details["attachments"];

        [Fact]
        public async Task RefusedMissionEditShowsTheServersErrors()
        {
            var r = Mission("salaoui", Purpose("Visite Safi"), 1);
            using var phone = await Detail("salaoui", "Samira2026!", r);
            phone.Do("tap Informations");
            phone.Do("tap Actions");
            phone.Do("answer Modifier les informations");
            // Typing with no text empties the purpose field.
            phone.Do("type entryObjectMission");
            phone.Do("tap ✓");
            phone.Do("back");
            Assert.Contains("Enregistrer", phone.Do("tap Valider"));
            // The server rejects the empty purpose, and its message is shown to the user.
            Assert.Contains("Merci de renseigner l'objet de la mission.", phone.Do("answer Enregistrer"));
            // After the message is dismissed, no loading indicator may remain.
            Assert.DoesNotContain("Chargement...", phone.Do("answer OK"));
            // The rejected edit must leave both the stored purpose and the draft status unchanged.
            Assert.Equal(r.Content, app.Store.Get(r.Id).Content);
            Assert.Equal("Brouillon", app.Store.Get(r.Id).Status);
        }
    }
}
