/*
 * Exercises the administrative-data screens: viewing the profile, spouse and children, the history
 * of change requests, and sending birth, marriage, address and bank-account changes with attached
 * files. Most change tests sign in an employee with a four-character matricule, go through the "+"
 * of his data to the list of change services, open one tile and fill its form with phone commands.
 * Files are written to the temp folder and attached by answering the file chooser with their path.
 * Results are checked on the history page and on the last request the store holds for the matching
 * service code, and Toasts records messages that replace one another on screen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using Xunit;
using ZalnoZo.Phone;

namespace ZalnoZo.XForms.Tests
{
    [Collection("app")]
    public class DonneesAdministrativesTests
    {
        readonly AppFixture app;
        public DonneesAdministrativesTests(AppFixture app) => this.app = app;

        /// <summary>Keeps every toast, for messages shown one after another.</summary>
        class Toasts : UserDialogsImpl, IUserDialogs
        {
            /// <summary>
            /// Messages in the order shown; each one is still passed on to base.Toast.
            /// </summary>
            public readonly List<string> All = new();
            /// <summary>
            /// new hides the base Toast instead of overriding it, and listing IUserDialogs again on
            /// the class maps that interface's Toast to this method, so calls through
            /// UserDialogs.Instance reach it.
            /// </summary>
            public new void Toast(string message, TimeSpan? dismissTimer = null) { All.Add(message); base.Toast(message, dismissTimer); }
        }

        /// <summary>
        /// Opens the administrative data page; waitFor is the text the page shows once its data is
        /// in, such as the employee's job title.
        /// </summary>
        Task<PhoneHost> OpenAsync(string login, string password, string waitFor) =>
            app.OpenAsync(login, password, "viewEspaceAdministratif", "Données administratives", waitFor);

        /// <summary>hlahlou (4-character matricule) on the page of one change, through the "+" of his data.</summary>
        async Task<PhoneHost> StartAsync(string tile, string waitFor)
        {
            var phone = await OpenAsync("hlahlou", "Hicham2026!", "Technicien de maintenance");
            phone.Do("tap add");
            phone.WaitFor("btnNaissance");
            phone.Do("tap " + tile);
            // The "+" opens the services page, ready once the birth tile shows; the tile tapped
            // then opens its form.
            phone.WaitFor(waitFor);
            return phone;
        }

        static string TempFile(string extension, string text)
        {
            // A unique temp path ending in the given extension, which may carry a name part as "
            // RIB.pdf" does.
            var path = Path.Combine(Path.GetTempPath(), $"zz-{Guid.NewGuid():N}{extension}");
            File.WriteAllText(path, text);
            return path;
        }

        static void Attach(PhoneHost phone, string path)
        {
            phone.Do("tap main");
            phone.Do("tap File");
            phone.WaitFor("Choisir un fichier");
            phone.Do("answer " + path);
            // Attaching goes through main then File; the chooser prompt is answered with the path,
            // and the attachment view appears once the file is taken.
            phone.WaitFor("viewAttestation");
        }

        /// <summary>
        /// The employee's requests of one service code, as a list so Count and Last can be read.
        /// </summary>
        List<ZalnoZo.Server.Request> Requests(string code) => app.Store.Of(app.Store.User("hlahlou"), code);

        [Fact]
        public async Task MyDataShowsProfileSpouseAndChildren()
        {
            using var phone = await OpenAsync("salaoui", "Samira2026!", "Chargée de paie");
            var screen = phone.Screen();
            // Profile, ids, marital status, spouse and children all appear on the one page.
            foreach (var text in new[] { "Samira ALAOUI", "100234", "BE456789", "Mariée", "CONJOINTS", "Mehdi ALAOUI", "ENFANTS", "Yasmine ALAOUI" })
                Assert.Contains(text, screen);
            // Splitting the dump into lines checks that no line equals "toolbar: " exactly.
            Assert.DoesNotContain("toolbar: ", screen.Split('\n'));
        }

        [Fact]
        public async Task HistoryListsMyChangeRequestsAndSearchesAsYouType()
        {
            var user = app.Store.User("hlahlou");
            var adresse = app.Store.Add(user, "CHANG_ADRESSE", "ADMINISTRATIF", "Changement d'adresse", "Nouvelle adresse : 9 rue Atlas, Safi", "VALIDE", "Validée");
            var mariage = app.Store.Add(user, "DM", "ADMINISTRATIF", "Déclaration de mariage", "Mariage avec Nora BERRADA", "REFUS", "Refusée");
            // The certificate, though seeded under the same univers, must be left out of this
            // history.
            var attestation = app.Store.Add(user, "MELVOLIX_ETAT", "ADMINISTRATIF", "Attestations", "Attestation de salaire", "ENCOURS", "En cours");
            using var phone = await OpenAsync("hlahlou", "Hicham2026!", "Technicien de maintenance");
            phone.Do("tap Historique");
            var screen = phone.WaitFor("Demande N° : " + mariage.Id);
            Assert.Contains("Demande N° : " + adresse.Id, screen);
            Assert.DoesNotContain("Demande N° : " + attestation.Id, screen);

            // Searching filters as typed and ignores case: the spouse's surname in lower case
            // keeps only the marriage.
            screen = phone.Do("type \"\" berrada");
            Assert.Contains("Demande N° : " + mariage.Id, screen);
            Assert.DoesNotContain("Demande N° : " + adresse.Id, screen);
            // The command names the search box by the text it now holds; an unmatched word shows
            // the empty message.
            Assert.Contains("Aucun résultat trouvé", phone.Do("type berrada zzzz"));
        }

        [Fact]
        public async Task StartAChangeShowsItsServices()
        {
            // The phone number tile leads to a page saying the service isn't available yet, which
            // still lists the four other change tiles.
            using var phone = await StartAsync("btnNumPhone", "Ce service sera bientôt disponible");
            var screen = phone.Screen();
            Assert.Contains("ServiceMajPage", screen);
            foreach (var tile in new[] { "Déclarer une naissance", "Déclarer un mariage", "Changement d'adresse", "Changement de RIB" })
                Assert.Contains(tile, screen);
        }

        [Fact]
        public async Task DeclareABirthWithItsCertificate()
        {
            using var phone = await StartAsync("btnNaissance", "Salma LAHLOU");
            phone.Do("type txtPrenom Adam");
            // A birth date ten days back.
            phone.Do("date datepickerDateNaissance " + DateTime.Today.AddDays(-10).ToString("yyyy-MM-dd"));
            Attach(phone, TempFile(".pdf", "Extrait d'acte de naissance"));
            phone.Do("tap ENVOYER");
            // Sending lands on the history with a row named after the child's first name and the
            // family name.
            var screen = phone.WaitFor("Naissance de Adam LAHLOU");
            Assert.Contains("HistoriqueDonnesAdministrativesPage", screen);
            var r = Requests("DECL_ENF").Last();
            // The request carries 511 under CONJOINT and the attachment typed as the birth
            // certificate.
            Assert.Equal("511", (string)r.Details["CONJOINT"]);
            Assert.Equal("Extrait d'acte de naissance", (string)r.Details["attachments"][0]["TYPE_NAME"]);
        }

        [Fact]
        public async Task DeclareAMarriageShowsEachRefusalThenSends()
        {
            using var phone = await StartAsync("btnMariage", "TYPE DE RELATION");
            // The relation picker starts on Conjoint(e); waiting for it ensures the form has
            // loaded before sending.
            Assert.Contains("picker pickerTypeRelations: Conjoint(e) [Conjoint(e)]", phone.WaitFor("picker pickerTypeRelations: Conjoint(e) ["));
            var toasts = new Toasts();
            var dialogs = UserDialogs.Instance;
            // The dialog service is swapped for Toasts only around the send and put back in
            // finally, so later tests get the usual one even if the wait throws.
            UserDialogs.Instance = toasts;
            // The last refusal is waited for with a longer timeout of 15000.
            try { phone.Do("tap ENVOYER"); phone.WaitFor("majeur à la date du mariage", 15000); }
            finally { UserDialogs.Instance = dialogs; }
            // One empty send yields four toasts in order: name, first name, CIN, then the age
            // rule, so every check runs even after an earlier one fails.
            Assert.Equal(new[] { "Le nom du conjoint est obligatoire.", "Le prénom du conjoint est obligatoire.", "La CIN du conjoint est obligatoire.",
                "Le conjoint doit être majeur à la date du mariage." }, toasts.All);
            // The refused send stored no marriage with the CIN typed below.
            Assert.DoesNotContain(Requests("DM"), r => (string)r.Details["CIN"] == "JB427351");

            phone.Do("type txtNom BERRADA");
            phone.Do("type txtPrenom Nora");
            phone.Do("type txtCIN JB427351");
            phone.Do("date dateNaissance 1992-04-18");
            // A spouse born in 1992 and a marriage one month ago pass the age rule.
            phone.Do("date dateMariage " + DateTime.Today.AddMonths(-1).ToString("yyyy-MM-dd"));
            phone.Do("tap ENVOYER");
            Assert.Contains("HistoriqueDonnesAdministrativesPage", phone.WaitFor("Mariage avec Nora BERRADA"));
        }

        [Fact]
        public async Task ChangeMyAddressInMorocco()
        {
            using var phone = await StartAsync("btnAdresse", "pickerVille");
            // The country picker starts on Maroc, which the stored request carries as MA.
            Assert.Contains("picker pickerPays: Maroc", phone.Screen());
            phone.Do("pick pickerVille Safi");
            phone.Do("type txtAdresse 21 boulevard Zerktouni");
            phone.Do("tap ENVOYER");
            // The history row joins the new address and the city.
            Assert.Contains("HistoriqueDonnesAdministrativesPage", phone.WaitFor("Nouvelle adresse : 21 boulevard Zerktouni, Safi"));
            Assert.Equal("MA", (string)Requests("CHANG_ADRESSE").Last().Details["PAYS"]);
        }

        [Fact]
        public async Task ChangeMyRibThenSeeItsDetailAndDownloadTheAttachment()
        {
            var first = "2304500000123456789012";
            // Appends two check digits that make the 24-digit number divisible by 97: with n the
            // 22 digits, key = 97 − (n·100 mod 97), so n·100 + key leaves remainder 0; a remainder
            // of 0 gives key 97, still two digits. BigInteger holds the 24 digits, beyond the
            // range of long.
            var rib = first + (97 - (int)(BigInteger.Parse(first) * 100 % 97)).ToString("00");
            // The file's name ends in " RIB.pdf" and its text holds the RIB, so the detail is
            // found by file name and the download checked by content.
            var attestation = TempFile(" RIB.pdf", "Attestation de RIB " + rib);
            using var phone = await StartAsync("btnRIB", "txtRib");
            phone.Do("type txtRib " + rib);
            Attach(phone, attestation);
            phone.Do("tap ENVOYER");
            // The history row shows the bank the RIB belongs to.
            phone.WaitFor("Nouveau RIB : CIH Bank");
            var r = Requests("CHANG_RIB").Last();

            phone.Do("row Demande N° : " + r.Id);
            var screen = phone.WaitFor(Path.GetFileName(attestation));
            Assert.Contains("ChangementRIBDetailPage", screen);
            Assert.Contains(rib, screen);
            // Tapping the unnamed target opens the attachment, and the dump reports the local path
            // it was opened from on a line starting with "opened:".
            phone.Do("tap");
            // Cuts that line after the prefix and trims it to get the path.
            var opened = phone.WaitFor("opened:").Split('\n').First(l => l.StartsWith("opened:"))["opened:".Length..].Trim();
            // The opened file holds the same text as the file attached.
            Assert.Equal(File.ReadAllText(attestation), File.ReadAllText(opened));
        }

        [Fact]
        public async Task ARequestOpensItsDetailFromTheDashboard()
        {
            // Seeded with NOM, PRENOM and CIN, so its detail page is recognised by the CIN.
            var r = app.Store.Add(app.Store.User("hlahlou"), "DM", "ADMINISTRATIF", "Déclaration de mariage", "Mariage avec Leila AMRANI", "ENCOURS", "En cours",
                new JObject { ["NOM"] = "AMRANI", ["PRENOM"] = "Leila", ["CIN"] = "AB12345" });
            using var phone = await app.SignInAsync("hlahlou", "Hicham2026!");
            phone.Do("tap Demandes");
            phone.WaitFor("Demande N° : " + r.Id);
            phone.Do("row Demande N° : " + r.Id);
            Assert.Contains("DeclarationMariageDetailPage", phone.WaitFor("AB12345"));
        }

        [Fact]
        public async Task AnAttachmentOfAForbiddenExtensionBlocksTheRequest()
        {
            // Count before, so a blocked send shows as an unchanged count.
            var count = Requests("CHANG_RIB").Count;
            using var phone = await StartAsync("btnRIB", "txtRib");
            phone.Do("type txtRib 007780000123456789012396");
            // An .exe attachment makes the send fail with an unsupported-format message, and
            // nothing is stored.
            Attach(phone, TempFile(".exe", "MZ"));
            Assert.Contains("Le format du fichier non supporté", phone.Do("tap ENVOYER"));
            Assert.Equal(count, Requests("CHANG_RIB").Count);
        }
    }
}
