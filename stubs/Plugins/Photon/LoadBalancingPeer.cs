// Stand-in for Photon's LoadBalancingPeer: the TCP connection to the game server stand-in, the operations sent on it, and the queue of what comes back.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public class LoadBalancingPeer
    {
        /// <summary>Something a background thread received, held until Service hands it on.</summary>
        internal sealed class Incoming
        {
            public StatusCode? Status;
            public WireMessage Message;
            public string Debug;
        }

        readonly object gate = new object();
        readonly Queue<Incoming> incoming = new Queue<Incoming>();
        TcpClient tcp;
        NetworkStream stream;
        int generation;
        bool connecting, connected;

        /// <summary>Milliseconds a connection attempt may take.</summary>
        public int DisconnectTimeout { get; set; } = 10000;

        /// <summary>TCP resends by itself, so no command is ever resent here.</summary>
        public int ResentReliableCommands { get { return 0; } }

        internal bool IsConnected { get { lock (gate) return connected; } }
        internal bool IsUnderway { get { lock (gate) return connected || connecting; } }

        /// <summary>
        /// sendReliable is ignored, since every operation goes over the one TCP stream. Photon's
        /// peer can send an operation unreliably when it is false.
        /// </summary>
        public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            WireMessage m = new WireMessage { Kind = WireMessage.Request, Code = customOpCode };
            if (customOpParameters != null)
                m.Parameters = new Dictionary<byte, object>(customOpParameters);
            lock (gate)
            {
                if (!connected)
                {
                    Enqueue(new Incoming { Debug = "Operation " + customOpCode + " not sent: not connected" });
                    return false;
                }
                try
                {
                    // The frame is written and flushed at once on the caller's thread, under the
                    // lock. Photon's peer instead queues the operation until a later
                    // SendOutgoingCommands or Service call sends it.
                    Protocol.Write(stream, m);
                    return true;
                }
                catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException)
                {
                    Enqueue(new Incoming { Debug = "Operation " + customOpCode + " not sent: " + e.Message });
                    return false;
                }
            }
        }

        /// <summary>
        /// becomeInactive is ignored and the leave request carries no parameters. Photon's peer
        /// adds an inactive flag to the request when it is true.
        /// </summary>
        public bool OpLeaveRoom(bool becomeInactive)
        {
            return OpCustom(Protocol.Leave, null, true);
        }

        /// <summary>Starts connecting in the background; the first message sent is the authentication.</summary>
        internal bool Connect(string address, Dictionary<byte, object> authentication)
        {
            string host = address;
            int port = 5055;
            int colon = address == null ? -1 : address.LastIndexOf(':');
            if (colon > 0)
            {
                host = address.Substring(0, colon);
                if (!int.TryParse(address.Substring(colon + 1), out port))
                    return false;
            }
            if (string.IsNullOrEmpty(host))
                return false;
            int myGeneration;
            lock (gate)
            {
                if (connected || connecting)
                    return false;
                connecting = true;
                myGeneration = ++generation;
            }
            // DisconnectTimeout bounds only the connect attempt here, and an open connection is
            // never timed out by it. In Photon it sets how long reliable commands may go
            // unacknowledged before the peer reports TimeoutDisconnect.
            int timeout = DisconnectTimeout;
            Thread thread = new Thread(() => Run(host, port, timeout, authentication, myGeneration));
            thread.IsBackground = true;
            thread.Name = "Photon stand-in connection";
            thread.Start();
            return true;
        }

        internal void Disconnect()
        {
            lock (gate)
            {
                if (!connected && !connecting)
                    return;
                generation++;
                connected = connecting = false;
                Close();
                Enqueue(new Incoming { Status = StatusCode.Disconnect });
            }
        }

        internal Incoming Dequeue()
        {
            lock (gate)
                return incoming.Count > 0 ? incoming.Dequeue() : null;
        }

        void Run(string host, int port, int timeout, Dictionary<byte, object> authentication, int myGeneration)
        {
            TcpClient client = new TcpClient(AddressFamily.InterNetwork);
            try
            {
                IPAddress address = Array.Find(Dns.GetHostAddresses(host), a => a.AddressFamily == AddressFamily.InterNetwork);
                if (address == null)
                    throw new SocketException((int)SocketError.HostNotFound);
                if (!client.ConnectAsync(address, port).Wait(timeout))
                    throw new TimeoutException("connect timed out");
                client.NoDelay = true;
            }
            catch (Exception e)
            {
                client.Dispose();
                lock (gate)
                {
                    if (generation != myGeneration)
                        return;
                    connecting = false;
                    Enqueue(new Incoming { Debug = "Connect to " + host + ":" + port + " failed: " + e.GetBaseException().Message });
                    Enqueue(new Incoming { Status = StatusCode.ExceptionOnConnect });
                    Enqueue(new Incoming { Status = StatusCode.Disconnect });
                }
                return;
            }
            NetworkStream myStream;
            string reason = "closed by the server";
            bool lost = false;
            lock (gate)
            {
                if (generation != myGeneration)
                {
                    client.Dispose();
                    return;
                }
                tcp = client;
                stream = myStream = client.GetStream();
                connecting = false;
                connected = true;
                Enqueue(new Incoming { Status = StatusCode.Connect });
                try
                {
                    Protocol.Write(myStream, new WireMessage { Kind = WireMessage.Request, Code = Protocol.Authenticate, Parameters = authentication });
                }
                catch (Exception e)
                {
                    reason = e.GetBaseException().Message;
                    lost = true;
                }
            }
            try
            {
                while (!lost)
                {
                    WireMessage m = Protocol.Read(myStream);
                    if (m == null)
                        break;
                    lock (gate)
                    {
                        if (generation != myGeneration)
                            return;
                        Enqueue(new Incoming { Message = m });
                    }
                }
            }
            catch (Exception e)
            {
                reason = e.GetBaseException().Message;
            }
            lock (gate)
            {
                if (generation != myGeneration)
                    return;
                generation++;
                connected = false;
                Close();
                Enqueue(new Incoming { Debug = "Connection lost: " + reason });
                // Every loss, whether a read error or the server closing the stream, is reported
                // as DisconnectByServerLogic. Photon's peer reports distinct codes such as
                // TimeoutDisconnect.
                Enqueue(new Incoming { Status = StatusCode.DisconnectByServerLogic });
                Enqueue(new Incoming { Status = StatusCode.Disconnect });
            }
        }

        void Close()
        {
            try
            {
                if (tcp != null)
                    tcp.Dispose();
            }
            catch (Exception)
            {
            }
            tcp = null;
            stream = null;
        }

        void Enqueue(Incoming item)
        {
            incoming.Enqueue(item);
        }
    }
}
