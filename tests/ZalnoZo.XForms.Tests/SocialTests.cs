/*
 * Opens social services through the fixture and checks partnership filtering, payment lines and
 * history with their search, cancelling a pending request, an expired line and an online payment
 * answered as unpaid. Besides screen text, several tests read the shared store's epaiement JSON to
 * confirm the status each action left there.
 */
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using ZalnoZo.Phone;

namespace ZalnoZo.XForms.Tests
{
    [Collection("app")]
    public class SocialTests
    {
        readonly AppFixture app;
        public SocialTests(AppFixture app) => this.app = app;

        Task<PhoneHost> Social(string service, string login = "salaoui", string password = "Samira2026!") =>
            app.OpenAsync(login, password, "Social", service, null);

        /// <summary>
        /// Finds the request whose DemandePaiementEnLigneId equals id; First throws if none
        /// matches, which fails the test.
        /// </summary>
        JObject Demande(long id) => app.Store.Data["epaiement"]["demandes"].Cast<JObject>().First(d => (long)d["DemandePaiementEnLigneId"] == id);

        [Fact]
        public async Task PartnershipsAreBrowsedAndFilteredByType()
        {
            using var phone = await Social("Partenariats & Conventions");
            var screen = phone.WaitFor("1 / 5");
            Assert.Contains("Atlas Voyages", screen);
            phone.Do("tap Filtres");
            phone.Do("tap Automobile");
            screen = phone.Do("tap APPLIQUER LES FILTRES");
            Assert.Contains("1 / 1", screen);
            Assert.Contains("Auto Maroc Services", screen);
        }

        [Fact]
        public async Task PaymentsAndTheirHistoryAreListedAndSearched()
        {
            using var phone = await Social("E-Paiements");
            var screen = phone.WaitFor("Ligne N° : 501");
            Assert.Contains("Ligne N° : 503", screen);
            Assert.DoesNotContain("Ligne N° : 504", screen);
            screen = phone.Do("type txtSearch 901");
            Assert.Contains("Ligne N° : 503", screen);
            Assert.DoesNotContain("Ligne N° : 501", screen);
            phone.Do("tap Historique");
            screen = phone.WaitFor("Demande ID : 902");
            Assert.Contains("Payé", screen);
            // History search matches status text: attente keeps request 901 and drops the paid
            // 902.
            screen = phone.Do("type txtSearch attente");
            Assert.Contains("Demande ID : 901", screen);
            Assert.DoesNotContain("Demande ID : 902", screen);
        }

        [Fact]
        public async Task APendingPaymentRequestIsCancelledThenOpenedCancelled()
        {
            using var phone = await Social("E-Paiements");
            phone.WaitFor("Ligne N° : 501");
            phone.Do("tap Historique");
            phone.WaitFor("Demande ID : 904");
            var screen = phone.Do("row Demande ID : 904");
            Assert.Contains("Demande ID: EP-904", screen);
            Assert.Contains("300", screen);
            // Cancelling is checked twice: the stored StatutId becomes 313, and reopening the
            // request shows it cancelled with neither pay nor cancel button.
            phone.Do("tap btnCancel");
            phone.WaitFor("Annulée");
            Assert.Equal(313, (int)Demande(904)["StatutId"]);
            screen = phone.Do("row Demande ID : 904");
            Assert.Contains("Demande ID: EP-904", screen);
            Assert.Contains("Annulée", screen);
            Assert.DoesNotContain("btnPayement", screen);
            Assert.DoesNotContain("btnCancel", screen);
        }

        [Fact]
        public async Task AnExpiredLineHasNeitherPayNorCancel()
        {
            using var phone = await Social("E-Paiements");
            phone.WaitFor("Ligne N° : 502");
            var screen = phone.Do("row Ligne N° : 502");
            Assert.Contains("Expiré", screen);
            Assert.DoesNotContain("btnPayement", screen);
            Assert.DoesNotContain("btnCancel", screen);
        }

        [Fact]
        public async Task PayingOnlineGoesToTheGatewayWhichAnswersUnpaid()
        {
            using var phone = await Social("E-Paiements", "hlahlou", "Hicham2026!");
            phone.WaitFor("Ligne N° : 505");
            var screen = phone.Do("row Ligne N° : 505");
            Assert.DoesNotContain("btnCancel", screen);
            phone.Do("tap btnPayement");
            screen = phone.WaitFor("Paiement non effectué");
            Assert.Contains("760.00 MAD", screen);
            // The line leads to its request through DemandePaiementId; after the unpaid answer the
            // request's StatutId must be 310 and the line's 0.
            var line = app.Store.Data["epaiement"]["lignes"].First(l => (long)l["LignePaiementEnLigneId"] == 505);
            var demande = Demande((long)line["DemandePaiementId"]);
            Assert.Equal(310, (int)demande["StatutId"]);
            Assert.Equal(0, (int)line["StatutId"]);
        }
    }
}
