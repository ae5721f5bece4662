// Stands in for the company's backend: its in-memory state (users from data.json, requests of every area, tokens).
using System.Collections.Concurrent;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZalnoZo.Server
{
    public sealed class User
    {
        public string Login, Password, Matricule, Nom, Prenom, Email, Societe, Site, Telephone;
        public string Profile = "EMPLOYE", Manager;
        public bool IsNonADAccount, IsNonADAccountFirstConnexion, HasAcceptedCNDPMobile, Active = true;
        public HashSet<string> Devices = new();
        [JsonIgnore] public ConcurrentDictionary<string, string> Codes = new();
        public bool IsManager => Profile == "MANAGER";
        /// <summary>DtoApiUserInfo as the app reads it.</summary>
        public object Info() => new { Nom, Prenom, Email, Societe, Site, Matricule, IsNonADAccount, IsNonADAccountFirstConnexion, HasAcceptedCNDPMobile };
    }

    public sealed record Step(DateTime Date, string Status, string Comment, string By);

    /// <summary>A user's request in any area; the dashboard lists them, the areas fill Details.</summary>
    public sealed class Request
    {
        public long Id;
        public string Owner, CodeService, CodeUnivers, ServiceName, Content;
        /// <summary>CodeCategorieStatut (e.g. ENCOURS, VALIDE, REFUS, Annulée, Brouillon) and its label.</summary>
        public string Status, StatusLabel;
        /// <summary>Login of the user who must act on it (a task on his dashboard), null when nobody.</summary>
        public string Approver;
        public DateTime Created = DateTime.Now, Updated = DateTime.Now;
        public JObject Details = new();
        public List<Step> History = new();

        public void SetStatus(string status, string label, string comment = null, User by = null)
        {
            Status = status; StatusLabel = label ?? status; Updated = DateTime.Now;
            History.Add(new Step(Updated, StatusLabel, comment, by?.Login));
        }
    }

    public sealed class Token
    {
        public string Value, Login, Device;
        public bool Refresh;
        public DateTime Expires;
    }

    public sealed class Store
    {
        public const int TokenSeconds = 8 * 3600;
        public readonly JObject Data;
        public readonly List<User> Users;
        public readonly ConcurrentDictionary<string, Token> Tokens = new();
        /// <summary>Gateway sessions by MRHSession cookie value (Value, Login, Device = the form's input_3).</summary>
        public readonly ConcurrentDictionary<string, Token> Sessions = new();
        /// <summary>CodeService → short detail (Dashboard/ShortDashoardDetails) of one of its requests; filled by the areas.</summary>
        public readonly ConcurrentDictionary<string, Func<Request, object>> ShortDetails = new(StringComparer.OrdinalIgnoreCase);
        readonly List<Request> requests = new();
        long lastId = 1000;

        public Store(string dataFile)
        {
            Data = JObject.Parse(File.ReadAllText(dataFile));
            Users = Data["users"]?.ToObject<List<User>>() ?? new();
        }

        public User User(string login) => Users.FirstOrDefault(u => string.Equals(u.Login, login, StringComparison.OrdinalIgnoreCase));
        /// <summary>A reference list of data.json "reference" (certificateTypes, leaveTypes, offers, clinics, partners...).</summary>
        public JArray Ref(string name) => Data["reference"]?[name] as JArray ?? new JArray();
        /// <summary>The profile of data.json "profiles" for a user: profil, ListeServices (portal) and ws (authorized WS services).</summary>
        public JObject ProfileOf(User u) => (JObject)Data["profiles"][u.Profile];
        public HashSet<string> WsCodes(User u = null) => ((JObject)Data["profiles"]).Properties()
            .Where(p => u == null || p.Name == u.Profile).SelectMany(p => p.Value["ws"].SelectMany(w => w["ListeServices"]))
            .Select(s => (string)s["CodeService"]).ToHashSet();

        public Request Add(User owner, string codeService, string codeUnivers, string serviceName, string content,
            string status, string statusLabel = null, JObject details = null, string approver = null)
        {
            var r = new Request { Owner = owner.Login, CodeService = codeService, CodeUnivers = codeUnivers, ServiceName = serviceName,
                Content = content, Approver = approver, Details = details ?? new JObject() };
            r.SetStatus(status, statusLabel, null, owner);
            lock (requests) { r.Id = ++lastId; requests.Add(r); }
            return r;
        }

        public Request Get(long id) { lock (requests) return requests.FirstOrDefault(r => r.Id == id); }
        public List<Request> Requests(Func<Request, bool> where = null) { lock (requests) return requests.Where(where ?? (_ => true)).ToList(); }
        public List<Request> Of(User u, string codeService = null) => Requests(r => r.Owner == u.Login && (codeService == null || r.CodeService == codeService));

        public static string Random(int bytes = 32) => Convert.ToBase64String(RandomNumberGenerator.GetBytes(bytes)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        public Token NewToken(User u, string device, bool refresh)
        {
            var t = new Token { Value = Random(), Login = u.Login, Device = device ?? "", Refresh = refresh, Expires = DateTime.UtcNow.AddSeconds(refresh ? 14 * 86400 : TokenSeconds) };
            return Tokens[t.Value] = t;
        }

        public Token Token(string value, bool refresh) =>
            value != null && Tokens.TryGetValue(value, out var t) && t.Refresh == refresh && t.Expires > DateTime.UtcNow ? t : null;

        /// <summary>Sends (prints) a 6-digit code to the user's phone, kept under purpose until used.</summary>
        public string SendSms(User u, string purpose, string text)
        {
            var code = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
            u.Codes[purpose] = code;
            Console.WriteLine($"[SMS] {u.Telephone} ({u.Login}): {text} {code}");
            return code;
        }

        public bool UseCode(User u, string purpose, string code) =>
            !string.IsNullOrEmpty(code) && u.Codes.TryGetValue(purpose, out var c) && c == code.Trim() && u.Codes.TryRemove(purpose, out _);
    }
}
