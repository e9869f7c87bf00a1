// Stand-in for the game server's rooms and play: seats, computer players, turns, rounds and game over, computed from what the clients sent (no prices, cards or economy).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ExitGames.Client.Photon;

namespace Servers
{
    public class RoomPlayer
    {
        public string UserId, Name;
        public bool IsComputer, Ready, Left;
        public int Avatar, LocalCurrencyCode, ForeignCurrencyCode, TradeDirection, Skill, Position;
        public double Balance, GameAmount;
        public int[] Products;
        internal GameConnection Connection;

        internal RoomPlayer Copy() { return (RoomPlayer)MemberwiseClone(); }
    }

    public class GameRoom
    {
        public string Name, Creator;
        /// <summary>0 means no limit.</summary>
        public int MaxPlayers;
        public bool IsOpen = true;
        /// <summary>0 = amount of money, 1 = rounds (GameValue = number of rounds).</summary>
        public int GameType, GameValue;
        public bool Started, Over;
        public int Round;
        /// <summary>The UserId on turn, and the die drawn for that turn.</summary>
        public string TurnPlayer;
        public int Dice;

        internal readonly List<RoomPlayer> seats = new List<RoomPlayer>();
        internal object gate;
        internal int turnIndex = -1;
        internal bool moved;
        internal Timer timer;
        internal int timerSerial;

        /// <summary>Copies of the seats, in seat order (players who left a running game stay, with Left set).</summary>
        public List<RoomPlayer> Players
        {
            get { lock (gate) return seats.Select(s => s.Copy()).ToList(); }
        }

        internal IEnumerable<RoomPlayer> Active { get { return seats.Where(s => !s.Left); } }
        internal bool Full { get { return MaxPlayers > 0 && Active.Count() >= MaxPlayers; } }
        internal bool ReadyToStart { get { return Full && Active.All(s => s.Ready) && !Started; } }
    }

    public partial class GameServer
    {
        // The codes the client sends or reads as bare numbers (ConnectionManager, PlayerSelectionScreenManager,
        // Playerprofile); the event code 100 of an invitation is in no code table.
        const byte OpRequestUserData = MakingMoneyOperationCode.requestUserData, OpStartGame = MakingMoneyOperationCode.StartGame,
            OpApplyProspectCard = MakingMoneyOperationCode.ApplyProspectCard, OpApplyBusinessCard = MakingMoneyOperationCode.ApplyBusinessCard,
            OpSaveBusinessCard = MakingMoneyOperationCode.SaveBusinessCard, OpAddComputerPlayers = MakingMoneyOperationCode.AddAIPlayer;
        const byte EvInvitation = 100;
        const byte KeyComputerCount = MakingMoneyParamterCode.containers, KeyChangeTurn = MakingMoneyParamterCode.TurnChange,
            KeyGameOverData = MakingMoneyParamterCode.GameOverData, KeyGameOverReason = MakingMoneyParamterCode.GameOverReason;
        // PlayerInfo.PlayerStatus in src/Playerprofile.cs.
        const int StatusLeave = 0, StatusReadyToPlay = 3;
        // Return codes other than 0 (each comes with a DebugMessage).
        const short NoSuchRoom = 1, RoomFull = 2, RoomClosed = 3, RoomExists = 4, NotInRoom = 5, NotAllowed = 6,
            NotAuthenticated = 7, UserNotConnected = 8, UnknownOperation = 9;

        int computers;

