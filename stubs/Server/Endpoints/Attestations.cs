// Stands in for the company's backend: Administratif certificates (types, requests, list, details).
using Newtonsoft.Json.Linq;

namespace ZalnoZo.Server.Endpoints
{
    public static class Attestations
    {
        const string Code = "MELVOLIX_ETAT";

        public static void Map(WebApplication app, Store store)
        {
            JArray Types() => store.Ref("certificateTypes");

            Api.Post(app, store, "/mobileapi/Administratif/InitAttestation", c =>
            {
                var profile = c.Body?.ToString();
                if (profile != "EMPLOYE" && profile != "MANAGER") return Api.Fail("Profil inconnu");
                return Api.Ok(new
                {
                    ListSteps = new[] { new { Code = "1", Libelle = "Soumission" } },
                    ListMessages = new object[0], ListConjoints = new object[0], ListConjointsOP = new object[0],
                    ListAttestationTypes = Types().Select(t => new { NomAttestation = (string)t["NomAttestation"], LibelleAttestation = (string)t["LibelleAttestation"],
                        CodeAttestation = (string)t["CodeAttestation"], IdAttestation = (string)t["IdAttestation"] })
                });
            });

            Api.Post(app, store, "/mobileapi/Administratif/DemanderAttestation", c =>
            {
                var list = c.Body?["ListAttestations"] as JArray;
                if (list == null || list.Count == 0) return Api.Fail("Aucune attestation à demander");
                if ((string)c.Body["StepId"] != "1") return Api.Fail("Etape de workflow inconnue");
                foreach (JObject a in list)
                {
                    var type = Types().FirstOrDefault(t => (string)t["IdAttestation"] == (string)a["CONCURRENT_PROGRAM_ID"]);
                    if (type == null) return Api.Fail("Type d'attestation inconnu");
                    var copies = (int?)a["NBR_COPIE"] ?? 0;
                    if (copies < 1 || copies > (int)type["MaxCopies"])
                        return Api.Fail($"{type["NomAttestation"]} : {type["MaxCopies"]} copies au maximum");
                    a["CONCURRENT_PROGRAM_CODE"] = type["CodeAttestation"];
                    a["CONCURRENT_PROGRAM_NAME"] = type["NomAttestation"];
                    a["NOM_ATTESTATION"] = type["NomAttestation"];
                    a["DATE_DEMANDE"] = DateTime.Now;
                }
                var names = string.Join(", ", list.Select(a => (string)a["NOM_ATTESTATION"]).Distinct());
                var r = store.Add(c.User, Code, "ADMINISTRATIF", names, names, "ENCOURS", "En cours", new JObject { ["ListeAttestations"] = list });
                foreach (var a in r.Details["ListeAttestations"]) a["TR_ID"] = r.Id;
                return Api.Ok(new { RESPONSE_CODE = "OK", RESPONSE_MESSAGE = "Demande envoyée", RESPONSE_ERRORS = new object[0], TR_ID = r.Id.ToString() });
            });

            Api.Post(app, store, "/mobileapi/Administratif/ListeAttestations", c =>
                Api.Ok(store.Of(c.User, Code).Select(r => new
                {
                    TrId = r.Id, r.CodeService, CodeUnivers = 1, Contenu = r.Content, r.ServiceName, DateInformation = r.Updated,
                    CodeCategorieStatut = r.Status, LibelleStatut = r.StatusLabel, FirstNameConcerne = c.User.Prenom, LastNameConcerne = c.User.Nom
                })));

            Api.Post(app, store, "/mobileapi/Administratif/AttestationDetails", c =>
            {
                var r = c.Id("TrId") is long id ? store.Get(id) : null;
                if (r == null || r.CodeService != Code || r.Owner != c.User.Login) return Api.Fail("Demande introuvable");
                return Api.Ok(new
                {
                    ListeAttestations = r.Details["ListeAttestations"],
                    ListeWorkflowHistorique = r.History.Select(h => new { DateStatut = h.Date.ToString("dd/MM/yyyy HH:mm"), StatutLibelle = h.Status,
                        Commentaire = h.Comment, DateCommentaire = h.Comment == null ? null : h.Date.ToString("dd/MM/yyyy HH:mm") })
                });
            });
        }
    }
}
