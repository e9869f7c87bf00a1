using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One game on this machine, driven as a player drives it: the host's own scene builder, its
    /// commands, and frames. The servers' stand-ins run in-process on loopback for the whole run.
    /// </summary>
    public class Game
    {
        public static readonly global::Servers.RunningServers Servers;
        static readonly FieldInfo ConnectionInstance = typeof(ConnectionManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);

        static Game()
        {
            Servers = StartServers();
        }

        public readonly string PrefsFile;

        static global::Servers.RunningServers StartServers()
        {
            int httpPort = FreePort();
            Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + httpPort);
            global::Servers.RunningServers servers = global::Servers.Program.StartAll(httpPort);
            servers.Game.TurnSeconds = 4;
            servers.Game.ComputerThinkSeconds = 0.3;
            Settings.Apply();
            return servers;
        }

        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>A fresh start of the game on scene, with the saved data of prefsFile (a new one by default).</summary>
        public Game(string scene = "Game", string prefsFile = null)
        {
            // The game's network callbacks run on the thread pool, as in a player, not on xunit's context.
            SynchronizationContext.SetSynchronizationContext(null);
            ConnectionManager old = (ConnectionManager)ConnectionInstance.GetValue(null);
            if (old != null && old.IsConnected)
                old.Disconnect();
            ConnectionInstance.SetValue(null, null);
            Runtime.Reset();
            PrefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", PrefsFile);
            Scenes.Register();
            Runtime.LoadScene(scene);
            Wait(0.1f);
        }

        /// <summary>A new start of the game with this game's saved data, once it shows the profile.</summary>
        public Game Restart()
        {
            Game next = new Game("Game", PrefsFile);
            next.Until(() => next.Shows("PlayerProfileCanvas", "PlayerProfileCanvas alpha=1"), "the profile screen");
            return next;
        }

        /// <summary>Frames in real time, for answers that are not expected to change the screen.</summary>
        public void Settle()
        {
            for (int i = 0; i < 10; i++)
            {
                Thread.Sleep(30);
                Wait(0.05f);
            }
        }

        /// <summary>Runs frames for seconds of game time.</summary>
        public void Wait(float seconds)
        {
            for (float t = 0; t < seconds; t += 0.05f)
            {
                Runtime.Tick(0.05f);
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Runs frames until condition holds (servers answer in real time); fails after timeout real
        /// seconds. With realTime the frames keep step with real time, as the server's turn timer runs.
        /// </summary>
        public void Until(Func<bool> condition, string what, float timeout = 15, bool realTime = false)
        {
            Stopwatch clock = Stopwatch.StartNew();
            double last = 0;
            while (!condition())
            {
                Assert.True(clock.Elapsed.TotalSeconds < timeout, "timed out waiting for " + what);
                if (realTime)
                {
                    Thread.Sleep(20);
                    double now = clock.Elapsed.TotalSeconds;
                    Runtime.Tick((float)(now - last));
                    last = now;
                }
                else
                {
                    Runtime.Tick(0.05f);
                    Thread.Sleep(2);
                }
            }
        }

        public void Do(string command)
        {
            Assert.Equal("ok", Commands.Execute(command));
        }

        public string Show(string name = null)
        {
            return Commands.Show(name);
        }

        public bool Shows(string name, string text)
        {
            return Show(name).Contains(text);
        }

        public static T Find<T>(string name) where T : Component
        {
            return Commands.Find(name).GetComponent<T>();
        }

        public static string NewEmail(string name)
        {
            return name + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
        }

        /// <summary>What the game logs (Debug.Log goes to standard error) while run runs.</summary>
        public static string Logged(Action run)
        {
            TextWriter old = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetError(log);
            try { run(); }
            finally { Console.SetError(old); }
            return log.ToString();
        }

        /// <summary>Opens the register screen, fills it in (the country and password only if not null) and submits it.</summary>
        public void FillRegister(string name, string email, string country, string password = null)
        {
            Do("click RegisterButton");
            Wait(0.5f);
            Do("type RegisterUsername " + name);
            Do("type RegisterEmail " + email);
            if (password != null)
                Do("type RegisterPassword " + password);
            if (country != null)
                Do("set CountryDropDownList " + country);
            Do("click RegisterSubmitButton");
        }

        /// <summary>Registers a new player through the register screen and waits for the profile.</summary>
        public string Register(string name, string country = "India", string password = null)
        {
            string email = NewEmail(name);
            FillRegister(name, email, country, password);
            Until(() => Shows("PlayerProfileCanvas", "alpha=1"), "the profile screen");
            return email;
        }

        /// <summary>Logs in with email (and password if not null) on the login screen (remembering the login if remember) and waits for the profile.</summary>
        public void Login(string email, bool remember = false, string password = null)
        {
            if (remember)
                Do("set RememberLogin on");
            Do("type LoginEmail " + email);
            if (password != null)
                Do("type LoginPassword " + password);
            Do("click LoginButton");
            Until(() => Shows("PlayerProfileCanvas", "alpha=1"), "the profile screen");
        }

        /// <summary>Logs in with email and waits for the game server connection.</summary>
        public void Connect(string email)
        {
            Login(email);
            Until(() => Shows("StatusText", "Connected"), "the game server");
        }

        /// <summary>
        /// From the profile: a game of seats, of gameType ("GameofRound" with rounds, or
        /// "AmountofMoney"), trading in direction with 18 products picked automatically; up to the
        /// lobby with the player's own row.
        /// </summary>
        public void CreateGame(string email, int seats, string gameType = "GameofRound", int rounds = 2, string direction = "Import")
        {
            Do("click CreateGameButton");
            Wait(0.5f);
            Do("set NoofPlayerSlider " + seats);
            Do("set " + gameType + " on");
            Do("set GameRoundSlider " + rounds);
            Do("click Screen1NextButton");
            Wait(0.5f);
            Do("set " + direction + " on");
            PickAutomatically();
            Do("click Screen2NextButton");
            Until(() => Shows("PlayerSelectionCanvas", "PlayerSelectionCanvas alpha=1") && Shows("ReadyPlayerContent", email), "the lobby");
        }

        public void PickAutomatically()
        {
            Do("set Automatic on");
            Until(() => Shows("SelectedProductCount", "<color=green>18</color>"), "18 products");
        }

        /// <summary>Seats a computer player from the lobby (its button answers once a second).</summary>
        public void AddComputer()
        {
            int seated = GameManager.Instance.otherPlayers.Count;
            Wait(1.1f);
            Do("click AddComputerButton");
            Until(() => GameManager.Instance.otherPlayers.Count == seated + 1, "a computer player");
        }

        /// <summary>Next in the full lobby, up to the game screen.</summary>
        public void StartGame()
        {
            Until(() => GameManager.Instance.otherPlayers.Count == GameManager.Instance.maxPlayers && Shows("CreatePlayerSelection", "LobbyNextButton"), "Next");
            Do("click LobbyNextButton");
            Until(() => Shows("GameScreen", "GameScreen alpha=1"), "the game screen");
        }

        /// <summary>From the profile: a game created as CreateGame does, with computers computer players seated, started.</summary>
        public void Play(string email, int computers = 1, string gameType = "GameofRound", int rounds = 2, string direction = "Import")
        {
            CreateGame(email, computers + 1, gameType, rounds, direction);
            for (int i = 0; i < computers; i++)
                AddComputer();
            StartGame();
        }

        /// <summary>A Market Max card sends the player's token to box (as the server's rules do).</summary>
        public static void AdvanceTo(string email, int box)
        {
            Servers.Game.SendEvent(email, EventCode.AdvanceToMarketMax, new Dictionary<byte, object> {
                { Parameter.Username, email }, { Parameter.DiceNum, box }, { Parameter.LastCardDetails, new Dictionary<byte, object>() } });
        }

        /// <summary>The parameters of each operation with this code that the game server received from the user.</summary>
        public static List<Dictionary<byte, object>> Received(string email, byte code)
        {
            lock (Servers.Game.Received)
                return Servers.Game.Received.Where(r => r.userId == email && r.opCode == code).Select(r => r.parameters).ToList();
        }

        /// <summary>A player the web API holds, with these figures in its stored data as the register screen stores them.</summary>
        public static string Seed(string name, double networth = 0, double best = 0, double vcurrency = 0, int skill = 0, int avatar = 0,
            string country = "INDIA", string currency = "INR")
        {
            string email = NewEmail(name);
            string data = string.Format(CultureInfo.InvariantCulture,
                "\"{{\"username\":\"{0}\",\"bestscore\":{1},\"currentnetworth\":{2},\"skilllevel\":{3},\"avtarid\":{4},\"localcurrency\":\"{5}\",\"foreigncurrency\":\"USD\",\"country\":\"{6}\",\"vcurrency\":{7}}}\"",
                name, best, networth, skill, avatar, currency, country, vcurrency);
            Servers.Web.AddUser(email, "MMPasswordMM", country, data);
            return email;
        }
    }
    /// <summary>
    /// A second player on this machine: the host started as its own process (its own PlayerPrefs
    /// file, the same servers), driven through its typed commands. It runs frames in real time.
    /// </summary>
    public class OtherPlayer : IDisposable
    {
        readonly Process process;

        public OtherPlayer()
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll") + " --scene Game")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            start.Environment["PLAYERPREFS_FILE"] = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
            start.Environment["NDEBUG_PORT"] = "";
            process = Process.Start(start);
            process.ErrorDataReceived += (s, e) => { };
            process.BeginErrorReadLine();
        }

        /// <summary>Runs a command between the player's frames and returns what it printed.</summary>
        public string Do(string command)
        {
            process.StandardInput.WriteLine(command);
            process.StandardInput.Flush();
            StringBuilder output = new StringBuilder();
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && line.Length > 0)
                output.AppendLine(line);
            return output.ToString().TrimEnd();
        }

        public bool Shows(string name, string text)
        {
            return Do("show " + name).Contains(text);
        }

        /// <summary>Logs in with email and waits for the game server connection, running g's frames meanwhile.</summary>
        public void Login(Game g, string email)
        {
            Do("type LoginEmail " + email);
            Do("click LoginButton");
            g.Until(() => Shows("StatusText", "Connected"), "the second player's login");
        }

        /// <summary>Accepts the shown invitation and joins with 18 products picked automatically, running g's frames meanwhile.</summary>
        public void AcceptAndJoin(Game g)
        {
            Do("click PopupOkButton");
            g.Until(() => Shows("GameSelectionCanvas", "GameSelectionScreen2 alpha=1"), "the join screen");
            Do("set Automatic on");
            g.Until(() => Shows("SelectedProductCount", "<color=green>18</color>"), "18 products");
            Do("click Screen2NextButton");
        }

        public void Dispose()
        {
            process.StandardInput.WriteLine("quit");
            if (!process.WaitForExit(5000))
                process.Kill();
        }
    }
}
