/*
 * Checks the Recore and RCAR pages under the administrative space: the correspondent shown changes
 * with the picked type or tapped tab, and the info icon opens each page's popup.
 */
using System.Threading.Tasks;
using Xunit;

namespace ZalnoZo.XForms.Tests
{
    [Collection("app")]
    public class RecoreTests
    {
        readonly AppFixture app;
        public RecoreTests(AppFixture app) => this.app = app;

        [Fact]
        public async Task RecoreShowsEachTypeWithItsCorrespondent()
        {
            using var phone = await app.OpenAsync("salaoui", "Samira2026!", "viewEspaceAdministratif", "Recore", null);
            var screen = phone.Screen();
            Assert.Contains("RecorePage", screen);
            Assert.Contains("labelFullName: Mr DUPONT JEAN", screen);
            // Picking another type must replace the correspondent, phone and minimum amount text,
            // and drop the affiliation form line.
            screen = phone.Do("pick pickerTypeRecore Avance");
            Assert.Contains("labelFullName: Mme Martin Claire", screen);
            Assert.Contains("Tel : 06 00 00 00 02", screen);
            Assert.Contains("Le montant minimal à demander est 5000 DH", screen);
            Assert.DoesNotContain("Formulaire de demande d'affiliation", screen);
            screen = phone.Do("tap info_blanc.png");
            Assert.Contains("popup RecoreInfoPopup", screen);
            Assert.Contains("link: www.cnra.ma", screen);
            // The link tap must lead to an opened line with the full https address, awaited with
            // WaitFor.
            phone.Do("tap www.cnra.ma");
            phone.WaitFor("opened: https://www.cnra.ma/");
        }

        [Fact]
        public async Task RcarTileOpensRcarWithItsCorrespondents()
        {
            using var phone = await app.OpenAsync("salaoui", "Samira2026!", "viewEspaceAdministratif", "RCAR", null);
            var screen = phone.Screen();
            Assert.Contains("RCARPage", screen);
            Assert.Contains("labelFullName: Mr DUPONT JEAN", screen);
            // Tapping Liquidation switches the correspondent name and mail shown on the RCAR page.
            screen = phone.Do("tap Liquidation");
            Assert.Contains("labelFullName: Mr MARTIN PAUL", screen);
            Assert.Contains("labelMail: Paul.MARTIN@company.example", screen);
            Assert.Contains("popup RCARInfoPopup", phone.Do("tap info_blanc.png"));
        }
    }
}
