// Stands in for the company's sign-in gateway (policy page, MRHSession, /Token) and its token endpoints (ADToken, IAToken, Users).
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZalnoZo.Server.Endpoints
{
    public static class Gateway
    {
        const string Cookie = "MRHSession";

        public static void Map(WebApplication app, Store store)
        {
            app.MapGet("/Token", (HttpContext ctx) =>
            {
                var session = ctx.Request.Cookies.TryGetValue(Cookie, out var id) && store.Sessions.TryGetValue(id, out var t) && t.Expires > DateTime.UtcNow ? t : null;
                if (session == null) return Results.Redirect("/my.policy");
                var u = store.User(session.Login);
                lock (store)
                {
                    if (u.Active) return Api.Json(LoginResult(store, u, session.Device, true));
                    store.Sessions.TryRemove(id, out _);
                    return Api.Json(new { error = "access_denied", error_description = "Votre compte n'est pas autorisé à utiliser l'application mobile. Merci de contacter l'administrateur." });
                }
            });
            app.MapGet("/my.policy", () => Policy(null, ""));
            app.MapPost("/my.policy", async (HttpContext ctx) =>
            {
                var form = await ctx.Request.ReadFormAsync();
                string login = form["username"], password = form["password"];
                var u = store.User(login?.Trim());
                if (u == null || u.Password != password)
                    return Policy("Nom d'utilisateur ou mot de passe incorrect.", login);
                var s = new Token { Value = Store.Random(), Login = u.Login, Device = form["input_3"].ToString(), Expires = DateTime.UtcNow.AddHours(8) };
                store.Sessions[s.Value] = s;
                ctx.Response.Cookies.Append(Cookie, s.Value, new CookieOptions { Path = "/" });
                return Results.Redirect("/Token");
            });
            foreach (var path in new[] { "/my.logout", "/vdesk/hangup.php3" })
                app.MapMethods(path, new[] { "GET", "POST" }, (HttpContext ctx) =>
                {
                    if (ctx.Request.Cookies.TryGetValue(Cookie, out var id)) store.Sessions.TryRemove(id, out _);
                    ctx.Response.Cookies.Delete(Cookie, new CookieOptions { Path = "/" });
                    return Results.Content("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Session terminée</title></head><body>" +
                        "<p>Votre session est terminée.</p><a href=\"/Token\">Se reconnecter</a></body></html>", "text/html; charset=utf-8");
                });

            foreach (var (path, ad) in new[] { ("/ADToken", true), ("/IAToken", false) })
                app.MapPost(path, async Task<IResult> (HttpContext ctx) => Grant(store, await Api.ReadBody(ctx.Request) as JObject ?? new JObject(), ad));

            Api.Post(app, store, "/mobileapi/Users/SendOTPForChangePassword", c =>
            {
                if (!c.User.IsNonADAccount) return Api.Fail("Le mot de passe d'un compte AD se change dans l'annuaire de l'entreprise.");
                c.Store.SendSms(c.User, "ChangePassword", "Votre code de changement de mot de passe est");
                return Api.Ok(true, "Un code de vérification vous a été envoyé par SMS.");
            });
            Api.Post(app, store, "/mobileapi/Users/ChangeUserPassword", c =>
            {
                var u = c.User;
                string otp = c.Arg("OTP"), newPassword = c.Arg("NewPassword"), oldPassword = c.Arg("OldPassword");
                if (!u.IsNonADAccount) return Api.Fail("Le mot de passe d'un compte AD se change dans l'annuaire de l'entreprise.");
                if (oldPassword != u.Password) return Api.Fail("L'ancien mot de passe est incorrect.");
                if ((newPassword ?? "").Length < 8) return Api.Fail("Le mot de passe doit se composer d'au moins 8 caractères");
                if (newPassword == oldPassword) return Api.Fail("Le nouveau mot de passe doit être différent de l'ancien.");
                if (!c.Store.UseCode(u, "ChangePassword", otp)) return Api.Fail("Code de vérification incorrect.");
                u.Password = newPassword;
                u.IsNonADAccountFirstConnexion = false;
                return Api.Ok(true, "Votre mot de passe a été modifié.");
            });
        }

        static IResult Policy(string error, string login) => Results.Content(
            "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>ZalnoZo - Connexion</title></head><body>" +
            "<form id=\"auth_form\" method=\"post\" action=\"/my.policy\"><h1>ZalnoZo</h1><p>Connectez-vous avec votre compte de l'entreprise.</p>" +
            (error == null ? "" : $"<p class=\"error\">{WebUtility.HtmlEncode(error)}</p>") +
            $"<label for=\"input_1\">Nom d'utilisateur</label><input type=\"text\" id=\"input_1\" name=\"username\" value=\"{WebUtility.HtmlEncode(login)}\">" +
            "<label for=\"input_2\">Mot de passe</label><input type=\"password\" id=\"input_2\" name=\"password\" value=\"\">" +
            "<input type=\"hidden\" id=\"input_3\" name=\"input_3\" value=\"\"><input type=\"submit\" value=\"Connexion\"></form></body></html>",
            "text/html; charset=utf-8");

        /// <summary>LoginResultModel: fresh tokens for the user on this device. A device not yet validated gets ATT_VAL_MACHINE, no WS services, and (sms) a code.</summary>
        static object LoginResult(Store s, User u, string device, bool sms)
        {
            var validated = u.Devices.Contains(device ?? "");
            if (!validated && sms) s.SendSms(u, "ValidationMachine:" + device, "Votre code de validation de l'appareil est");
            var access = s.NewToken(u, device, false);
            var p = s.ProfileOf(u);
            return new
            {
                access_token = access.Value, token_type = "bearer", expires_in = Store.TokenSeconds, refresh_token = s.NewToken(u, device, true).Value,
                userName = u.Login, expires = access.Expires.ToString("R"),
                UserInfo = JsonConvert.SerializeObject(u.Info()),
                ServiceParProfil = JsonConvert.SerializeObject(new[] { new { profil = p["profil"], ListeServices = p["ListeServices"] } }),
                authorizedWsServices = validated ? JsonConvert.SerializeObject(p["ws"]) : "",
                WsErrorMessageCode = validated ? "" : "ATT_VAL_MACHINE"
            };
        }

        /// <summary>The app shows "error" before "error_description": both carry the message.</summary>
        static IResult Error(string description) => Api.Json(new { error = description, error_description = description }, 400);

        /// <summary>OAuth grants: password (username, password; ad: true = AD accounts only, false = non-AD only) and
        /// refresh_token (refresh_token; with refresh_step=ValidationMachine and codeSMS, validates the device).</summary>
        static IResult Grant(Store s, JObject body, bool ad)
        {
            string F(string name) => body.GetValue(name, StringComparison.OrdinalIgnoreCase)?.ToString();
            var grant = F("grant_type") ?? (F("refresh_token") != null ? "refresh_token" : "password");
            lock (s)
            {
                if (grant == "password")
                {
                    var login = F("username") ?? "";
                    var u = s.User(login[(login.LastIndexOf('\\') + 1)..]);
                    if (u == null || u.Password != F("password")) return Error("Nom d'utilisateur ou mot de passe incorrect.");
                    if (!u.Active) return Error("Votre compte n'est pas autorisé à utiliser l'application mobile.");
                    if (ad == u.IsNonADAccount) return Error(u.IsNonADAccount ? "Ce compte n'est pas un compte AD." : "Ce compte est un compte AD.");
                    return Api.Json(LoginResult(s, u, "", true));
                }
                if (grant != "refresh_token") return Error("grant_type non pris en charge.");
                var t = s.Token(F("refresh_token"), true);
                var user = t == null ? null : s.User(t.Login);
                if (user == null || !user.Active) return Error("Votre session a expiré, veuillez vous reconnecter.");
                var machine = F("refresh_step") == "ValidationMachine" && !user.Devices.Contains(t.Device);
                var code = F("codeSMS");
                if (machine && !string.IsNullOrEmpty(code))
                {
                    if (!s.UseCode(user, "ValidationMachine:" + t.Device, code)) return Error("Code de vérification incorrect.");
                    user.Devices.Add(t.Device);
                }
                s.Tokens.TryRemove(t.Value, out _);
                return Api.Json(LoginResult(s, user, t.Device, machine));
            }
        }
    }
}
