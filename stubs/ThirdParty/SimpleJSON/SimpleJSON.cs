// Stand-in for SimpleJSON, the small JSON library the game's data classes read their configuration
// with (JSON.Parse, JSONNode indexers, the As accessors). Written from how src/ uses it.
//
// Rules the callers rely on (see DataCenter.cs and StoreItem.cs):
// - A missing key (or an array index out of range) gives an empty stand-in node, never a C# null:
//   its Value and string conversion are "", AsInt/AsFloat/AsDouble/AsLong are 0, AsBool is false,
//   Count is 0 and AsArray is an empty array (not added to the tree), so reading a missing section
//   loops zero times. That empty node, and a JSON null, compare equal to null (node == null), so
//   `parsedData["iapList"] != null` tells whether a section is present.
// - Assigning through a missing key (node["a"]["b"] = 5, node["list"].Add(x)) creates it.
// - JSON.Parse gives null for an empty or blank text and throws an Exception on malformed JSON.
// - ToString() gives compact JSON text; an object's or array's Value (and string conversion) is its
//   JSON text too. Numbers are read and written with the invariant culture.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONNode
    {
        #region Model
        public virtual JSONNode this[int index] { get { return new JSONLazyCreator(null, null); } set { } }

        public virtual JSONNode this[string key] { get { return new JSONLazyCreator(null, null); } set { } }

        /// <summary>The text of a value; an object or array gives its JSON text.</summary>
        public virtual string Value { get { return ToString(); } set { } }

        public virtual int Count { get { return 0; } }

        public virtual IEnumerable<JSONNode> Children { get { yield break; } }

        public virtual void Add(string key, JSONNode item) { }

        public void Add(JSONNode item)
        {
            Add(null, item);
        }

        public virtual JSONNode Remove(string key) { return null; }

        public virtual JSONNode Remove(int index) { return null; }

        /// <summary>True for the empty node of a missing key and for a JSON null.</summary>
        internal virtual bool IsNullLike { get { return false; } }
        #endregion

        #region As accessors
        public virtual double AsDouble
        {
            get
            {
                double v;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                    return v;
                return 0;
            }
        }

        public virtual float AsFloat { get { return (float)AsDouble; } }

        public virtual long AsLong
        {
            get
            {
                long v;
                if (long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
                    return v;
                return (long)AsDouble;
            }
        }

        public virtual int AsInt
        {
            get
            {
                int v;
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
                    return v;
                return (int)AsDouble;
            }
        }

        /// <summary>"true"/"false" as written; a number is true when not 0; anything else is false.</summary>
        public virtual bool AsBool
        {
            get
            {
                bool b;
                if (bool.TryParse(Value, out b))
                    return b;
                return AsDouble != 0;
            }
        }

        public virtual JSONArray AsArray { get { return this as JSONArray ?? new JSONArray(); } }

        public virtual JSONClass AsObject { get { return this as JSONClass ?? new JSONClass(); } }
        #endregion

        #region Conversions
        public static implicit operator JSONNode(string s) { return s == null ? null : new JSONData(s); }
        public static implicit operator JSONNode(int n) { return new JSONData(n); }
        public static implicit operator JSONNode(float n) { return new JSONData(n); }
        public static implicit operator JSONNode(double n) { return new JSONData(n); }
        public static implicit operator JSONNode(bool b) { return new JSONData(b); }

        public static implicit operator string(JSONNode d) { return ReferenceEquals(d, null) ? null : d.Value; }
        public static implicit operator int(JSONNode d) { return ReferenceEquals(d, null) ? 0 : d.AsInt; }
        public static implicit operator float(JSONNode d) { return ReferenceEquals(d, null) ? 0 : d.AsFloat; }
        public static implicit operator double(JSONNode d) { return ReferenceEquals(d, null) ? 0 : d.AsDouble; }
        public static implicit operator bool(JSONNode d) { return !ReferenceEquals(d, null) && d.AsBool; }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
                return true;
            bool aNull = ReferenceEquals(a, null) || a.IsNullLike;
            JSONNode bNode = b as JSONNode;
            bool bNull = b == null || (!ReferenceEquals(bNode, null) && bNode.IsNullLike);
            return aNull && bNull;
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion

        #region Text
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            WriteTo(sb);
            return sb.ToString();
        }

        internal virtual void WriteTo(StringBuilder sb)
        {
        }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
        #endregion
    }

    /// <summary>A JSON array: nodes by index.</summary>
    public class JSONArray : JSONNode
    {
        private List<JSONNode> list = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get
            {
                if (index < 0 || index >= list.Count)
                    return new JSONLazyCreator(this, null);
                return list[index];
            }
            set
            {
                if (index < 0 || index >= list.Count)
                    list.Add(value);
                else
                    list[index] = value;
            }
        }

        public override JSONNode this[string key]
        {
            get { return new JSONLazyCreator(null, null); }
            set { list.Add(value); }
        }

        public override int Count { get { return list.Count; } }

        public override IEnumerable<JSONNode> Children { get { return list; } }

        public override void Add(string key, JSONNode item)
        {
            list.Add(item);
        }

        public override JSONNode Remove(int index)
        {
            if (index < 0 || index >= list.Count)
                return null;
            JSONNode node = list[index];
            list.RemoveAt(index);
            return node;
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                WriteChild(sb, list[i]);
            }
            sb.Append(']');
        }

        internal static void WriteChild(StringBuilder sb, JSONNode node)
        {
            if (ReferenceEquals(node, null))
                sb.Append("null");
            else
                node.WriteTo(sb);
        }
    }

    /// <summary>A JSON object: nodes by key, kept in the order they were added.</summary>
    public class JSONClass : JSONNode
    {
        private Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();
        private List<string> keys = new List<string>();

        public override JSONNode this[string key]
        {
            get
            {
                JSONNode node;
                if (key != null && dict.TryGetValue(key, out node))
                    return node;
                return new JSONLazyCreator(this, key);
            }
            set { Add(key, value); }
        }

        public override JSONNode this[int index]
        {
            get
            {
                if (index < 0 || index >= keys.Count)
                    return new JSONLazyCreator(null, null);
                return dict[keys[index]];
            }
            set
            {
                if (index >= 0 && index < keys.Count)
                    dict[keys[index]] = value;
            }
        }

        public override int Count { get { return keys.Count; } }

        public IEnumerable<string> Keys { get { return keys; } }

        public override IEnumerable<JSONNode> Children
        {
            get
            {
                for (int i = 0; i < keys.Count; i++)
                    yield return dict[keys[i]];
            }
        }

        /// <summary>A key already present is replaced in place; a null key gets a fresh unique one.</summary>
        public override void Add(string key, JSONNode item)
        {
            if (key == null)
                key = Guid.NewGuid().ToString();
            if (!dict.ContainsKey(key))
                keys.Add(key);
            dict[key] = item;
        }

        public override JSONNode Remove(string key)
        {
            JSONNode node;
            if (key == null || !dict.TryGetValue(key, out node))
                return null;
            dict.Remove(key);
            keys.Remove(key);
            return node;
        }

        public override JSONNode Remove(int index)
        {
            if (index < 0 || index >= keys.Count)
                return null;
            return Remove(keys[index]);
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < keys.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                WriteString(sb, keys[i]);
                sb.Append(':');
                JSONArray.WriteChild(sb, dict[keys[i]]);
            }
            sb.Append('}');
        }
    }

    /// <summary>A JSON value: a string, a number, true/false or null, kept as its text.</summary>
    public class JSONData : JSONNode
    {
        private enum Kind { String, Number, Bool, Null }

        private string data;
        private Kind kind;

        public JSONData(string value) { data = value; kind = Kind.String; }
        public JSONData(int value) { data = value.ToString(CultureInfo.InvariantCulture); kind = Kind.Number; }
        public JSONData(float value) { data = value.ToString("R", CultureInfo.InvariantCulture); kind = Kind.Number; }
        public JSONData(double value) { data = value.ToString("R", CultureInfo.InvariantCulture); kind = Kind.Number; }
        public JSONData(bool value) { data = value ? "true" : "false"; kind = Kind.Bool; }

        private JSONData() { }

        internal static JSONData Literal(string text)
        {
            JSONData d = new JSONData();
            if (text == "null")
            {
                d.data = "";
                d.kind = Kind.Null;
            }
            else
            {
                d.data = text;
                d.kind = (text == "true" || text == "false") ? Kind.Bool : Kind.Number;
            }
            return d;
        }

        public override string Value
        {
            get { return data; }
            set { data = value ?? ""; kind = Kind.String; }
        }

        internal override bool IsNullLike { get { return kind == Kind.Null; } }

        internal override void WriteTo(StringBuilder sb)
        {
            if (kind == Kind.String)
                WriteString(sb, data);
            else if (kind == Kind.Null)
                sb.Append("null");
            else
                sb.Append(data);
        }
    }

    /// <summary>
    /// The empty node a missing key or index gives. It reads as empty/0/false and equals null;
    /// writing through it creates the missing object/array/value in its parent.
    /// </summary>
    internal class JSONLazyCreator : JSONNode
    {
        private JSONNode parent;
        private string key;

        public JSONLazyCreator(JSONNode parent, string key)
        {
            this.parent = parent;
            this.key = key;
        }

        private T Attach<T>(T node) where T : JSONNode
        {
            if (!ReferenceEquals(parent, null))
                parent.Add(key, node);
            parent = null;
            return node;
        }

        internal override bool IsNullLike { get { return true; } }

        public override JSONNode this[string k]
        {
            get { return new JSONLazyCreator(this, k); }
            set { Attach(new JSONClass()).Add(k, value); }
        }

        public override JSONNode this[int index]
        {
            get { return new JSONLazyCreator(this, null); }
            set { Attach(new JSONArray()).Add(value); }
        }

        public override string Value
        {
            get { return ""; }
            set { Attach(new JSONData(value ?? "")); }
        }

        public override void Add(string k, JSONNode item)
        {
            if (k == null)
                Attach(new JSONArray()).Add(item);
            else
                Attach(new JSONClass()).Add(k, item);
        }

        public override string ToString()
        {
            return "";
        }
    }

    public static class JSON
    {
        /// <summary>Null for an empty or blank text; throws an Exception on malformed JSON.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (aJSON == null || aJSON.Trim().Length == 0)
                return null;
            Parser p = new Parser(aJSON);
            JSONNode node = p.ReadValue();
            p.SkipSpace();
            if (p.pos < aJSON.Length)
                throw p.Error("unexpected text after the JSON value");
            return node;
        }

        private class Parser
        {
            private string text;
            public int pos;

            public Parser(string text)
            {
                this.text = text;
            }

            public Exception Error(string what)
            {
                return new Exception("JSON parse error at " + pos + ": " + what);
            }

            public void SkipSpace()
            {
                while (pos < text.Length && char.IsWhiteSpace(text[pos]))
                    pos++;
            }

            private char Peek()
            {
                SkipSpace();
                if (pos >= text.Length)
                    throw Error("unexpected end of text");
                return text[pos];
            }

            private void Expect(char c)
            {
                if (Peek() != c)
                    throw Error("expected '" + c + "'");
                pos++;
            }

            public JSONNode ReadValue()
            {
                char c = Peek();
                if (c == '{')
                    return ReadObject();
                if (c == '[')
                    return ReadArray();
                if (c == '"')
                    return new JSONData(ReadString());
                return ReadLiteral();
            }

            private JSONClass ReadObject()
            {
                JSONClass obj = new JSONClass();
                Expect('{');
                if (Peek() == '}')
                {
                    pos++;
                    return obj;
                }
                while (true)
                {
                    if (Peek() != '"')
                        throw Error("expected a key");
                    string key = ReadString();
                    Expect(':');
                    obj.Add(key, ReadValue());
                    char c = Peek();
                    pos++;
                    if (c == '}')
                        return obj;
                    if (c != ',')
                        throw Error("expected ',' or '}'");
                }
            }

            private JSONArray ReadArray()
            {
                JSONArray arr = new JSONArray();
                Expect('[');
                if (Peek() == ']')
                {
                    pos++;
                    return arr;
                }
                while (true)
                {
                    arr.Add(ReadValue());
                    char c = Peek();
                    pos++;
                    if (c == ']')
                        return arr;
                    if (c != ',')
                        throw Error("expected ',' or ']'");
                }
            }

            private string ReadString()
            {
                Expect('"');
                StringBuilder sb = new StringBuilder();
                while (true)
                {
                    if (pos >= text.Length)
                        throw Error("unterminated string");
                    char c = text[pos++];
                    if (c == '"')
                        return sb.ToString();
                    if (c != '\\')
                    {
                        sb.Append(c);
                        continue;
                    }
                    if (pos >= text.Length)
                        throw Error("unterminated string");
                    char e = text[pos++];
                    switch (e)
                    {
                        case '"': sb.Append('"'); break;
                        case '\\': sb.Append('\\'); break;
                        case '/': sb.Append('/'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'u':
                            int code;
                            if (pos + 4 > text.Length || !int.TryParse(text.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                                throw Error("bad \\u escape");
                            sb.Append((char)code);
                            pos += 4;
                            break;
                        default:
                            throw Error("bad escape '\\" + e + "'");
                    }
                }
            }

            private JSONData ReadLiteral()
            {
                int start = pos;
                while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '-' || text[pos] == '+' || text[pos] == '.'))
                    pos++;
                string word = text.Substring(start, pos - start);
                if (word == "true" || word == "false" || word == "null")
                    return JSONData.Literal(word);
                double d;
                if (word.Length > 0 && double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return JSONData.Literal(word);
                pos = start;
                throw Error("unexpected '" + (word.Length > 0 ? word : text[pos].ToString()) + "'");
            }
        }
    }
}
