// Stand-in for the MiniJSON library (MiniJSON.Json.Deserialize/Serialize): a real parser and writer over plain objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MiniJSON
{
    public static class Json
    {
        // Gives Dictionary<string, object>, List<object>, string, long, double, bool or null; null for text that is not JSON.
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                var p = new Parser(json);
                object value = p.ReadValue();
                p.SkipSpace();
                // Any non-space text after the first value makes the result null, so "1 2" gives
                // null. MiniJSON's own parser returns the first value and ignores what follows.
                return p.pos == json.Length ? value : null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        // Writes dictionaries, lists, strings, numbers, bools and null; any other object is written as its ToString() string.
        public static string Serialize(object obj)
        {
            var sb = new StringBuilder();
            Write(sb, obj);
            return sb.ToString();
        }

        private static void Write(StringBuilder sb, object value)
        {
            if (value == null)
            {
                sb.Append("null");
            }
            else if (value is string s)
            {
                SimpleJSON.JSONNode.WriteString(sb, s);
            }
            else if (value is bool b)
            {
                sb.Append(b ? "true" : "false");
            }
            else if (value is IDictionary dict)
            {
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry e in dict)
                {
                    if (!first)
                        sb.Append(',');
                    first = false;
                    SimpleJSON.JSONNode.WriteString(sb, e.Key.ToString());
                    sb.Append(':');
                    Write(sb, e.Value);
                }
                sb.Append('}');
            }
            else if (value is IList list)
            {
                sb.Append('[');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0)
                        sb.Append(',');
                    Write(sb, list[i]);
                }
                sb.Append(']');
            }
            else if (value is char c)
            {
                SimpleJSON.JSONNode.WriteString(sb, c.ToString());
            }
            else if (value is float f)
            {
                sb.Append(f.ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is double d)
            {
                sb.Append(d.ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is int || value is uint || value is long || value is ulong || value is short || value is ushort
                     || value is byte || value is sbyte || value is decimal)
            {
                sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else
            {
                SimpleJSON.JSONNode.WriteString(sb, value.ToString());
            }
        }

        private class Parser
        {
            private readonly string text;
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

            private char Next()
            {
                SkipSpace();
                if (pos >= text.Length)
                    throw new FormatException();
                return text[pos];
            }

            public object ReadValue()
            {
                char c = Next();
                if (c == '{')
                    return ReadObject();
                if (c == '[')
                    return ReadArray();
                if (c == '"')
                    return ReadString();
                return ReadWord();
            }

            private Dictionary<string, object> ReadObject()
            {
                var dict = new Dictionary<string, object>();
                pos++;
                if (Next() == '}')
                {
                    pos++;
                    return dict;
                }
                while (true)
                {
                    if (Next() != '"')
                        throw new FormatException();
                    string key = ReadString();
                    if (Next() != ':')
                        throw new FormatException();
                    pos++;
                    dict[key] = ReadValue();
                    char c = Next();
                    pos++;
                    if (c == '}')
                        return dict;
                    if (c != ',')
                        throw new FormatException();
                }
            }

            private List<object> ReadArray()
            {
                var list = new List<object>();
                pos++;
                if (Next() == ']')
                {
                    pos++;
                    return list;
                }
                while (true)
                {
                    list.Add(ReadValue());
                    char c = Next();
                    pos++;
                    if (c == ']')
                        return list;
                    if (c != ',')
                        throw new FormatException();
                }
            }

            private string ReadString()
            {
                pos++;
                var sb = new StringBuilder();
                while (true)
                {
                    if (pos >= text.Length)
                        throw new FormatException();
                    char c = text[pos++];
                    if (c == '"')
                        return sb.ToString();
                    if (c != '\\')
                    {
                        sb.Append(c);
                        continue;
                    }
                    if (pos >= text.Length)
                        throw new FormatException();
                    pos = SimpleJSON.JSONNode.AppendEscape(sb, text, pos);
                }
            }

            private object ReadWord()
            {
                int start = pos;
                while (pos < text.Length && !char.IsWhiteSpace(text[pos]) && ",:{}[]\"".IndexOf(text[pos]) < 0)
                    pos++;
                string word = text.Substring(start, pos - start);
                switch (word)
                {
                    case "true": return true;
                    case "false": return false;
                    case "null": return null;
                }
                // A word with a dot or exponent, or an integer that overflows long, falls through
                // to double. For example, "1e3" gives 1000.0 and "99999999999999999999" gives
                // about 1e20. MiniJSON itself parses any word without a dot as long only, so both
                // of those give 0 there.
                if (word.IndexOf('.') < 0 && word.IndexOf('e') < 0 && word.IndexOf('E') < 0)
                {
                    long l;
                    if (long.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
                        return l;
                }
                double d;
                if (double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return d;
                throw new FormatException();
            }
        }
    }
}
