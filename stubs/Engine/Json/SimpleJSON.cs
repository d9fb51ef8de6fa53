// Stand-in for the SimpleJSON library's core (JSON.Parse, JSONNode, JSONObject, JSONArray): a real parser, node tree and writer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// Parses JSON text into a tree of nodes, which is read through indexers, conversions and
    /// enumeration and written back out as compact JSON. Unlike SimpleJSON, nothing outside can
    /// build or change the tree here. The indexers have no setters, JSONObject and JSONArray add
    /// items only internally, and there are no implicit conversions to or from strings and numbers.
    /// A missing-key node never attaches itself to its parent, and there is no HasKey, Remove or
    /// Children.
    /// </summary>
    public abstract class JSONNode
    {
        public virtual JSONNode this[string key]
        {
            get { return new JSONLazyCreator(); }
        }

        public virtual JSONNode this[int index]
        {
            get { return new JSONLazyCreator(); }
        }

        public virtual string Value
        {
            get { return ""; }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual double AsDouble
        {
            get
            {
                double v;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
            }
        }

        public virtual int AsInt
        {
            get { return (int)AsDouble; }
        }

        public virtual float AsFloat
        {
            get { return (float)AsDouble; }
        }

        public virtual bool AsBool
        {
            get
            {
                bool v;
                if (bool.TryParse(Value, out v))
                    return v;
                return !string.IsNullOrEmpty(Value);
            }
        }

        public virtual JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public virtual JSONObject AsObject
        {
            get { return this as JSONObject; }
        }

        public virtual IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            yield break;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        internal abstract void Write(StringBuilder sb);

        // A missing key (lazy node) and a JSON null compare equal to null, as in the library.
        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
                return true;
            bool aNull = a is null || a is JSONNull || a is JSONLazyCreator;
            bool bNull = b is null || b is JSONNull || b is JSONLazyCreator;
            if (aNull && bNull)
                return true;
            return !(a is null) && a.Equals(b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        // Appends the character an escape stands for; pos is just after the backslash. Returns the position after it.
        internal static int AppendEscape(StringBuilder sb, string text, int pos)
        {
            char e = text[pos++];
            switch (e)
            {
                case 'n': sb.Append('\n'); break;
                case 'r': sb.Append('\r'); break;
                case 't': sb.Append('\t'); break;
                case 'b': sb.Append('\b'); break;
                case 'f': sb.Append('\f'); break;
                case 'u':
                    sb.Append((char)int.Parse(text.Substring(pos, 4), NumberStyles.HexNumber));
                    pos += 4;
                    break;
                default: sb.Append(e); break;
            }
            return pos;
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
    }

    public class JSONObject : JSONNode
    {
        private readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

        private int IndexOf(string key)
        {
            for (int i = 0; i < items.Count; i++)
                if (items[i].Key == key)
                    return i;
            return -1;
        }

        // A repeated key keeps its first place and takes the later value.
        internal void Add(string key, JSONNode value)
        {
            int i = IndexOf(key);
            if (i >= 0)
                items[i] = new KeyValuePair<string, JSONNode>(key, value);
            else
                items.Add(new KeyValuePair<string, JSONNode>(key, value));
        }

        public override JSONNode this[string key]
        {
            get
            {
                int i = IndexOf(key);
                return i >= 0 ? items[i].Value : new JSONLazyCreator();
            }
        }

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index].Value : new JSONLazyCreator(); }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                WriteString(sb, items[i].Key);
                sb.Append(':');
                items[i].Value.Write(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> list = new List<JSONNode>();

        internal void Append(JSONNode node)
        {
            list.Add(node);
        }

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < list.Count ? list[index] : new JSONLazyCreator(); }
        }

        public override int Count
        {
            get { return list.Count; }
        }

        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            foreach (var n in list)
                yield return new KeyValuePair<string, JSONNode>(string.Empty, n);
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                list[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    internal class JSONString : JSONNode
    {
        private readonly string data;

        public JSONString(string value)
        {
            data = value;
        }

        public override string Value
        {
            get { return data; }
        }

        internal override void Write(StringBuilder sb)
        {
            WriteString(sb, data);
        }
    }

    internal class JSONNumber : JSONNode
    {
        private readonly double data;

        public JSONNumber(double value)
        {
            data = value;
        }

        public override string Value
        {
            get { return data.ToString("R", CultureInfo.InvariantCulture); }
        }

        public override double AsDouble
        {
            get { return data; }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append(Value);
        }
    }

    internal class JSONBool : JSONNode
    {
        private readonly bool data;

        public JSONBool(bool value)
        {
            data = value;
        }

        public override string Value
        {
            get { return data ? "true" : "false"; }
        }

        public override bool AsBool
        {
            get { return data; }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append(data ? "true" : "false");
        }
    }

    internal class JSONNull : JSONNode
    {
        public override string Value
        {
            get { return "null"; }
        }

        public override bool AsBool
        {
            get { return false; }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append("null");
        }
    }

    // The node a missing key or index gives: compares == null, reads as empty and as 0.
    internal class JSONLazyCreator : JSONNode
    {
        public override double AsDouble
        {
            get { return 0.0; }
        }

        public override bool AsBool
        {
            get { return false; }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append("null");
        }
    }

    public static class JSON
    {
        // Parses JSON text. Like the library it is lenient: an unquoted token is a number, true/false/null,
        // or else a string, so a bare word such as abc parses into a value node whose Value is the word.
        public static JSONNode Parse(string json)
        {
            var p = new Parser(json ?? "");
            p.SkipSpace();
            JSONNode node = p.ReadValue();
            p.SkipSpace();
            if (p.pos < p.text.Length)
                throw new Exception("JSON Parse: unexpected text at " + p.pos);
            return node;
        }

        private class Parser
        {
            public readonly string text;
            public int pos;

            public Parser(string text)
            {
                this.text = text;
            }

            public void SkipSpace()
            {
                while (pos < text.Length && char.IsWhiteSpace(text[pos]))
                    pos++;
            }

            private void Expect(char c)
            {
                SkipSpace();
                if (pos >= text.Length || text[pos] != c)
                    throw new Exception("JSON Parse: expected '" + c + "' at " + pos);
                pos++;
            }

            public JSONNode ReadValue()
            {
                SkipSpace();
                if (pos >= text.Length)
                    return new JSONString("");
                char c = text[pos];
                if (c == '{')
                    return ReadObject();
                if (c == '[')
                    return ReadArray();
                if (c == '"' || c == '\'')
                    return new JSONString(ReadString());
                return ReadToken();
            }

            private JSONObject ReadObject()
            {
                var obj = new JSONObject();
                pos++;
                SkipSpace();
                if (pos < text.Length && text[pos] == '}')
                {
                    pos++;
                    return obj;
                }
                while (true)
                {
                    SkipSpace();
                    string key = pos < text.Length && (text[pos] == '"' || text[pos] == '\'') ? ReadString() : ReadBare();
                    Expect(':');
                    obj.Add(key, ReadValue());
                    SkipSpace();
                    if (pos < text.Length && text[pos] == ',')
                    {
                        pos++;
                        continue;
                    }
                    Expect('}');
                    return obj;
                }
            }

            private JSONArray ReadArray()
            {
                var arr = new JSONArray();
                pos++;
                SkipSpace();
                if (pos < text.Length && text[pos] == ']')
                {
                    pos++;
                    return arr;
                }
                while (true)
                {
                    arr.Append(ReadValue());
                    SkipSpace();
                    if (pos < text.Length && text[pos] == ',')
                    {
                        pos++;
                        continue;
                    }
                    Expect(']');
                    return arr;
                }
            }

            private string ReadString()
            {
                char quote = text[pos++];
                var sb = new StringBuilder();
                while (pos < text.Length && text[pos] != quote)
                {
                    char c = text[pos++];
                    if (c != '\\')
                    {
                        sb.Append(c);
                        continue;
                    }
                    if (pos >= text.Length)
                        break;
                    pos = JSONNode.AppendEscape(sb, text, pos);
                }
                if (pos >= text.Length)
                    throw new Exception("JSON Parse: unterminated string");
                pos++;
                return sb.ToString();
            }

            private string ReadBare()
            {
                int start = pos;
                while (pos < text.Length && ",:{}[]".IndexOf(text[pos]) < 0)
                    pos++;
                return text.Substring(start, pos - start).Trim();
            }

            private JSONNode ReadToken()
            {
                string token = ReadBare();
                if (token == "true" || token == "false")
                    return new JSONBool(token == "true");
                if (token == "null")
                    return new JSONNull();
                double d;
                if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return new JSONNumber(d);
                return new JSONString(token);
            }
        }
    }
}
