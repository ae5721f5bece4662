// Stands in for the company's backend: missions (travel requests), their legs and costs, workflow, the manager's approvals, weather, mission documents.
using System.Globalization;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ZalnoZo.Server.Endpoints
{
    public static class Missions
    {
        const string Code = "HC_MISSIONS", P = "/mobileapi/Administratif/";
        const string Draft = "Brouillon", Pending = "ENCOURS", Valid = "VALIDE", Refused = "REFUS", Cancelled = "Annulée", Returned = "A compléter";
        static readonly Dictionary<string, string> Labels = new() { [Draft] = "Brouillon", [Pending] = "En cours", [Valid] = "Validée", [Refused] = "Refusée", [Cancelled] = "Annulée" };
        static readonly string[] YN = { "Y", "N" };

        public static void Map(WebApplication app, Store store)
        {
            Api.Post(app, store, P + "ListeDeplacements", c => Api.Ok(c.Store.Of(c.User, Code).Select(r => Row(c, r)).ToList()));
            Api.Post(app, store, P + "ListeDeplacementsManager", c => !c.User.IsManager ? Api.Fail("Cet espace est réservé aux managers.")
                : Api.Ok(c.Store.Requests(r => r.CodeService == Code && Submitted(r) && IsTeam(c, r)).Select(r => Row(c, r)).ToList()));
            Api.Post(app, store, P + "InitDeplacement", c => Api.Ok(Init(c)));
            Api.Post(app, store, P + "DeplacementDetails", c =>
            {
                var r = Find(c, c.Arg("TrId"), c.Arg("Profile") == "MANAGER");
                return r == null ? Api.Fail("Déplacement introuvable.") : Api.Ok(Details(c, r, c.Arg("Profile") == "MANAGER"));
            });
            Api.Post(app, store, P + "AjouterMission", c =>
            {
                var m = c.Body?["MissionDetails"] as JObject ?? new JObject();
                var step = c.Arg("StepId");
                var errors = Check(c, m);
                if (step != "1" && step != "2") errors.Add("Etape inconnue.");
                if (errors.Any()) return Refuse(errors);
                var d = new JObject { ["SITE_AFFECTATION"] = m["SITE_AFFECTATION"], ["NEXT_LEG"] = 1 };
                var r = c.Store.Add(c.User, Code, "ADMINISTRATIF", "Déplacements", (string)m["OBJET_MISSION"], Draft, Labels[Draft], d);
                Save(r, m);
                if (step == "2") Submit(c, r, null);
                return Done(r, step == "2" ? "Votre demande de déplacement a été envoyée." : "Votre demande de déplacement a été enregistrée.");
            });
            Api.Post(app, store, P + "ModifierMission", c =>
            {
                var r = Find(c, c.Arg("TR_ID"), false);
                if (r == null || r.Owner != c.User.Login) return Refuse(new() { "Déplacement introuvable." });
                var step = c.Arg("StepId");
                var m = c.Body?["MissionDetails"] as JObject ?? new JObject();
                if (!Steps(c, r, false).Any(s => s.Code == step)) return Refuse(new() { "Cette action n'est pas possible pour ce déplacement." });
                if (step == "3")
                {
                    r.SetStatus(Cancelled, Labels[Cancelled], c.Arg("Comment"), c.User);
                    r.Approver = null;
                    return Done(r, "Votre demande de déplacement a été annulée.");
                }
                var errors = Check(c, m);
                if (errors.Any()) return Refuse(errors);
                Save(r, m);
                if (step == "2") Submit(c, r, c.Arg("Comment"));
                return Done(r, step == "2" ? "Votre demande de déplacement a été envoyée." : "Vos modifications ont été enregistrées.");
            });
            Api.Post(app, store, P + "ExecuteActionManagerDeplacement", c =>
            {
                var r = Find(c, c.Arg("TrId"), true);
                var step = c.Arg("StepId");
                if (r == null || c.Arg("CodeProcess") != Code) return Refuse(new() { "Déplacement introuvable." });
                if (!Steps(c, r, true).Any(s => s.Code == step)) return Refuse(new() { "Ce déplacement n'attend pas votre décision." });
                var status = step == "4" ? Valid : step == "5" ? Refused : Draft;
                r.SetStatus(status, status == Draft ? Returned : Labels[status], c.Arg("Comment"), c.User);
                r.Approver = null;
                return Done(r, status == Valid ? "Le déplacement a été approuvé." : status == Refused ? "Le déplacement a été refusé." : "Le déplacement a été retourné au collaborateur.");
            });
            Api.Post(app, store, P + "MeteoParCoordonnees", c =>
            {
                var gps = (c.Arg("coordonneeGps") ?? "").Split(',');
                if (gps.Length != 2 || !double.TryParse(gps[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon)
                    || !double.TryParse(gps[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat))
                    return Api.Fail("Coordonnées invalides.", new { RESPONSE_ERRORS = new[] { new { ERROR_MESSAGE = "Coordonnées GPS invalides : " + c.Arg("coordonneeGps") } } });
                var site = Sites(c).FirstOrDefault(s => (string)s["GPS"] == c.Arg("coordonneeGps"));
                var max = Math.Round(24 + 7 * Math.Cos(2 * Math.PI * (DateTime.Today.DayOfYear - 205) / 365.0) - 0.5 * (lat - 30) + 0.3 * (lon + 9));
                return Api.Ok(new { Libelle = (string)site?["Libelle"], ValueMax = max, ValueMin = max - 10 });
            });
            Api.Post(app, store, P + "SupprimerPJ", c =>
            {
                var id = c.Arg("fileId");
                var r = c.Store.Of(c.User, Code).FirstOrDefault(x => Files(x).Any(f => (string)f["ATTACHEMENT_ID"] == id));
                if (r == null) return Api.Fail("Pièce jointe introuvable.");
                if (!Updatable(r)) return Api.Fail("Les pièces jointes de ce déplacement ne peuvent plus être modifiées.");
                Files(r).First(f => (string)f["ATTACHEMENT_ID"] == id).Remove();
                return Done(r, "La pièce jointe a été supprimée.");
            });
        }

        #region Reference data
        static JObject Ref(Call c) => (JObject)c.Store.Data["missions"];
        static IEnumerable<JObject> Sites(Call c) => Ref(c)["sites"].Cast<JObject>();
        static JObject Site(Call c, int? id) => Sites(c).FirstOrDefault(s => (int)s["Id"] == id);
        static JObject Mode(Call c, string list, string code) => Ref(c)[list].Cast<JObject>().FirstOrDefault(x => (string)x["Code"] == code);
        static string TypeName(Call c, string code) => (string)Ref(c)["types"].FirstOrDefault(t => (string)t["Code"] == code)?["Libelle"];

        static (double lon, double lat) Gps(JObject site)
        {
            var p = ((string)site["GPS"]).Split(',').Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            return (p[0], p[1]);
        }

        /// <summary>Road distance in km: the great-circle distance times the data's road factor.</summary>
        static double Km(JObject a, JObject b)
        {
            var (lo1, la1) = Gps(a); var (lo2, la2) = Gps(b);
            double R(double x) => x * Math.PI / 180;
            var h = Math.Pow(Math.Sin(R(la2 - la1) / 2), 2) + Math.Cos(R(la1)) * Math.Cos(R(la2)) * Math.Pow(Math.Sin(R(lo2 - lo1) / 2), 2);
            return Math.Round(2 * 6371 * Math.Asin(Math.Sqrt(h)) * (double)a.Root["missions"]["roadFactor"]);
        }

        static object Init(Call c)
        {
            var m = Ref(c);
            var sites = Sites(c).ToList();
            var home = sites.FirstOrDefault(s => (string)s["Libelle"] == c.User.Site) ?? sites[0];
            List<object> List(string name) => m[name].Select(x => (object)new { Code = (string)x["Code"], Libelle = (string)x["Libelle"] }).ToList();
            return new
            {
                ListMessages = new object[0],
                PersonId = int.Parse(c.User.Matricule),
                ListTypeMission = List("types"),
                ListTypePecTransport = List("transport"),
                ListTypePecHebergement = List("hebergement"),
                ListTypePecRestarant = List("restauration"),
                ListSitesDistances = (from a in sites from b in sites where a != b
                                      select new
                                      {
                                          SiteDepartId = (int)a["Id"], SiteDepartLibelle = (string)a["Libelle"], GPSDepart = (string)a["GPS"], SiteDepartGereTransport = (bool)a["Transport"],
                                          SiteArriveId = (int)b["Id"], SiteArriveLibelle = (string)b["Libelle"], GPSArrive = (string)b["GPS"],
                                          SiteArriveGereHebegement = (bool)b["Hebergement"], SiteArriveGereRestauration = (bool)b["Restauration"],
                                          TempsEstime = (int)Math.Round(Km(a, b) / (double)m["speedKmh"] * 60)
                                      }).ToList(),
                ListeTypeDocAttaches = m["docTypes"],
                ListSteps = new[] { new Step("1", "Enregistrer en brouillon"), new Step("2", "Envoyer au manager") },
                ListMissionLogistique = (from ct in new[] { "SITE_AFFECT_DEPART", "HORS_SITE_AFFECT_DEPART" } from h in YN from r in YN from t in YN
                                         select new
                                         {
                                             STATUT = "DRAFT", CODE_TYPE = ct, HEBERGEMENT = h, RESTAURATION = r, TRANSPORT = t,
                                             LIST_HEBERGEMENT = Allowed(m, "hebergement", h), HEBER_DEFAULT_VALUE = Default(m, ct, "hebergement", h),
                                             LIST_RESTAURATION = Allowed(m, "restauration", r), REST_DEFAULT_VALUE = Default(m, ct, "restauration", r),
                                             LIST_TRANSPORT = Allowed(m, "transport", t), TRANS_DEFAULT_VALUE = Default(m, ct, "transport", t)
                                         }).ToList(),
                DefaultSiteAffectation = (int)home["Id"],
                DefaultTypeMission = (string)m["defaultType"],
                DefaultEntiteGestion = c.User.Societe
            };
        }

        /// <summary>The choices of a logistics list: those the site provides ("Site": true) only when the site manages it (Y).</summary>
        static List<object> Allowed(JObject m, string list, string yn) =>
            m[list].Where(x => yn == "Y" || !(bool)x["Site"]).Select(x => (object)new { CODE = (string)x["Code"], LIBELLE = (string)x["Libelle"] }).ToList();

        static string Default(JObject m, string codeType, string list, string yn)
        {
            var allowed = m[list].Where(x => yn == "Y" || !(bool)x["Site"]).Select(x => (string)x["Code"]).ToList();
            var wanted = (string)m["defaults"][codeType][list];
            return yn == "Y" ? allowed[0] : allowed.Contains(wanted) ? wanted : allowed[0];
        }
        #endregion

        #region Missions
        sealed record Step(string Code, string Libelle, bool WithComment = false, bool GoToHistory = true);

        static bool IsTeam(Call c, Request r) => string.Equals(c.Store.User(r.Owner)?.Manager, c.User.Login, StringComparison.OrdinalIgnoreCase);
        static bool Updatable(Request r) => r.Status == Draft;
        static bool Submitted(Request r) => r.History.Any(h => h.Status == Labels[Pending]);
        static JArray Legs(Request r) => r.Details["TRAJETS"] as JArray ?? new JArray();
        static JArray Files(Request r) => (JArray)(r.Details["attachments"] ??= new JArray());
        static DateTime Date(JToken t) => t.Type == JTokenType.Date ? (DateTime)t : DateTime.ParseExact(((string)t)[..19], "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

        static Request Find(Call c, string id, bool manager)
        {
            var r = long.TryParse(id, out var n) ? c.Store.Get(n) : null;
            if (r == null || r.CodeService != Code) return null;
            return (manager ? c.User.IsManager && IsTeam(c, r) && Submitted(r) : r.Owner == c.User.Login) ? r : null;
        }

        static List<Step> Steps(Call c, Request r, bool manager) =>
            manager ? (r.Approver == c.User.Login && r.Status == Pending ? new List<Step> { new("4", "Approuver", true), new("5", "Refuser", true), new("6", "Retourner pour complément", true) } : new List<Step>())
            : r.Status == Draft ? new List<Step> { new("1", "Enregistrer", false, false), new("2", "Envoyer au manager", true) }
            : r.Status == Pending ? new List<Step> { new("3", "Annuler la demande", true) } : new List<Step>();

        /// <summary>The errors of a mission sent for saving: its purpose, type and legs (known sites, dates in order, known modes).</summary>
        static List<string> Check(Call c, JObject m)
        {
            var errors = new List<string>();
            if (string.IsNullOrWhiteSpace((string)m["OBJET_MISSION"])) errors.Add("Merci de renseigner l'objet de la mission.");
            if (TypeName(c, (string)m["TYPE_MISSION"]) == null) errors.Add("Merci de choisir le type de la mission.");
            var legs = (m["TRAJETS"] as JArray ?? new JArray()).OrderBy(l => (int?)l["ORDRE_TRAJET"] ?? 0).ToList();
            if (legs.Count == 0) errors.Add("Merci d'ajouter au moins un trajet.");
            DateTime? previous = null;
            for (var i = 0; i < legs.Count; i++)
            {
                var l = legs[i]; var n = $"Trajet {i + 1} : ";
                if (Site(c, (int?)l["SITE_DEPART"]) == null || Site(c, (int?)l["SITE_DESTINATION"]) == null) errors.Add(n + "site inconnu.");
                else if ((int)l["SITE_DEPART"] == (int)l["SITE_DESTINATION"]) errors.Add(n + "le site d'arrivée doit être différent du site de départ.");
                DateTime dep, arr;
                try { dep = Date(l["DATE_HEURE_DEPART"]); arr = Date(l["DATE_HEURE_ARRIVE"]); }
                catch (Exception) { errors.Add(n + "dates invalides."); continue; }
                if (arr <= dep) errors.Add(n + "l'arrivée doit être postérieure au départ.");
                if (previous > dep) errors.Add(n + "le départ doit suivre l'arrivée du trajet précédent.");
                previous = arr;
                foreach (var (field, list, what) in new[] { ("MODE_TRANSPORT", "transport", "le moyen de transport"), ("MODE_HEBERGEMENT", "hebergement", "l'hébergement"), ("MODE_RESTAURATION", "restauration", "la restauration") })
                    if (Mode(c, list, (string)l[field]) == null) errors.Add(n + "merci de choisir " + what + ".");
            }
            return errors;
        }

        /// <summary>Keeps the mission's fields and legs; a new leg gets its id and the mission's.</summary>
        static void Save(Request r, JObject m)
        {
            var d = r.Details;
            foreach (var f in new[] { "TYPE_MISSION", "OBJET_MISSION", "COMMENT_MISSION" }) d[f] = m[f];
            if (m["OTHER_EXPENSE"] != null) d["OTHER_EXPENSE"] = m["OTHER_EXPENSE"];
            var legs = new JArray();
            foreach (JObject l in (m["TRAJETS"] as JArray ?? new JArray()).OrderBy(l => (int?)l["ORDRE_TRAJET"] ?? 0))
            {
                var leg = (JObject)l.DeepClone();
                if (leg["TRAJET_ID"]?.Type is null or JTokenType.Null) { leg["TRAJET_ID"] = r.Id * 100 + (int)d["NEXT_LEG"]; d["NEXT_LEG"] = (int)d["NEXT_LEG"] + 1; }
                leg["ORDRE_MISSION_PK_ID"] = r.Id;
                leg["ORDRE_TRAJET"] = legs.Count;
                leg["DATE_HEURE_DEPART"] = Date(leg["DATE_HEURE_DEPART"]).ToString("yyyy-MM-ddTHH:mm:ss");
                leg["DATE_HEURE_ARRIVE"] = Date(leg["DATE_HEURE_ARRIVE"]).ToString("yyyy-MM-ddTHH:mm:ss");
                legs.Add(leg);
            }
            d["TRAJETS"] = legs;
            r.Content = (string)m["OBJET_MISSION"];
            r.Updated = DateTime.Now;
        }

        static void Submit(Call c, Request r, string comment)
        {
            r.SetStatus(Pending, Labels[Pending], comment, c.User);
            r.Approver = c.User.Manager;
        }

        static IResult Refuse(List<string> errors) => Api.Fail("Votre demande n'a pas pu être enregistrée.",
            new { RESPONSE_CODE = "KO", RESPONSE_MESSAGE = string.Join(" ", errors), RESPONSE_ERRORS = errors.Select(e => new { ERROR_MESSAGE = e }), TR_ID = (string)null });

        static IResult Done(Request r, string message) =>
            Api.Ok(new { RESPONSE_CODE = "OK", RESPONSE_MESSAGE = message, RESPONSE_ERRORS = new object[0], TR_ID = r.Id.ToString() }, message);
        #endregion

        #region Costs and views
        /// <summary>The legs as the app reads them (TrajetItem), with distance, nights (until the next leg leaves) and costs from the data's rates.</summary>
        static List<JObject> Costed(Call c, Request r)
        {
            var legs = Legs(r).Cast<JObject>().ToList();
            return legs.Select((l, i) =>
            {
                var o = (JObject)l.DeepClone();
                JObject from = Site(c, (int)l["SITE_DEPART"]), to = Site(c, (int)l["SITE_DESTINATION"]);
                JObject tr = Mode(c, "transport", (string)l["MODE_TRANSPORT"]), he = Mode(c, "hebergement", (string)l["MODE_HEBERGEMENT"]), re = Mode(c, "restauration", (string)l["MODE_RESTAURATION"]);
                var km = Km(from, to);
                var nights = i + 1 < legs.Count ? Math.Max(0, (Date(legs[i + 1]["DATE_HEURE_DEPART"]).Date - Date(l["DATE_HEURE_ARRIVE"]).Date).Days) : 0;
                var frais = new[] { ("HBGM", nights, (decimal)he["Tarif"]), ("REST", nights + 1, (decimal)re["Tarif"]), ("IND_TRP", km, (decimal)tr["Tarif"]) }
                    .Select(f => new JObject { ["TRAJET_ID"] = l["TRAJET_ID"], ["TYPE_EXPENSE_CODE"] = f.Item1, ["EXPENSE_QUANTITY"] = (decimal)f.Item2, ["EXPENSE_AMOUNT"] = (decimal)f.Item2 * f.Item3, ["ORDRE_MISSION_PK_ID"] = r.Id }).ToList();
                o["SITE_DEPART_NAME"] = from["Libelle"]; o["SITE_DESTINATION_NAME"] = to["Libelle"];
                o["MODE_TRANSPORT_NAME"] = tr["Libelle"]; o["MODE_HEBERGEMENT_NAME"] = he["Libelle"]; o["MODE_RESTAURATION_NAME"] = re["Libelle"];
                o["DISTANCE"] = km; o["NUITEES"] = nights; o["FRAIS"] = new JArray(frais);
                o["TOTAL_FRAIS_TRAJET"] = frais.Sum(f => (decimal)f["EXPENSE_AMOUNT"]);
                return o;
            }).ToList();
        }

        static decimal Total(Call c, Request r) => Costed(c, r).Sum(l => (decimal)l["TOTAL_FRAIS_TRAJET"]) + ((decimal?)r.Details["OTHER_EXPENSE"] ?? 0);

        static string Parcours(List<JObject> legs) => legs.Count == 0 ? "" : string.Join("/", legs.Select(l => (string)l["SITE_DEPART_NAME"]).Append((string)legs[^1]["SITE_DESTINATION_NAME"]));

        static object Row(Call c, Request r)
        {
            var legs = Costed(c, r);
            var owner = c.Store.User(r.Owner);
            return new
            {
                TrId = r.Id.ToString(), r.CodeService, CodeUnivers = 1, r.ServiceName,
                TypeMission = TypeName(c, (string)r.Details["TYPE_MISSION"]), ObjetMission = (string)r.Details["OBJET_MISSION"],
                DateDebut = legs.Count > 0 ? Date(legs[0]["DATE_HEURE_DEPART"]).ToString("dd-MM-yyyy HH:mm") : null,
                DateFin = legs.Count > 0 ? Date(legs[^1]["DATE_HEURE_ARRIVE"]).ToString("dd-MM-yyyy HH:mm") : null,
                CodeCategorieStatut = r.Status, LibelleStatut = r.StatusLabel, Parcours = Parcours(legs),
                Rembourssement = Total(c, r).ToString("0.##", CultureInfo.InvariantCulture),
                IsApprobateur = (bool?)(r.Approver == c.User.Login), owner?.Nom, owner?.Prenom
            };
        }

        static object Details(Call c, Request r, bool manager)
        {
            var legs = Costed(c, r);
            var owner = c.Store.User(r.Owner);
            var d = r.Details;
            var total = Total(c, r);
            string Said(params string[] statuses) => r.History.LastOrDefault(h => statuses.Contains(h.Status) && !string.IsNullOrEmpty(h.Comment))?.Comment;
            var flow = ((JArray)Ref(c)["workflow"]).Select((g, i) => new
            {
                NOM_GROUPE = (string)g, ORDRE_GROUPE = i + 1,
                IsActive = i == 0 ? r.Status != Draft || Submitted(r) : r.Status == Valid,
                Comment = i == 0 ? Said(Labels[Pending], Labels[Refused], Labels[Cancelled], Returned) : Said(Labels[Valid])
            }).ToList();
            return new
            {
                DetailsMission = new
                {
                    TR_ID = r.Id, PK_ID = r.Id, MATRICULE = int.Parse(owner.Matricule), NOM = owner.Nom, PRENOM = owner.Prenom,
                    STATUT = r.Status, CREATEUR = owner.Login, DATE_DEMANDE = r.Created.ToString("dd-MM-yyyy HH:mm"), WK_STATUS_CODE = r.Status,
                    WF_STATUS_NAME = r.StatusLabel, WF_POSITION = r.Approver != null ? "Validation manager" : null, PROCESS_CODE = Code, PROCESS_NAME = r.ServiceName,
                    TYPE_MISSION = (string)d["TYPE_MISSION"], OBJET_MISSION = (string)d["OBJET_MISSION"], COMMENT_MISSION = (string)d["COMMENT_MISSION"],
                    OBJET_MISSION_NAME = TypeName(c, (string)d["TYPE_MISSION"]),
                    FRAIS_TOTAL_ESTIME = total, FRAIS_TOTAL_REMBOURSE = r.Status == Valid ? total : 0, DISTANCE_TOTAL = legs.Sum(l => (decimal)l["DISTANCE"]),
                    TOTAL_NUITEES = legs.Sum(l => (decimal)l["NUITEES"]), OTHER_EXPENSE = (decimal?)d["OTHER_EXPENSE"], AUTRES_FRAIS = new object[0],
                    START_DATE = legs.Count > 0 ? Date(legs[0]["DATE_HEURE_DEPART"]).ToString("dd-MM-yyyy HH:mm") : null, PARCOURS = Parcours(legs),
                    END_DATE = legs.Count > 0 ? Date(legs[^1]["DATE_HEURE_ARRIVE"]).ToString("dd-MM-yyyy HH:mm") : null,
                    LIGNE_MANAGERIALE = c.Store.User(owner.Manager) is User m ? $"{m.Prenom} {m.Nom}" : null,
                    TRAJET = legs
                },
                ListeWorkflowHistorique = flow,
                ListSteps = Steps(c, r, manager),
                CanDownloadOM = r.Status == Valid, CanDownloadMSDF = r.Status == Valid, StatutUpdatable = !manager && Updatable(r),
                OMFile = r.Status == Valid ? new { ATTACHEMENT_ID = Document(r, "OM"), ATTACHEMENT_NAME = $"OM_{r.Id}.txt", TYPE_NAME = "Ordre de mission", ATTACHEMENT_TYPE_ID = 0 } : null,
                MSDFFile = r.Status == Valid ? new { ATTACHEMENT_ID = Document(r, "NDF"), ATTACHEMENT_NAME = $"NDF_{r.Id}.txt", TYPE_NAME = "Note de frais", ATTACHEMENT_TYPE_ID = 0 } : null,
                AttachedFiles = Files(r).Where(f => f["Kind"] == null).Select(f => new { ATTACHEMENT_ID = (int)f["ATTACHEMENT_ID"], ATTACHEMENT_NAME = (string)f["ATTACHEMENT_NAME"], TYPE_NAME = (string)f["TYPE_NAME"], ATTACHEMENT_TYPE_ID = (int?)f["ATTACHEMENT_TYPE_ID"] ?? 0 }).ToList()
            };
        }

        /// <summary>The id of the mission order (OM) or expense note (NDF) of a validated mission; its text is written from the mission when first asked.</summary>
        static int Document(Request r, string kind)
        {
            var f = Files(r).FirstOrDefault(x => (string)x["Kind"] == kind);
            if (f != null) return (int)f["ATTACHEMENT_ID"];
            var id = (int)(r.Id * 100 + (kind == "OM" ? 98 : 99));
            Files(r).Add(new JObject { ["ATTACHEMENT_ID"] = id, ["Kind"] = kind, ["ATTACHEMENT_NAME"] = $"{kind}_{r.Id}.txt", ["Content"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(
                $"{(kind == "OM" ? "ORDRE DE MISSION" : "NOTE DE FRAIS")} N° {r.Id}\nObjet : {r.Details["OBJET_MISSION"]}\nStatut : {r.StatusLabel}\n")) });
            return id;
        }
        #endregion
    }
}
