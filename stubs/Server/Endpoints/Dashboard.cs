// Stands in for the company's backend: the dashboard (requests and tasks of every area), the privacy notice and its acceptance.
using System.Net;
using Newtonsoft.Json.Linq;

namespace ZalnoZo.Server.Endpoints
{
    public static class Dashboard
    {
        public static void Map(WebApplication app, Store store)
        {
            // Portal requests (hotel, site access, meeting rooms...): every code that is not a WS service of data.json.
            Api.Post(app, store, "/mobileapi/Dashboard/DemandesList", c => Api.Ok(Rows(c, code => !c.Store.WsCodes().Contains(code))));
            // WS requests (certificates, leave, personal data, missions): only on a validated device, for the user's WS services.
            Api.Post(app, store, "/mobileapi/Dashboard/WsDemandesList", c =>
            {
                if (!c.User.Devices.Contains(Api.Device(c.Http, c.Store) ?? ""))
                    return Api.Fail("Cet appareil n'est pas encore validé : les demandes administratives ne sont pas disponibles.");
                var ws = c.Store.WsCodes(c.User);
                return Api.Ok(Rows(c, ws.Contains));
            });
            Api.Post(app, store, "/mobileapi/Dashboard/ShortDashoardDetails", c =>
            {
                var r = c.Id("DemandeId") is long id ? c.Store.Get(id) : null;
                if (r == null || (r.Owner != c.User.Login && r.Approver != c.User.Login) || !string.Equals(r.CodeService, c.Arg("CodeService"), StringComparison.OrdinalIgnoreCase))
                    return Api.Fail("Demande introuvable.");
                return c.Store.ShortDetails.TryGetValue(r.CodeService, out var details) ? Api.Ok(details(r)) : Api.Fail("Aucun détail disponible pour ce service.");
            });
            // Short details of the popups' kinds, unless their area keeps its own: the request's details under the DTO's names, and its common fields.
            foreach (var code in new[] { "DemandeReservationHotel", "DemandeAcces", "ReservationSalleReunion" })
                store.ShortDetails.TryAdd(code, r =>
                {
                    var o = (JObject)r.Details.DeepClone();
                    var owner = store.User(r.Owner);
                    o["DemandeId"] = r.Id; o["CodeStatut"] = r.StatusLabel; o["TitreDetail"] = r.ServiceName; o["DateDemande"] = r.Created.ToString("dd/MM/yyyy");
                    o["NumeroDemande"] ??= r.Id.ToString(); o["NomDemandeur"] ??= $"{owner?.Prenom} {owner?.Nom}";
                    return o;
                });
            Api.Post(app, store, "/mobileapi/Dashboard/AccepterMentionCNDPMobile", c =>
            {
                c.User.HasAcceptedCNDPMobile = true;
                return Api.Ok(new { success = true, data = true, message = (string)null }, "Mention CNDP acceptée.");
            });
            app.MapGet("/cndp.html", () =>
            {
                var n = store.Data["cndp"];
                return Results.Content($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{WebUtility.HtmlEncode((string)n["title"])}</title></head><body>" +
                    $"<h1>{WebUtility.HtmlEncode((string)n["title"])}</h1>" + string.Concat(n["paragraphs"].Select(p => $"<p>{WebUtility.HtmlEncode((string)p)}</p>")) +
                    "</body></html>", "text/html; charset=utf-8");
            });
        }

        /// <summary>DtoApiDashboardDemande rows: the user's own requests, and as tasks (IsTache) those waiting for him.</summary>
        static List<object> Rows(Call c, Func<string, bool> codes) =>
            c.Store.Requests(r => (r.Owner == c.User.Login || r.Approver == c.User.Login) && codes(r.CodeService))
                .OrderByDescending(r => r.Created).Select(r =>
                {
                    var tache = r.Owner != c.User.Login;
                    var owner = c.Store.User(r.Owner);
                    return (object)new
                    {
                        DemandeId = r.Id, r.CodeService, r.CodeUnivers, r.ServiceName,
                        Content = tache ? $"{owner?.Prenom} {owner?.Nom} : {r.Content}" : r.Content,
                        DateInformation = r.Created.ToString("yyyy-MM-ddTHH:mm:ss"), CodeCategorieStatut = r.Status, IsTache = tache
                    };
                }).ToList();
    }
}
