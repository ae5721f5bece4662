// Stands in for the company's backend: Administratif leave and absences (types, balances, requests, workflow) and the manager's approvals.
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace ZalnoZo.Server.Endpoints
{
    public static class Conges
    {
        const string Code = "DEM_ABSENCE", P = "/mobileapi/Administratif/";
        const string Pending = "ENCOURS", Valid = "VALIDE", Refused = "REFUS", Cancelled = "Annulée";
        static readonly Dictionary<string, string> Labels = new() { [Pending] = "En attente validation manager", [Valid] = "Validée", [Refused] = "Refusée", [Cancelled] = "Annulée" };
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static void Map(WebApplication app, Store store)
        {
            Api.Post(app, store, P + "InitAbsence", c =>
            {
                var profile = c.Body?.ToString();
                if (profile != "EMPLOYE" && profile != "MANAGER") return Api.Fail("Profil inconnu.");
                var year = $"01/01/{DateTime.Today.Year}";
                return Api.Ok(new
                {
                    ListMessages = new object[0],
                    ListSteps = new[] { new { Code = "1", Libelle = "Envoyer" } },
                    ListeIFC = new[] { new { DateEffet = year, IsDejaPercu = IfcTaken(c, null) ? "Y" : "N" } },
                    SoldeAbsence = Types(c).Where(t => t["Droit"] != null).Select(t => new
                    {
                        TypeAbsenceId = (int)t["Code"], DateEffet = year, TypeAbsence = (string)t["Libelle"], Droit = (double)t["Droit"],
                        Reliquat = (double?)t["Reliquat"] ?? 0, TotalConsomme = Used(c, t, null), TotalReport = 0,
                        MinAutorise = (string)t["MinAutorise"], MaxAutorise = (string)t["MaxAutorise"]
                    }),
                    HistoriqueAbsence = c.Store.Of(c.User, Code).Where(r => r.Status == Valid).OrderByDescending(r => Day(r, "DATE_START")).Select(r => new
                    {
                        DateDebut = Day(r, "DATE_START").ToString("dd/MM/yyyy"), DateFin = Day(r, "DATE_END").ToString("dd/MM/yyyy"), Duree = (double)r.Details["DUREE"],
                        TypeAbsence = (string)r.Details["TYPE_ABSENCE"], TypeAbsenceId = (int)r.Details["ABSENCE_ATTENDANCE_TYPE_ID"], TypeDemande = "Demande mobile"
                    }),
                    ListTypesAbsences = Types(c).Select(t => new { Libelle = (string)t["Libelle"], Code = (string)t["Code"], MinAutorise = (string)t["MinAutorise"], MaxAutorise = (string)t["MaxAutorise"] })
                });
            });

            Api.Post(app, store, P + "DemanderAbsence", c =>
            {
                var d = c.Body?["DemandeCongeDetails"] as JObject ?? new JObject();
                var errors = new List<string>();
                var type = Types(c).FirstOrDefault(t => (string)t["Code"] == (string)d["ABSENCE_ATTENDANCE_TYPE_ID"]);
                DateTime? start = Date(d["DATE_START"]), end = Date(d["DATE_END"]);
                if (c.Arg("StepId") != "1") errors.Add("Etape de workflow inconnue.");
                if (type == null) errors.Add("Type d'absence inconnu.");
                if (start == null || end == null) errors.Add("Merci de renseigner les dates de début et de fin.");
                if (errors.Any()) return Refuse(errors);
                var half = type["HalfDays"] != null;
                string am = half ? (string)d["DEPART_AM_PM"] ?? "M" : "", pm = half ? (string)d["END_AM_PM"] ?? "M" : "";
                var (from, to) = Span(start.Value, end.Value, am, pm);
                var days = to - from;
                if (end < start) errors.Add("La date de fin doit être postérieure à la date de début.");
                else if (days <= 0) errors.Add("La demi-journée de fin doit suivre celle du début.");
                if (start < DateTime.Today) errors.Add("La date de début ne peut pas être passée.");
                if (errors.Any()) return Refuse(errors);
                var label = (string)type["Libelle"];
                if (double.TryParse((string)type["MinAutorise"], NumberStyles.Float, Inv, out var min) && days < min)
                    errors.Add($"{label} : {min.ToString(Inv)} jour(s) au minimum.");
                if (double.TryParse((string)type["MaxAutorise"], NumberStyles.Float, Inv, out var max) && days > max)
                    errors.Add($"{label} : {max.ToString(Inv)} jour(s) au maximum.");
                var balance = Balance(c, type);
                if (balance != null && days > Left(c, balance))
                    errors.Add($"Solde insuffisant : {Left(c, balance).ToString(Inv)} jour(s) disponible(s) pour {balance["Libelle"]}.");
                if (c.Store.Of(c.User, Code).Any(r => Active(r) && from < Span(r).to && Span(r).from < to))
                    errors.Add("Vous avez déjà une demande d'absence sur cette période.");
                var ifc = type["Ifc"] != null ? ((string)d["IFC"] == "N" ? "N" : "Y") : "";
                if (ifc == "Y" && IfcTaken(c, null)) errors.Add("L'indemnité forfaitaire de congé a déjà été demandée.");
                var birth = type["BirthDate"] != null ? Date(d["DATE_NAISSANCE"]) : null;
                if (type["BirthDate"] != null && (birth == null || birth > DateTime.Today)) errors.Add("Merci de renseigner une date de naissance passée.");
                if (errors.Any()) return Refuse(errors);
                var details = new JObject
                {
                    ["ABSENCE_ATTENDANCE_TYPE_ID"] = (int)type["Code"], ["TYPE_ABSENCE"] = label, ["DATE_START"] = start.Value.ToString("yyyy-MM-dd"),
                    ["DATE_END"] = end.Value.ToString("yyyy-MM-dd"), ["DEPART_AM_PM"] = am, ["END_AM_PM"] = pm, ["IFC"] = ifc,
                    ["DATE_NAISSANCE"] = birth?.ToString("yyyy-MM-dd"), ["DUREE"] = days, ["ABSENCE_ATTENDANCE_ID"] = 0
                };
                var r = c.Store.Add(c.User, Code, "ADMINISTRATIF", "Congés & absences",
                    $"{label} : {days.ToString(Inv)} jour(s) du {start:dd/MM/yyyy} au {end:dd/MM/yyyy}", Pending, Labels[Pending], details, c.User.Manager);
                return Done(r, "Votre demande d'absence a été envoyée.");
            });

            Api.Post(app, store, P + "ListeAbsences", c => Api.Ok(c.Store.Of(c.User, Code).Select(r => Row(c, r)).ToList()));

            Api.Post(app, store, P + "ListeAbsencesManager", c =>
            {
                if (!c.User.IsManager) return Api.Fail("Cet espace est réservé aux managers.");
                var all = c.Body?["valide"]?.Type == JTokenType.Boolean && (bool)c.Body["valide"];
                return Api.Ok(c.Store.Requests(r => r.CodeService == Code && IsTeam(c, r) && (r.Approver == c.User.Login || all && r.Status != Cancelled))
                    .OrderByDescending(r => r.Updated).Select(r => Row(c, r)).ToList());
            });

            Api.Post(app, store, P + "AbsenceDetails", c =>
            {
                var r = Find(c, c.Arg("TrId"), c.Arg("Profile") == "MANAGER");
                return r == null ? Api.Fail("Demande d'absence introuvable.") : Api.Ok(new
                {
                    ListeAbences = new[] { Detail(c, r) },
                    ListeWorkflowHistorique = r.History.Select(h => new { DateStatut = h.Date.ToString("dd/MM/yyyy HH:mm"), StatutLibelle = h.Status,
                        Commentaire = h.Comment, DateCommentaire = h.Comment == null ? null : h.Date.ToString("dd/MM/yyyy HH:mm") }),
                    ListSteps = Steps(c, r)
                });
            });

            Api.Post(app, store, P + "AbsenceValideDetails", c =>
            {
                var id = c.Arg("TrId");
                var r = c.Store.Requests(x => x.CodeService == Code && x.Status == Valid && (string)x.Details["ABSENCE_ATTENDANCE_ID"] == id).FirstOrDefault();
                if (r != null && r.Owner != c.User.Login && !(c.Arg("Profile") == "MANAGER" && c.User.IsManager && IsTeam(c, r))) r = null;
                return r == null ? Api.Fail("Absence introuvable.") : Api.Ok(Detail(c, r));
            });

            Api.Post(app, store, P + "ExecuteActionManager", c =>
            {
                var r = c.Arg("CodeProcess") == Code ? Find(c, c.Arg("TrId"), c.Arg("Profile") == "MANAGER") : null;
                if (r == null) return Refuse(new() { "Demande d'absence introuvable." });
                var step = Steps(c, r).FirstOrDefault(s => s.Code == c.Arg("StepId"));
                if (step == null) return Refuse(new() { "Cette action n'est pas possible pour cette demande." });
                var status = step.Code == "3" ? Cancelled : step.Code == "4" ? Valid : Refused;
                r.SetStatus(status, Labels[status], c.Arg("Comment"), c.User);
                r.Approver = null;
                if (status == Valid) r.Details["ABSENCE_ATTENDANCE_ID"] = 70000 + r.Id;
                return Done(r, status == Cancelled ? "Votre demande d'absence a été annulée." : status == Valid ? "La demande d'absence a été validée." : "La demande d'absence a été rejetée.");
            });
        }

        sealed record Step(string Code, string Libelle);

        static IEnumerable<JObject> Types(Call c) => c.Store.Ref("leaveTypes").Cast<JObject>();
        /// <summary>The type whose balance a type uses ("Solde": another code), null when the type has no balance.</summary>
        static JObject Balance(Call c, JObject type)
        {
            var code = (string)type["Solde"] ?? (string)type["Code"];
            return Types(c).FirstOrDefault(t => (string)t["Code"] == code && t["Droit"] != null);
        }
        static bool Active(Request r) => r.Status == Pending || r.Status == Valid;
        /// <summary>Days taken or asked (pending and validated) on a balance.</summary>
        static double Used(Call c, JObject balance, Request except) => c.Store.Of(c.User, Code)
            .Where(r => r != except && Active(r) && (string)Balance(c, Types(c).First(t => (int)t["Code"] == (int)r.Details["ABSENCE_ATTENDANCE_TYPE_ID"]))?["Code"] == (string)balance["Code"])
            .Sum(r => (double)r.Details["DUREE"]);
        static double Left(Call c, JObject balance) => (double)balance["Droit"] + ((double?)balance["Reliquat"] ?? 0) - Used(c, balance, null);
        static bool IfcTaken(Call c, Request except) => c.Store.Of(c.User, Code).Any(r => r != except && Active(r) && (string)r.Details["IFC"] == "Y");

        static DateTime? Date(JToken t)
        {
            var s = t?.Type == JTokenType.Date ? ((DateTime)t).ToString("yyyy-MM-dd") : (string)t;
            return s != null && s.Length >= 10 && DateTime.TryParseExact(s[..10], "yyyy-MM-dd", Inv, DateTimeStyles.None, out var d) ? d : null;
        }
        static DateTime Day(Request r, string field) => Date(r.Details[field]).Value;
        /// <summary>The leave as days from day 0: it starts at the day's start, or noon ("A"), and ends at the last day's noon ("M") or end.</summary>
        static (double from, double to) Span(DateTime start, DateTime end, string am, string pm) =>
            ((start - DateTime.MinValue).TotalDays + (am == "A" ? 0.5 : 0), (end - DateTime.MinValue).TotalDays + (pm == "M" ? 0.5 : 1));
        static (double from, double to) Span(Request r) => Span(Day(r, "DATE_START"), Day(r, "DATE_END"), (string)r.Details["DEPART_AM_PM"], (string)r.Details["END_AM_PM"]);

        static bool IsTeam(Call c, Request r) => string.Equals(c.Store.User(r.Owner)?.Manager, c.User.Login, StringComparison.OrdinalIgnoreCase);

        /// <summary>A request the user may see: his own, or (as manager) one of his team's.</summary>
        static Request Find(Call c, string id, bool manager)
        {
            var r = long.TryParse(id, out var n) ? c.Store.Get(n) : null;
            if (r == null || r.CodeService != Code) return null;
            return r.Owner == c.User.Login || (manager || r.Approver == c.User.Login) && c.User.IsManager && IsTeam(c, r) ? r : null;
        }

        /// <summary>The author may cancel a pending request; the manager it waits for may validate or reject it.</summary>
        static List<Step> Steps(Call c, Request r) =>
            r.Status != Pending ? new List<Step>()
            : r.Approver == c.User.Login ? new List<Step> { new("4", "Valider"), new("5", "Rejeter") }
            : r.Owner == c.User.Login ? new List<Step> { new("3", "Annuler") } : new List<Step>();

        static object Row(Call c, Request r)
        {
            var owner = c.Store.User(r.Owner);
            var absence = (int)r.Details["ABSENCE_ATTENDANCE_ID"];
            return new
            {
                TrId = r.Id.ToString(), AbsenceId = absence == 0 ? null : absence.ToString(), owner?.Nom, owner?.Prenom,
                DateDebut = Day(r, "DATE_START"), DateFin = Day(r, "DATE_END"), r.CodeService, CodeUnivers = 1, Contenu = (string)r.Details["TYPE_ABSENCE"],
                r.ServiceName, DateInformation = r.Updated, CodeCategorieStatut = r.Status, LibelleStatut = r.StatusLabel,
                NbrJours = ((double)r.Details["DUREE"]).ToString(Inv)
            };
        }

        static object Detail(Call c, Request r)
        {
            var owner = c.Store.User(r.Owner);
            var d = r.Details;
            return new
            {
                PK_ID = r.Id, TR_ID = r.Id, ABSENCE_ATTENDANCE_TYPE_ID = (int)d["ABSENCE_ATTENDANCE_TYPE_ID"], ABSENCE_ATTENDANCE_ID = (int)d["ABSENCE_ATTENDANCE_ID"],
                DATE_START = Day(r, "DATE_START"), DATE_END = Day(r, "DATE_END"), IFC = (string)d["IFC"],
                DATE_NAISSANCE = Date(d["DATE_NAISSANCE"]) ?? DateTime.MinValue, DEPART_AM_PM = (string)d["DEPART_AM_PM"], END_AM_PM = (string)d["END_AM_PM"],
                ANNULABLE = r.Status == Pending && r.Owner == c.User.Login ? "Y" : "N", MATRICULE = owner.Matricule, NOM = owner.Nom, PRENOM = owner.Prenom,
                DATE_DEBUT = Day(r, "DATE_START"), DATE_FIN = Day(r, "DATE_END"), DUREE = (double)d["DUREE"], TYPE_ABSENCE = (string)d["TYPE_ABSENCE"],
                STATUT = r.StatusLabel, WF_STATUS_NAME = r.StatusLabel, WK_STATUS_CODE = r.Status, CREATEUR = owner.Login, DATE_DEMANDE = r.Created,
                IsManager = r.Owner != c.User.Login, IsAnnulable = r.Status == Pending && r.Owner == c.User.Login
            };
        }

        static IResult Refuse(List<string> errors) => Api.Fail(errors[0],
            new { RESPONSE_CODE = "KO", RESPONSE_MESSAGE = string.Join(" ", errors), RESPONSE_ERRORS = errors.Select(e => new { ERROR_MESSAGE = e }), TR_ID = (string)null });

        static IResult Done(Request r, string message) =>
            Api.Ok(new { RESPONSE_CODE = "OK", RESPONSE_MESSAGE = message, RESPONSE_ERRORS = new object[0], TR_ID = r.Id.ToString() }, message);
    }
}
