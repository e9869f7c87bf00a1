// Stand-in for the status server (UDP JSON on status.example:48654): keeps presence and player data per user id and answers StatusServer's operationCode 1-6.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using static Servers.JsonValues;

namespace Servers
{
    public class StatusPlayer
    {
        public string UserId, Username, FbId;
        public int State, Skill, AvatarId;
        public double Amount;
        public bool HasData;
        public long Seq;
        public StatusPlayer Copy() { return (StatusPlayer)MemberwiseClone(); }
    }

    public class StatusService
    {
        // StatusServer.STATUS: ONLINE 0, PLAYING 1, WAITING 2, OFFLINE 3; -1 is "away" (paused).
        readonly object gate = new object();
        readonly Dictionary<string, StatusPlayer> players = new Dictionary<string, StatusPlayer>();
        long seq;
        UdpClient udp;
        public readonly int Port;

        public StatusService(int port = 48654)
        {
            Port = port;
        }

        public void Start()
        {
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, Port));
            new Thread(Loop) { IsBackground = true, Name = "StatusService" }.Start();
        }

        // Copies, safe to read from any thread.
        public StatusPlayer[] Players { get { lock (gate) return players.Values.OrderBy(p => p.Seq).Select(p => p.Copy()).ToArray(); } }

        // Operation 2.
        public void SetStatus(string userId, int state)
        {
            if (string.IsNullOrEmpty(userId))
                return;
            lock (gate)
                Get(userId).State = state;
        }

        // Operation 3: the player's data, with its state.
        public void SetPlayer(string userId, string username, int skill, double amount, int avatarId, int state, string fbid = null)
        {
            if (string.IsNullOrEmpty(userId))
                return;
            lock (gate)
            {
                StatusPlayer p = Get(userId);
                p.HasData = true;
                p.Username = username;
                p.Skill = skill;
                p.Amount = amount;
                p.AvatarId = avatarId;
                p.State = state;
                p.FbId = fbid;
            }
        }

        // Operation 5.
        public void Remove(string userId)
        {
            lock (gate)
                players.Remove(userId ?? "");
        }

        StatusPlayer Get(string userId)
        {
            StatusPlayer p;
            if (!players.TryGetValue(userId, out p))
                players[userId] = p = new StatusPlayer { UserId = userId, State = -1, Seq = ++seq };
            return p;
        }

        void Loop()
        {
            while (true)
            {
                UdpClient u = udp;
                if (u == null)
                    return;
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                byte[] bytes;
                try { bytes = u.Receive(ref from); }
                catch (SocketException) { continue; }
                catch (ObjectDisposedException) { return; }
                try
                {
                    string reply = Handle(Encoding.UTF8.GetString(bytes));
                    if (reply != null)
                    {
                        byte[] r = Encoding.ASCII.GetBytes(reply);
                        u.Send(r, r.Length, from);
                    }
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("StatusService: " + e.Message);
                }
            }
        }

        // The reply to one packet, or null for the operations that get none (2, 3, 5).
        public string Handle(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                JsonElement m = doc.RootElement;
                switch ((int)Num(m, "operationCode"))
                {
                    case 1:
                        {
                            List<object> list = new List<object>();
                            lock (gate)
                                foreach (JsonElement e in Array(m, "players"))
                                {
                                    string id = Text(e, "userid");
                                    Dictionary<string, object> d = new Dictionary<string, object> { { "userid", id } };
                                    StatusPlayer p;
                                    if (id != null && players.TryGetValue(id, out p))
                                        d.Add("state", p.State);
                                    list.Add(d);
                                }
                            return JsonSerializer.Serialize(list);
                        }
                    case 2:
                        SetStatus(Text(m, "player"), (int)Num(m, "state"));
                        return null;
                    case 3:
                        {
                            JsonElement d;
                            if (!m.TryGetProperty("data", out d) || d.ValueKind != JsonValueKind.Object)
                                return null;
                            SetPlayer(Text(m, "userid"), Text(d, "username"), (int)Num(d, "skill"), Num(d, "amount"), (int)Num(d, "avatarID"), (int)Num(d, "state"), Text(d, "fbid"));
                            return null;
                        }
                    case 4:
                        {
                            // Players with data that are online (state 0-2), in the order they arrived; up to playercount when it is given.
                            int count = (int)Num(m, "playercount");
                            lock (gate)
                            {
                                var online = players.Values.Where(p => p.HasData && p.State >= 0 && p.State <= 2).OrderBy(p => p.Seq);
                                return JsonSerializer.Serialize((count > 0 ? online.Take(count) : online).Select(p => Row(p, false)).ToList());
                            }
                        }
                    case 5:
                        Remove(Text(m, "username"));
                        return null;
                    case 6:
                        {
                            HashSet<string> fbids = new HashSet<string>(Array(m, "players").Select(e => Text(e)));
                            lock (gate)
                                return JsonSerializer.Serialize(players.Values.Where(p => p.HasData && p.FbId != null && fbids.Contains(p.FbId)).OrderBy(p => p.Seq).Select(p => Row(p, true)).ToList());
                        }
                }
                return null;
            }
        }

        // The player as the lobby reads it; the Facebook list sends a whole amount.
        static Dictionary<string, object> Row(StatusPlayer p, bool wholeAmount)
        {
            Dictionary<string, object> d = new Dictionary<string, object> {
                { "userid", p.UserId }, { "username", p.Username ?? "" },
                { "amount", wholeAmount ? (object)(long)Math.Round(p.Amount) : p.Amount },
                { "skill", p.Skill }, { "avatarID", p.AvatarId }, { "state", p.State } };
            if (p.FbId != null)
                d.Add("fbid", p.FbId);
            return d;
        }

        static IEnumerable<JsonElement> Array(JsonElement m, string key)
        {
            JsonElement a;
            return m.TryGetProperty(key, out a) && a.ValueKind == JsonValueKind.Array ? a.EnumerateArray().ToList() : new List<JsonElement>();
        }
    }
}
