// Stand-in for a web server's HTTP/1.1 handling: reads one request (proxy or origin form) and writes one reply.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace Servers
{
    public class HttpMessage
    {
        public string Path, Body;
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Cookies = new Dictionary<string, string>();

        // Reads the request line, the headers and the body (Content-Length or chunked). Null when the peer sent nothing.
        public static HttpMessage Read(Stream s)
        {
            string line = ReadLine(s);
            if (string.IsNullOrEmpty(line))
                return null;
            string[] parts = line.Split(' ');
            if (parts.Length < 2)
                return null;
            HttpMessage m = new HttpMessage();
            string target = parts[1];
            for (string h = ReadLine(s); !string.IsNullOrEmpty(h); h = ReadLine(s))
            {
                int colon = h.IndexOf(':');
                if (colon > 0)
                    m.Headers[h.Substring(0, colon).Trim()] = h.Substring(colon + 1).Trim();
            }
            Uri uri;
            if (Uri.TryCreate(target, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
            {
                m.Path = uri.AbsolutePath;
            }
            else
            {
                int q = target.IndexOf('?');
                m.Path = q < 0 ? target : target.Substring(0, q);
            }
            string cookie;
            if (m.Headers.TryGetValue("Cookie", out cookie))
            {
                foreach (string c in cookie.Split(';'))
                {
                    int eq = c.IndexOf('=');
                    if (eq > 0)
                        m.Cookies[c.Substring(0, eq).Trim()] = c.Substring(eq + 1).Trim();
                }
            }
            string expect;
            if (m.Headers.TryGetValue("Expect", out expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
            {
                byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                s.Write(cont, 0, cont.Length);
            }
            MemoryStream body = new MemoryStream();
            string te, cl;
            if (m.Headers.TryGetValue("Transfer-Encoding", out te) && te.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                while (true)
                {
                    int size = Convert.ToInt32(ReadLine(s).Split(';')[0].Trim(), 16);
                    if (size == 0)
                        break;
                    Copy(s, body, size);
                    ReadLine(s);
                }
                while (!string.IsNullOrEmpty(ReadLine(s))) { }
            }
            else if (m.Headers.TryGetValue("Content-Length", out cl))
                Copy(s, body, int.Parse(cl));
            m.Body = Encoding.UTF8.GetString(body.ToArray());
            return m;
        }

        static string ReadLine(Stream s)
        {
            StringBuilder sb = new StringBuilder();
            int b;
            while ((b = s.ReadByte()) >= 0 && b != '\n')
                if (b != '\r')
                    sb.Append((char)b);
            return b < 0 && sb.Length == 0 ? null : sb.ToString();
        }

        static void Copy(Stream s, Stream to, int count)
        {
            byte[] buf = new byte[8192];
            while (count > 0)
            {
                int n = s.Read(buf, 0, Math.Min(buf.Length, count));
                if (n <= 0)
                    throw new IOException("connection closed in the body");
                to.Write(buf, 0, n);
                count -= n;
            }
        }

        public static void Reply(Stream s, int status, string contentType, byte[] body, IEnumerable<string> setCookies = null)
        {
            StringBuilder head = new StringBuilder();
            // The reason phrase is the HttpStatusCode enum name, so 404 is sent as "NotFound" and
            // 200 as "OK". HTTP/1.1 servers usually send the standard phrase, such as "Not Found".
            head.Append("HTTP/1.1 ").Append(status).Append(' ').Append(((HttpStatusCode)status).ToString()).Append("\r\n");
            head.Append("Content-Type: ").Append(contentType).Append("\r\n");
            head.Append("Content-Length: ").Append(body.Length).Append("\r\n");
            if (setCookies != null)
                foreach (string c in setCookies)
                    head.Append("Set-Cookie: ").Append(c).Append("\r\n");
            // Every reply closes the connection, and the caller serves only one request per
            // connection. An HTTP/1.1 server keeps the connection open for further requests by
            // default.
            head.Append("Connection: close\r\n\r\n");
            byte[] h = Encoding.ASCII.GetBytes(head.ToString());
            s.Write(h, 0, h.Length);
            s.Write(body, 0, body.Length);
            s.Flush();
        }

        // A form body: url-encoded, or multipart/form-data.
        public Dictionary<string, string> Form()
        {
            string body = (Body ?? "").Replace("\r\n", "\n");
            string type;
            Headers.TryGetValue("Content-Type", out type);
            Dictionary<string, string> form = new Dictionary<string, string>();
            string boundary = null;
            if (type != null && type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase) >= 0)
                boundary = type.Substring(type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase) + 9).Trim('"', ' ');
            else if (body.StartsWith("--"))
                boundary = body.Substring(2, (body + "\n").IndexOf('\n') - 2).Trim();
            if (boundary != null)
            {
                foreach (string part in body.Split("--" + boundary))
                {
                    string p = part.TrimStart('\n');
                    int end = p.IndexOf("\n\n");
                    int at = p.IndexOf("name=\"");
                    if (end < 0 || at < 0 || at > end)
                        continue;
                    string name = p.Substring(at + 6, p.IndexOf('"', at + 6) - at - 6);
                    string value = p.Substring(end + 2);
                    form[name] = value.EndsWith("\n") ? value.Substring(0, value.Length - 1) : value;
                }
                return form;
            }
            foreach (string pair in body.Trim().Split('&'))
            {
                if (pair.Length == 0)
                    continue;
                int eq = pair.IndexOf('=');
                string k = eq < 0 ? pair : pair.Substring(0, eq);
                form[WebUtility.UrlDecode(k)] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return form;
        }
    }
}
