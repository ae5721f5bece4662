// Stands in for the company's backend: holiday centres and partner hotels (catalogue, price quotes, bookings and their actions).
using Newtonsoft.Json.Linq;

namespace ZalnoZo.Server.Endpoints
{
    public static class ConventionHoteliere
    {
        const string P = "/mobileapi/ConventionHoteliere/", Code = "DemandeReservationHotel";
        const string Brouillon = "Brouillon", EnCours = "En cours", Proposition = "Proposition", Paiement = "En attente de paiement", Refusee = "Refusée", Annulee = "Annulée";
        static readonly Dictionary<string, string> Codes = new()
        { [Brouillon] = "Brouillon", [EnCours] = "ENCOURS", [Proposition] = "ENCOURS", [Paiement] = "VALIDE", [Refusee] = "REFUS", [Annulee] = "Annulée" };

        public static void Map(WebApplication app, Store store)
        {
            Api.Post(app, store, P + "Catalogue", c =>
            {
                var fam = store.Data["administratif"]?["profiles"]?[c.User.Login];
                Func<string, JToken, object> nom = (part, m) => { var n = ((string)m["NomPrenom"] ?? "").Split(' ', 2); return part == "P" ? n[0] : n.ElementAtOrDefault(1); };
                return Api.Ok(new
                {
                    Catalogue = store.Ref("offers"),
                    ListeLienFamilial = new[] { new { id_lienfamilial = 1, libelle_lienfamilial = "Parent" }, new { id_lienfamilial = 2, libelle_lienfamilial = "Frère / Sœur" }, new { id_lienfamilial = 0, libelle_lienfamilial = "Autre" } },
                    MembresFamille = new
                    {
                        NomCollaborateur = c.User.Nom, PrenomCollaborateur = c.User.Prenom,
                        ListeConjoint = (fam?["Conjoints"] ?? new JArray()).Select(m => new { NOM = nom("N", m), PRENOM = nom("P", m), RELATION_ID = (int)m["Id"] }),
                        ListeEnfant = (fam?["Enfants"] ?? new JArray()).Select(m => new { NOM = nom("N", m), PRENOM = nom("P", m), RELATION_ID = (int)m["Id"], Sexe = "" })
                    }
                });
            });

            Api.Get(app, store, P + "HistoriqueReservation", c => Api.Ok(store.Of(c.User, Code).OrderByDescending(r => r.Created).Select(r => new
            {
                r.Id, NumeroDemande = Num(r), Etablissement = (string)r.Details["Etablissement"], Ville = (string)r.Details["Ville"],
                date_entree = (DateTime?)r.Details["DateEntree"] ?? default, date_sortie = (DateTime?)r.Details["DateSortie"] ?? default, StatutActuel = r.StatusLabel, CategorieStatutCode = r.Status
            })));

            Api.Get(app, store, P + "Details/{id}", c =>
            {
                if (Mine(c) is not Request r || r.Details["detail_offre_id"] == null) return Api.Fail("Réservation introuvable.");
                var d = r.Details; var s = r.StatusLabel;
                var o = Offre(store, (int)d["detail_offre_id"]);
                return Api.Ok(new
                {
                    DemandeId = r.Id, NumeroDemande = Num(r), CodeDemande = Num(r), DateEntree = (DateTime)d["DateEntree"], DateSortie = (DateTime)d["DateSortie"],
                    detail_offre_id = (int)d["detail_offre_id"], Etablissement = (string)o["Etablissement"], etoiles = (int?)o["etoiles"], formule = (string)o["formule"],
                    typeoffre = (string)o["typeoffre"], Ville = (string)o["Ville"], ListeCheminsPhotos = o["ListeCheminsPhotos"],
                    ListeDetailOffre = o["ListeDetailOffre"].Where(x => (int)x["detail_offre_id"] == (int)d["detail_offre_id"]),
                    IsCollabParticipant = true, ListeAccompagnateurs = d["listeAccompagnateurs"], Montant = (decimal?)d["Montant"], Statut = s, CodeCategorie = r.Status,
                    NomCollaborateur = c.User.Nom, PrenomCollaborateur = c.User.Prenom, telephone = (string)d["telephone"],
                    ListeEnfant = d["ListeEnfant"], ListeConjoint = d["ListeConjoint"],
                    Chronologie = r.History.Select(h => new { h.Date, Libelle = h.Status }),
                    IsSaveAuthorized = s == Brouillon, IsSendAuthorized = s == Brouillon, IsDeleteAuthorized = s == Brouillon,
                    IsCancelAuthorized = s == EnCours || s == Proposition, IsAccepterPropositionAuthorized = s == Proposition, IsRefuserPropositionAuthorized = s == Proposition
                });
            });

            Api.Post(app, store, P + "Reserver", c =>
            {
                var (q, error) = Quote(c);
                return error != null ? Api.Fail(error) : Api.Ok(q);
            });
            Api.Post(app, store, P + "EnregistrerReservation", c => Save(c, Brouillon));
            Api.Post(app, store, P + "EnvoyerReservation", c => Save(c, EnCours));

            Api.Get(app, store, P + "AccepterProposition/{id}", c => Act(c, Proposition, Paiement, r =>
                Social.AddLine(store, c.User.Login, (decimal)r.Details["Montant"], 7, r.Id, (DateTime)r.Details["DateEntree"])));
            Api.Get(app, store, P + "RefuserProposition/{id}", c => Act(c, Proposition, Refusee));
            Api.Post(app, store, P + "Annuler", c => Act(c, EnCours + "|" + Proposition, Annulee, null, "demande_id"));
            Api.Get(app, store, P + "Supprimer/{id}", c => Act(c, Brouillon, null, r => r.Owner = null));

            // Bookings of data.json, sent as the app sends them (the stay EntreeDans days from today, for Nuits nights) in the status the company gave them;
            // one awaiting payment names its payment line (LignePaiement), which then names it back.
            foreach (JObject b in store.Data["reservations"] ?? new JArray())
            {
                var u = store.User((string)b["Login"]);
                b["dateEntree"] = DateTime.Today.AddDays((double)b["EntreeDans"]); b["dateSortie"] = DateTime.Today.AddDays((double)b["EntreeDans"] + (double)b["Nuits"]);
                Save(new Call { Store = store, User = u, Body = b }, (string)b["Statut"]);
                var r = store.Of(u, Code).Last();
                if (store.Data["epaiement"]["lignes"].FirstOrDefault(l => (long)l["LignePaiementEnLigneId"] == (long?)b["LignePaiement"]) is JObject l)
                { l["DemandeEstivageId"] = r.Id; l["DateDebutDemandeEstivage"] = r.Details["DateEntree"]; }
            }

            store.ShortDetails[Code] = r =>
            {
                var d = r.Details;
                return new
                {
                    DemandeId = r.Id, CodeStatut = r.StatusLabel, TitreDetail = r.ServiceName, NumeroDemande = Num(r), DateDemande = r.Created.ToString("dd/MM/yyyy"),
                    Etablissement = (string)d["Etablissement"], Ville = (string)d["Ville"], DetailOffre = (string)d["DetailOffre"],
                    DateEntree = (DateTime?)d["DateEntree"] ?? default, DateSortie = (DateTime?)d["DateSortie"] ?? default, NombreAdultes = (int?)d["NombreAdultes"] ?? 0,
                    NombreEnfants = (int?)d["NombreEnfants"] ?? 0, NombreAccompagnateurs = (int?)d["NombreAccompagnateurs"] ?? 0, Quotation = (double?)d["Montant"] ?? 0
                };
            };
        }

