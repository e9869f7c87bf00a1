/*
 * Reports the local player's presence to a UDP status server and queries it about other players,
 * sending one JSON datagram per call with an operationCode that selects the server action. Query
 * methods send on a fresh UdpClient and wait for a single reply with BeginReceive. That callback
 * runs off the main thread: it parses the JSON array into one of the last* fields and queues an
 * event number under a lock. Update drains the queue on the main thread and hands each stored
 * result to its delegate. Awake resolves the endpoint and creates the queue, and the lifecycle
 * hooks send an offline state or a removal as the app pauses or quits.
 */
using System.Text;
using System.Net;
using System.Net.Sockets;
using MiniJSON;
using System.Collections.Generic;
using System;

[System.Serializable]
public class StatusServer : UnityEngine.MonoBehaviour
{
    //Versioning
    public const string VersionCode = "1.2.3";

    // Singleton
    public static StatusServer instance;
    /// <summary>
    /// Destination of every datagram. Awake sets it, and EndReceive in the query callbacks
    /// overwrites it by ref with the sender of each reply, so later sends go to wherever the last
    /// reply came from.
    /// </summary>
    IPEndPoint ep;

    // Server Values
    public enum STATUS
    {
        /// <summary>
        /// These values go over the wire as the integer state; OnApplicationPause also sends -1,
        /// which is outside this enum.
        /// </summary>
        ONLINE,//:0,
        PLAYING,//:1,
        WAITING,//:2,
        OFFLINE//:3
    }

    // Union to Send
    private struct UpdateUser
    {
        public string player;
        public int state;
        public UpdateUser(string user)
        {
            player = user;
            state = -1;
        }
    }

    // CALLBACKS Tyoes
    public delegate void OnGetStatus(Dictionary<string, int> data);
    public OnGetStatus onStatusReceived;
    /// <summary>
    /// Holds the latest status reply until Update delivers it, and is null after a failed reply.
    /// Only one result of each kind is kept, so a newer reply replaces one that has not been
    /// delivered.
    /// </summary>
    Dictionary<string, int> lastStatuses;

    public delegate void OnPlayerList(List<Dictionary<string, object>> players);
    public OnPlayerList onPlayerListReceived;
    List<Dictionary<string, object>> lastPlayers;

    public delegate void OnFBPlayerList(List<Dictionary<string, object>> players);
    public OnFBPlayerList onFBPlayerListReceived;
    /// <summary>
    /// Unlike the other two result fields, Update never clears this list after delivering it.
    /// </summary>
    public List<Dictionary<string, object>> lastFBPlayers;

    // Event Queue
    List<int> eventList;

