// Stands in for the company's backend: Médical cover (member data and claims of the signed-in user) and approved health establishments.
using Newtonsoft.Json.Linq;

namespace ZalnoZo.Server.Endpoints
{
    public static class Medical
    {
        public static void Map(WebApplication app, Store store)
        {
            Api.Get(app, store, "/CouvertureMedicale/getData", c =>
            {
                if (store.Data["medical"]?[c.User.Login] is JObject m) return Api.Json(m);
                return Api.Json(new
                {
                    NOM_PRENOM_ADHERENT = $"{c.User.Nom} {c.User.Prenom}", listeDossiers = new object[0], listeConjoint = new object[0], listeEnfant = new object[0],
                    ErrorMessage = "Aucune couverture médicale pour cet adhérent."
                });
            });

            Api.Get(app, store, "/EtablissementSante/getEtablissements", c => Api.Json(store.Ref("clinics")));
        }
    }
}
