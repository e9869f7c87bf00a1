// Stand-in for the game's Photon game server (TCP on 127.0.0.1): connections, authentication, the test-facing send call and what was received; rooms and play are in GameServer.Rooms.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;

namespace Servers
{
    /// <summary>One client connection; UserId and PlayerName come with its authentication.</summary>
    internal sealed class GameConnection
    {
        public TcpClient Tcp;
        public NetworkStream Stream;
        public string UserId, PlayerName;
        public bool Authenticated;
        public GameRoom Room;
    }

    public partial class GameServer
    {
        readonly int port;

        /// <summary>Seconds a player has for a turn before TimedOut passes it on.</summary>
        public double TurnSeconds { get; set; } = 20;
        /// <summary>Seconds a computer player waits before moving, and again before passing the turn.</summary>
        public double ComputerThinkSeconds { get; set; } = 2;
        /// <summary>Cash each player starts with, on top of the balance the player brings.</summary>
        public double StartingAmount { get; set; } = 1000000;
        /// <summary>Squares of the board; positions run from 0 (the start box) to BoardLength - 1.</summary>
        public int BoardLength { get; set; } = 75;
        /// <summary>The GBOT in dollars (the client shows it in millions) sent with every round's GameSatisticsSent, with the round's number.</summary>
        public double Gbot { get; set; } = 25000000;
        /// <summary>The inflation rate (percent) that answers UpdateInflationrate.</summary>
        public float InflationRate { get; set; } = 3f;

        /// <summary>Every operation received, in order; lock the list while reading it.</summary>
        public readonly List<(string userId, byte opCode, Dictionary<byte, object> parameters)> Received = new List<(string userId, byte opCode, Dictionary<byte, object> parameters)>();

        readonly object gate = new object();
        readonly List<GameConnection> connections = new List<GameConnection>();
        readonly Dictionary<string, GameRoom> rooms = new Dictionary<string, GameRoom>();
        readonly Random random = new Random();
        TcpListener listener;
        int guests;

        public GameServer(int port = 5055)
        {
            this.port = port;
        }

        public void Start()
        {
            lock (gate)
            {
                if (listener != null)
                    return;
                TcpListener started = new TcpListener(IPAddress.Loopback, port);
                started.Start();
                listener = started;
            }
            TcpListener l = listener;
            Thread accept = new Thread(() => AcceptLoop(l));
            accept.IsBackground = true;
            accept.Name = "GameServer accept";
            accept.Start();
        }

        /// <summary>Sends an event to every connection of that user (its client's UserId).</summary>
        public void SendEvent(string userId, byte code, Dictionary<byte, object> parameters)
        {
            lock (gate)
            {
                foreach (GameConnection c in connections.Where(c => c.Authenticated && c.UserId == userId).ToList())
                {
                    if (c.Room != null)
                        Observe(c.Room, code, parameters);
                    SendEventTo(c, code, parameters);
                }
            }
        }

        /// <summary>Closes every connection of that user, as a server that drops a client does.</summary>
        public void Drop(string userId)
        {
            lock (gate)
                foreach (GameConnection c in connections.Where(c => c.UserId == userId))
                    c.Tcp.Client.Shutdown(SocketShutdown.Both);
        }

        /// <summary>The rooms as they are now.</summary>
        public List<GameRoom> Rooms
        {
            get { lock (gate) return rooms.Values.ToList(); }
        }

        public GameRoom FindRoom(string roomName)
        {
            lock (gate)
            {
                GameRoom room;
                return rooms.TryGetValue(roomName, out room) ? room : null;
            }
        }

        void AcceptLoop(TcpListener l)
        {
            while (true)
            {
                TcpClient tcp;
                try
                {
                    tcp = l.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                GameConnection c = new GameConnection { Tcp = tcp, Stream = tcp.GetStream() };
                tcp.NoDelay = true;
                tcp.SendTimeout = 5000;
                lock (gate)
                    connections.Add(c);
                Thread reader = new Thread(() => ReadLoop(c));
                reader.IsBackground = true;
                reader.Name = "GameServer connection";
                reader.Start();
            }
        }

        void ReadLoop(GameConnection c)
        {
            try
            {
                while (true)
                {
                    WireMessage m = Protocol.Read(c.Stream);
                    if (m == null)
                        break;
                    if (m.Kind == WireMessage.Request)
                        Handle(c, m.Code, m.Parameters);
                }
            }
            catch (Exception)
            {
            }
            lock (gate)
            {
                c.Tcp.Dispose();
                if (!connections.Remove(c))
                    return;
                LeaveRoom(c);
            }
        }

        void Handle(GameConnection c, byte code, Dictionary<byte, object> p)
        {
            lock (gate)
            {
                string userId = c.UserId;
                if (code == Protocol.Authenticate)
                    userId = p.ContainsKey(Protocol.KeyUserId) ? p[Protocol.KeyUserId] as string : null;
                lock (Received)
                    Received.Add((userId, code, p));
                if (code == Protocol.Authenticate)
                {
                    if (string.IsNullOrEmpty(userId))
                        userId = "Guest" + (++guests);
                    c.UserId = userId;
                    c.PlayerName = p.ContainsKey(Protocol.KeyPlayerName) ? p[Protocol.KeyPlayerName] as string : null;
                    c.Authenticated = true;
                    Respond(c, code, 0, null, new Dictionary<byte, object> { { Protocol.KeyUserId, userId } });
                    return;
                }
                if (!c.Authenticated)
                {
                    Respond(c, code, NotAuthenticated, "Not authenticated");
                    return;
                }
                if (code == Protocol.JoinLobby)
                {
                    Respond(c, code, 0, null);
                    return;
                }
                HandleRoomOperation(c, code, p);
            }
        }

        void Respond(GameConnection c, byte code, short returnCode, string debugMessage, Dictionary<byte, object> parameters = null)
        {
            Send(c, new WireMessage { Kind = WireMessage.Response, Code = code, ReturnCode = returnCode, DebugMessage = debugMessage, Parameters = parameters ?? new Dictionary<byte, object>() });
        }

        void SendEventTo(GameConnection c, byte code, Dictionary<byte, object> parameters)
        {
            Send(c, new WireMessage { Kind = WireMessage.Event, Code = code, Parameters = parameters ?? new Dictionary<byte, object>() });
        }

        // Every caller holds gate, which keeps one connection's messages from interleaving.
        void Send(GameConnection c, WireMessage m)
        {
            try
            {
                Protocol.Write(c.Stream, m);
            }
            catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException || e is SocketException)
            {
                // Its reader thread sees the closed socket and takes the player out of its room.
                c.Tcp.Dispose();
            }
        }
    }
}
