/*
 * Opens medical services for one user through the shared fixture and checks claim listing, order
 * and search, member details, claim detail and the clinic filters, all by matching text in the
 * returned screen.
 */
using System.Threading.Tasks;
using Xunit;
using ZalnoZo.Phone;

namespace ZalnoZo.XForms.Tests
{
    [Collection("app")]
    public class MedicalTests
    {
        readonly AppFixture app;
        public MedicalTests(AppFixture app) => this.app = app;

        /// <summary>
        /// Signs in and opens the given service under the Médical space, passing null as the last
        /// OpenAsync argument for every service.
        /// </summary>
        Task<PhoneHost> Medical(string service) => app.OpenAsync("salaoui", "Samira2026!", "Médical", service, null);

        [Fact]
        public async Task ClaimsAreListedNewestFirstAndSearched()
        {
            using var phone = await Medical("Couverture médicale");
            var screen = phone.WaitFor("SIN-2026-0412");
            // Claims must appear newest first: 0633 before 0587 before 0412 in the screen text.
            Assert.True(screen.IndexOf("SIN-2026-0633") < screen.IndexOf("SIN-2026-0587") && screen.IndexOf("SIN-2026-0587") < screen.IndexOf("SIN-2026-0412"), screen);
            // The search term keeps 0587 and drops 0412 though neither number contains it, so the
            // search matches more than the claim number.
            screen = phone.Do("type txtSearch yasmine");
            Assert.Contains("SIN-2026-0587", screen);
            Assert.DoesNotContain("SIN-2026-0412", screen);
            screen = phone.Do("type txtSearch introuvable");
            Assert.Contains("Aucun résultat trouvé !", screen);
        }

        [Fact]
        public async Task MemberInformationIsShown()
        {
            using var phone = await Medical("Couverture médicale");
            phone.WaitFor("SIN-2026-0412");
            var screen = phone.Do("tap Adhérent");
            screen = phone.WaitFor("ALAOUI Samira");
            Assert.Contains("007780000123456789012345", screen);
            Assert.Contains("ALAOUI Hamid", screen);
            Assert.Contains("ALAOUI Adam", screen);
        }

        [Fact]
        public async Task AClaimOpensItsDetail()
        {
            using var phone = await Medical("Couverture médicale");
            phone.WaitFor("SIN-2026-0633");
            var screen = phone.Do("row SIN-2026-0633");
            screen = phone.WaitFor("D-78391");
            Assert.Contains("CONJOINT", screen);
            Assert.Contains("2 300,00", screen);
        }

        [Fact]
        public async Task ClinicsAreFilteredByTypeTownAndSpecialityAndSearchedWithNoResult()
        {
            using var phone = await Medical("Cliniques agréées");
            var screen = phone.WaitFor("1 / 6");
            // Filters add up across applies: type plus speciality give 1 / 2, and adding a town
            // without picking them again narrows to 1 / 1.
            phone.Do("tap iconFilter.png");
            phone.Do("tap Clinique");
            phone.Do("pick pickerSpecialite Cardiologie");
            screen = phone.Do("tap APPLIQUER LES FILTRES");
            Assert.Contains("1 / 2", screen);
            phone.Do("tap iconFilter.png");
            phone.Do("pick pickerVille Marrakech");
            screen = phone.Do("tap APPLIQUER LES FILTRES");
            Assert.Contains("1 / 1", screen);
            Assert.Contains("Clinique Atlas", screen);
            phone.Do("tap iconFilter.png");
            // A search with no match empties the pager to - / - and shows the no-result message.
            phone.Do("type txtCherche Tombouctou");
            screen = phone.Do("tap APPLIQUER LES FILTRES");
            Assert.Contains("- / -", screen);
            Assert.Contains("Aucun résultat trouvé !", screen);
        }
    }
}
