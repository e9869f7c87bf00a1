// Stand-in for the ad service (ads-server.example get-all-advertisements): lists the ads of ads.json and serves their logos as small PNGs made here.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text.Json;

namespace Servers
{
    public partial class WebApi
    {
        List<JsonElement> ads = new List<JsonElement>();
        // Each ad's logo by the path of its company_logo URL, in a colour of its own; the first ad with a path has it.
        readonly Dictionary<string, byte[]> logos = new Dictionary<string, byte[]>();

        void LoadAds(string file)
        {
            if (!File.Exists(file))
            {
                Console.Error.WriteLine("WebApi: no ads file at " + file);
                return;
            }
            JsonDocumentOptions o = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), o))
                foreach (JsonElement ad in doc.RootElement.EnumerateArray())
                    ads.Add(ad.Clone());
            foreach (JsonElement ad in ads)
            {
                Uri u;
                if (!Uri.TryCreate(AdText(ad, "company_logo").Replace(" ", "%20"), UriKind.Absolute, out u) || logos.ContainsKey(u.AbsolutePath.TrimEnd('/')))
                    continue;
                int h = AdText(ad, "company_name").GetHashCode() & 0xffffff;
                logos.Add(u.AbsolutePath.TrimEnd('/'), Png(8, 4, (byte)(h >> 16), (byte)(h >> 8), (byte)h));
            }
        }

        public List<JsonElement> AdList() { return ads; }

        JsonElement? AdById(int id)
        {
            foreach (JsonElement ad in ads)
                if (AdText(ad, "id") == id.ToString())
                    return ad;
            return null;
        }

        static string AdText(JsonElement ad, string key)
        {
            JsonElement v;
            if (!ad.TryGetProperty(key, out v))
                return "";
            return JsonValues.Text(v);
        }

        // A w x h PNG of one colour (8-bit RGB, zlib-compressed rows).
        public static byte[] Png(int w, int h, byte r, byte g, byte b)
        {
            MemoryStream raw = new MemoryStream();
            for (int y = 0; y < h; y++)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++)
                {
                    raw.WriteByte(r); raw.WriteByte(g); raw.WriteByte(b);
                }
            }
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
                raw.WriteTo(zs);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(png, "IHDR", new byte[] { (byte)(w >> 24), (byte)(w >> 16), (byte)(w >> 8), (byte)w, (byte)(h >> 24), (byte)(h >> 16), (byte)(h >> 8), (byte)h, 8, 2, 0, 0, 0 });
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
            Big(s, (uint)data.Length);
            s.Write(t, 0, 4);
            s.Write(data, 0, data.Length);
            uint crc = 0xffffffff;
            foreach (byte[] part in new[] { t, data })
                foreach (byte x in part)
                {
                    crc ^= x;
                    for (int k = 0; k < 8; k++)
                        crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
                }
            Big(s, crc ^ 0xffffffff);
        }

        static void Big(Stream s, uint v)
        {
            s.Write(new byte[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
        }
    }
}