        void HandleRoomOperation(GameConnection c, byte code, Dictionary<byte, object> p)
        {
            switch (code)
            {
                case Protocol.CreateRoom: CreateRoom(c, p); return;
                case Protocol.JoinRoom: JoinRoom(c, p); return;
                case Protocol.Leave:
                    LeaveRoom(c);
                    Respond(c, code, 0, null);
                    return;
                case MakingMoneyOperationCode.AdditionOp: Invite(c, p); return;
                case MakingMoneyOperationCode.UpdateInflationRate:
                    Respond(c, code, 0, null, new Dictionary<byte, object> { { MakingMoneyParamterCode.InflationRate, InflationRate } });
                    return;
            }
            GameRoom room = c.Room;
            RoomPlayer me = room == null ? null : room.seats.FirstOrDefault(s => s.Connection == c);
            if (me == null)
            {
                Respond(c, code, NotInRoom, "Not in a room");
                return;
            }
            switch (code)
            {
                case MakingMoneyOperationCode.GameInitialOp: InitialData(c, room, me, p); break;
                case OpRequestUserData:
                    Respond(c, code, 0, null);
                    PlayersChanged(room, c);
                    break;
                case OpAddComputerPlayers: AddComputers(c, room, p); break;
                case OpStartGame: StartGame(c, room, me); break;
                case MakingMoneyOperationCode.MoveTokens: Move(c, room, me, p); break;
                case MakingMoneyOperationCode.PlayerTookAction:
                case MakingMoneyOperationCode.PlayerTurnComplete:
                    if (!OnTurn(c, code, room, me))
                        break;
                    Respond(c, code, 0, null);
                    EndTurn(room, false);
                    break;
                case MakingMoneyOperationCode.StopTimers:
                    Respond(c, code, 0, null);
                    if (room.Started && room.TurnPlayer == me.UserId)
                        CancelTimer(room);
                    break;
                case OpApplyBusinessCard:
                    Respond(c, code, 0, null);
                    if (AsBool(p, KeyChangeTurn) == true && room.Started && !room.Over && room.TurnPlayer == me.UserId)
                        EndTurn(room, false);
                    break;
                case MakingMoneyOperationCode.CardAction:
                case MakingMoneyOperationCode.PlayerTookActionNoTurnChange:
                case MakingMoneyOperationCode.EvaluateSuperSale:
                case MakingMoneyOperationCode.EvaluateTax:
                case MakingMoneyOperationCode.EvaluateInsurence:
                case MakingMoneyOperationCode.EvaluateMasterClearing:
                case MakingMoneyOperationCode.EvaluateNationalShipping:
                case OpApplyProspectCard:
                case OpSaveBusinessCard:
                    Respond(c, code, 0, null);
                    break;
                case MakingMoneyOperationCode.UpdateTradeDirection:
                    me.TradeDirection = AsInt(p, MakingMoneyParamterCode.Import_Export) ?? me.TradeDirection;
                    Respond(c, code, 0, null);
                    SendToRoom(room, MakingMoneyEventCode.updateTradeDirection, new Dictionary<byte, object> { { MakingMoneyParamterCode.playerId, me.UserId }, { MakingMoneyParamterCode.Import_Export, me.TradeDirection } });
                    break;
                case MakingMoneyOperationCode.forexRateChange:
                    me.GameAmount = AsDouble(p, MakingMoneyParamterCode.totalAmount) ?? me.GameAmount;
                    Respond(c, code, 0, null);
                    Dictionary<byte, object> forex = new Dictionary<byte, object> { { MakingMoneyParamterCode.forexRate, new double[] { AsDouble(p, MakingMoneyParamterCode.forexRate) ?? 1.0 } }, { MakingMoneyParamterCode.playerId, me.UserId } };
                    SendToRoom(room, MakingMoneyEventCode.ForexrateUpdate, new Dictionary<byte, object> { { MakingMoneyParamterCode.PlayerinfoP, new Dictionary<byte, object>[] { forex } } });
                    break;
                case MakingMoneyOperationCode.SkillUpdate:
                    me.Skill = AsInt(p, MakingMoneyParamterCode.AdditionP) ?? me.Skill;
                    Respond(c, code, 0, null);
                    SendToRoom(room, MakingMoneyEventCode.SkillUpdateEvent, new Dictionary<byte, object> { { MakingMoneyParamterCode.playerId, me.UserId }, { MakingMoneyParamterCode.AdditionP, me.Skill } });
                    break;
                default:
                    Respond(c, code, UnknownOperation, "Unknown operation " + code);
                    break;
            }
        }