        static string Num(Request r) => $"CH-{r.Id}";
        static Request Mine(Call c, string key = "id") => c.Id(key) is long id && c.Store.Get(id) is Request r && r.Owner == c.User.Login && r.CodeService == Code ? r : null;
        static JObject Offre(Store s, int detail) => s.Ref("offers").Cast<JObject>().FirstOrDefault(o => o["ListeDetailOffre"].Any(x => (int)x["detail_offre_id"] == detail));

        /// <summary>The quote: nights × (adults × adult rate + paying children × child rate), adults = the employee, spouses and companions; the first NbrEnfantsGratuit children share the parents' room free.</summary>
        static (JObject, string) Quote(Call c)
        {
            var b = c.Body as JObject ?? new JObject();
            var detail = (int?)b["detail_offre_id"] ?? 0;
            if (Offre(c.Store, detail) is not JObject o) return (null, "Offre introuvable.");
            var du = ((DateTime?)b["dateEntree"] ?? default).Date; var au = ((DateTime?)b["dateSortie"] ?? default).Date;
            var periodes = o["Periodes"].Select(p => (Debut: (DateTime)p["DateDebut"], Fin: (DateTime)p["DateFin"])).ToList();
            var enCours = c.Store.Of(c.User, Code).Where(r => r.StatusLabel != Annulee && r.StatusLabel != Refusee && r.Details["DateEntree"] != null && r.Id != ((long?)b["demande_id"] ?? 0))
                .Select(r => (Debut: (DateTime)r.Details["DateEntree"], Fin: (DateTime)r.Details["DateSortie"])).ToList();
            if (au <= du) return (null, "La date de sortie doit être après la date d'entrée.");
            if (!periodes.Any(p => p.Debut <= du && au <= p.Fin)) return (null, "La période choisie n'est pas disponible pour cette offre.");
            if (enCours.Any(p => du < p.Fin && p.Debut < au)) return (null, "Vous avez déjà une réservation sur cette période.");
            var tarifs = o["ListeDetailOffre"].First(x => (int)x["detail_offre_id"] == detail)["ListeTarifs"].ToDictionary(t => (string)t["Key"], t => decimal.Parse((string)t["Value"], System.Globalization.CultureInfo.InvariantCulture));
            int adultes = ((bool?)b["isCollabParticipant"] ?? true ? 1 : 0) + (b["listeConjoint"]?.Count() ?? 0) + (b["listeAccompagnateurs"]?.Count() ?? 0);
            int enfants = b["listeEnfant"]?.Count() ?? 0, gratuits = Math.Min(enfants, (int?)o["NbrEnfantsGratuit"] ?? 0), capacite = (int)o["Capacite"];
            var montant = (au - du).Days * (adultes * tarifs["Adulte"] + (enfants - gratuits) * tarifs["Enfant"]);
            int chambres = Math.Max(1, (adultes + capacite - 1) / capacite);
            var config = Enumerable.Range(0, chambres).Select(i => new JObject
            {
                ["NbreAdulte"] = Math.Min(capacite, adultes - i * capacite),
                ["NbreEnfant"] = i == 0 ? gratuits + (enfants - gratuits) / chambres + (enfants - gratuits) % chambres : (enfants - gratuits) / chambres
            });
            Func<IEnumerable<(DateTime Debut, DateTime Fin)>, JArray> liste = l => new JArray(l.Select(p => new JObject { ["DateDebut"] = p.Debut, ["DateFin"] = p.Fin }));
            return (new JObject
            {
                ["capacite"] = capacite, ["ConfigurationChambres"] = new JArray(config), ["ListeDetailOffre"] = o["ListeDetailOffre"], ["Montant"] = montant,
                ["ListPeriodeDisponible"] = liste(periodes), ["ListePeriodesDemandesEnCours"] = liste(enCours), ["ListeStopSale"] = new JArray(), ["ListPeriodeBloquee"] = new JArray(),
                ["Nbr_Max_Enfant_Chbre_Parent"] = (int?)o["NbrEnfantsGratuit"] ?? 0, ["NombreAdultes"] = adultes, ["NombreEnfants"] = enfants
            }, null);
        }

