// Stand-in for Photon's wire protocol: the framing and the type-keeping serializer shared by the Photon client stand-in and the game server stand-in.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ExitGames.Client.Photon
{
    /// <summary>One message on the wire: a request, a response or an event.</summary>
    internal sealed class WireMessage
    {
        public const byte Request = 1, Response = 2, Event = 3;

        public byte Kind;
        public byte Code;
        public short ReturnCode;
        public string DebugMessage;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
    }

    /// <summary>
    /// Frame: int32 length (little-endian), then kind, code, [return code, debug message], parameters.
    /// Every value is written with a one-byte type tag, so it arrives with the type it was sent with.
    /// </summary>
    internal static class Protocol
    {
        // Photon's own operations and their parameter keys, as the two sides use them here.
        public const byte Authenticate = 230, JoinLobby = 229, CreateRoom = 227, JoinRoom = 226, Leave = 254;
        public const byte KeyRoomName = 255, KeyMaxPlayers = 254, KeyIsOpen = 253;
        public const byte KeyUserId = 225, KeyPlayerName = 224, KeyAppId = 223, KeyAppVersion = 222;

        const int MaxFrame = 16 << 20;

        /// <summary>
        /// Only values of exactly these types are tagged. Photon's serializer also carries its
        /// Hashtable and other types, which WriteValue here rejects with NotSupportedException.
        /// </summary>
        enum Tag : byte
        {
            Null, Byte, Bool, Short, Int, Long, Float, Double, String, ByteArray, IntArray, DoubleArray,
            StringArray, ObjectArray, ByteDict, ByteDictArray, IntIntDict, StringDict, StringObjectArrayDict
        }

        public static void Write(Stream stream, WireMessage m)
        {
            MemoryStream body = new MemoryStream();
            BinaryWriter w = new BinaryWriter(body, Encoding.UTF8);
            w.Write(0);
            w.Write(m.Kind);
            w.Write(m.Code);
            if (m.Kind == WireMessage.Response)
            {
                w.Write(m.ReturnCode);
                WriteString(w, m.DebugMessage);
            }
            WriteByteDict(w, m.Parameters ?? new Dictionary<byte, object>());
            w.Flush();
            byte[] frame = body.ToArray();
            // The length and every value go little-endian, as BinaryWriter writes them. Photon's
            // Protocol16 writes big-endian, so its deserializer cannot read these frames.
            BinaryPrimitives.WriteInt32LittleEndian(frame, frame.Length - 4);
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        /// <summary>Reads one message; null when the stream has ended.</summary>
        public static WireMessage Read(Stream stream)
        {
            byte[] head = ReadExactly(stream, 4);
            if (head == null)
                return null;
            int length = BinaryPrimitives.ReadInt32LittleEndian(head);
            if (length < 2 || length > MaxFrame)
                throw new InvalidDataException("bad frame length " + length);
            byte[] payload = ReadExactly(stream, length);
            if (payload == null)
                return null;
            BinaryReader r = new BinaryReader(new MemoryStream(payload), Encoding.UTF8);
            WireMessage m = new WireMessage();
            m.Kind = r.ReadByte();
            m.Code = r.ReadByte();
            if (m.Kind == WireMessage.Response)
            {
                m.ReturnCode = r.ReadInt16();
                m.DebugMessage = ReadString(r);
            }
            m.Parameters = ReadByteDict(r);
            return m;
        }

        static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                    return null;
                read += n;
            }
            return buffer;
        }

        static void WriteString(BinaryWriter w, string s)
        {
            if (s == null)
            {
                w.Write(-1);
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(s);
            w.Write(bytes.Length);
            w.Write(bytes);
        }

        static string ReadString(BinaryReader r)
        {
            int n = r.ReadInt32();
            return n < 0 ? null : Encoding.UTF8.GetString(r.ReadBytes(n));
        }

        static void WriteByteDict(BinaryWriter w, Dictionary<byte, object> d)
        {
            w.Write(d.Count);
            foreach (KeyValuePair<byte, object> kv in d)
            {
                w.Write(kv.Key);
                WriteValue(w, kv.Value);
            }
        }

        static Dictionary<byte, object> ReadByteDict(BinaryReader r)
        {
            int n = r.ReadInt32();
            Dictionary<byte, object> d = new Dictionary<byte, object>();
            for (int i = 0; i < n; i++)
            {
                byte key = r.ReadByte();
                d[key] = ReadValue(r);
            }
            return d;
        }

        static void WriteValue(BinaryWriter w, object v)
        {
            if (v == null) { w.Write((byte)Tag.Null); return; }
            Type t = v.GetType();
            if (t == typeof(byte)) { w.Write((byte)Tag.Byte); w.Write((byte)v); }
            else if (t == typeof(bool)) { w.Write((byte)Tag.Bool); w.Write((bool)v); }
            else if (t == typeof(short)) { w.Write((byte)Tag.Short); w.Write((short)v); }
            else if (t == typeof(int)) { w.Write((byte)Tag.Int); w.Write((int)v); }
            else if (t == typeof(long)) { w.Write((byte)Tag.Long); w.Write((long)v); }
            else if (t == typeof(float)) { w.Write((byte)Tag.Float); w.Write((float)v); }
            else if (t == typeof(double)) { w.Write((byte)Tag.Double); w.Write((double)v); }
            else if (t == typeof(string)) { w.Write((byte)Tag.String); WriteString(w, (string)v); }
            else if (t == typeof(byte[]))
            {
                byte[] a = (byte[])v;
                w.Write((byte)Tag.ByteArray); w.Write(a.Length); w.Write(a);
            }
            else if (t == typeof(int[]))
            {
                int[] a = (int[])v;
                w.Write((byte)Tag.IntArray); w.Write(a.Length);
                foreach (int x in a) w.Write(x);
            }
            else if (t == typeof(double[]))
            {
                double[] a = (double[])v;
                w.Write((byte)Tag.DoubleArray); w.Write(a.Length);
                foreach (double x in a) w.Write(x);
            }
            else if (t == typeof(string[]))
            {
                string[] a = (string[])v;
                w.Write((byte)Tag.StringArray); w.Write(a.Length);
                foreach (string x in a) WriteString(w, x);
            }
            else if (t == typeof(object[]))
            {
                object[] a = (object[])v;
                w.Write((byte)Tag.ObjectArray); w.Write(a.Length);
                foreach (object x in a) WriteValue(w, x);
            }
            else if (t == typeof(Dictionary<byte, object>))
            {
                w.Write((byte)Tag.ByteDict); WriteByteDict(w, (Dictionary<byte, object>)v);
            }
            else if (t == typeof(Dictionary<byte, object>[]))
            {
                Dictionary<byte, object>[] a = (Dictionary<byte, object>[])v;
                w.Write((byte)Tag.ByteDictArray); w.Write(a.Length);
                foreach (Dictionary<byte, object> x in a) WriteValue(w, x);
            }
            else if (t == typeof(Dictionary<int, int>))
            {
                Dictionary<int, int> d = (Dictionary<int, int>)v;
                w.Write((byte)Tag.IntIntDict); w.Write(d.Count);
                foreach (KeyValuePair<int, int> kv in d) { w.Write(kv.Key); w.Write(kv.Value); }
            }
            else if (t == typeof(Dictionary<string, object>))
            {
                Dictionary<string, object> d = (Dictionary<string, object>)v;
                w.Write((byte)Tag.StringDict); w.Write(d.Count);
                foreach (KeyValuePair<string, object> kv in d) { WriteString(w, kv.Key); WriteValue(w, kv.Value); }
            }
            else if (t == typeof(Dictionary<string, object[]>))
            {
                Dictionary<string, object[]> d = (Dictionary<string, object[]>)v;
                w.Write((byte)Tag.StringObjectArrayDict); w.Write(d.Count);
                foreach (KeyValuePair<string, object[]> kv in d) { WriteString(w, kv.Key); WriteValue(w, kv.Value); }
            }
            else
                throw new NotSupportedException("cannot serialize a value of type " + t.FullName);
        }

        static object ReadValue(BinaryReader r)
        {
            Tag tag = (Tag)r.ReadByte();
            int n;
            switch (tag)
            {
                case Tag.Null: return null;
                case Tag.Byte: return r.ReadByte();
                case Tag.Bool: return r.ReadBoolean();
                case Tag.Short: return r.ReadInt16();
                case Tag.Int: return r.ReadInt32();
                case Tag.Long: return r.ReadInt64();
                case Tag.Float: return r.ReadSingle();
                case Tag.Double: return r.ReadDouble();
                case Tag.String: return ReadString(r);
                case Tag.ByteArray: n = r.ReadInt32(); return r.ReadBytes(n);
                case Tag.IntArray:
                {
                    int[] a = new int[r.ReadInt32()];
                    for (int i = 0; i < a.Length; i++) a[i] = r.ReadInt32();
                    return a;
                }
                case Tag.DoubleArray:
                {
                    double[] a = new double[r.ReadInt32()];
                    for (int i = 0; i < a.Length; i++) a[i] = r.ReadDouble();
                    return a;
                }
                case Tag.StringArray:
                {
                    string[] a = new string[r.ReadInt32()];
                    for (int i = 0; i < a.Length; i++) a[i] = ReadString(r);
                    return a;
                }
                case Tag.ObjectArray:
                {
                    object[] a = new object[r.ReadInt32()];
                    for (int i = 0; i < a.Length; i++) a[i] = ReadValue(r);
                    return a;
                }
                case Tag.ByteDict: return ReadByteDict(r);
                case Tag.ByteDictArray:
                {
                    Dictionary<byte, object>[] a = new Dictionary<byte, object>[r.ReadInt32()];
                    for (int i = 0; i < a.Length; i++) a[i] = (Dictionary<byte, object>)ReadValue(r);
                    return a;
                }
                case Tag.IntIntDict:
                {
                    n = r.ReadInt32();
                    Dictionary<int, int> d = new Dictionary<int, int>();
                    for (int i = 0; i < n; i++) { int k = r.ReadInt32(); d[k] = r.ReadInt32(); }
                    return d;
                }
                case Tag.StringDict:
                {
                    n = r.ReadInt32();
                    Dictionary<string, object> d = new Dictionary<string, object>();
                    for (int i = 0; i < n; i++) { string k = ReadString(r); d[k] = ReadValue(r); }
                    return d;
                }
                case Tag.StringObjectArrayDict:
                {
                    n = r.ReadInt32();
                    Dictionary<string, object[]> d = new Dictionary<string, object[]>();
                    for (int i = 0; i < n; i++) { string k = ReadString(r); d[k] = (object[])ReadValue(r); }
                    return d;
                }
                default:
                    throw new InvalidDataException("unknown type tag " + (byte)tag);
            }
        }
    }
}
