// Stand-in for Photon's LoadBalancingClient: connects, authenticates and joins the lobby, creates, joins and leaves rooms, and hands every callback on from Service().
using System.Collections.Generic;

namespace ExitGames.Client.Photon.LoadBalancing
{
    /// <summary>
    /// Goes straight from Joining to Joined. Photon's client also has states for authenticating and
    /// for moving to a game server, which this stub never enters.
    /// </summary>
    public enum ClientState
    {
        PeerCreated,
        ConnectingToMasterserver,
        ConnectedToMaster,
        JoiningLobby,
        JoinedLobby,
        Joining,
        Joined,
        Leaving,
        Disconnecting,
        Disconnected
    }

    public class LoadBalancingClient
    {
        public LoadBalancingPeer loadBalancingPeer;

        public string AppId;
        public string AppVersion;
        public string MasterServerAddress;
        public bool AutoJoinLobby = true;
        public string UserId { get; set; }
        public string PlayerName { get; set; }

        public ClientState State { get; private set; }

        /// <summary>Stays empty: the game creates its rooms invisible, so no room is ever listed.</summary>
        public Dictionary<string, RoomInfo> RoomInfoList { get; private set; }

        public LoadBalancingClient(ConnectionProtocol protocol)
        {
            loadBalancingPeer = new LoadBalancingPeer();
            RoomInfoList = new Dictionary<string, RoomInfo>();
            State = ClientState.PeerCreated;
        }

        public bool IsConnected
        {
            get { return loadBalancingPeer.IsConnected; }
        }

        /// <summary>
        /// Authenticated and not waiting for a room: operations can go out. (ConnectionManager blocks
        /// its thread while this is false after a connect, so the short lobby and leave steps count.)
        /// </summary>
        public bool IsConnectedAndReady
        {
            get
            {
                switch (State)
                {
                    case ClientState.ConnectedToMaster:
                    case ClientState.JoiningLobby:
                    case ClientState.JoinedLobby:
                    case ClientState.Joined:
                    case ClientState.Leaving:
                        return loadBalancingPeer.IsConnected;
                    default:
                        return false;
                }
            }
        }

        /// <summary>False while a connection is under way or up, or when the address cannot be used.</summary>
        public bool Connect()
        {
            Dictionary<byte, object> authentication = new Dictionary<byte, object>();
            authentication[Protocol.KeyAppId] = AppId;
            authentication[Protocol.KeyAppVersion] = AppVersion;
            authentication[Protocol.KeyUserId] = UserId;
            authentication[Protocol.KeyPlayerName] = PlayerName;
            if (!loadBalancingPeer.Connect(MasterServerAddress, authentication))
                return false;
            State = ClientState.ConnectingToMasterserver;
            return true;
        }

        public void Disconnect()
        {
            if (!loadBalancingPeer.IsUnderway)
                return;
            State = ClientState.Disconnecting;
            loadBalancingPeer.Disconnect();
        }

        /// <summary>
        /// typedLobby is ignored, and only the name, MaxPlayers and IsOpen go out. Photon's client
        /// also sends the lobby and the room's visibility and custom properties.
        /// </summary>
        public bool OpCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
        {
            if (!IsConnectedAndReady)
                return false;
            if (roomOptions == null)
                roomOptions = new RoomOptions();
            Dictionary<byte, object> p = new Dictionary<byte, object>();
            p[Protocol.KeyRoomName] = roomName;
            p[Protocol.KeyMaxPlayers] = roomOptions.MaxPlayers;
            p[Protocol.KeyIsOpen] = roomOptions.IsOpen;
            if (!loadBalancingPeer.OpCustom(Protocol.CreateRoom, p, true))
                return false;
            State = ClientState.Joining;
            return true;
        }

        public bool OpJoinRoom(string roomName)
        {
            if (!IsConnectedAndReady)
                return false;
            Dictionary<byte, object> p = new Dictionary<byte, object>();
            p[Protocol.KeyRoomName] = roomName;
            if (!loadBalancingPeer.OpCustom(Protocol.JoinRoom, p, true))
                return false;
            State = ClientState.Joining;
            return true;
        }

        public bool OpLeaveRoom()
        {
            if (State != ClientState.Joined && State != ClientState.Joining)
                return false;
            if (!loadBalancingPeer.OpLeaveRoom(false))
                return false;
            State = ClientState.Leaving;
            return true;
        }

        /// <summary>
        /// The pump: hands every status change, response, event and debug message received since the
        /// last call to the callbacks, on the calling thread. Nothing is delivered anywhere else.
        /// </summary>
        public void Service()
        {
            LoadBalancingPeer.Incoming item;
            while ((item = loadBalancingPeer.Dequeue()) != null)
            {
                if (item.Debug != null)
                    DebugReturn(DebugLevel.WARNING, item.Debug);
                else if (item.Status.HasValue)
                    OnStatusChanged(item.Status.Value);
                else if (item.Message.Kind == WireMessage.Response)
                    OnOperationResponse(new OperationResponse { OperationCode = item.Message.Code, ReturnCode = item.Message.ReturnCode, DebugMessage = item.Message.DebugMessage, Parameters = item.Message.Parameters });
                else if (item.Message.Kind == WireMessage.Event)
                    OnEvent(new EventData { Code = item.Message.Code, Parameters = item.Message.Parameters });
            }
        }

        public virtual void DebugReturn(DebugLevel level, string message)
        {
        }

        /// <summary>
        /// Only Disconnect changes the state here. On a Connect status, Photon's client sends the
        /// authentication itself, which this stub passes to the peer's Connect instead.
        /// </summary>
        public virtual void OnStatusChanged(StatusCode statusCode)
        {
            if (statusCode == StatusCode.Disconnect && !loadBalancingPeer.IsUnderway)
                State = ClientState.Disconnected;
        }

        public virtual void OnOperationResponse(OperationResponse operationResponse)
        {
            bool ok = operationResponse.ReturnCode == 0;
            switch (operationResponse.OperationCode)
            {
                case Protocol.Authenticate:
                    if (!ok)
                    {
                        Disconnect();
                        break;
                    }
                    object id;
                    if (UserId == null && operationResponse.Parameters.TryGetValue(Protocol.KeyUserId, out id))
                        UserId = id as string;
                    State = ClientState.ConnectedToMaster;
                    ToLobby();
                    break;
                case Protocol.JoinLobby:
                    if (State == ClientState.JoiningLobby)
                        State = ok ? ClientState.JoinedLobby : ClientState.ConnectedToMaster;
                    break;
                case Protocol.CreateRoom:
                case Protocol.JoinRoom:
                    if (ok)
                        State = ClientState.Joined;
                    else
                        ToLobby();
                    break;
                case Protocol.Leave:
                    if (State == ClientState.Leaving)
                        ToLobby();
                    break;
            }
        }

        /// <summary>
        /// Empty here. Photon's client reads join and leave events to keep its room and player
        /// lists up to date before a subclass override sees them.
        /// </summary>
        public virtual void OnEvent(EventData photonEvent)
        {
        }

        void ToLobby()
        {
            State = ClientState.ConnectedToMaster;
            if (AutoJoinLobby && loadBalancingPeer.OpCustom(Protocol.JoinLobby, null, true))
                State = ClientState.JoiningLobby;
        }
    }
}
