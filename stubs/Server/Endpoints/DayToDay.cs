// Stands in for the company's backend: Day to Day site-access requests (DemandeAcces) and meeting-room bookings (DemandeSalleReunion).
using Newtonsoft.Json.Linq;

namespace ZalnoZo.Server.Endpoints
{
    public static class DayToDay
    {
        public const string Acces = "DemandeAcces", Salle = "ReservationSalleReunion", Brouillon = "Brouillon", EnCours = "ENCOURS", Annulee = "Annulée";

        static string Label(string status) => status == EnCours ? "En cours" : status;
        static JObject Vp(Store s, JToken id) => s.Ref("visitResponsibles").OfType<JObject>().FirstOrDefault(v => (long)v["IdVP"] == ((long?)id ?? 0));
        static string VpName(Store s, JToken id) => Vp(s, id) is JObject v ? $"{v["Prenom"]} {v["Nom"]}" : null;
        static string Name(Store s, Request r) => s.User(r.Owner) is User u ? $"{u.Prenom} {u.Nom}" : r.Owner;
        static DateTime At(JToken date, JToken time) => ((DateTime)date).Date + TimeSpan.Parse((string)time ?? "0");
        static object Chronologie(Request r) => r.History.Select(h => new { Date = h.Date, Libelle = h.Status });
        static long[] Ids(JToken list) => (list as JArray)?.Select(x => (long)x).ToArray() ?? new long[0];

        /// <summary>A site-access request of DtoApiAccesSiteCreateInput's fields, or the reason it is refused.</summary>
        public static string CheckAcces(Store s, JObject d)
        {
            if (string.IsNullOrWhiteSpace((string)d["EntiteHote"])) return "Merci de renseigner l'entité hôte.";
            var zones = s.Ref("accessZones").Select(z => (long)z["ZoneId"]).ToHashSet();
            var selected = Ids(d["SelectedAcces"]);
            if (selected.Length == 0 || !selected.All(zones.Contains)) return "Merci de sélectionner au moins une zone d'accès.";
            if (!(d["Visiteurs"] is JArray v) || v.Count == 0) return "Merci d'ajouter au moins un visiteur.";
            if (v.Any(x => string.IsNullOrWhiteSpace((string)x["NomPrenomVisiteur"]) || string.IsNullOrWhiteSpace((string)x["NumeroPieceIdentite"])))
                return "Veuillez renseigner les informations sur les visiteurs.";
            var debut = (DateTime)d["DateHeureDebutVisite"];
            if ((DateTime)d["DateHeureFinVisite"] <= debut) return "La fin de la visite doit être postérieure à son début.";
            if (debut < DateTime.Today) return "La visite ne peut pas commencer dans le passé.";
            if (((long?)d["IdVP"] ?? 0) != 0 && Vp(s, d["IdVP"]) == null) return "Responsable inconnu.";
            return null;
        }

        /// <summary>A meeting-room booking of DtoApiDemandeReservationSalleReunion's fields, or the reason it is refused.</summary>
        public static string CheckSalle(Store s, JObject d)
        {
            if (string.IsNullOrWhiteSpace((string)d["Entite"])) return "Merci de renseigner l'entité.";
            if (!(d["ListePersonnes"] is JArray p) || p.Count == 0) return "Merci de renseigner les participants.";
            var moyens = s.Ref("roomEquipment").Select(m => (long)m["Id"]).ToHashSet();
            var selected = Ids(d["MoyenSalleReunionSelectedList"]);
            if (selected.Length == 0 || !selected.All(moyens.Contains)) return "Merci de sélectionner un moyen à prévoir.";
            var debut = At(d["DateDebutReunion"], d["HeureDebutReunion"]);
            if (At(d["DateFinReunion"], d["HeureFinReunion"]) <= debut) return "La fin de la réunion doit être postérieure à son début.";
            if (debut.Date < DateTime.Today) return "La réunion ne peut pas commencer dans le passé.";
            if (((long?)d["IdVP"] ?? 0) != 0 && Vp(s, d["IdVP"]) == null) return "Responsable inconnu.";
            return null;
        }

