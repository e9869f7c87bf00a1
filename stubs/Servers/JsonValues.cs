// Shared by the server stand-ins: JSON values read as text or as numbers, and the invariant number parse.
using System.Globalization;
using System.Text.Json;

namespace Servers
{
    internal static class JsonValues
    {
        /// <summary>A string's text, or any other value's raw JSON (null as "null").</summary>
        public static string Text(JsonElement v)
        {
            return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
        }

        /// <summary>The member's value as text; null when m is no object, lacks the member, or holds null there.</summary>
        public static string Text(JsonElement m, string key)
        {
            JsonElement v;
            if (m.ValueKind != JsonValueKind.Object || !m.TryGetProperty(key, out v) || v.ValueKind == JsonValueKind.Null)
                return null;
            return Text(v);
        }

        /// <summary>The text as an invariant-culture number; 0 when it is none (or null).</summary>
        public static double Num(string text)
        {
            double d;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        /// <summary>The member's value as a number; 0 when it is missing or no number.</summary>
        public static double Num(JsonElement m, string key)
        {
            return Num(Text(m, key));
        }
    }
}