    /// <summary>
    /// The first instance resolves the server host, logs every address, targets the first one on
    /// port 48654 and survives scene loads. Any later copy destroys its own GameObject and leaves
    /// the singleton untouched.
    /// </summary>
    public void Awake()
    {
        if (StatusServer.instance == null)
        {
            var addresses = System.Net.Dns.GetHostAddresses("status.example");
            for (int i = 0; i < addresses.Length; i++)
            {
                UnityEngine.Debug.Log("Address: " + addresses[i].ToString());
            }
		    ep = new IPEndPoint (addresses[0], 48654);
            instance = this;
            eventList = new List<int>();
            UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
        }
        else if (StatusServer.instance != this)
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Sends a one-way presence update (operationCode 2) with the app version under "b". No reply
    /// is read, and a null or empty id sends nothing. For example, id "42" with state 1 sends
    /// player "42", state 1, b "1.2.3".
    /// </summary>
    public void SetStatus(string userID, int status)
    {
        if (string.IsNullOrEmpty(userID)) return;

        using (UdpClient udpClient = new UdpClient (  ))
        {
            var userValues = new Dictionary<string, object>();
            userValues.Add("player", userID);
            userValues.Add("state", status);
            userValues.Add("b", VersionCode);
            userValues.Add("operationCode", 2);
            var json = Json.Serialize(userValues);
            UnityEngine.Debug.Log(json);
            // ASCII encoding turns any non-ASCII character, such as one in a user id, into '?'.
            byte[] sendBytes = Encoding.ASCII.GetBytes(json);
		    int sentBytes = udpClient.Send (sendBytes, sendBytes.Length, ep);
            UnityEngine.Debug.Log("Sent " + sentBytes + " bytes");
        }
    }

    /// <summary>
    /// Publishes the player's profile under operationCode 3, with the profile fields nested inside
    /// "data" beside the userid and version. The Facebook id is added only when the player has one.
    /// </summary>
    public void SetPlayerData(string userid, string username, int skill, double amount, int avatarID,int status)
    {
        if (string.IsNullOrEmpty(userid)) return;

        UdpClient udpClient = new UdpClient();
        var player = new Dictionary<string, object>();
        player.Add("amount", amount);
        player.Add("skill", skill);
        player.Add("avatarID", avatarID);
        player.Add("state", status);
        player.Add("username", username);

        if (!string.IsNullOrEmpty(GameManager.Instance.pinfo.FBID))
        {
            player.Add("fbid", GameManager.Instance.pinfo.FBID);
        }

        var data =  new Dictionary<string, object>();
        data.Add("operationCode", 3);
        data.Add("userid", userid);
		data.Add("b", VersionCode);
        data.Add("data", player);
        var sendBytes = GetBytes(Json.Serialize(data));

        udpClient.Send(sendBytes, sendBytes.Length, ep);
        udpClient.Close();
    }

    /// <summary>
    /// Requests up to numOfPlayers players (operationCode 4) and waits for one reply datagram. The
    /// reply must be a JSON array of objects that each have a username, or the parse fails and
    /// lastPlayers becomes null.
    /// </summary>
    public void GetPlayersData(int numOfPlayers = 20)
    {
        UdpClient udpClient = new UdpClient();
        var data = new Dictionary<string, object>();
        data.Add("operationCode", 4);
        data.Add("playercount", numOfPlayers);
        byte[] sendBytes = GetBytes(Json.Serialize(data));
        udpClient.Send(sendBytes, sendBytes.Length, ep);

        try
        {
            udpClient.BeginReceive(res =>
            {
                // The client is passed as the async state so the callback can finish and close the
                // same socket it sent from.
                var client = res.AsyncState as UdpClient;
                byte[] receviedBytes = client.EndReceive(res, ref ep);
                client.Close();
                string json = Encoding.ASCII.GetString(receviedBytes);

                NDebug.Log("json: " + json,true);
                var playersList = (List<object>)Json.Deserialize(json);
                try
                {
                    var tlist = new List<Dictionary<string, object>>();
                    for (int i = 0; i < playersList.Count; i++)
                    {
                        var p = (Dictionary<string, object>)playersList[i];
                        UnityEngine.Debug.Log("Status server at 127 :" + p["username"]);
                        tlist.Add(p);
                    }
                    lastPlayers = tlist;
                    // Event 1 is queued whether the loop succeeds or throws; in the second case
                    // lastPlayers is null.
                    lock (eventList) eventList.Add(1);
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.Log(ex.Message);
                    lastPlayers = null;
                    lock (eventList) eventList.Add(1);
                }

            }, udpClient);
        }
        catch (Exception ex)
        {

            // Reached only when BeginReceive itself throws; the null result is reported through
            // the same event.
            UnityEngine.Debug.Log(ex.Message);
            lastPlayers = null;
            lock (eventList) eventList.Add(1);
        }
    }

    /// <summary>
    /// Looks up players by Facebook id (operationCode 6), sending the id list as a JSON array under
    /// "players". The reply is parsed the same way as in GetPlayersData and reported as event 6.
    /// </summary>
    public void GetFBPlayersData(List<string> fbids)
    {
        UdpClient udpClient = new UdpClient();
        var data = new Dictionary<string, object>();
        data.Add("operationCode", 6);
        data.Add("players", fbids);
        var sendBytes = GetBytes(Json.Serialize(data));
        udpClient.Send(sendBytes, sendBytes.Length, ep);

        try
        {
            udpClient.BeginReceive(res =>
            {
                var client = res.AsyncState as UdpClient;
                byte[] receviedBytes = client.EndReceive(res, ref ep);
                client.Close();

                string json = Encoding.ASCII.GetString(receviedBytes);
                UnityEngine.Debug.Log("FBPlayers: \n" + json);
                var playersList = (List<object>)Json.Deserialize(json);
                try
                {
                    var tlist = new List<Dictionary<string, object>>();
                    for (int i = 0; i < playersList.Count; i++)
                    {
                        var p = (Dictionary<string, object>)playersList[i];
                        UnityEngine.Debug.Log(p["username"]);
                        tlist.Add(p);
                    }
                    lastFBPlayers = tlist;
                    lock (eventList) eventList.Add(6);
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.Log(ex.Message);
                    lastFBPlayers = null;
                    lock (eventList) eventList.Add(6);
                }

            }, udpClient);
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.Log(ex.Message);
            lastFBPlayers = null;
            lock (eventList) eventList.Add(6);
        }
    }
    /// <summary>
    /// Runs on the main thread, so every delegate is invoked there even though results come from
    /// socket callbacks. Events are taken one at a time under the lock, in arrival order.
    /// </summary>
    public void Update()
    {
        while (eventList.Count > 0)
        {
            int e;
            lock (eventList)
            {
                e = eventList[0];
                eventList.RemoveAt(0);
            }
            switch (e)
            {
                case 1:
                    {
                        // lastPlayers is cleared only when a listener received it; with no
                        // listener it stays until the next reply replaces it.
                        if (onPlayerListReceived != null)
                        {
                            onPlayerListReceived(lastPlayers);
                            lastPlayers = null;
                        }
                    }
                    break;

                case 2:
                    {
                        if (onStatusReceived != null)
                        {
                            onStatusReceived(lastStatuses);
                        }
                        // lastStatuses is cleared whether or not a listener was set.
                        lastStatuses = null;
                    }
                    break;

                case 6:
                    {
                        if (onFBPlayerListReceived != null)
                        {
                            onFBPlayerListReceived(lastFBPlayers);
                        }
                    }
                    break;
            }
        }
    }

    public static byte[] GetBytes(string data)
    {
        return Encoding.ASCII.GetBytes(data);
    }

    /// <summary>
    /// Asks the server for the state of each given user id (operationCode 1), sent as players:
    /// [{userid: ...}, ...]. The result is reported as event 2 in the form of a userid-to-state
    /// map.
    /// </summary>
    public void GetStatus(List<string> userIDs)
    {
        UdpClient udpClient = new UdpClient();

        //Construct packet
        var data = new Dictionary<string, object>();
        data.Add("operationCode", 1);
        var players = new List<Dictionary<string, object>>();
        for (int i = 0; i < userIDs.Count; i++)
        {
            var user = new Dictionary<string, object>();
            user.Add("userid", userIDs[i]);
            players.Add(user);
        }
        data.Add("players", players);
        byte[] sendBytes = GetBytes(Json.Serialize(data));

        //Send Packet
        int sentBytes = udpClient.Send(sendBytes, sendBytes.Length, ep);
        UnityEngine.Debug.Log("Sent " + sentBytes + " bytes");

        //Recieve packet
        try
        {
            udpClient.BeginReceive(res =>
            {
                var client = res.AsyncState as UdpClient;
                byte[] receviedBytes = client.EndReceive(res, ref ep);
                client.Close();
                UnityEngine.Debug.Log("received " + receviedBytes.Length);

                // Read Packet
                string json = Encoding.ASCII.GetString(receviedBytes);
                UnityEngine.Debug.Log(json);
                var playersList = (List<object>)Json.Deserialize(json);
                UnityEngine.Debug.Log("players : " + playersList.Count);
                try
                {
                    var tDict = new Dictionary<string, int>();
                    for (int i = 0; i < playersList.Count; i++)
                    {
                        var tUser = (Dictionary<string, object>)playersList[i];
                        var tID = (string)tUser["userid"];
                        int tStatus = -1;
                        if (tUser.ContainsKey("state"))
                        {
                            // MiniJSON yields integers as long, hence the double cast. A user
                            // without a state maps to -1; for example, the reply
                            // [{"userid":"a","state":1},{"userid":"b"}] gives a→1 and b→-1.
                            tStatus = (int)(long)tUser["state"];
                        }
                        // A userid repeated in the reply makes Add throw. That lands in the catch,
                        // which reports null instead of a partial map.
                        tDict.Add(tID, tStatus);
                    }
                    
                    lastStatuses = tDict;
                    lock (eventList) eventList.Add(2);
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.Log(ex.Message);

                    lastStatuses = null;
                    lock (eventList) eventList.Add(2);
                }

            }, udpClient);
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.Log(ex.Message);
            lastStatuses = null;
            lock (eventList) eventList.Add(2);
        }
    }


    public void AddDummyUsers()
    {
    }


    // FOR CLEANUP
    public void OnApplicationQuit()
    {
        Remove(GameManager.Instance.pinfo.UserID);
    }

    /// <summary>
    /// Only the singleton sends the removal, so the duplicates that Awake destroys do not take the
    /// user offline.
    /// </summary>
    public void OnDestroy()
    {
        if (instance == this)
            Remove(GameManager.Instance.pinfo.UserID);
    }

    public void OnApplicationPause(bool pause)
    {
        // Pausing sends state -1. On resume, a connected client sends PLAYING on the player
        // selection screen and ONLINE elsewhere. Otherwise it sends -1 and reconnects, but only
        // from the profile screen.
        if (pause)
        {
            SetStatus(GameManager.Instance.pinfo.UserID, -1);
        }
        else
        {
            if (ConnectionManager.I.IsConnected)
            {
                if (GameManager.Instance.currentScreen == GameManager.ScreenManager.PlayerSelectionScreen)
                {
                    SetStatus(GameManager.Instance.pinfo.UserID, (int)STATUS.PLAYING);
                }
                else
                {
                    SetStatus(GameManager.Instance.pinfo.UserID, (int)STATUS.ONLINE);
                }
            }
            else
            {
                SetStatus(GameManager.Instance.pinfo.UserID, -1);

                if (GameManager.Instance.currentScreen == GameManager.ScreenManager.PlayerProfileScreen)
                {
                    UnityEngine.Debug.Log("Connecting Again...");
                    ConnectionManager.I.Connect();
                }
            }
        }
    }

    /// <summary>
    /// Sends a removal (operationCode 5) with the given id under the "username" key; no reply is
    /// awaited.
    /// </summary>
    public void Remove(string userID)
    {
        UdpClient udpClient = new UdpClient();
        var data = new Dictionary<string, object>();
        data.Add("operationCode", 5);
        data.Add("username", userID);
        byte[] sendBytes = GetBytes(Json.Serialize(data));
        int sentBytes = udpClient.Send(sendBytes, sendBytes.Length, ep);
        udpClient.Close();
    }

}