        static void Keep(Request r, JObject d, string idName, string listName)
        {
            long n = 0;
            foreach (JObject x in (JArray)d[listName]) { x[idName] = ++n; x["DemandeId"] = r.Id; }
            foreach (var k in new[] { "IsSaveToBrouillon", "demande_id", "DemandeId" }) d.Remove(k);
            r.Details = d;
            if (listName == "Visiteurs")
                r.Content = $"{n} visiteur(s) - {d["EntiteHote"]} - le {(DateTime)d["DateHeureDebutVisite"]:dd/MM/yyyy}";
            else
                r.Content = $"{d["ObjectReunion"]} - {n} participant(s) - le {(DateTime)d["DateDebutReunion"]:dd/MM/yyyy}";
            r.Updated = DateTime.Now;
        }

        /// <summary>Keeps a checked request (also used by tests for drafts saved elsewhere).</summary>
        public static Request AddAcces(Store s, User u, JObject d, string status)
        {
            var r = s.Add(u, Acces, "DAY2DAY", "Accès Site", "", status, Label(status));
            Keep(r, d, "VisiteurId", "Visiteurs");
            return r;
        }

        public static Request AddSalle(Store s, User u, JObject d, string status)
        {
            var r = s.Add(u, Salle, "DAY2DAY", "Salles de Réunions", "", status, Label(status));
            Keep(r, d, "ParticipantId", "ListePersonnes");
            return r;
        }

        static Request Mine(Call c, string code, string idName = "DemandeId")
        {
            var r = c.Id(idName) is long id ? c.Store.Get(id) : null;
            return r != null && r.CodeService == code && r.Owner == c.User.Login ? r : null;
        }

        static IResult Cancel(Call c, string code, string message)
        {
            var r = Mine(c, code);
            if (r == null) return Api.Fail("Demande introuvable.");
            if (r.Status != Brouillon && r.Status != EnCours) return Api.Fail($"Une demande au statut « {r.StatusLabel} » ne peut pas être annulée.");
            r.SetStatus(Annulee, Annulee, null, c.User);
            return Api.Ok(new { }, message);
        }