        void CreateRoom(GameConnection c, Dictionary<byte, object> p)
        {
            string name = AsString(p, Protocol.KeyRoomName);
            if (string.IsNullOrEmpty(name))
                name = "Room" + random.Next(100000, 999999);
            if (rooms.ContainsKey(name))
            {
                Respond(c, Protocol.CreateRoom, RoomExists, "A game named " + name + " exists already");
                return;
            }
            LeaveRoom(c);
            GameRoom room = new GameRoom { Name = name, gate = gate, Creator = c.UserId, MaxPlayers = AsInt(p, Protocol.KeyMaxPlayers) ?? 0, IsOpen = AsBool(p, Protocol.KeyIsOpen) ?? true };
            rooms[name] = room;
            Seat(c, room);
            Respond(c, Protocol.CreateRoom, 0, null, new Dictionary<byte, object> { { Protocol.KeyRoomName, name } });
        }

        void JoinRoom(GameConnection c, Dictionary<byte, object> p)
        {
            string name = AsString(p, Protocol.KeyRoomName) ?? "";
            GameRoom room;
            if (!rooms.TryGetValue(name, out room))
            {
                Respond(c, Protocol.JoinRoom, NoSuchRoom, "Game does not exist");
                return;
            }
            if (c.Room == room)
            {
                Respond(c, Protocol.JoinRoom, 0, null, new Dictionary<byte, object> { { Protocol.KeyRoomName, name } });
                return;
            }
            if (room.Started || !room.IsOpen)
                Respond(c, Protocol.JoinRoom, RoomClosed, "Game closed");
            else if (room.Full)
                Respond(c, Protocol.JoinRoom, RoomFull, "Game full");
            else if (room.Active.Any(s => s.UserId == c.UserId))
                Respond(c, Protocol.JoinRoom, NotAllowed, "Already in this game");
            else
            {
                LeaveRoom(c);
                Seat(c, room);
                Respond(c, Protocol.JoinRoom, 0, null, new Dictionary<byte, object> { { Protocol.KeyRoomName, name } });
            }
        }

        void Seat(GameConnection c, GameRoom room)
        {
            room.seats.Add(new RoomPlayer { UserId = c.UserId, Name = c.PlayerName ?? c.UserId, Connection = c });
            c.Room = room;
        }

        /// <summary>Takes the connection's player out of its room (Leave, or a dropped connection) and tells the others.</summary>
        void LeaveRoom(GameConnection c)
        {
            GameRoom room = c.Room;
            c.Room = null;
            if (room == null)
                return;
            RoomPlayer me = room.seats.FirstOrDefault(s => s.Connection == c);
            if (me == null)
                return;
            me.Connection = null;
            if (room.Started)
                me.Left = true;
            else
                room.seats.Remove(me);
            List<RoomPlayer> humans = room.Active.Where(s => s.Connection != null).ToList();
            if (humans.Count == 0)
            {
                CancelTimer(room);
                rooms.Remove(room.Name);
                return;
            }
            if (room.Creator == me.UserId)
                room.Creator = humans[0].UserId;
            if (me.Ready)
            {
                Dictionary<byte, object> left = new Dictionary<byte, object> { { MakingMoneyParamterCode.playerId, me.UserId }, { MakingMoneyParamterCode.status, StatusLeave } };
                SendToRoom(room, MakingMoneyEventCode.PlayerInfoUpdate, new Dictionary<byte, object> { { MakingMoneyParamterCode.PlayerinfoP, new object[] { left } } });
            }
            if (room.Started && !room.Over && room.TurnPlayer == me.UserId)
                EndTurn(room, false);
        }

        void InitialData(GameConnection c, GameRoom room, RoomPlayer me, Dictionary<byte, object> p)
        {
            me.Products = p.ContainsKey(MakingMoneyParamterCode.GameInitialPE) ? p[MakingMoneyParamterCode.GameInitialPE] as int[] : null;
            me.Avatar = AsInt(p, MakingMoneyParamterCode.avatarID) ?? 0;
            me.LocalCurrencyCode = AsInt(p, MakingMoneyParamterCode.local_currency) ?? 0;
            me.ForeignCurrencyCode = AsInt(p, MakingMoneyParamterCode.foreign_currency) ?? 0;
            me.TradeDirection = AsInt(p, MakingMoneyParamterCode.Import_Export) ?? 0;
            me.Name = AsString(p, MakingMoneyParamterCode.username) ?? me.Name;
            me.Skill = AsInt(p, MakingMoneyParamterCode.AdditionP) ?? 0;
            me.Balance = AsDouble(p, MakingMoneyParamterCode.capital) ?? 0;
            me.GameAmount = StartingAmount + me.Balance;
            me.Ready = true;
            if (room.Creator == me.UserId && p.ContainsKey(MakingMoneyParamterCode.gameType))
            {
                room.GameType = AsInt(p, MakingMoneyParamterCode.gameType) ?? 0;
                room.GameValue = AsInt(p, MakingMoneyParamterCode.gameEndAmount) ?? 0;
            }
            Respond(c, MakingMoneyOperationCode.GameInitialOp, 0, null);
            PlayersChanged(room);
        }

