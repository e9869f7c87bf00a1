// Stand-in for the game's web API (api-server.example / 203.0.113.10 api-user routes), reached as an HTTP proxy on loopback; ads and the timesheet site are in the WebApi.*.cs parts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

namespace Servers
{
    public class WebUser
    {
        public int UserId;
        public string Email, Password, Country, Data, FacebookId = "";
        public bool HasScore;
        public int Skill, CountryCode, AvatarId;
        public double Reserved, LastBest;
        public WebUser Copy() { return (WebUser)MemberwiseClone(); }
    }

    public class MailRecord
    {
        public string Email;
        public int AdvertisementId;
    }

    public partial class WebApi
    {
        readonly object gate = new object();
        readonly List<WebUser> users = new List<WebUser>();
        readonly List<MailRecord> mails = new List<MailRecord>();
        int nextUserId = 1;
        TcpListener listener;
        public readonly int Port;

        static readonly JsonSerializerOptions JsonOut = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public WebApi(int port, string adsFile = null)
        {
            Port = port;
            LoadAds(adsFile ?? System.IO.Path.Combine(AppContext.BaseDirectory, "ads.json"));
        }

        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, Port);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "WebApi" }.Start();
        }

        // Copies, safe to read from any thread.
        public MailRecord[] Mails { get { lock (gate) return mails.ToArray(); } }

        public WebUser FindUser(string email)
        {
            lock (gate)
            {
                WebUser u = ByEmail(email);
                return u == null ? null : u.Copy();
            }
        }

        // What sign-up does: null when the e-mail is taken.
        public WebUser AddUser(string email, string password, string country, string data, string facebookId = "")
        {
            lock (gate)
            {
                if (ByEmail(email) != null)
                    return null;
                return Insert(email, password, country, data, facebookId).Copy();
            }
        }

        // Adds a user whose e-mail is free; the caller holds gate.
        WebUser Insert(string email, string password, string country, string data, string facebookId)
        {
            WebUser u = new WebUser { UserId = nextUserId++, Email = email.Trim(), Password = password ?? "", Country = country ?? "", Data = data ?? "", FacebookId = facebookId ?? "" };
            users.Add(u);
            return u;
        }

        // What score-update does: false when no user has the id.
        public bool UpdateScore(int userId, int skill, double reserved, int country, double lastBest, int avatarId)
        {
            lock (gate)
            {
                WebUser u = users.Find(x => x.UserId == userId);
                if (u == null)
                    return false;
                u.HasScore = true;
                u.Skill = skill;
                u.Reserved = reserved;
                u.CountryCode = country;
                u.LastBest = lastBest;
                u.AvatarId = avatarId;
                return true;
            }
        }

        WebUser ByEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return null;
            return users.Find(x => string.Equals(x.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        void AcceptLoop()
        {
            while (true)
            {
                TcpClient c;
                try { c = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(c));
            }
        }

        void Serve(TcpClient c)
        {
            using (c)
            {
                try
                {
                    NetworkStream s = c.GetStream();
                    s.ReadTimeout = 10000;
                    HttpMessage req = HttpMessage.Read(s);
                    if (req == null)
                        return;
                    Answer a = Route(req);
                    HttpMessage.Reply(s, a.Status, a.Type, a.Body, a.Cookies);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("WebApi: " + e.Message);
                }
            }
        }

        class Answer
        {
            public int Status = 200;
            public string Type = "application/json; charset=utf-8";
            public byte[] Body;
            public List<string> Cookies;
        }

        static Answer Json(int success, string message, object data = null)
        {
            Dictionary<string, object> d = new Dictionary<string, object> { { "success", success }, { "message", message } };
            if (data != null)
                d.Add("data", data);
            return new Answer { Body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(d, JsonOut)) };
        }

        static Answer Text(int status, string type, string text, List<string> cookies = null)
        {
            return new Answer { Status = status, Type = type, Body = Encoding.UTF8.GetBytes(text), Cookies = cookies };
        }

        Answer Route(HttpMessage req)
        {
            string path = req.Path.TrimEnd('/');
            if (path == "/login")
                return SiteLogin(req);
            if (path == "/timesheet/add")
                return SiteTimesheetAdd(req);
            byte[] logo;
            if (logos.TryGetValue(path, out logo))
                return new Answer { Type = "image/png", Body = logo };
            if (path.Contains("/api-user/"))
            {
                Dictionary<string, string> f = Fields(req);
                switch (path.Substring(path.LastIndexOf('/') + 1))
                {
                    case "sign-up": return SignUp(f);
                    case "login": return Login(f);
                    case "forgot-password": return ForgotPassword(f);
                    case "update-data": return UpdateData(f);
                    case "score-update": return ScoreUpdate(f);
                    case "leaderboard": return Leaderboard(f);
                    case "send-email": return SendEmail(f);
                    case "update-facebook-id": return UpdateFacebookId(f);
                    case "get-all-advertisements": return Json(1, "Advertisements", AdList());
                }
            }
            Answer a = Json(0, "Not found");
            a.Status = 404;
            return a;
        }

        // The body's top-level values as text: a JSON object, or a form.
        static Dictionary<string, string> Fields(HttpMessage req)
        {
            string body = (req.Body ?? "").Trim();
            if (!body.StartsWith("{"))
                return req.Form();
            Dictionary<string, string> f = new Dictionary<string, string>();
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(body))
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                        f[p.Name] = p.Value.ValueKind == JsonValueKind.Null ? null : JsonValues.Text(p.Value);
            }
            catch (JsonException) { }
            return f;
        }

        static string Str(Dictionary<string, string> f, string key)
        {
            string v;
            return f.TryGetValue(key, out v) && v != null ? v.Trim() : "";
        }

        static double Num(Dictionary<string, string> f, string key)
        {
            return JsonValues.Num(Str(f, key));
        }

        static Dictionary<string, object> UserJson(WebUser u)
        {
            return new Dictionary<string, object> {
                { "user_id", u.UserId }, { "email", u.Email }, { "country", u.Country },
                { "data", u.Data }, { "facebook_id", u.FacebookId ?? "" } };
        }

        Answer SignUp(Dictionary<string, string> f)
        {
            string email = Str(f, "email"), fbid = Str(f, "facebook_id");
            if (email == "")
                return Json(0, "Email is required");
            lock (gate)
            {
                WebUser old = ByEmail(email);
                if (old != null && fbid != "" && (old.FacebookId == "" || old.FacebookId == fbid))
                {
                    old.FacebookId = fbid;
                    return Json(1, "Already registered, login successful", UserJson(old));
                }
                if (old != null)
                    return Json(0, "Email already registered");
                WebUser u = Insert(email, Str(f, "password"), Str(f, "country"), f.ContainsKey("data") ? f["data"] : "", fbid);
                return Json(1, "Successfully Registered", UserJson(u));
            }
        }

        Answer Login(Dictionary<string, string> f)
        {
            lock (gate)
            {
                WebUser u = ByEmail(Str(f, "email"));
                if (u == null)
                    return Json(0, "Email is not registered");
                string password = Str(f, "password");
                if (password != "" && u.Password != "" && password != u.Password)
                    return Json(0, "Incorrect password");
                return Json(1, "Login successful", UserJson(u));
            }
        }

        Answer ForgotPassword(Dictionary<string, string> f)
        {
            lock (gate)
            {
                WebUser u = ByEmail(Str(f, "email"));
                if (u == null)
                    return Json(0, "Email is not registered");
                mails.Add(new MailRecord { Email = u.Email });
                return Json(1, "Password reset instructions have been sent to your email");
            }
        }

        Answer UpdateData(Dictionary<string, string> f)
        {
            lock (gate)
            {
                WebUser u = ByEmail(Str(f, "email"));
                if (u == null)
                    return Json(0, "Email is not registered");
                u.Data = f.ContainsKey("data") ? f["data"] ?? "" : u.Data;
                return Json(1, "Data updated successfully", UserJson(u));
            }
        }

        Answer ScoreUpdate(Dictionary<string, string> f)
        {
            bool ok = UpdateScore((int)Num(f, "user_id"), (int)Num(f, "skill"), Num(f, "reserved"), (int)Num(f, "country"), Num(f, "lastbest"), (int)Num(f, "avatar_id"));
            return ok ? Json(1, "Score updated successfully") : Json(0, "User not found");
        }

        Answer UpdateFacebookId(Dictionary<string, string> f)
        {
            int id = (int)Num(f, "id");
            lock (gate)
            {
                WebUser u = users.Find(x => x.UserId == id);
                if (u == null)
                    return Json(0, "User not found");
                u.FacebookId = Str(f, "facebook_id");
                return Json(1, "Facebook id updated successfully", UserJson(u));
            }
        }

        // 2: best game, 3: reserve (player rows); 1: leading currency (summed reserve per local currency).
        Answer Leaderboard(Dictionary<string, string> f)
        {
            int sort = (int)Num(f, "sort_type");
            if (sort < 1 || sort > 3)
                return Json(0, "Invalid sort type");
            List<object> rows = new List<object>();
            lock (gate)
            {
                var players = new List<Tuple<WebUser, JsonElement>>();
                foreach (WebUser u in users)
                {
                    JsonElement d;
                    if (ParseData(u.Data, out d) && d.TryGetProperty("username", out _))
                        players.Add(Tuple.Create(u, d));
                }
                if (sort == 1)
                {
                    var sums = new Dictionary<string, double>();
                    foreach (var p in players)
                    {
                        JsonElement c;
                        if (!p.Item2.TryGetProperty("localcurrency", out c) || c.ValueKind != JsonValueKind.String || c.GetString().Length < 3)
                            continue;
                        string code = c.GetString().Substring(0, 3);
                        sums[code] = (sums.ContainsKey(code) ? sums[code] : 0) + p.Item1.Reserved;
                    }
                    foreach (var kv in sums.OrderByDescending(kv => kv.Value).ThenBy(kv => kv.Key).Take(50))
                        rows.Add(new Dictionary<string, object> { { "localcurrency", kv.Key }, { "summed_amount", kv.Value } });
                }
                else
                {
                    var rowsOf = players.Select(p => Row(p.Item1, p.Item2)).ToList();
                    string key = sort == 2 ? "lastbest" : "reserved";
                    foreach (var r in rowsOf.OrderByDescending(r => (double)r[key]).ThenBy(r => (int)r["user_id"]).Take(50))
                        rows.Add(r);
                }
            }
            return Json(1, "Leaderboard", rows);
        }

        // A player row; before the first score-update the figures come from the stored data.
        static Dictionary<string, object> Row(WebUser u, JsonElement d)
        {
            return new Dictionary<string, object> {
                { "user_id", u.UserId },
                { "skill", u.HasScore ? u.Skill : (int)JsonValues.Num(d, "skilllevel") },
                { "reserved", u.HasScore ? u.Reserved : 0.0 },
                { "lastbest", u.HasScore ? u.LastBest : JsonValues.Num(d, "bestscore") },
                { "avatar_id", u.HasScore ? u.AvatarId : (int)JsonValues.Num(d, "avtarid") },
                { "country", u.CountryCode },
                { "user_data", u.Data } };
        }

        // The client's data string is a JSON object, sent wrapped in literal quotes (PlayerInfo.GetJSON).
        static bool ParseData(string data, out JsonElement d)
        {
            d = default(JsonElement);
            string t = (data ?? "").Trim();
            if (t.Length >= 2 && t[0] == '"' && t[t.Length - 1] == '"')
                t = t.Substring(1, t.Length - 2);
            foreach (string s in new[] { t, t.Replace("\\\"", "\"") })
            {
                try
                {
                    using (JsonDocument doc = JsonDocument.Parse(s))
                        if (doc.RootElement.ValueKind == JsonValueKind.Object)
                        {
                            d = doc.RootElement.Clone();
                            return true;
                        }
                }
                catch (JsonException) { }
            }
            return false;
        }

        Answer SendEmail(Dictionary<string, string> f)
        {
            int id = (int)Num(f, "advertisement_id");
            string email = Str(f, "email");
            JsonElement? ad = AdById(id);
            if (ad == null)
                return Json(0, "Advertisement not found");
            if (email == "")
                return Json(0, "Email is required");
            lock (gate)
                mails.Add(new MailRecord { Email = email, AdvertisementId = id });
            return Json(1, "Mail sent successfully");
        }
    }
}