        static IResult Save(Call c, string statut)
        {
            var (q, error) = Quote(c);
            if (error != null) return Api.Fail(error);
            var b = (JObject)c.Body;
            var draft = b["demande_id"]?.Type == JTokenType.Integer ? Mine(c, "demande_id") : null;
            if (b["demande_id"]?.Type == JTokenType.Integer && draft?.StatusLabel != Brouillon) return Api.Fail("Cette réservation ne peut plus être modifiée.");
            var detail = (int)b["detail_offre_id"];
            var o = Offre(c.Store, detail);
            var fam = c.Store.Data["administratif"]?["profiles"]?[c.User.Login];
            Func<string, string, JArray> membres = (liste, ids) => new JArray((fam?[liste] ?? new JArray()).Where(m => b[ids]?.Any(i => (int)i == (int)m["Id"]) == true)
                .Select(m => { var n = ((string)m["NomPrenom"]).Split(' ', 2); return new JObject { ["PRENOM"] = n[0], ["NOM"] = n.ElementAtOrDefault(1), ["RELATION_ID"] = m["Id"] }; }));
            var d = new JObject
            {
                ["detail_offre_id"] = detail, ["Etablissement"] = o["Etablissement"], ["Ville"] = o["Ville"],
                ["DetailOffre"] = o["ListeDetailOffre"].First(x => (int)x["detail_offre_id"] == detail)["Libelle"],
                ["DateEntree"] = ((DateTime)b["dateEntree"]).Date, ["DateSortie"] = ((DateTime)b["dateSortie"]).Date, ["Montant"] = q["Montant"], ["telephone"] = b["telephone"],
                ["NombreAdultes"] = q["NombreAdultes"], ["NombreEnfants"] = q["NombreEnfants"], ["NombreAccompagnateurs"] = b["listeAccompagnateurs"]?.Count() ?? 0,
                ["listeAccompagnateurs"] = b["listeAccompagnateurs"] ?? new JArray(), ["ListeEnfant"] = membres("Enfants", "listeEnfant"), ["ListeConjoint"] = membres("Conjoints", "listeConjoint")
            };
            var content = $"{o["Etablissement"]} ({o["Ville"]}) du {(DateTime)d["DateEntree"]:dd/MM/yyyy} au {(DateTime)d["DateSortie"]:dd/MM/yyyy}";
            if (draft == null) draft = c.Store.Add(c.User, Code, "SOCIAL", (string)o["typeoffre"] == "Hôtel" ? "Réservation hôtel" : "Centre d'estivage", content, Codes[statut], statut, d);
            else { draft.Details = d; draft.Content = content; draft.SetStatus(Codes[statut], statut, null, c.User); }
            return Api.Ok(new { demande_id = draft.Id, IsNeedSplit = false }, statut == Brouillon ? "Votre réservation a été enregistrée." : "Votre réservation a été envoyée.");
        }

        /// <summary>An action allowed only from the statuses in "from" (separated by |); "to" null keeps the status.</summary>
        static IResult Act(Call c, string from, string to, Action<Request> then = null, string key = "id")
        {
            if (Mine(c, key) is not Request r) return Api.Fail("Réservation introuvable.");
            if (!from.Split('|').Contains(r.StatusLabel)) return Api.Fail($"Action impossible : la réservation est « {r.StatusLabel} ».");
            if (to != null) r.SetStatus(Codes[to], to, c.Arg("commentaire"), c.User);
            then?.Invoke(r);
            return Api.Ok(new { success = true });
        }
    }
}
