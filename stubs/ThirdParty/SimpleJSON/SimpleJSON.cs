// Stand-in for SimpleJSON (JSON.Parse and the JSONNode model the data classes read). A missing key or
// index gives an empty node: "" as a string, 0/false from the As accessors, Count 0, an empty AsArray,
// and it equals null (as a JSON null does), so `node["section"] != null` tells whether a section is there.
// JSON.Parse gives null for blank text and throws on malformed JSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONNode
    {
        /// <summary>
        /// Both indexers are read-only and JSONClass.Add is internal, so callers cannot build or
        /// change a tree through this stub. In SimpleJSON, assigning through an indexer, even to a
        /// missing key, or calling Add adds the item.
        /// </summary>
        public virtual JSONNode this[int index] { get { return new JSONNode(); } }
        public virtual JSONNode this[string key] { get { return new JSONNode(); } }
        public virtual int Count { get { return 0; } }
        internal virtual string Value { get { return ""; } }
        internal virtual bool IsEmpty { get { return GetType() == typeof(JSONNode); } }

        public double AsDouble
        {
            get
            {
                double v;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0;
            }
        }

        public float AsFloat { get { return (float)AsDouble; } }

        public int AsInt
        {
            get
            {
                int v;
                return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : (int)AsDouble;
            }
        }

        public bool AsBool
        {
            get
            {
                bool b;
                return bool.TryParse(Value, out b) ? b : AsDouble != 0;
            }
        }

        /// <summary>
        /// Any node that is not an array, a string or number included, gives a new empty array
        /// here, and AsObject likewise gives an empty object; SimpleJSON gives null for these.
        /// </summary>
        public JSONArray AsArray { get { return this as JSONArray ?? new JSONArray(); } }
        public JSONClass AsObject { get { return this as JSONClass ?? new JSONClass(); } }

        public static implicit operator string(JSONNode d) { return ReferenceEquals(d, null) ? null : d.Value; }

        public static bool operator ==(JSONNode a, object b)
        {
            JSONNode bNode = b as JSONNode;
            bool aNull = ReferenceEquals(a, null) || a.IsEmpty;
            bool bNull = b == null || (!ReferenceEquals(bNode, null) && bNode.IsEmpty);
            return ReferenceEquals(a, b) || (aNull && bNull);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class JSONArray : JSONNode
    {
        internal List<JSONNode> list = new List<JSONNode>();

        public override JSONNode this[int index] { get { return index >= 0 && index < list.Count ? list[index] : new JSONNode(); } }
        public override int Count { get { return list.Count; } }
    }

    public class JSONClass : JSONNode
    {
        internal Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();
        private List<string> keys = new List<string>();

        public override JSONNode this[string key]
        {
            get
            {
                JSONNode node;
                return key != null && dict.TryGetValue(key, out node) ? node : new JSONNode();
            }
        }

        public override int Count { get { return keys.Count; } }
        public IEnumerable<string> Keys { get { return keys; } }

        internal void Add(string key, JSONNode item)
        {
            if (!dict.ContainsKey(key))
                keys.Add(key);
            dict[key] = item;
        }
    }

    /// <summary>A string, number or true/false as its text (a JSON null is the empty node).</summary>
    internal class JSONData : JSONNode
    {
        private string data;

        public JSONData(string value) { data = value; }
        internal override string Value { get { return data; } }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            if (aJSON == null || aJSON.Trim().Length == 0)
                return null;
            int pos = 0;
            JSONNode node = ReadValue(aJSON, ref pos);
            SkipSpace(aJSON, ref pos);
            if (pos < aJSON.Length)
                throw Error(pos, "text after the JSON value");
            return node;
        }

        private static Exception Error(int pos, string what)
        {
            return new Exception("JSON parse error at " + pos + ": " + what);
        }

        private static void SkipSpace(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos]))
                pos++;
        }

        private static char Next(string s, ref int pos)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length)
                throw Error(pos, "unexpected end");
            return s[pos];
        }

        private static JSONNode ReadValue(string s, ref int pos)
        {
            char c = Next(s, ref pos);
            if (c == '{' || c == '[')
            {
                JSONClass obj = c == '{' ? new JSONClass() : null;
                JSONArray arr = c == '[' ? new JSONArray() : null;
                char close = c == '{' ? '}' : ']';
                pos++;
                if (Next(s, ref pos) == close)
                {
                    pos++;
                    return obj != null ? (JSONNode)obj : arr;
                }
                while (true)
                {
                    if (obj != null)
                    {
                        if (Next(s, ref pos) != '"')
                            throw Error(pos, "expected a key");
                        string key = ReadString(s, ref pos);
                        if (Next(s, ref pos) != ':')
                            throw Error(pos, "expected ':'");
                        pos++;
                        obj.Add(key, ReadValue(s, ref pos));
                    }
                    else
                    {
                        arr.list.Add(ReadValue(s, ref pos));
                    }
                    char sep = Next(s, ref pos);
                    pos++;
                    if (sep == close)
                        return obj != null ? (JSONNode)obj : arr;
                    if (sep != ',')
                        throw Error(pos - 1, "expected ',' or '" + close + "'");
                }
            }
            if (c == '"')
                return new JSONData(ReadString(s, ref pos));
            int start = pos;
            while (pos < s.Length && (char.IsLetterOrDigit(s[pos]) || s[pos] == '-' || s[pos] == '+' || s[pos] == '.'))
                pos++;
            string word = s.Substring(start, pos - start);
            double d;
            if (word == "null")
                return new JSONNode();
            if (word == "true" || word == "false" || (word.Length > 0 && double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out d)))
                return new JSONData(word);
            throw Error(start, "unexpected '" + (word.Length > 0 ? word : s[start].ToString()) + "'");
        }

        private static string ReadString(string s, ref int pos)
        {
            pos++;
            StringBuilder sb = new StringBuilder();
            while (pos < s.Length)
            {
                char c = s[pos++];
                if (c == '"')
                    return sb.ToString();
                if (c != '\\' || pos >= s.Length)
                {
                    sb.Append(c);
                    continue;
                }
                char e = s[pos++];
                int code;
                if (e == 'u' && pos + 4 <= s.Length && int.TryParse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                {
                    sb.Append((char)code);
                    pos += 4;
                }
                else
                {
                    int i = "bfnrt".IndexOf(e);
                    sb.Append(i >= 0 ? "\b\f\n\r\t"[i] : e);
                }
            }
            throw Error(pos, "unterminated string");
        }
    }
}
