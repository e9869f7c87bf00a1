using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Does Unity's part: applies the settings that keep every run on this machine, builds the
    /// first scene, runs frames in real time and reads typed commands from standard input between
    /// frames.
    /// </summary>
    public static class Program
    {
        /// <summary>The command line, e.g. the TaskEntry scene's fields (--email, --task ...).</summary>
        public static Dictionary<string, string> Options = new Dictionary<string, string>();

        public static int Main(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i += 2)
                Options[args[i].TrimStart('-')] = args[i + 1];
            string scene = Options.GetValueOrDefault("scene", "Splash");
            Settings.Apply();
            Scenes.Register();
            Runtime.LoadScene(scene);

            BlockingCollection<string> input = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    input.Add(line);
                input.Add("quit");
            });
            reader.IsBackground = true;
            reader.Start();

            Stopwatch clock = Stopwatch.StartNew();
            double last = 0, waitUntil = 0;
            while (true)
            {
                double now = clock.Elapsed.TotalSeconds;
                Runtime.Tick((float)Math.Min(now - last, 0.1));
                last = now;
                string line;
                while (now >= waitUntil && input.TryTake(out line))
                {
                    string[] words = line.Trim().Split(' ');
                    if (words[0] == "quit")
                    {
                        Runtime.Quit();
                        return 0;
                    }
                    string output = "";
                    try
                    {
                        if (words[0] == "wait")
                            waitUntil = now + double.Parse(words[1], CultureInfo.InvariantCulture);
                        else
                            output = Commands.Execute(line);
                    }
                    catch (Exception e)
                    {
                        output = "error: " + (e.InnerException ?? e).Message;
                    }
                    // An empty line ends each command's output.
                    if (output.Length > 0)
                        Console.WriteLine(output);
                    Console.WriteLine();
                    Console.Out.Flush();
                }
                Thread.Sleep(1000 / 30);
            }
        }
    }

    /// <summary>
    /// Nothing leaves this machine: web requests go through the HTTP proxy on loopback, and NDebug
    /// sends to loopback on a port of this host's own.
    /// </summary>
    public static class Settings
    {
        public const int DefaultHttpPort = 8790;

        public static void Apply()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("HTTP_PROXY")))
                Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + DefaultHttpPort);
            string port = Environment.GetEnvironmentVariable("NDEBUG_PORT");
            NDebug.Initialize("127.0.0.1", string.IsNullOrEmpty(port) ? FreeUdpPort() : int.Parse(port));
        }

        static int FreeUdpPort()
        {
            using (UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
        }
    }
}
