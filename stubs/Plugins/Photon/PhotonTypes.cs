// Stand-in for Photon's value types: OperationResponse, EventData, StatusCode, DebugLevel, ConnectionProtocol, CustomTypes, RoomOptions, TypedLobby, RoomInfo.
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ExitGames.Client.Photon
{
    /// <summary>Any value means the TCP transport of this stand-in.</summary>
    public enum ConnectionProtocol
    {
        Udp
    }

    public enum StatusCode
    {
        Connect = 1024,
        Disconnect = 1025,
        ExceptionOnConnect = 1023,
        TimeoutDisconnect = 1040,
        DisconnectByServerTimeout = 1041,
        DisconnectByServerLogic = 1043
    }

    public enum DebugLevel : byte
    {
        ERROR = 1,
        WARNING = 2
    }

    /// <summary>The game registers no custom types; the wire format keeps every type it sends.</summary>
    public static class CustomTypes
    {
        public static void Register()
        {
        }
    }

    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        public string DebugMessage;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

        public string ToStringFull()
        {
            return string.Format("OperationResponse {0}: ReturnCode: {1} ({2}). Parameters: {3}",
                OperationCode, ReturnCode, DebugMessage, Describe.Table(Parameters));
        }
    }

    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

        public string ToStringFull()
        {
            return string.Format("Event {0}: {1}", Code, Describe.Table(Parameters));
        }
    }

    static class Describe
    {
        public static string Table(IDictionary d)
        {
            StringBuilder sb = new StringBuilder("{");
            bool first = true;
            foreach (DictionaryEntry e in d)
            {
                sb.Append(first ? "" : ", ").Append(e.Key).Append("=").Append(Value(e.Value));
                first = false;
            }
            return sb.Append("}").ToString();
        }

        static string Value(object v)
        {
            if (v == null)
                return "null";
            if (v is IDictionary)
                return "(" + v.GetType().Name + ")" + Table((IDictionary)v);
            if (v is IEnumerable && !(v is string))
            {
                List<string> items = new List<string>();
                foreach (object x in (IEnumerable)v)
                    items.Add(Value(x));
                return "(" + v.GetType().Name + ")[" + string.Join(", ", items) + "]";
            }
            return "(" + v.GetType().Name + ")" + v;
        }
    }
}

namespace ExitGames.Client.Photon.LoadBalancing
{
    public class RoomOptions
    {
        public bool CheckUserOnJoin;
        public bool IsOpen = true;
        public bool IsVisible = true;
        public byte MaxPlayers;
    }

    public class TypedLobby
    {
        public static readonly TypedLobby Default = new TypedLobby();
    }

    public class RoomInfo
    {
        /// <summary>
        /// This is a plain settable field here. In Photon it is a read-only property.
        /// </summary>
        public int PlayerCount;
    }
}
