/*
 * Drives the leave and absence screens through the shared app fixture: an employee asks for leave
 * on dates relative to today, searches, filters and cancels her requests, and her manager sees,
 * approves or rejects them. Dates come from DateTime.Today plus a day offset, with Day giving the
 * yyyy-MM-dd form the date commands take and From the "Du dd/MM/yyyy" text the manager list shows.
 * Each test uses its own offsets, so no two tests ask for the same days. Checks read both the
 * phone's screen dump and the requests recorded in the fixture's store.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using ZalnoZo.Phone;

namespace ZalnoZo.XForms.Tests
{
    [Collection("app")]
    public class CongesTests
    {
        readonly AppFixture app;
        public CongesTests(AppFixture app) => this.app = app;

        /// <summary>
        /// Day(3) is the date three days from today as yyyy-MM-dd; a negative count gives a past
        /// date, as the birth date uses.
        /// </summary>
        static string Day(int days) => DateTime.Today.AddDays(days).ToString("yyyy-MM-dd");
        /// <summary>
        /// The start-date text the manager's list shows for a request, used to find and open that
        /// request's row.
        /// </summary>
        static string From(int days) => $"Du {DateTime.Today.AddDays(days):dd/MM/yyyy}";

        /// <summary>salaoui on Administratif → Congés & absences: the new leave form, its types loaded.</summary>
        Task<PhoneHost> OpenForm() => app.OpenAsync("salaoui", "Samira2026!", "Administratif", "Congés & absences", "Congé annuel [");

        /// <summary>
        /// Fills type and both dates, then sends and returns the screen right after the tap, which
        /// holds any refusal message; callers that need the next page wait for it themselves.
        /// </summary>
        static string Ask(PhoneHost phone, string type, int from, int to)
        {
            phone.Do($"pick pickerTypeAbsence {type}");
            phone.Do($"date dateDu {Day(from)}");
            phone.Do($"date dateAu {Day(to)}");
            return phone.Do("tap ENVOYER");
        }

        /// <summary>salaoui asks a leave on a new phone, which then lands on her history.</summary>
        async Task<PhoneHost> Requested(string type, int from, int to)
        {
            var phone = await OpenForm();
            Ask(phone, type, from, to);
            // Waiting for the history page means the send went through before the phone is handed
            // back.
            phone.WaitFor("CongesAbsencesPage");
            return phone;
        }

        [Fact]
        public async Task RequestLeaveShowsItInTheHistory()
        {
            using var phone = await Requested("Congé annuel", 20, 22);
            // The three calendar days from offset 20 to 22 are shown as 2.5 days; the test waits
            // for that figure rather than reading the screen at once.
            var screen = phone.WaitFor("2.5 Jour(s)");
            Assert.Contains("Congé annuel", screen);
            Assert.Contains("En cours", screen);
            // The stored absence request must name the employee as owner and her manager's account
            // as approver.
            Assert.Contains(app.Store.Requests(), r => r.Owner == "salaoui" && r.CodeService == "DEM_ABSENCE" && r.Approver == "kbennani");
        }

        [Fact]
        public async Task BirthLeaveSendsTheBirthDatePicked()
        {
            using var phone = await OpenForm();
            // The type is picked first so the birth date field is on the form; Ask picks it again,
            // and the stored request shows the date stays set.
            phone.Do("pick pickerTypeAbsence Congé de naissance");
            phone.Do($"date dateNaissance {Day(-5)}");
            Ask(phone, "Congé de naissance", 80, 82);
            phone.WaitFor("CongesAbsencesPage");
            // The newest absence request of the user carries the birth date exactly as picked,
            // five days back.
            Assert.Equal(Day(-5), (string)app.Store.Requests().Last(r => r.Owner == "salaoui" && r.CodeService == "DEM_ABSENCE").Details["DATE_NAISSANCE"]);
        }

        [Fact]
        public async Task LeaveOverTheBalanceIsRefused()
        {
            using var phone = await OpenForm();
            // Days 100 to 160 exceed the balance: the refusal is on the screen returned by the
            // tap, and the form stays open.
            var screen = Ask(phone, "Congé annuel", 100, 160);
            Assert.Contains("Solde insuffisant", screen);
            Assert.Contains("NouvelleCongeAbsencePage", screen);
        }

        [Fact]
        public async Task SearchAndFilterMyLeaveRequests()
        {
            using var phone = await Requested("Congé maladie", 40, 41);
            // Back from the history to the form, so the same phone sends a second request.
            phone.Do("back");
            Ask(phone, "Absence exceptionnelle", 45, 45);
            // Each row's text is the type followed by " | ", so the checks include the bar to
            // match rows.
            var screen = phone.WaitFor("Absence exceptionnelle |");
            Assert.Contains("Congé maladie |", screen);
            // The search keeps only rows whose text contains the word.
            screen = phone.Do("type txtSearch maladie");
            Assert.Contains("Congé maladie |", screen);
            Assert.DoesNotContain("Absence exceptionnelle |", screen);
            phone.Do("tap Filtrer");
            phone.Do("tap Absence exceptionnelle");
            // The type filter then shows the exceptional absence even though the search box last
            // held "maladie", and drops the sick leave.
            screen = phone.Do("tap APPLIQUER LES FILTRES");
            Assert.Contains("Absence exceptionnelle |", screen);
            Assert.DoesNotContain("Congé maladie |", screen);
        }

        [Fact]
        public async Task CancelMyLeaveRequestFromItsDetail()
        {
            using var phone = await Requested("Congé de mariage", 50, 53);
            phone.Do("row Congé de mariage");
            var screen = phone.WaitFor("Détail Absence");
            // Days 50 to 53 count as 4 days.
            Assert.Contains("4 Jour(s)", screen);
            phone.Do("tap Annuler");
            // Cancelling asks for confirmation; after Oui the history shows a message with
            // "annulée" and the row's status Annulée.
            screen = phone.Do("answer Oui");
            Assert.Contains("annulée", phone.WaitFor("CongesAbsencesPage"));
            Assert.Contains("Annulée", phone.WaitFor("Congé de mariage"));
        }

        /// <summary>kbennani opens "Demandes d'absence" from his Manager tile.</summary>
        Task<PhoneHost> ManagerList() => app.OpenAsync("kbennani", "Karim2026!", "viewEspaceManager", "Demandes d'absence", "EspaceManagerPage");

        [Fact]
        public async Task ManagerSeesAndApprovesHisTeamsLeave()
        {
            (await Requested("Congé maladie", 60, 61)).Dispose();
            // The employee's phone was disposed once her request was sent; the manager opens his
            // list on a new phone.
            using var phone = await ManagerList();
            // The request is found by its start date, which only this test uses.
            var screen = phone.WaitFor(From(60));
            Assert.Contains("ALAOUI", screen);
            // The command addresses the search box as "" and keeps only rows matching the word.
            screen = phone.Do("type \"\" maladie");
            Assert.Contains(From(60), screen);
            Assert.DoesNotContain("Congé annuel |", screen);
            phone.Do($"row {From(60)}");
            screen = phone.WaitFor("Détail Absence");
            Assert.Contains("Samira", screen);
            phone.Do("tap Valider");
            // Validating and confirming shows a message with "validée", and a request of the
            // employee is stored as VALIDE.
            screen = phone.Do("answer Oui");
            Assert.Contains("validée", screen);
            Assert.Contains(app.Store.Requests(), r => r.Owner == "salaoui" && r.Status == "VALIDE");
        }

        [Fact]
        public async Task ManagersRefusalIsSeenByTheEmployee()
        {
            (await Requested("Congé maladie", 70, 72)).Dispose();
            // The using block disposes the manager's phone before the employee signs in on a new
            // one.
            using (var phone = await ManagerList())
            {
                phone.Do($"row {From(70)}");
                phone.WaitFor("Détail Absence");
                phone.Do("tap Rejeter");
                Assert.Contains("rejetée", phone.Do("answer Oui"));
            }
            // Sending another request lands the employee on her history, where the rejected
            // request must show as Refusée.
            using var employee = await Requested("Absence exceptionnelle", 75, 75);
            Assert.Contains("Refusée", employee.WaitFor("Refusée"));
        }
    }
}
