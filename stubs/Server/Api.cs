// Stands in for the company's backend: what every area shares (envelope, current user from the token, body reading, routes).
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZalnoZo.Server
{
    /// <summary>One request to an area's endpoint: the signed-in user, the body as JSON, route and query values.</summary>
    public sealed class Call
    {
        public HttpContext Http;
        public Store Store;
        public User User;
        /// <summary>The body: a JSON value, a form as an object, a bare text as a string, or null.</summary>
        public JToken Body;

        /// <summary>A field of the body object (any case), else a route value, else a query value.</summary>
        public string Arg(string name) =>
            (Body as JObject)?.GetValue(name, StringComparison.OrdinalIgnoreCase) is JToken t && t.Type != JTokenType.Null ? t.ToString()
            : Http.Request.RouteValues[name]?.ToString() ?? Http.Request.Query[name].FirstOrDefault();
        public long? Id(string name) => long.TryParse(Arg(name), out var v) ? v : null;
    }

    public static class Api
    {
        public const string Refused = "Votre session a expiré, veuillez vous reconnecter.";

        public static IResult Json(object o, int status = 200) =>
            Results.Text(JsonConvert.SerializeObject(o), "application/json; charset=utf-8", Encoding.UTF8, status);
        /// <summary>The envelope {success, data, message}.</summary>
        public static IResult Ok(object data, string message = null) => Json(new { success = true, data, message });
        public static IResult Fail(string message, object data = null, int status = 200) => Json(new { success = false, data, message }, status);

        /// <summary>The user of the "Authorization: Bearer" access token, null when missing, unknown or expired.</summary>
        public static User CurrentUser(HttpContext ctx, Store store)
        {
            var h = ctx.Request.Headers.Authorization.ToString();
            var t = h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? store.Token(h[7..].Trim(), false) : null;
            var u = t == null ? null : store.User(t.Login);
            return u != null && u.Active ? u : null;
        }

        public static string Device(HttpContext ctx, Store store)
        {
            var h = ctx.Request.Headers.Authorization.ToString();
            return h.Length > 7 ? store.Token(h[7..].Trim(), false)?.Device : null;
        }

        public static async Task<JToken> ReadBody(HttpRequest req)
        {
            if (req.HasFormContentType)
                return new JObject((await req.ReadFormAsync()).Select(f => new JProperty(f.Key, f.Value.ToString())));
            var text = await new StreamReader(req.Body).ReadToEndAsync();
            if (string.IsNullOrWhiteSpace(text)) return null;
            try { return JToken.Parse(text); } catch (JsonException) { return new JValue(text); }
        }

        public static void Post(WebApplication app, Store store, string pattern, Func<Call, IResult> handler) => Map(app, store, "POST", pattern, handler);
        public static void Get(WebApplication app, Store store, string pattern, Func<Call, IResult> handler) => Map(app, store, "GET", pattern, handler);

        /// <summary>Maps verbs ("GET", "POST" or "GET,POST") on a path pattern; without a valid token (auth) it answers 401 with the envelope.</summary>
        public static void Map(WebApplication app, Store store, string verbs, string pattern, Func<Call, IResult> handler, bool auth = true) =>
            app.MapMethods(pattern, verbs.Split(','), async (HttpContext ctx) =>
            {
                var user = CurrentUser(ctx, store);
                if (auth && user == null) return Fail(Refused, null, 401);
                var call = new Call { Http = ctx, Store = store, User = user, Body = await ReadBody(ctx.Request) };
                lock (store) return handler(call);
            });
    }
}