        void AddComputers(GameConnection c, GameRoom room, Dictionary<byte, object> p)
        {
            int wanted = AsInt(p, KeyComputerCount) ?? 1;
            int free = room.MaxPlayers > 0 ? room.MaxPlayers - room.Active.Count() : wanted;
            int count = Math.Min(wanted, free);
            if (room.Started)
            {
                Respond(c, OpAddComputerPlayers, RoomClosed, "Game started already");
                return;
            }
            if (count <= 0)
            {
                Respond(c, OpAddComputerPlayers, RoomFull, "No free seat");
                return;
            }
            RoomPlayer creator = room.seats.FirstOrDefault(s => s.UserId == room.Creator) ?? room.seats[0];
            for (int i = 0; i < count; i++)
            {
                int n = ++computers;
                room.seats.Add(new RoomPlayer
                {
                    UserId = "Computer" + n, Name = "COMPUTER " + n, IsComputer = true, Ready = true, Avatar = n % 6,
                    LocalCurrencyCode = creator.LocalCurrencyCode, ForeignCurrencyCode = creator.ForeignCurrencyCode,
                    TradeDirection = creator.TradeDirection, GameAmount = StartingAmount
                });
            }
            Respond(c, OpAddComputerPlayers, 0, null);
            PlayersChanged(room);
        }

        /// <summary>PlayerInfoSent with the room's players to all (or only to one connection); ReadyToPlay once every seat is taken by a ready player.</summary>
        void PlayersChanged(GameRoom room, GameConnection to = null)
        {
            void Tell(byte code, Dictionary<byte, object> parameters)
            {
                if (to == null)
                    SendToRoom(room, code, parameters);
                else
                    SendEventTo(to, code, parameters);
            }
            Tell(MakingMoneyEventCode.PlayerInfoUpdate, PlayerInfo(room.Active.Where(s => s.Ready)));
            if (room.ReadyToStart)
                Tell(MakingMoneyEventCode.ReadyToStart, ReadyToPlay(room));
        }

        static Dictionary<byte, object> PlayerInfo(IEnumerable<RoomPlayer> players)
        {
            object[] details = players.Select(s => (object)new Dictionary<byte, object>
            {
                { MakingMoneyParamterCode.playerId, s.UserId }, { MakingMoneyParamterCode.status, StatusReadyToPlay }, { MakingMoneyParamterCode.avatarID, s.Avatar }, { MakingMoneyParamterCode.username, s.Name }
            }).ToArray();
            return new Dictionary<byte, object> { { MakingMoneyParamterCode.PlayerinfoP, details } };
        }

        static Dictionary<byte, object> ReadyToPlay(GameRoom room)
        {
            Dictionary<byte, object>[] details = room.Active.Select(s => new Dictionary<byte, object>
            {
                { MakingMoneyParamterCode.playerId, s.UserId }, { MakingMoneyParamterCode.avatarID, s.Avatar }, { MakingMoneyParamterCode.foreign_currency, s.ForeignCurrencyCode },
                { MakingMoneyParamterCode.local_currency, s.LocalCurrencyCode }, { MakingMoneyParamterCode.totalAmount, s.GameAmount }, { MakingMoneyParamterCode.AdditionP, s.Skill }
            }).ToArray();
            return new Dictionary<byte, object> { { MakingMoneyParamterCode.PlayerinfoP, details } };
        }

