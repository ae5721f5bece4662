using System;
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
    [Collection("app")]
    public class MissionsTests
    {
        readonly AppFixture app;
        public MissionsTests(AppFixture app) => this.app = app;

        static JObject Leg(int from, int to, DateTime departure, int minutes, string transport, string lodging, string meals) => new JObject
        {
            ["SITE_DEPART"] = from, ["SITE_DESTINATION"] = to, ["DATE_HEURE_DEPART"] = departure.ToString("yyyy-MM-ddTHH:mm:ss"),
            ["DATE_HEURE_ARRIVE"] = departure.AddMinutes(minutes).ToString("yyyy-MM-ddTHH:mm:ss"),
            ["MODE_TRANSPORT"] = transport, ["MODE_HEBERGEMENT"] = lodging, ["MODE_RESTAURATION"] = meals
        };

        JObject Post(string login, string path, JObject body)
        {
            using var http = new HttpClient();
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", app.Store.NewToken(app.Store.User(login), "tests", false).Value);
            return JObject.Parse(http.PostAsync(app.Url + "/mobileapi/Administratif/" + path, new StringContent(body.ToString(), Encoding.UTF8, "application/json"))
                .Result.Content.ReadAsStringAsync().Result);
        }

        /// <summary>A mission sent as the app sends it (AjouterMission): step 1 keeps it as a draft, step 2 sends it to the manager.</summary>
        Request Mission(string login, string purpose, int step)
        {
            var day = DateTime.Today.AddDays(7);
            var answer = Post(login, "AjouterMission", new JObject
            {
                ["Profile"] = "EMPLOYE", ["StepId"] = step,
                ["MissionDetails"] = new JObject
                {
                    ["OBJET_MISSION"] = purpose, ["TYPE_MISSION"] = "R", ["COMMENT_MISSION"] = "Revue trimestrielle", ["SITE_AFFECTATION"] = 1,
                    ["TRAJETS"] = new JArray(Leg(1, 2, day.AddHours(8), 104, "VS", "SITE", "SITE"), Leg(2, 1, day.AddDays(2).AddHours(17), 104, "VS", "AUCUN", "INDEM"))
                }
            });
            return app.Store.Get(long.Parse((string)answer["data"]["TR_ID"]));
        }

        static string Purpose(string what) => what + " " + Guid.NewGuid().ToString("N")[..6];

        async Task<PhoneHost> Detail(string login, string password, Request r)
        {
            var phone = await app.SignInAsync(login, password);
            phone.Do("tap Demandes");
            phone.WaitFor("Demande N° : " + r.Id);
            phone.Do("row Demande N° : " + r.Id);
            phone.WaitFor("Demande N° " + r.Id);
            return phone;
        }

        /// <summary>kbennani opens "Mon Equipe" from his frequently-used strip (he opened it before): the missions he approves.</summary>
        async Task<PhoneHost> Team()
        {
            var phone = await app.SignInAsync("kbennani", "Karim2026!");
            ZalnoZo.XForms.Helpers.Settings.ClickedAppsList = "{\"HC_MISSIONS\":1}";
            phone.Do("tap Demandes");
            phone.Do("tap Apps");
            phone.Do("tap Mon Equipe");
            phone.WaitFor("MonEquipePage");
            phone.Do("tap Dép Approbateur");
            phone.WaitFor("row MissionListView");
            return phone;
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
            Assert.Contains("Validation manager", screen);
        }

        [Fact]
        public async Task ManagerSeesHisTeamsMissions()
        {
            var r = Mission("salaoui", Purpose("Chantier Safi"), 2);
            using var phone = await Team();
            Assert.Contains("ALAOUI Samira", phone.Screen());
            phone.Do("row 1");
            var screen = phone.WaitFor("Demande N° " + r.Id);
            Assert.Contains("Objet : " + r.Content, screen);
            Assert.Contains("En cours", screen);
        }

        [Fact]
        public async Task ManagerRefusesAMissionAndTheEmployeeSeesIt()
        {
            var r = Mission("salaoui", Purpose("Salon Marrakech"), 2);
            using (var phone = await Team())
            {
                phone.Do("row 1");
                phone.WaitFor("Demande N° " + r.Id);
                Assert.Contains("Retourner pour complément", phone.Do("tap Valider"));
                Assert.Contains("popup ConfirmationPopUp", phone.Do("answer Refuser"));
                phone.Do("type editorComment Budget non prévu");
                phone.Do("tap CONFIRMER");
                phone.WaitFor("MonEquipePage");
            }
            Assert.Equal("REFUS", app.Store.Get(r.Id).Status);
            using var employee = await Detail("salaoui", "Samira2026!", r);
            Assert.Contains("Refusée", employee.Screen());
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
            Assert.Equal("VALIDE", app.Store.Get(r.Id).Status);
            phone.Do("tap Déplacement");
            phone.WaitFor("Validée");
            phone.Do("row 1");
            phone.WaitFor("Demande N° " + r.Id);
            phone.Do("tap Informations");
            Assert.Contains("Télécharger OM", phone.Do("tap Actions"));
            phone.Do("answer Télécharger OM");
            Assert.Contains("opened: ", phone.WaitFor($"OM_{r.Id}"));
        }

        [Fact]
        public async Task DraftMissionEditedAndSentWithAComment()
        {
            var r = Mission("salaoui", Purpose("Visite Safi"), 1);
            using var phone = await Detail("salaoui", "Samira2026!", r);
            Assert.Contains("supprimer cet trajet", phone.Do("tap Supprimer"));
            Assert.DoesNotContain("Casablanca - Siège → Jorf Lasfar", phone.Do("tap SUPPRIMER"));
            Assert.Contains("Envoyer au manager", phone.Do("tap Valider"));
            Assert.Contains("popup ConfirmationPopUp", phone.Do("answer Envoyer au manager"));
            phone.Do("type editorComment Trajet retour en train");
            phone.Do("tap CONFIRMER");
            for (int i = 0; i < 50 && app.Store.Get(r.Id).Status != "ENCOURS"; i++) await Task.Delay(100);
            Assert.Equal("ENCOURS", app.Store.Get(r.Id).Status);
            Assert.Contains(app.Store.Get(r.Id).History, h => h.Comment == "Trajet retour en train");
            Assert.Single((JArray)app.Store.Get(r.Id).Details["TRAJETS"]);
        }
    }
}
