/*
 * Drives the phone app through the day-to-day services, site access requests and meeting room
 * bookings, and checks both the screens and the requests the server keeps. Some tests fill the
 * forms from empty, and others seed requests straight into the shared store through AddAcces and
 * AddSalle (imported statically from DayToDay together with the status codes) and then open them.
 * Every test signs in as salaoui, so requests pile up on one server across tests. After each
 * action the tests read the Request objects from the store to check the server's copy.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using ZalnoZo.Phone;
using ZalnoZo.Server;
using static ZalnoZo.Server.Endpoints.DayToDay;

namespace ZalnoZo.XForms.Tests
{
    /// <summary>
    /// The "app" collection gives every test the one AppFixture server, and the assembly turns off
    /// parallel runs, so no two tests add requests at the same time.
    /// </summary>
    [Collection("app")]
    public class DayToDayTests
    {
        readonly AppFixture app;
        public DayToDayTests(AppFixture app) => this.app = app;

        /// <summary>
        /// Tomorrow at midnight, computed once for the class; Jour is its yyyy-MM-dd text, the way
        /// the phone's date fields print it.
        /// </summary>
        static readonly DateTime Demain = DateTime.Today.AddDays(1);
        static readonly string Jour = Demain.ToString("yyyy-MM-dd");

        /// <summary>An icon-only button or toolbar item, by its image; the first unnamed one when the screen shows no image names.</summary>
        static string TapIcon(PhoneHost phone, string icon)
        {
            // When the phone answers that no element has that image name, "tap " with an empty
            // name taps the first unnamed button instead.
            var screen = phone.Do("tap " + icon);
            return screen.StartsWith("!! nothing named") ? phone.Do("tap ") : screen;
        }

        /// <summary>Adds the visitor Tazi Ali through the add button and the visitor popup.</summary>
        static string AddVisitor(PhoneHost phone)
        {
            // Nom comes before Prenom, so the list row the caller checks reads "Tazi Ali"; the
            // returned screen is the one after AJOUTER.
            Assert.Contains("popup NouvelleVisiteurPopup", phone.Do("tap addDarkBlue"));
            foreach (var field in new[] { "txtNom Tazi", "txtPrenom Ali", "txtEntrepriseOrganisme Acme", "txtFonction Auditeur", "txtNbrPieceIdentite AB123" })
                phone.Do("type " + field);
            return phone.Do("tap AJOUTER");
        }

        /// <summary>
        /// Waits for the request's row on the Demandes tab, expects its short-detail popup, then
        /// taps the eye icon to reach the full edit page and returns that screen.
        /// </summary>
        static string OpenFromDashboard(PhoneHost phone, Request r, string popup)
        {
            phone.Do("tap Demandes");
            phone.WaitFor("Demande N° : " + r.Id);
            Assert.Contains("popup " + popup, phone.Do("row Demande N° : " + r.Id));
            return TapIcon(phone, "iconEyeWhite.png");
        }

        /// <summary>
        /// Seeds salaoui's site access request without the UI: a visit tomorrow from 08:00 to
        /// 12:00, access 2 and a single visitor, Nadia Berrada, in the given status.
        /// </summary>
        Request Acces(string status, string entite = "DSI") => AddAcces(app.Store, app.Store.User("salaoui"), JObject.FromObject(new
        {
            EntiteHote = entite, SelectedAcces = new[] { 2 }, IdVP = 302, DateHeureDebutVisite = Demain.AddHours(8), DateHeureFinVisite = Demain.AddHours(12),
            Visiteurs = new[] { new { NomPrenomVisiteur = "Nadia Berrada", NumeroPieceIdentite = "X1", EntrepriseOrganisme = "Audit SA", FonctionVisiteur = "Auditrice" } }
        }), status);

        /// <summary>
        /// Seeds salaoui's booking tomorrow from 14:00 to 15:00, with times as "HH:mm:ss" text,
        /// NombrePersonne 3 and one listed person.
        /// </summary>
        Request Salle(string status, string objet = "Point projet") => AddSalle(app.Store, app.Store.User("salaoui"), JObject.FromObject(new
        {
            Entite = "DSI", ObjectReunion = objet, IdVP = 301, DateDebutReunion = Demain, DateFinReunion = Demain, HeureDebutReunion = "14:00:00", HeureFinReunion = "15:00:00",
            MoyenSalleReunionSelectedList = new[] { 2 }, NombrePersonne = 3, ListePersonnes = new[] { new { NomPrenom = "Omar Tazi", EntrepriseOrganisme = "ZalnoZo" } }
        }), status);

        [Fact]
        public async Task RequestSiteAccessForVisitors()
        {
            // No screen to wait for here, because the next line waits for the filled end time,
            // which shows that the defaults have arrived.
            using var phone = await app.OpenAsync("salaoui", "Samira2026!", "viewEspaceDa2Day", "Accès Site", null);
            var screen = phone.WaitFor("time dateHeureFin: 17:00"); // the server's defaults
            Assert.Contains("NouvelleAccesSitePage", screen);
            Assert.Contains("Casablanca - Siège", screen);
            Assert.Contains($"date dateDebut: {Jour}", screen);
            Assert.Contains("time dateHeuredebut: 09:00", screen);
            // The new end time is checked later as tomorrow plus 16 hours in the saved details.
            phone.Do("date dateHeureFin 16:00");
            phone.Do("tap Laboratoire");
            // Sending with no visitor is refused with a message and nothing is added.
            Assert.Contains("Merci d'ajouter au moins un visiteur.", phone.Do("tap ENVOYER"));

            Assert.Contains("Tazi Ali", AddVisitor(phone)); // no responsable picked yet
            phone.Do("tap iconHistory.png");
            // The visitor added before a responsable was picked is still listed after going to the
            // history page and back.
            Assert.Contains("Tazi Ali", phone.Do("back")); // still listed when the page shows again
            phone.Do("pick pickerTypeResponsable BENNANI");
            screen = phone.Do("tap ENVOYER");
            Assert.Contains("AccesSitePage", screen);
            Assert.Contains("Votre demande d'accès a été envoyée.", screen);

            // Add hands out ascending ids and keeps insertion order, so Last() is the request this
            // test just sent.
            var r = app.Store.Of(app.Store.User("salaoui"), "DemandeAcces").Last();
            Assert.Contains("Demande N° : " + r.Id, screen);
            Assert.Equal(EnCours, r.Status);
            Assert.Equal("Tazi Ali", (string)r.Details["Visiteurs"][0]["NomPrenomVisiteur"]);
            // Json.NET reads JSON integers as long, hence 4L; the list holds only the access
            // tapped on this form.
            Assert.Equal(new[] { 4L }, r.Details["SelectedAcces"].Select(x => (long)x));
            Assert.Equal(Demain.AddHours(16), (DateTime)r.Details["DateHeureFinVisite"]);
            Assert.Equal("Casablanca - Siège", (string)r.Details["EntiteHote"]);
        }

        [Fact]
        public async Task ListAndSearchMySiteAccessRequests()
        {
            // Two requests in progress and one draft; the history list must show the first two and
            // leave out the draft.
            Request first = Acces(EnCours, "Logistique"), second = Acces(EnCours, "Finance"), draft = Acces(Brouillon);
            using var phone = await app.OpenAsync("salaoui", "Samira2026!", "viewEspaceDa2Day", "Accès Site", "NouvelleAccesSitePage");
            var screen = TapIcon(phone, "iconHistory.png");
            Assert.Contains("Demande N° : " + first.Id, screen);
            Assert.Contains("Demande N° : " + second.Id, screen);
            Assert.DoesNotContain("Demande N° : " + draft.Id, screen);

            // Searching by the second id leaves only its row, so its host entity "Finance" shows
            // and "Logistique" does not.
            screen = phone.Do("type txtSearch " + second.Id);
            Assert.Contains("Finance", screen);
            Assert.DoesNotContain("Logistique", screen);
        }

        [Fact]
        public async Task SeeEditAndSendASiteAccessDraft()
        {
            var r = Acces(Brouillon);
            using var phone = await app.SignInAsync("salaoui", "Samira2026!");
            var screen = OpenFromDashboard(phone, r, "ShortAccesSiteDetailPopup");
            Assert.Contains("AccesSiteEditPage", screen);
            Assert.Contains("Nadia Berrada", screen);
            // The seeded 08:00 start shows on the edit page, and a draft of this kind offers
            // btnSend.
            Assert.Contains("time dateHeuredebut: 08:00", screen);
            Assert.Contains("btnSend", screen);

            phone.Do("type txtEntite DSI Casablanca");
            // 07:00 is before the 08:00 start, so saving is refused and the page stays open.
            phone.Do("date dateHeureFin 07:00");
            screen = phone.Do("tap btnSave");
            Assert.Contains("La fin de la visite doit être postérieure à son début.", screen);
            Assert.Contains("AccesSiteEditPage", screen);
            phone.Do("date dateHeureFin 11:00");
            Assert.Contains("Tazi Ali", AddVisitor(phone));
            Assert.Contains("Votre demande a été enregistrée.", phone.Do("tap btnSave"));
            // r is the store's own object, so these checks see the saved changes without a new
            // lookup.
            Assert.Equal("DSI Casablanca", (string)r.Details["EntiteHote"]);
            Assert.Equal(new[] { "Nadia Berrada", "Tazi Ali" }, r.Details["Visiteurs"].Select(v => (string)v["NomPrenomVisiteur"]));
            Assert.Equal(Demain.AddHours(11), (DateTime)r.Details["DateHeureFinVisite"]);

            OpenFromDashboard(phone, r, "ShortAccesSiteDetailPopup");
            // Sending the saved draft moves it to EnCours; after that the page offers only
            // btnCancel.
            Assert.Contains("Votre demande d'accès a été envoyée.", phone.Do("tap btnSend"));
            Assert.Equal(EnCours, r.Status);
            screen = OpenFromDashboard(phone, r, "ShortAccesSiteDetailPopup");
            Assert.Contains("btnCancel", screen);
            Assert.DoesNotContain("btnSend", screen);
            Assert.DoesNotContain("btnSave", screen);
        }

        [Fact]
        public async Task ACancelledSiteAccessRequestNoLongerOffersItsActions()
        {
            var r = Acces(EnCours);
            using var phone = await app.SignInAsync("salaoui", "Samira2026!");
            OpenFromDashboard(phone, r, "ShortAccesSiteDetailPopup");
            // Cancelling an in-progress request gives it the Annulee status.
            Assert.Contains("Votre demande a été annulée.", phone.Do("tap btnCancel"));
            Assert.Equal(Annulee, r.Status);

            var screen = OpenFromDashboard(phone, r, "ShortAccesSiteDetailPopup");
            Assert.Contains("AccesSiteEditPage", screen);
            // A cancelled request opens read-only: none of the four action buttons is shown.
            foreach (var button in new[] { "btnSend", "btnSave", "btnCancel", "btnDelete" })
                Assert.DoesNotContain(button, screen);
        }

        [Fact]
        public async Task BookAMeetingRoom()
        {
            using var phone = await app.OpenAsync("salaoui", "Samira2026!", "viewEspaceDa2Day", "Salles de Réunions", null);
            var screen = phone.WaitFor("NouvelleSalleReunionPage");
            Assert.Contains("NouvelleSalleReunionPage", screen);
            phone.Do("pick pickerTypeResponsable AMRANI");
            phone.Do("type txtEntite Direction RH");
            phone.Do("type txtObjectReunion Revue budget");
            // Ticking this equipment makes the saved MoyenSalleReunionSelectedList exactly [1].
            phone.Do("tap Vidéoprojecteur");
            // Together with the participant added in the popup, this leaves NombrePersonne at 2
            // when the booking is saved.
            phone.Do("tap +");
            Assert.Contains("popup NouvelleParticipantPopup", phone.Do("tap addDarkBlue.png"));
            phone.Do("type txtNom Idrissi");
            phone.Do("type txtPrenom Youssef");
            phone.Do("type txtEntretienOrganisme ZalnoZo");
            Assert.Contains("Idrissi Youssef", phone.Do("tap AJOUTER"));
            phone.Do("date dateHeuredebut 10:00");
            phone.Do("date dateHeureFin 09:00");
            // An end at 09:00 against a 10:00 start is refused before anything is sent.
            Assert.Contains("La fin de la réunion doit être postérieure à son début.", phone.Do("tap ENVOYER"));

            phone.Do("date dateHeureFin 12:00");
            screen = phone.Do("tap ENVOYER");
            Assert.Contains("SalleReunionPage", screen);
            var r = app.Store.Of(app.Store.User("salaoui"), "ReservationSalleReunion").Last();
            Assert.Contains("Demande N° : " + r.Id, screen);
            Assert.Contains("Revue budget", screen);
            Assert.Equal(EnCours, r.Status);
            Assert.Equal(new[] { 1L }, r.Details["MoyenSalleReunionSelectedList"].Select(x => (long)x));
            // Meeting times are saved as "HH:mm:ss" text, while site access visits keep full
            // DateTime values.
            Assert.Equal("12:00:00", (string)r.Details["HeureFinReunion"]);
            Assert.Equal(2, (int)r.Details["NombrePersonne"]);
        }

        [Fact]
        public async Task ListAndSearchMyMeetingRoomBookings()
        {
            Request first = Salle(EnCours, "Comité achats"), second = Salle(EnCours, "Atelier sécurité");
            using var phone = await app.OpenAsync("salaoui", "Samira2026!", "viewEspaceDa2Day", "Salles de Réunions", "NouvelleSalleReunionPage");
            var screen = TapIcon(phone, "iconHistory.png");
            Assert.Contains("Comité achats", screen);
            Assert.Contains("Atelier sécurité", screen);

            // The lower-case "atelier" still finds "Atelier sécurité", so the search ignores case;
            // the other booking's row drops out.
            screen = phone.Do("type txtSearch atelier");
            Assert.Contains("Demande N° : " + second.Id, screen);
            Assert.DoesNotContain("Demande N° : " + first.Id, screen);
        }

        [Fact]
        public async Task SeeEditAndCancelAMeetingRoomBooking()
        {
            var r = Salle(Brouillon);
            using var phone = await app.SignInAsync("salaoui", "Samira2026!");
            var screen = OpenFromDashboard(phone, r, "ShortSalleReunionDetailPopup");
            Assert.Contains("SalleReunionEditPage", screen);
            Assert.Contains("Omar Tazi", screen);
            Assert.Contains("time dateHeuredebut: 14:00", screen);
            // A meeting room draft offers no btnSend, unlike a site access draft.
            Assert.DoesNotContain("btnSend", screen);

            phone.Do("type txtObjectReunion Point projet final");
            phone.Do("date dateHeureFin 13:00");
            screen = phone.Do("tap btnSave");
            Assert.Contains("La fin de la réunion doit être postérieure à son début.", screen);
            Assert.Contains("SalleReunionEditPage", screen);
            phone.Do("date dateHeureFin 15:00");
            // The + button counts up from the saved NombrePersonne of 3, so one tap gives 4.
            Assert.Contains("txtNbrParticipants: 4", phone.Do("tap +")); // from the 3 saved
            phone.Do("tap btnSave");
            Assert.Equal("Point projet final", (string)r.Details["ObjectReunion"]);
            Assert.Equal(4, (int)r.Details["NombrePersonne"]);
            // Saving changes the fields but leaves the booking a draft.
            Assert.Equal(Brouillon, r.Status);

            OpenFromDashboard(phone, r, "ShortSalleReunionDetailPopup");
            // Cancelling the draft sets Annulee, after which neither save nor cancel is offered.
            phone.Do("tap btnCancel");
            Assert.Equal(Annulee, r.Status);
            screen = OpenFromDashboard(phone, r, "ShortSalleReunionDetailPopup");
            Assert.DoesNotContain("btnSave", screen);
            Assert.DoesNotContain("btnCancel", screen);
        }
    }
}