        void StartGame(GameConnection c, GameRoom room, RoomPlayer me)
        {
            if (room.Started)
                Respond(c, OpStartGame, RoomClosed, "Game started already");
            else if (room.Creator != me.UserId)
                Respond(c, OpStartGame, NotAllowed, "Only the game's creator can start it");
            else if (!room.ReadyToStart)
                Respond(c, OpStartGame, NotAllowed, "Not enough players to start the game");
            else
            {
                room.Started = true;
                room.IsOpen = false;
                room.Round = 1;
                Respond(c, OpStartGame, 0, null);
                SendToRoom(room, MakingMoneyEventCode.GameStart, null);
                SendStatistics(room);
                BeginTurn(room, room.seats.FindIndex(s => !s.Left));
            }
        }

        bool OnTurn(GameConnection c, byte code, GameRoom room, RoomPlayer me)
        {
            if (room.Started && !room.Over && room.TurnPlayer == me.UserId)
                return true;
            Respond(c, code, NotAllowed, "Not your turn");
            return false;
        }

        void Move(GameConnection c, GameRoom room, RoomPlayer me, Dictionary<byte, object> p)
        {
            if (!OnTurn(c, MakingMoneyOperationCode.MoveTokens, room, me))
                return;
            if (room.moved)
            {
                Respond(c, MakingMoneyOperationCode.MoveTokens, NotAllowed, "Moved already this turn");
                return;
            }
            int steps = AsInt(p, MakingMoneyParamterCode.DiceNumber) ?? room.Dice;
            Respond(c, MakingMoneyOperationCode.MoveTokens, 0, null);
            MoveToken(room, me, steps < 0 ? room.Dice : steps);
        }

        void MoveToken(GameRoom room, RoomPlayer player, int steps)
        {
            room.moved = true;
            player.Position = ((player.Position + steps) % BoardLength + BoardLength) % BoardLength;
            SendToRoom(room, MakingMoneyEventCode.MoveToken, new Dictionary<byte, object> { { MakingMoneyParamterCode.DiceNumber, steps }, { MakingMoneyParamterCode.playerId, player.UserId }, { MakingMoneyParamterCode.PlayerIndex, player.Position } });
        }

        void BeginTurn(GameRoom room, int index)
        {
            RoomPlayer player = room.seats[index];
            room.turnIndex = index;
            room.TurnPlayer = player.UserId;
            room.moved = false;
            room.Dice = random.Next(1, 7);
            SendToRoom(room, MakingMoneyEventCode.TurnChange, new Dictionary<byte, object> { { MakingMoneyParamterCode.playerId, player.UserId }, { MakingMoneyParamterCode.DiceNumber, room.Dice } });
            if (!player.IsComputer)
                Schedule(room, TurnSeconds, r => EndTurn(r, true));
            else
                Schedule(room, ComputerThinkSeconds, r =>
                {
                    MoveToken(r, player, r.Dice);
                    Schedule(r, ComputerThinkSeconds, r2 => EndTurn(r2, false));
                });
        }

        /// <summary>Ends the turn (TimedOut first when its time ran out) and gives the next one, or ends a rounds game after its last round.</summary>
        void EndTurn(GameRoom room, bool timedOut)
        {
            CancelTimer(room);
            if (timedOut)
                SendToRoom(room, MakingMoneyEventCode.TimeOut, null);
            int next = -1;
            for (int i = room.turnIndex + 1; i < room.seats.Count && next < 0; i++)
                if (!room.seats[i].Left)
                    next = i;
            if (next < 0)
            {
                next = room.seats.FindIndex(s => !s.Left);
                room.Round++;
                if (room.GameType == 1 && room.Round > room.GameValue)
                {
                    // The last player's client keeps isMyTurn until a TimedOut, and shows GameOver only after it.
                    if (!timedOut)
                        SendToRoom(room, MakingMoneyEventCode.TimeOut, null);
                    GameOver(room, "GAME OVER AFTER " + room.GameValue + " ROUNDS");
                    return;
                }
                SendStatistics(room);
            }
            BeginTurn(room, next);
        }

        void SendStatistics(GameRoom room)
        {
            SendToRoom(room, MakingMoneyEventCode.RoundComplete, new Dictionary<byte, object> { { MakingMoneyParamterCode.GBOT, Gbot }, { MakingMoneyParamterCode.gameEndAmount, room.Round } });
        }

