// Stands in for the company's backend: Social partnerships, e-payment lines and requests, and the card gateway (which leaves them unpaid).
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ZalnoZo.Server.Endpoints
{
    public static class Social
    {
        const string P = "/mobileapi/Epaiement/";
        const int Pending = 310, Paid = 311, Cancelled = 313;

        public static void Map(WebApplication app, Store store)
        {
            var now = DateTime.Now;
            foreach (var o in Lines(store).Concat(Demandes(store)).Where(o => o["ExpireDans"] != null))
                o["DateExpiration"] = now.AddDays((double)o["ExpireDans"]);

            Api.Get(app, store, "/PartenariatSocial/getPartenariats", c => Api.Json(store.Ref("partners")));

            Api.Get(app, store, P + "MesPaiments", c => Api.Ok(Lines(store).Where(l => Mine(c, l) && (int)l["StatutId"] != Paid).Select(Ligne)));

            Api.Get(app, store, P + "MesDemandes", c => Api.Ok(Demandes(store).Where(d => Mine(c, d)).Select(d => new
            {
                DemandePaiementEnLigneId = (long)d["DemandePaiementEnLigneId"], DateDemande = (DateTime)d["DateDemande"], StatutActuel = (string)d["StatutActuel"],
                DateExpiration = (DateTime?)d["DateExpiration"], IsExpired = Expired(d)
            })));

            Api.Get(app, store, P + "DetailsLigne/{id}", c =>
                Line(c, c.Id("id")) is JObject l ? Api.Ok(Ligne(l)) : Api.Fail("Ligne de paiement introuvable."));

            Api.Get(app, store, P + "InitEditDemande/{id}", c =>
            {
                if (Demande(c, c.Id("id")) is not JObject d) return Api.Fail("Demande de paiement introuvable.");
                var lines = LinesOf(store, d).ToList();
                return Api.Ok(new
                {
                    DemandePaiementEnLigneId = (long)d["DemandePaiementEnLigneId"], NumDemande = (string)d["NumDemande"], StatutId = (int)d["StatutId"],
                    StatutActuel = (string)d["StatutActuel"], MontantPaiementTotal = lines.Sum(l => (decimal)l["MontantTotal"]), ListeLignesDePaiementEnLigne = lines.Select(Ligne)
                });
            });

            Api.Post(app, store, P + "Annuler", c =>
            {
                // The id of a payment request, or of a booking whose payment line (DemandeEstivageId) is in one.
                var id = c.Id("demande_id");
                if ((Demande(c, id) ?? Demande(c, (long?)Lines(store).FirstOrDefault(l => Mine(c, l) && (long?)l["DemandeEstivageId"] == id)?["DemandePaiementId"])) is not JObject d)
                    return Api.Fail("Demande de paiement introuvable.");
                if ((int)d["StatutId"] != Pending || Expired(d)) return Api.Fail("Cette demande de paiement ne peut plus être annulée.");
                d["StatutId"] = Cancelled; d["StatutActuel"] = "Annulée";
                // The cancelled request keeps its lines (Lignes, its history); they are free again for another payment.
                d["Lignes"] = new JArray(LinesOf(store, d).Select(l => l["LignePaiementEnLigneId"]));
                foreach (var l in LinesOf(store, d)) l["DemandePaiementId"] = null;
                return Api.Ok(new { demande_id = (long)d["DemandePaiementEnLigneId"] }, "Demande de paiement annulée.");
            });

            Api.Post(app, store, P + "AjouterPaiement", c =>
            {
                if (c.Id("IdDemandeEstivage") is long estivage)
                    return Lines(store).FirstOrDefault(l => Mine(c, l) && (long?)l["DemandeEstivageId"] == estivage) is JObject le
                        ? Api.Ok(new { DemandePaiementId = (long)le["LignePaiementEnLigneId"] }) : Api.Fail("Aucune ligne de paiement pour cette demande.");
                var ids = c.Body?["IdsLignesDmandesList"]?.Select(x => (long)x).ToList() ?? new List<long>();
                if (ids.Count == 0) return Api.Fail("Aucune ligne de paiement choisie.");
                var lines = new List<JObject>();
                foreach (var id in ids)
                {
                    if (Line(c, id) is not JObject l) return Api.Fail($"Ligne de paiement N° {id} introuvable.");
                    if ((int)l["StatutId"] == Paid) return Api.Fail($"La ligne N° {id} est déjà payée.");
                    if (Expired(l)) return Api.Fail($"La ligne N° {id} a expiré.");
                    lines.Add(l);
                }
                var open = lines.Select(l => (long?)l["DemandePaiementId"]).Distinct().ToList();
                if (open.Count == 1 && open[0] is long same && LinesOf(store, Demande(c, same)).Count() == lines.Count)
                    return Api.Ok(new { DemandePaiementId = same });
                if (open.FirstOrDefault(x => x != null) is long other) return Api.Fail($"Une ligne choisie est déjà dans la demande de paiement N° {other}.");
                var nid = Demandes(store).Select(x => (long)x["DemandePaiementEnLigneId"]).DefaultIfEmpty(900).Max() + 1;
                var d = new JObject
                {
                    ["DemandePaiementEnLigneId"] = nid, ["NumDemande"] = $"EP-{nid}", ["Login"] = c.User.Login, ["DateDemande"] = DateTime.Now,
                    ["StatutId"] = Pending, ["StatutActuel"] = "En attente de paiement", ["DateExpiration"] = lines.Min(l => (DateTime?)l["DateExpiration"])
                };
                ((JArray)store.Data["epaiement"]["demandes"]).Add(d);
                foreach (var l in lines) l["DemandePaiementId"] = nid;
                return Api.Ok(new { DemandePaiementId = nid });
            });

            Api.Post(app, store, P + "PayerCMI", c =>
            {
                if (Demande(c, c.Id("DemandeId")) is not JObject d) return Api.Fail("Demande de paiement introuvable.");
                if ((int)d["StatutId"] != Pending || Expired(d)) return Api.Fail("Cette demande ne peut plus être payée.");
                var amount = LinesOf(store, d).Sum(l => (decimal)l["MontantTotal"]);
                var fields = new Dictionary<string, string>
                {
                    ["clientid"] = "600000000", ["oid"] = (string)d["NumDemande"], ["amount"] = amount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture),
                    ["currency"] = "504", ["trantype"] = "PreAuth", ["lang"] = "fr", ["storetype"] = "3D_PAY_HOSTING", ["BillToName"] = $"{c.User.Prenom} {c.User.Nom}",
                    ["email"] = c.User.Email, ["okUrl"] = "https://www.corporate.example/Ok-Fail.aspx", ["failUrl"] = "https://www.corporate.example/Ok-Fail.aspx"
                };
                var html = string.Concat(fields.Select(f => $"<input type=\"hidden\" name=\"{f.Key}\" value=\"{WebUtility.HtmlEncode(f.Value)}\" />"));
                return Api.Ok(new { DemandePaiementId = (long)d["DemandePaiementEnLigneId"], CMIHtmlContent = Convert.ToBase64String(Encoding.UTF8.GetBytes(html)),
                    GateWayUrl = "https://testpayment.cmi.co.ma/fim/est3Dgate" });
            });

            // The card gateway: no card is ever charged here, so every payment comes back unpaid and the request keeps its status.
            Api.Map(app, store, "GET,POST", "/fim/est3Dgate", c =>
            {
                // Only oid and amount are read here, and no hash is checked. The page never sends
                // the user on to okUrl or failUrl, whereas the real card gateway checks the posted
                // form's hash and then returns the user to one of those addresses.
                var oid = WebUtility.HtmlEncode(c.Arg("oid") ?? "-");
                var amount = WebUtility.HtmlEncode(c.Arg("amount") ?? "0");
                return Results.Content("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Paiement</title></head><body>" +
                    $"<h2>Paiement non effectué</h2><p>Commande : {oid}</p><p>Montant : {amount} MAD</p>" +
                    "<p>Votre carte n'a pas été débitée. La demande reste en attente de paiement.</p></body></html>", "text/html; charset=utf-8");
            }, auth: false);
        }

        /// <summary>Adds a payment line for a user (e.g. from a hotel booking: estivage is its request id); ExpireDans in days.</summary>
        public static JObject AddLine(Store store, string login, decimal montant, double expireDans, long? estivage = null, DateTime? debutEstivage = null)
        {
            var l = new JObject
            {
                ["LignePaiementEnLigneId"] = Lines(store).Select(x => (long)x["LignePaiementEnLigneId"]).DefaultIfEmpty(500).Max() + 1, ["Login"] = login,
                ["DemandePaiementId"] = null, ["StatutId"] = 0, ["StatutActuel"] = "En attente de paiement", ["MontantTotal"] = montant,
                ["DateDebutDemandeEstivage"] = debutEstivage, ["DateExpiration"] = DateTime.Now.AddDays(expireDans), ["DemandeEstivageId"] = estivage
            };
            lock (store) ((JArray)store.Data["epaiement"]["lignes"]).Add(l);
            return l;
        }

        static IEnumerable<JObject> Lines(Store s) => (s.Data["epaiement"]?["lignes"] as JArray ?? new JArray()).Cast<JObject>();
        static IEnumerable<JObject> Demandes(Store s) => (s.Data["epaiement"]?["demandes"] as JArray ?? new JArray()).Cast<JObject>();
        static IEnumerable<JObject> LinesOf(Store s, JObject d) => Lines(s).Where(l => (long?)l["DemandePaiementId"] == (long?)d?["DemandePaiementEnLigneId"]
            || d?["Lignes"]?.Any(x => (long)x == (long)l["LignePaiementEnLigneId"]) == true);
        static bool Mine(Call c, JObject o) => string.Equals((string)o["Login"], c.User.Login, StringComparison.OrdinalIgnoreCase);
        static JObject Line(Call c, long? id) => Lines(c.Store).FirstOrDefault(l => (long)l["LignePaiementEnLigneId"] == id && Mine(c, l));
        static JObject Demande(Call c, long? id) => Demandes(c.Store).FirstOrDefault(d => (long)d["DemandePaiementEnLigneId"] == id && Mine(c, d));
        static bool Expired(JObject o) => (int)o["StatutId"] != Paid && (DateTime?)o["DateExpiration"] < DateTime.Now;

        static object Ligne(JObject l) => new
        {
            LignePaiementEnLigneId = (long)l["LignePaiementEnLigneId"], DemandePaiementId = (long?)l["DemandePaiementId"], StatutId = (int)l["StatutId"],
            StatutActuel = (string)l["StatutActuel"], MontantTotal = (decimal)l["MontantTotal"], DateDebutDemandeEstivage = (DateTime?)l["DateDebutDemandeEstivage"],
            DateExpiration = (DateTime?)l["DateExpiration"]
        };
    }
}