        public static void Map(WebApplication app, Store store)
        {
            JArray Zones() => new JArray(store.Ref("accessZones").Select(z =>
            {
                var o = (JObject)z.DeepClone();
                foreach (var a in o["ListeAcces"]) { a["ZoneId"] = o["ZoneId"]; a["ZoneLibelle"] = o["Libelle"]; }
                return o;
            }));
            DateTime Demain() => DateTime.Today.AddDays(1);

            #region Accès site
            Api.Post(app, store, "/mobileapi/DemandeAcces/InitierCreate", c => Api.Ok(new
            {
                DateHeureDebutVisite = Demain().AddHours(9), DateHeureFinVisite = Demain().AddHours(17),
                ListeZone = Zones(), ListeVp = store.Ref("visitResponsibles"), DisplayVP = true, EntiteHote = c.User.Site
            }));

            Api.Post(app, store, "/mobileapi/DemandeAcces/Create", c =>
            {
                if (c.Body is not JObject d) return Api.Fail("Demande vide.");
                if (CheckAcces(store, d) is string refus) return Api.Fail(refus);
                var r = AddAcces(store, c.User, d, (bool?)d["IsSaveToBrouillon"] == true ? Brouillon : EnCours);
                return Api.Ok(new { demande_id = r.Id }, r.Status == Brouillon ? "Votre demande a été enregistrée en brouillon." : "Votre demande d'accès a été envoyée.");
            });

            Api.Get(app, store, "/mobileapi/DemandeAcces/Historique", c => Api.Ok(store.Of(c.User, Acces).Select(r =>
            {
                var d = r.Details;
                DateTime debut = (DateTime?)d["DateHeureDebutVisite"] ?? r.Created, fin = (DateTime?)d["DateHeureFinVisite"] ?? debut;
                return new
                {
                    DemandeId = r.Id, NumeroDemande = r.Id, NombreVisiteurs = (d["Visiteurs"] as JArray)?.Count ?? 0, EntiteHote = (string)d["EntiteHote"],
                    StatutActuel = r.StatusLabel, CategorieStatutCode = r.Status, Collaborateur = Name(store, r), Referent = VpName(store, d["IdVP"]),
                    DateDebut = debut, DateFin = fin, HeureDebut = debut.ToString("HH:mm"), HeureFin = fin.ToString("HH:mm")
                };
            })));

            Api.Post(app, store, "/mobileapi/DemandeAcces/InitierEdit", c =>
            {
                var r = Mine(c, Acces);
                if (r == null) return Api.Fail("Demande introuvable.");
                var d = r.Details;
                bool brouillon = r.Status == Brouillon, ouverte = brouillon || r.Status == EnCours;
                long? vp = (long?)d["IdVP"] is long v && v != 0 ? v : null;
                return Api.Ok(new
                {
                    DateHeureDebutVisite = d["DateHeureDebutVisite"], DateHeureFinVisite = d["DateHeureFinVisite"], ListeZone = Zones(),
                    ListeVp = store.Ref("visitResponsibles"), DisplayVP = true, SelectedIdVP = vp, Chronologie = Chronologie(r),
                    SelectedAcces = d["SelectedAcces"], Visiteurs = d["Visiteurs"] ?? new JArray(), demande_id = r.Id, StatutActuel = r.StatusLabel,
                    CategorieStatutCode = r.Status, EntiteHote = d["EntiteHote"],
                    IsDeleteAuthorized = false, IsSaveAuthorized = brouillon, IsSendAuthorized = brouillon, IsCancelAuthorized = ouverte
                });
            });

            Api.Post(app, store, "/mobileapi/DemandeAcces/Edit", c =>
            {
                var r = Mine(c, Acces, "demande_id");
                if (r == null) return Api.Fail("Demande introuvable.");
                if (r.Status != Brouillon) return Api.Fail("Seule une demande en brouillon peut être modifiée.");
                var d = (JObject)c.Body;
                if (CheckAcces(store, d) is string refus) return Api.Fail(refus);
                Keep(r, d, "VisiteurId", "Visiteurs");
                return Api.Ok(new { }, "Votre demande a été enregistrée.");
            });

            Api.Post(app, store, "/mobileapi/DemandeAcces/Send", c =>
            {
                var r = Mine(c, Acces);
                if (r == null) return Api.Fail("Demande introuvable.");
                if (r.Status != Brouillon) return Api.Fail("Cette demande a déjà été envoyée.");
                if (CheckAcces(store, r.Details) is string refus) return Api.Fail(refus);
                r.SetStatus(EnCours, Label(EnCours), null, c.User);
                return Api.Ok(new { }, "Votre demande d'accès a été envoyée.");
            });

            Api.Post(app, store, "/mobileapi/DemandeAcces/Annuler", c => Cancel(c, Acces, "Votre demande a été annulée."));

            store.ShortDetails[Acces] = r =>
            {
                var d = r.Details;
                var o = d["Visiteurs"] == null ? (JObject)d.DeepClone() : new JObject();
                if (d["Visiteurs"] != null)
                {
                    DateTime debut = (DateTime)d["DateHeureDebutVisite"], fin = (DateTime)d["DateHeureFinVisite"];
                    o["NombreVisiteur"] = ((JArray)d["Visiteurs"]).Count; o["Referent"] = VpName(store, d["IdVP"]);
                    o["DateDebutVisite"] = debut.ToString("dd/MM/yyyy"); o["HeureDebutVisite"] = debut.ToString("HH:mm");
                    o["DateFinVisite"] = fin.ToString("dd/MM/yyyy"); o["HeureFinVisite"] = fin.ToString("HH:mm");
                }
                o["DemandeId"] = r.Id; o["CodeStatut"] = r.StatusLabel; o["TitreDetail"] = r.ServiceName;
                o["DateDemande"] = r.Created.ToString("dd/MM/yyyy"); o["NomDemandeur"] = Name(store, r);
                return o;
            };
            #endregion

            #region Salles de réunion
            JArray Moyens() => new JArray(store.Ref("roomEquipment").Select(m => new JObject { ["Id"] = m["Id"], ["Libelle"] = m["Libelle"], ["IsSelected"] = false }));

            Api.Post(app, store, "/mobileapi/DemandeSalleReunion/InitierCreate", c => Api.Ok(new
            {
                DateDebutReunion = Demain().AddHours(10), DateFinReunion = Demain().AddHours(11), ListeVp = store.Ref("visitResponsibles"), MoyenSalleReunionList = Moyens()
            }));

            Api.Post(app, store, "/mobileapi/DemandeSalleReunion/Create", c =>
            {
                if (c.Body is not JObject d) return Api.Fail("Demande vide.");
                if (CheckSalle(store, d) is string refus) return Api.Fail(refus);
                var r = AddSalle(store, c.User, d, (bool?)d["IsSaveToBrouillon"] == true ? Brouillon : EnCours);
                return Api.Ok(new { demande_id = r.Id }, "Votre réservation a été envoyée.");
            });

            Api.Post(app, store, "/mobileapi/DemandeSalleReunion/Historique", c => Api.Ok(store.Of(c.User, Salle).Select(r =>
            {
                var d = r.Details;
                var debut = d["DateDebutReunion"] != null ? At(d["DateDebutReunion"], d["HeureDebutReunion"]) : r.Created;
                return new
                {
                    DemandeId = r.Id, ObjectReunion = (string)d["ObjectReunion"] ?? (string)d["ObjetReunion"], DateDemande = r.Created.ToString("dd/MM/yyyy"),
                    DateDebutReunion = debut.ToString("dd/MM/yyyy"), DateHeureDebut = debut.ToString("dd/MM/yyyy HH:mm"), StatutActuel = r.StatusLabel
                };
            })));

            Api.Post(app, store, "/mobileapi/DemandeSalleReunion/InitierEdit", c =>
            {
                var r = Mine(c, Salle);
                if (r == null) return Api.Fail("Demande introuvable.");
                var d = r.Details;
                bool brouillon = r.Status == Brouillon;
                var personnes = d["ListePersonnes"] as JArray ?? new JArray();
                return Api.Ok(new
                {
                    DemandeId = r.Id, StatutActuel = r.StatusLabel, Entite = d["Entite"], ObjectReunion = d["ObjectReunion"],
                    IdVP = (long?)d["IdVP"] is long v && v != 0 ? v : (long?)null, NombrePersonne = (int?)d["NombrePersonne"] ?? personnes.Count,
                    DateDebutReunion = d["DateDebutReunion"], DateFinReunion = d["DateFinReunion"], HeureDebut = d["HeureDebutReunion"], HeureFin = d["HeureFinReunion"],
                    ListeVp = store.Ref("visitResponsibles"), MoyenSalleReunionList = Moyens(), MoyenSalleReunionSelectedList = d["MoyenSalleReunionSelectedList"],
                    ListePersonnes = personnes, IsDeleteAuthorized = false, IsSendAuthorized = false, IsSaveAuthorized = brouillon,
                    IsCancelAuthorized = brouillon || r.Status == EnCours
                });
            });

            Api.Post(app, store, "/mobileapi/DemandeSalleReunion/Edit", c =>
            {
                var r = Mine(c, Salle);
                if (r == null) return Api.Fail("Demande introuvable.");
                if (r.Status != Brouillon) return Api.Fail("Seule une réservation en brouillon peut être modifiée.");
                var d = (JObject)c.Body;
                if (CheckSalle(store, d) is string refus) return Api.Fail(refus);
                if ((bool?)d["IsSaveToBrouillon"] != true) r.SetStatus(EnCours, Label(EnCours), null, c.User);
                Keep(r, d, "ParticipantId", "ListePersonnes");
                return Api.Ok(new { }, "Votre réservation a été enregistrée.");
            });

            // The app leaves the page only on a success without message.
            Api.Post(app, store, "/mobileapi/DemandeSalleReunion/Annuler", c => Cancel(c, Salle, null));

            store.ShortDetails[Salle] = r =>
            {
                var d = r.Details;
                var o = d["ListePersonnes"] == null ? (JObject)d.DeepClone() : new JObject();
                if (d["ListePersonnes"] != null)
                {
                    DateTime debut = At(d["DateDebutReunion"], d["HeureDebutReunion"]), fin = At(d["DateFinReunion"], d["HeureFinReunion"]);
                    o["ObjetReunion"] = d["ObjectReunion"]; o["NombreParticipant"] = ((JArray)d["ListePersonnes"]).Count; o["Referent"] = VpName(store, d["IdVP"]);
                    o["DateDebutReunion"] = debut.ToString("dd/MM/yyyy"); o["HeureDebutReunion"] = debut.ToString("HH:mm");
                    o["DateFinReunion"] = fin.ToString("dd/MM/yyyy"); o["HeureFinReunion"] = fin.ToString("HH:mm");
                    o["DureeDemande"] = $"{(fin - debut).TotalHours:0.#} h";
                }
                o["DemandeId"] = r.Id; o["CodeStatut"] = r.StatusLabel; o["TitreDetail"] = r.ServiceName;
                o["DateDemande"] = r.Created.ToString("dd/MM/yyyy"); o["NomDemandeur"] = Name(store, r);
                return o;
            };
            #endregion
        }
    }
}