        /// <summary>GameOver: key 101 lists every player by amount, the winner first; players who left come last, as lost.</summary>
        void GameOver(GameRoom room, string reason)
        {
            room.Over = true;
            room.TurnPlayer = null;
            CancelTimer(room);
            Dictionary<string, object[]> ranking = new Dictionary<string, object[]>();
            foreach (RoomPlayer s in room.Active.OrderByDescending(s => s.GameAmount).Concat(room.seats.Where(s => s.Left)))
                ranking[s.UserId] = new object[] { s.GameAmount, s.Skill, s.Name, s.Left || s.GameAmount <= 0 };
            SendToRoom(room, MakingMoneyEventCode.GameEnd, new Dictionary<byte, object> { { KeyGameOverReason, reason }, { KeyGameOverData, ranking } });
        }

        void Invite(GameConnection c, Dictionary<byte, object> p)
        {
            string invited = AsString(p, MakingMoneyParamterCode.username);
            List<GameConnection> targets = connections.Where(x => x.Authenticated && x.UserId == invited).ToList();
            if (targets.Count == 0)
            {
                Respond(c, MakingMoneyOperationCode.AdditionOp, UserNotConnected, "Player " + invited + " is not connected");
                return;
            }
            Respond(c, MakingMoneyOperationCode.AdditionOp, 0, null);
            foreach (GameConnection t in targets)
                SendEventTo(t, EvInvitation, new Dictionary<byte, object>(p));
        }

        /// <summary>What a test sends through SendEvent updates the room as the real rules would have.</summary>
        void Observe(GameRoom room, byte code, Dictionary<byte, object> p)
        {
            if (p == null)
                p = new Dictionary<byte, object>();
            RoomPlayer player = room.seats.FirstOrDefault(s => s.UserId == AsString(p, MakingMoneyParamterCode.playerId));
            if (code == MakingMoneyEventCode.PlayerAmountUpdate && player != null)
                player.GameAmount = AsDouble(p, MakingMoneyParamterCode.totalAmount) ?? player.GameAmount;
            else if (code == MakingMoneyEventCode.SkillUpdateEvent && player != null)
                player.Skill = AsInt(p, MakingMoneyParamterCode.AdditionP) ?? player.Skill;
            else if (code == MakingMoneyEventCode.GameEnd)
            {
                room.Over = true;
                room.TurnPlayer = null;
                CancelTimer(room);
            }
        }

        void SendToRoom(GameRoom room, byte code, Dictionary<byte, object> parameters)
        {
            foreach (RoomPlayer s in room.seats.Where(s => s.Connection != null).ToList())
                SendEventTo(s.Connection, code, parameters);
        }

        void Schedule(GameRoom room, double seconds, Action<GameRoom> action)
        {
            CancelTimer(room);
            int serial = room.timerSerial;
            room.timer = new Timer(_ =>
            {
                lock (gate)
                {
                    // Removing the room or setting Over cancels its timer; Over stays for the timer StartGame sets in a room an observed GameOver ended before it started.
                    if (room.timerSerial != serial || room.Over)
                        return;
                    action(room);
                }
            }, null, (long)Math.Max(0, seconds * 1000), Timeout.Infinite);
        }

        void CancelTimer(GameRoom room)
        {
            room.timerSerial++;
            if (room.timer != null)
                room.timer.Dispose();
            room.timer = null;
        }

        static string AsString(Dictionary<byte, object> p, byte key)
        {
            object v;
            return p.TryGetValue(key, out v) ? v as string : null;
        }

        static int? AsInt(Dictionary<byte, object> p, byte key)
        {
            object v;
            if (!p.TryGetValue(key, out v) || !(v is byte || v is short || v is int || v is long))
                return null;
            return Convert.ToInt32(v);
        }

        static double? AsDouble(Dictionary<byte, object> p, byte key)
        {
            object v;
            if (!p.TryGetValue(key, out v) || !(v is byte || v is short || v is int || v is long || v is float || v is double))
                return null;
            return Convert.ToDouble(v);
        }

        static bool? AsBool(Dictionary<byte, object> p, byte key)
        {
            object v;
            return p.TryGetValue(key, out v) && v is bool ? (bool?)v : null;
        }
    }
}
