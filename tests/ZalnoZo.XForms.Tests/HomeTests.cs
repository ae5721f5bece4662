/*
 * Signs users in through the shared AppFixture and checks the home screen: the space tiles each
 * user gets, opening services, the order of frequently used services, the profile, logout followed
 * by another user's sign-in, and the Notifications tab. Each phone call returns the screen as
 * text, so every check is a substring test, and ordering checks compare IndexOf positions in that
 * text.
 */
using System.Threading.Tasks;
using Xunit;

namespace ZalnoZo.XForms.Tests
{
    /// <summary>
    /// The "app" collection makes xUnit give every class in it the same AppFixture and run those
    /// classes one after another, so user records changed here, such as cleared devices, stay
    /// changed for later tests.
    /// </summary>
    [Collection("app")]
    public class HomeTests
    {
        readonly AppFixture app;
        public HomeTests(AppFixture app) => this.app = app;

        [Fact]
        public async Task SpacesShowTheirServicesAndOpenThem()
        {
            using var phone = await app.SignInAsync("salaoui", "Samira2026!");
            var screen = phone.Screen();
            Assert.Contains("viewEspaceAdministratif", screen);
            Assert.Contains("viewEspaceSocial", screen);
            Assert.Contains("viewEspaceMedical", screen);
            Assert.Contains("viewEspaceDa2Day", screen);
            Assert.DoesNotContain("viewEspaceManager", screen);

            phone.Do("tap viewEspaceSocial");
            screen = phone.WaitFor("E-Paiements");
            Assert.Contains("Espace Social", screen);
            Assert.Contains("Centres d'éstivages", screen);
            screen = phone.Do("row Centres d'éstivages");
            Assert.Contains("ConventionHoteliere_CEPage", screen);
        }

        [Fact]
        public async Task FrequentlyUsedServicesAreCountedMostUsedFirst()
        {
            using var phone = await app.SignInAsync("salaoui", "Samira2026!");
            Assert.DoesNotContain("Cliniques agréées", phone.Screen());
            phone.Do("tap viewEspaceMedical");
            phone.WaitFor("Cliniques agréées");
            // Couverture médicale is opened once and Cliniques agréées twice, each followed by
            // back to return to the service list.
            foreach (var service in new[] { "Couverture médicale", "Cliniques agréées", "Cliniques agréées" })
            {
                phone.Do("row " + service);
                phone.Do("back");
            }
            phone.Do("back");
            var screen = phone.Screen();
            // With counts of two against one, Cliniques agréées must come first; cover > clinics
            // also proves Couverture médicale is listed, since clinics is already known to be
            // non-negative.
            int clinics = screen.IndexOf("button: Cliniques agréées"), cover = screen.IndexOf("button: Couverture médicale");
            Assert.True(clinics >= 0 && cover > clinics, screen);

            // Opening Couverture médicale from home raises its count to two, tying with Cliniques
            // agréées, and the check below expects it ahead after that tie.
            screen = phone.Do("tap Couverture médicale");
            Assert.Contains("ConvertureMedicalPage", screen);
            phone.Do("back");
            screen = phone.Screen();
            Assert.True(screen.IndexOf("button: Couverture médicale") < screen.IndexOf("button: Cliniques agréées"), screen);
        }

        [Fact]
        public async Task MissionsAndTheTeamPageAreCountedEachUnderItsOwnName()
        {
            using (var phone = await app.OpenAsync("salaoui", "Samira2026!", "viewEspaceAdministratif", "Déplacements", "Déplacement professionnel"))
            {
                phone.Do("back");
                phone.Do("back");
                Assert.DoesNotContain("button: Mon Equipe", phone.WaitFor("button: Déplacements"));
            }
            using var manager = await app.OpenAsync("kbennani", "Karim2026!", "viewEspaceManager", "Mon Equipe", "MonEquipePage");
            manager.Do("back");
            manager.Do("back");
            // The manager's home list shows Mon Equipe but not the mission entry the other user
            // opened, so the two accounts' counts must not mix.
            Assert.DoesNotContain("button: Déplacements", manager.WaitFor("button: Mon Equipe"));
        }

        [Fact]
        public async Task ProfileShowsTheSignedInUser()
        {
            using var phone = await app.SignInAsync("kbennani", "Karim2026!");
            var screen = phone.Do("tap Profil");
            Assert.Contains("ProfilPage", screen);
            foreach (var text in new[] { "BENNANI", "Karim", "kbennani@zalnozo.example", "ZalnoZo SA", "Casablanca - Siège", "100101" })
                Assert.Contains(text, screen);
        }

        [Fact]
        public async Task LogoutThenAnotherUserSignsInWithHisOwnDeviceAndTiles()
        {
            using var phone = await app.SignInAsync("salaoui", "Samira2026!");
            phone.Do("tap Profil");
            phone.Do("tap BtnDeconnection");
            // Waiting for the username field confirms logout returned to the sign-in page, and no
            // tab bar may remain.
            var screen = phone.WaitFor("field username");
            Assert.Contains("LoginF5Page", screen);
            Assert.DoesNotContain("tab:", screen);

            var kbennani = app.Store.User("kbennani");
            kbennani.Devices.Clear(); // this phone is new to him
            await app.SignInAsync("kbennani", "Karim2026!", phone); // validates the device with the code the server sent him
            Assert.NotEmpty(kbennani.Devices);
            // The tiles read here must belong to the second user: the manager and Da2Day spaces
            // appear on the phone the first user just left.
            screen = phone.Do("show");
            Assert.Contains("viewEspaceManager", screen);
            Assert.Contains("viewEspaceDa2Day", screen);
            Assert.DoesNotContain("pas encore validé", phone.Do("tap Demandes"));
        }

        [Fact]
        public async Task NotificationsTabIsComingSoon()
        {
            using var phone = await app.SignInAsync("salaoui", "Samira2026!");
            Assert.Contains("Ce service sera bientôt disponible", phone.Do("tap Notifications"));
        }
    }
}
