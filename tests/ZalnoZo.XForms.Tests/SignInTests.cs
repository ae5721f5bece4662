/*
 * Exercises sign-in against the fixture's user store: the gateway form, a session kept across
 * restart until logout, the device-validation retry limit, inactive accounts, SMS device codes,
 * first-connection password change, the privacy notice and the help slides. Tests that need a
 * given account state set it on the store's user record first, because the fixture is shared
 * across the collection.
 */
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace ZalnoZo.XForms.Tests
{
    [Collection("app")]
    public class SignInTests
    {
        readonly AppFixture app;
        public SignInTests(AppFixture app) => this.app = app;

        /// <summary>
        /// Fills the login form and returns the screen after Connexion; waiting for the username
        /// field first lets it run twice in a row, as in the first-connection test.
        /// </summary>
        static string Gateway(ZalnoZo.Phone.PhoneHost phone, string login, string password)
        {
            phone.WaitFor("field username");
            phone.Do($"type username {login}");
            phone.Do($"type password {password}");
            return phone.Do("tap Connexion");
        }

        [Fact]
        public async Task SignInThroughTheGatewayReachesTheTabs()
        {
            using var phone = await app.SignInAsync("salaoui", "Samira2026!");
            var screen = phone.WaitFor("MyAppsPage");
            Assert.Contains("tab: Apps *", screen);
            Assert.Contains("Administratif", screen);
            Assert.DoesNotContain("popup", screen);
        }

        [Fact]
        public async Task RestartKeepsTheGatewaySessionUntilLogout()
        {
            // The first phone quits while signed in; the restarted phone must land on the tabs
            // with no login field, so the session survived.
            using (var phone = await app.SignInAsync("salaoui", "Samira2026!"))
                phone.Do("quit");
            using (var phone = app.Phone(restart: true))
            {
                Assert.DoesNotContain("field username", phone.WaitFor("tab: Apps"));
                phone.Do("tap Profil");
                Assert.Contains("field username", phone.Do("tap DÉCONNEXION"));
            }
            // After logout a second restart must show the login form again, so logout drops the
            // kept session.
            using (var phone = app.Phone(restart: true))
                Assert.Contains("field username", phone.WaitFor("my.policy"));
        }

        [Fact]
        public async Task DeviceValidationRetriesAtMostTwiceWhileTheDeviceIsNotValidated()
        {
            using var phone = app.Phone();
            // Bound to a random device name, this token belongs to a device the user has not
            // validated, so the call ends with ATT_VAL_MACHINE.
            var first = app.Store.NewToken(app.Store.User("salaoui"), "appareil-" + System.Guid.NewGuid().ToString("N"), true).Value;
            var result = await ZalnoZo.XForms.Services.ApiCalls.VAllSMS("", first, "ValidationMachine", "https://authapi.example/ADToken");
            Assert.Equal("ATT_VAL_MACHINE", result.WsErrorMessageCode);
            var retried = ZalnoZo.XForms.Helpers.Settings.RefreshToken; // kept before the second and last retry
            Assert.NotEqual(first, retried);
            // Each exchange must consume the token it used: the first and the retried token are
            // gone, while the token returned last still exists, so no exchange followed it.
            Assert.Null(app.Store.Token(first, true));
            Assert.Null(app.Store.Token(retried, true)); // exchanged by the third call
            Assert.NotNull(app.Store.Token(result.refresh_token, true)); // no fourth call
        }

        [Fact]
        public void InactiveAccountGetsTheAppsAlert()
        {
            using var phone = app.Phone();
            var screen = Gateway(phone, "otazi", "Omar2026!");
            // This account is refused with an alert, and answering Ok must leave the user on the
            // sign-in form.
            Assert.Contains("alert", screen);
            Assert.Contains("pas autorisé", screen);
            phone.Do("answer Ok");
            Assert.Contains("field username", phone.WaitFor("my.policy"));
        }

        [Fact]
        public void DeviceIsValidatedByTheSmsCode()
        {
            var user = app.Store.User("kbennani");
            user.Devices.Clear();
            using var phone = app.Phone();
            Gateway(phone, "kbennani", "Karim2026!");
            var screen = phone.WaitFor("popup ValidationSMSPopUp");
            // A wrong code keeps the popup open with an error and stores no device.
            phone.Do("type txtSMS 000000");
            screen = phone.Do("tap BtnConfirmer");
            Assert.Contains("Code de vérification incorrect.", screen);
            Assert.Contains("popup ValidationSMSPopUp", screen);
            Assert.Empty(user.Devices);

            // The right code is the one the fixture recorded as sent to this user under the
            // ValidationMachine: prefix; after it exactly one device is stored.
            phone.Do($"type txtSMS {app.SmsCode("kbennani", "ValidationMachine:")}");
            screen = phone.Do("tap BtnConfirmer");
            Assert.DoesNotContain("popup", screen);
            Assert.Single(user.Devices);
            Assert.Contains("MyAppsPage", screen);
        }

        [Fact]
        public void FirstConnectionSetsThePasswordBySms()
        {
            var user = app.Store.User("nchraibi");
            // Puts the account back in first-connection state with a known temporary password and
            // the notice unaccepted, whatever earlier tests left.
            user.Password = "Bienvenue1"; user.IsNonADAccountFirstConnexion = true; user.HasAcceptedCNDPMobile = false;
            using (var phone = app.Phone())
            {
                Gateway(phone, "nchraibi", "Bienvenue1");
                phone.WaitFor("SingUpSetPassword");
                // Empty fields, a password under eight characters and a mismatched confirmation
                // are each rejected, and the null SmsCode check shows no SMS went out.
                Assert.Contains("Veuillez saisir toutes les informations", phone.Do("tap BtnConnect"));
                phone.Do("type EntryOldPassword Bienvenue1");
                phone.Do("type EntryPassword court");
                phone.Do("type EntryConfirmPassword court");
                Assert.Contains("au moins 8 caractères", phone.Do("tap BtnConnect"));
                phone.Do("type EntryPassword Nouveau2026!");
                phone.Do("type EntryConfirmPassword Autre2026!");
                Assert.Contains("ne correspondent pas", phone.Do("tap BtnConnect"));
                Assert.Null(app.SmsCode("nchraibi", "ChangePassword"));

                phone.Do("type EntryConfirmPassword Nouveau2026!");
                Assert.Contains("popup ValidationSMSPopUpUpdatePassword", phone.Do("tap BtnConnect"));
                phone.Do($"type txtSMS {app.SmsCode("nchraibi", "ChangePassword")}");
                // The SMS code confirms the change: the store holds the new password and the flow
                // moves on to the privacy notice.
                Assert.Contains("ConfidentialitePage", phone.Do("tap BtnConfirmer"));
                Assert.Equal("Nouveau2026!", user.Password);
            }
            using (var phone = app.Phone())
            {
                // On a new phone the old password fails and the new one works, reaching the notice
                // that is still pending.
                Assert.Contains("Nom d'utilisateur ou mot de passe incorrect.", Gateway(phone, "nchraibi", "Bienvenue1"));
                var screen = Gateway(phone, "nchraibi", "Nouveau2026!");
                Assert.Contains("ConfidentialitePage", screen);
            }
        }

        [Fact]
        public void PrivacyNoticeIsReadThenAcceptedOnce()
        {
            var user = app.Store.User("yidrissi");
            user.HasAcceptedCNDPMobile = false;
            using (var phone = app.Phone())
            {
                var screen = Gateway(phone, "yidrissi", "Youssef2026!");
                screen = phone.WaitFor("Mention relative à la protection des données personnelles");
                Assert.Contains("ConfidentialitePage", screen);
                // The first Suivant moves to the acceptance step; the second accepts, sets the
                // stored flag and goes on to the SMS popup.
                Assert.Contains("J'ACCEPTE", phone.Do("tap txtSuivant"));
                screen = phone.Do("tap txtSuivant");
                Assert.Contains("ValidationSMSPopUp", screen);
                Assert.True(user.HasAcceptedCNDPMobile);
            }
            using (var phone = app.Phone())
            {
                var screen = Gateway(phone, "yidrissi", "Youssef2026!");
                // Signing in again skips the notice but still asks for the SMS code.
                Assert.DoesNotContain("ConfidentialitePage", screen);
                Assert.Contains("ValidationSMSPopUp", screen);
            }
        }

        [Fact]
        public async Task PrivacyNoticeIsReadFromTheProfile()
        {
            using var phone = await app.SignInAsync("salaoui", "Samira2026!");
            phone.Do("tap Profil");
            phone.Do("tap BtnConfidentialite");
            var screen = phone.WaitFor("Conformément à la loi n° 09-08");
            // From the profile the notice opens as a modal; two Suivant taps reach TERMINER and
            // then return to the profile.
            Assert.Contains("modal ConfidentialitePage", screen);
            phone.Do("tap txtSuivant");
            Assert.Contains("TERMINER", phone.Screen());
            Assert.Contains("ProfilPage", phone.Do("tap txtSuivant"));
        }

        [Fact]
        public void SignInHelpShowsItsTwoSlides()
        {
            using var phone = app.Phone();
            phone.WaitFor("field username");
            var screen = phone.Do("tap btnInfo");
            Assert.Contains("modal WelcomePage", screen);
            Assert.Contains("CONNEXION", screen);
            screen = phone.Do("tap txtSuivant");
            Assert.Contains("IDENTIFIANTS", screen);
            Assert.Contains("TERMINER", screen);
            screen = phone.Do("tap txtSuivant");
            Assert.DoesNotContain("WelcomePage", screen);
            Assert.Contains("field username", screen);
        }
    }
}
