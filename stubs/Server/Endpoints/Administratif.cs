// Stands in for the company's backend: Administratif personal data (profile, change requests, their details) and the attachments of every area's requests.
using System.Globalization;
using System.Numerics;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace ZalnoZo.Server.Endpoints
{
    public static class Administratif
    {
        const string P = "/mobileapi/Administratif/", F = "yyyy-MM-ddTHH:mm:ss";
        const string Exts = ".DOC|.DOCX|.JPEG|.JPG|.PDF|.PNG|.PPT|.PPTX|.XLS|.XLSX|.BMP";
        const long MaxBytes = 5 * 1024 * 1024;

        public static void Map(WebApplication app, Store store)
        {
            Api.Post(app, store, P + "Profile", c =>
            {
                var p = (JObject)(Ref(c)["profiles"][c.User.Login] ?? new JObject()).DeepClone();
                p["NomPrenom"] = $"{c.User.Prenom} {c.User.Nom}";
                p["Matricule"] = c.User.Matricule;
                p["Email"] = c.User.Email;
                p["NumTelephone"] = c.User.Telephone;
                p["Conjoints"] ??= new JArray();
                p["Enfants"] ??= new JArray();
                return Api.Ok(p);
            });

            Api.Post(app, store, P + "InitDonneePersonnelle", c =>
            {
                var code = c.Arg("CodeService");
                if (code == null || Ref(c)["services"][code] == null) return Api.Fail("Service inconnu.");
                var conjoints = Family(c, "Conjoints");
                JObject Lov(string value, params string[] codes) => new JObject { ["DEFAULT_VALUE"] = value, ["LIST_OF_VALUES"] = new JArray(codes.Select(x => new JObject { ["Code"] = x, ["Libelle"] = x })) };
                return Api.Ok(new
                {
                    ListSteps = Ref(c)["steps"], ListMessages = new JArray(), ListDocumentAttacheType = Ref(c)["docTypes"][code] ?? new JArray(),
                    ListVilles = Ref(c)["villes"], ListPays = Ref(c)["pays"],
                    LOVDeclarationEnfant = new
                    {
                        NOM = Lov(c.User.Nom), SEXE = Lov("M", "M", "F"), TYPE_RELATION = Ref(c)["relationsEnfant"], A_CHARGE = Lov("Y", "Y", "N"), PRIME_NAISSAINCE = Lov("Y", "Y", "N"),
                        CONJOINT = new { DEFAULT_VALUE = (string)conjoints.FirstOrDefault()?["Id"], LIST_OF_VALUES = conjoints.Select(x => new { Code = (string)x["Id"], Libelle = (string)x["NomPrenom"] }) }
                    },
                    LOVDemandeMariage = new { TYPE_RELATION = Ref(c)["relationsMariage"] }
                });
            });

            Api.Post(app, store, P + "ListeDemandesDonneePersonnelle", c =>
                Api.Ok(c.Store.Requests(r => r.Owner == c.User.Login && Ref(c)["services"][r.CodeService] != null).Select(r => new
                {
                    TrId = r.Id, r.CodeService, CodeUnivers = 1, Contenu = r.Content, r.ServiceName, DateInformation = r.Updated,
                    CodeCategorieStatut = r.Status, LibelleStatut = r.StatusLabel, FirstNameConcerne = c.User.Prenom, LastNameConcerne = c.User.Nom
                })));

            Api.Post(app, store, P + "ChangerAdresse", c => Send(c, "CHANG_ADRESSE", (d, e) =>
            {
                var pays = Ref(c)["pays"].FirstOrDefault(x => (string)x["Libelle"] == (string)d["PAYS"]);
                if (pays == null) e.Add("Veuillez choisir un pays.");
                var adresse = ((string)d["ADRESSE"])?.Trim();
                if (string.IsNullOrEmpty(adresse)) e.Add("La nouvelle adresse est obligatoire.");
                else if (adresse.Length < 10) e.Add("L'adresse doit comporter au moins 10 caractères.");
                if (string.IsNullOrWhiteSpace((string)d["VILLE"])) e.Add("La ville est obligatoire.");
                else if ((string)pays?["Code"] == "MA" && !Ref(c)["villes"].Any(x => (string)x["Libelle"] == (string)d["VILLE"])) e.Add("Cette ville n'existe pas au Maroc.");
                if (c.Store.Of(c.User, "CHANG_ADRESSE").Any(r => r.Status == "ENCOURS")) e.Add("Une demande de changement d'adresse est déjà en cours.");
                d["PAYS"] = pays?["Code"]; d["PAYS_LIBELLE"] = pays?["Libelle"]; d["ADRESSE"] = adresse;
                d["DATE_EFFET"] = (Date(d["DATE_EFFET"]) ?? DateTime.Today).ToString(F);
                return $"Nouvelle adresse : {adresse}, {d["VILLE"]}";
            }));

            Api.Post(app, store, P + "ChangerRib", c => Send(c, "CHANG_RIB", (d, e) =>
            {
                var rib = Regex.Replace((string)d["NUMERO_COMPTE"] ?? "", @"\s", "");
                var banque = rib.Length == 24 ? (string)Ref(c)["banques"][rib[..3]] : null;
                if (rib == "") e.Add("Le RIB est obligatoire.");
                else if (!Regex.IsMatch(rib, @"^\d{24}$")) e.Add("Le RIB doit comporter 24 chiffres.");
                else
                {
                    if (BigInteger.Parse(rib) % 97 != 0) e.Add("La clé du RIB est invalide.");
                    if (banque == null) e.Add($"Le code banque {rib[..3]} est inconnu.");
                }
                if (c.Store.Of(c.User, "CHANG_RIB").Any(r => r.Status == "ENCOURS")) e.Add("Une demande de changement de RIB est déjà en cours.");
                d["NUMERO_COMPTE"] = d["RIB"] = rib; d["BANQUE"] = banque;
                d["LOCALITE"] = rib.Length == 24 ? rib[3..6] : null; d["COMPTE"] = rib.Length == 24 ? rib[6..22] : null;
                d["DATE_VALIDITE"] = (Date(d["DATE_VALIDITE"]) ?? DateTime.Today).ToString(F);
                return $"Nouveau RIB : {banque} {rib}";
            }));

            Api.Post(app, store, P + "DeclarerMariage", c => Send(c, "DM", (d, e) =>
            {
                Required(d, e, "NOM", "Le nom du conjoint est obligatoire.");
                Required(d, e, "PRENOM", "Le prénom du conjoint est obligatoire.");
                var cin = ((string)d["CIN"])?.Trim().ToUpperInvariant();
                if (string.IsNullOrEmpty(cin)) e.Add("La CIN du conjoint est obligatoire.");
                else if (!Regex.IsMatch(cin, @"^[A-Z]{1,2}\d{1,6}$")) e.Add("Le format de la CIN est invalide (ex. BE123456).");
                var mariage = Date(d["DATE_MARIAGE"]) ?? DateTime.Today;
                var naissance = Date(d["DATE_NAISSANCE"]) ?? DateTime.Today;
                if (mariage > DateTime.Today) e.Add("La date de mariage ne peut pas être dans le futur.");
                if (naissance.AddYears(18) > mariage) e.Add("Le conjoint doit être majeur à la date du mariage.");
                var relation = Ref(c)["relationsMariage"]["LIST_OF_VALUES"].FirstOrDefault(x => (string)x["Code"] == (string)d["TYPE_RELATION"]);
                if (relation == null) e.Add("Veuillez choisir le type de relation.");
                if (cin != null && c.Store.Of(c.User, "DM").Any(r => r.Status == "ENCOURS" && (string)r.Details["CIN"] == cin)) e.Add("Ce mariage a déjà été déclaré.");
                d["CIN"] = cin; d["MATRICULE"] = c.User.Matricule; d["TYPE_RELATION_LIBELLE"] = relation?["Libelle"];
                d["DATE_MARIAGE"] = d["DATE_DEBUT"] = mariage.ToString(F); d["DATE_NAISSANCE"] = naissance.ToString(F);
                return $"Mariage avec {d["PRENOM"]} {d["NOM"]}";
            }));

            Api.Post(app, store, P + "DeclarerEnfant", c => Send(c, "DECL_ENF", (d, e) =>
            {
                Required(d, e, "NOM", "Le nom de l'enfant est obligatoire.");
                Required(d, e, "PRENOM", "Le prénom de l'enfant est obligatoire.");
                if ((string)d["SEXE"] != "M" && (string)d["SEXE"] != "F") e.Add("Le sexe de l'enfant est invalide.");
                if (!Family(c, "Conjoints").Any(x => (string)x["Id"] == (string)d["CONJOINT"])) e.Add("Veuillez choisir le conjoint, parent de l'enfant.");
                if (!Ref(c)["relationsEnfant"]["LIST_OF_VALUES"].Any(x => (string)x["Code"] == (string)d["TYPE_RELATION"])) e.Add("Veuillez choisir le type de relation.");
                var naissance = Date(d["DATE_NAISSANCE"]) ?? DateTime.Today;
                if (naissance > DateTime.Today) e.Add("La date de naissance ne peut pas être dans le futur.");
                else if (naissance < DateTime.Today.AddYears(-1)) e.Add("Une naissance doit être déclarée dans l'année qui la suit.");
                if (c.Store.Of(c.User, "DECL_ENF").Any(r => r.Status == "ENCOURS" && (string)r.Details["PRENOM"] == (string)d["PRENOM"] && (string)r.Details["DATE_NAISSANCE"] == naissance.ToString(F)))
                    e.Add("Cette naissance a déjà été déclarée.");
                d["DATE_NAISSANCE"] = naissance.ToString(F); d["A_CHARGE"] = "Y"; d["PRIME_NAISSAINCE"] = "Y";
                d["CONJOINT_CONTACT_PERSON_ID"] = (string)d["CONJOINT"];
                return $"Naissance de {d["PRENOM"]} {d["NOM"]}";
            }));

            Api.Post(app, store, P + "ChangementAdresseDetails", c => Detail(c, "CHANG_ADRESSE"));
            Api.Post(app, store, P + "ChangementRIBDetails", c => Detail(c, "CHANG_RIB"));
            Api.Post(app, store, P + "DeclarerMariageDetails", c => Detail(c, "DM"));
            Api.Post(app, store, P + "DeclarerEnfantDetails", c => Detail(c, "DECL_ENF"));

            // The attachments of any area's request: multipart "file" with FileTransactionId, FileType, FileName (AppsHelper.UploadAdministratifPjAsync).
            Api.Post(app, store, P + "AttacherPJ", c =>
            {
                var r = c.Id("FileTransactionId") is long id ? c.Store.Get(id) : null;
                if (r == null || r.Owner != c.User.Login) return Api.Fail("Demande introuvable.");
                var file = c.Http.Request.HasFormContentType ? c.Http.Request.Form.Files.GetFile("file") : null;
                if (file == null || file.Length == 0) return Api.Fail("Le fichier est vide.");
                if (!Exts.Split('|').Contains(Path.GetExtension(file.FileName).ToUpperInvariant())) return Api.Fail("Le format du fichier n'est pas autorisé.");
                if (file.Length > MaxBytes) return Api.Fail("Le fichier dépasse la taille autorisée (5 Mo).");
                using var bytes = new MemoryStream();
                file.CopyTo(bytes);
                var type = c.Arg("FileType");
                var files = Files(r);
                files.Add(new JObject
                {
                    ["ATTACHEMENT_ID"] = (int)(r.Id * 100 + 1 + files.Select(f => (int)f["ATTACHEMENT_ID"] % 100).Where(n => n < 90).DefaultIfEmpty(0).Max()),
                    ["ATTACHEMENT_NAME"] = Path.GetFileName(file.FileName), ["ATTACHEMENT_TYPE_ID"] = int.TryParse(type, out var t) ? t : 0,
                    ["TYPE_NAME"] = (string)(Ref(c)["docTypes"][r.CodeService]?.FirstOrDefault(x => (string)x["Code"] == type)?["Libelle"]
                        ?? c.Store.Data["missions"]?["docTypes"]?.FirstOrDefault(x => (string)x["ATTACHEMENT_TYPE_ID"] == type)?["TYPE_NAME"]),
                    ["Content"] = Convert.ToBase64String(bytes.ToArray())
                });
                r.Updated = DateTime.Now;
                return Api.Ok(new { RESPONSE_CODE = "OK", RESPONSE_MESSAGE = "La pièce jointe a été ajoutée." });
            });

            // The file's bytes, for its request's owner, approver or the owner's manager.
            Api.Post(app, store, P + "TelechargerPj", c =>
            {
                var id = c.Arg("ATTACHEMENT_ID");
                var f = c.Store.Requests(r => r.Owner == c.User.Login || r.Approver == c.User.Login || c.Store.User(r.Owner)?.Manager == c.User.Login)
                    .SelectMany(Files).FirstOrDefault(x => (string)x["ATTACHEMENT_ID"] == id && x["Content"] != null);
                return f == null ? Api.Fail("Pièce jointe introuvable.", null, 404)
                    : Results.File(Convert.FromBase64String((string)f["Content"]), "application/octet-stream", (string)f["ATTACHEMENT_NAME"]);
            });
        }

        static JObject Ref(Call c) => (JObject)c.Store.Data["administratif"];
        static JArray Files(Request r) => (JArray)(r.Details["attachments"] ??= new JArray());
        static IEnumerable<JToken> Family(Call c, string kind) => Ref(c)["profiles"][c.User.Login]?[kind] ?? new JArray();

        static DateTime? Date(JToken t) => t == null || t.Type == JTokenType.Null ? null : t.Type == JTokenType.Date ? ((DateTime)t).Date
            : DateTime.TryParse((string)t, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var d) ? d.Date : null;

        static void Required(JObject d, List<string> errors, string field, string message)
        {
            if (string.IsNullOrWhiteSpace((string)d[field])) errors.Add(message);
        }

        /// <summary>A change request (StepId, DemandeDetails): check fills the errors and returns the list's content; refused with every error, else kept as pending.</summary>
        static IResult Send(Call c, string code, Func<JObject, List<string>, string> check)
        {
            var d = c.Body?["DemandeDetails"] as JObject ?? new JObject();
            var errors = new List<string>();
            if (c.Arg("StepId") != (string)Ref(c)["steps"][0]["Code"]) errors.Add("Etape de workflow inconnue.");
            var content = check(d, errors);
            if (errors.Count > 0)
                return Api.Fail("Demande refusée.", new { RESPONSE_CODE = "KO", RESPONSE_MESSAGE = "Demande refusée.", RESPONSE_ERRORS = errors.Select(e => new { ERROR_MESSAGE = e }) });
            var r = c.Store.Add(c.User, code, "ADMINISTRATIF", (string)Ref(c)["services"][code], content, "ENCOURS", "En cours", d);
            return Api.Ok(new { RESPONSE_CODE = "OK", RESPONSE_MESSAGE = "Demande envoyée", RESPONSE_ERRORS = new object[0], TR_ID = r.Id.ToString() });
        }

        static IResult Detail(Call c, string code)
        {
            var r = c.Id("TrId") is long id ? c.Store.Get(id) : null;
            if (r == null || r.CodeService != code || r.Owner != c.User.Login) return Api.Fail("Demande introuvable.");
            var d = (JObject)r.Details.DeepClone();
            d.Remove("attachments");
            d["PK_ID"] = d["TR_ID"] = r.Id.ToString();
            d["DATE_DEMANDE"] = r.Created.ToString(F);
            d["TXN_FICHIERS_ATTACHES"] = new JArray(Files(r).Select(f => new JObject { ["ATTACHEMENT_ID"] = f["ATTACHEMENT_ID"], ["ATTACHEMENT_NAME"] = f["ATTACHEMENT_NAME"],
                ["TYPE_NAME"] = f["TYPE_NAME"], ["ATTACHEMENT_TYPE_ID"] = f["ATTACHEMENT_TYPE_ID"] ?? 0 }));
            return Api.Ok(d);
        }
    }
}
