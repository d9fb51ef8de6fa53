// Stand-in for the engine's JsonUtility: serialized fields of [Serializable] classes to and from JSON (enums as numbers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine.Host;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            WriteObject(sb, obj, prettyPrint, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        /// <summary>
        /// FromJson&lt;string&gt; returns the text unchanged here, whereas Unity rejects string as
        /// not an object type.
        /// </summary>
        public static object FromJson(string json, Type type)
        {
            // The game reads some plain-text answers with FromJson<string>: the text comes back as it is.
            if (type == typeof(string)) return json;
            if (string.IsNullOrEmpty(json)) return null;
            // The top-level type needs no [Serializable] (only nested ones do), as in the engine.
            if (type.IsPrimitive || type.IsEnum || type.IsAbstract || Serial.ElementType(type) != null)
                throw new ArgumentException("JSON must represent an object type.");
            var obj = Serial.New(type);
            Fill(obj, Parser.Parse(json) as Dictionary<string, object> ?? throw new ArgumentException("JSON must represent an object type."));
            return obj;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            if (Parser.Parse(json) is Dictionary<string, object> d) Fill(objectToOverwrite, d);
        }

        static void Fill(object target, Dictionary<string, object> values)
        {
            foreach (var f in Serial.Fields(target.GetType()))
                if (values.TryGetValue(f.Name, out var v) && !typeof(Object).IsAssignableFrom(f.FieldType))
                    f.SetValue(target, Convert(v, f.FieldType, f.GetValue(target)));
        }

        static object Convert(object v, Type type, object existing)
        {
            var elem = Serial.ElementType(type);
            if (elem != null)
            {
                var items = v as List<object> ?? new List<object>();
                var list = Serial.NewList(type, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    var e = typeof(Object).IsAssignableFrom(elem) ? null : Convert(items[i], elem, null);
                    if (list is Array a) a.SetValue(e, i); else list.Add(e);
                }
                return list;
            }
            if (type == typeof(string)) return v == null ? null : v is Num n ? n.text : v is bool b ? (b ? "true" : "false") : v as string;
            if (type.IsEnum)
            {
                if (v is string name) return Enum.TryParse(type, name, out var r) ? r : Activator.CreateInstance(type);
                return Enum.ToObject(type, v is Num en ? long.Parse(en.text.Split('.')[0], Inv) : 0);
            }
            if (type == typeof(bool)) return v is bool bb ? bb : v is Num bn && bn.text != "0";
            if (type.IsPrimitive)
            {
                var text = v is Num num ? num.text : v as string;
                if (text == null) return Activator.CreateInstance(type);
                var d = double.Parse(text, NumberStyles.Float, Inv);
                if (type == typeof(float)) return (float)d;
                if (type == typeof(double)) return d;
                if (type == typeof(long) && long.TryParse(text, NumberStyles.Integer, Inv, out var l)) return l;
                return System.Convert.ChangeType(Math.Truncate(d), type, Inv);
            }
            if (Serial.IsPlainSerializable(type) && v is Dictionary<string, object> dict)
            {
                var obj = existing ?? Serial.New(type);
                Fill(obj, dict);
                return obj;
            }
            return existing;
        }

        static void WriteObject(StringBuilder sb, object obj, bool pretty, int depth)
        {
            sb.Append('{');
            bool first = true;
            foreach (var f in Serial.Fields(obj.GetType()))
            {
                if (!first) sb.Append(',');
                first = false;
                if (pretty) sb.Append('\n').Append(' ', 4 * (depth + 1));
                SimpleJSON.JSONNode.WriteString(sb, f.Name);
                sb.Append(pretty ? ": " : ":");
                WriteValue(sb, f.GetValue(obj), f.FieldType, pretty, depth + 1);
            }
            if (pretty && !first) sb.Append('\n').Append(' ', 4 * depth);
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object v, Type type, bool pretty, int depth)
        {
            var elem = Serial.ElementType(type);
            if (elem != null)
            {
                sb.Append('[');
                int i = 0;
                if (v is IList list)
                    foreach (var e in list)
                    {
                        if (i++ > 0) sb.Append(',');
                        WriteValue(sb, e, elem, pretty, depth);
                    }
                sb.Append(']');
            }
            else if (type == typeof(string)) SimpleJSON.JSONNode.WriteString(sb, (string)v ?? "");
            else if (type == typeof(bool)) sb.Append((bool)v ? "true" : "false");
            else if (type.IsEnum) sb.Append(System.Convert.ToInt64(v, Inv).ToString(Inv));
            else if (type == typeof(float)) sb.Append(((float)v).ToString("R", Inv));
            else if (type == typeof(double)) sb.Append(((double)v).ToString("R", Inv));
            else if (type == typeof(char)) SimpleJSON.JSONNode.WriteString(sb, v.ToString());
            else if (type.IsPrimitive) sb.Append(System.Convert.ToString(v, Inv));
            else if (typeof(Object).IsAssignableFrom(type)) sb.Append("{\"instanceID\":").Append(v is Object o && o ? o.GetInstanceID() : 0).Append('}');
            else WriteObject(sb, v ?? Serial.New(type), pretty, depth);
        }

        sealed class Num { public string text; }

        // A small JSON reader: objects become dictionaries, arrays lists, numbers keep their text.
        sealed class Parser
        {
            readonly string s;
            int i;
            Parser(string s) { this.s = s; }

            internal static object Parse(string json)
            {
                var p = new Parser(json);
                var v = p.Value();
                p.Ws();
                if (p.i < json.Length) throw new ArgumentException("JSON parse error: unexpected text at " + p.i);
                return v;
            }

            void Ws() { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
            Exception Error() => new ArgumentException("JSON parse error at " + i);

            object Value()
            {
                Ws();
                if (i >= s.Length) throw Error();
                char c = s[i];
                if (c == '{')
                {
                    var d = new Dictionary<string, object>();
                    i++; Ws();
                    if (i < s.Length && s[i] == '}') { i++; return d; }
                    while (true)
                    {
                        Ws();
                        var key = Str();
                        Ws();
                        if (i >= s.Length || s[i++] != ':') throw Error();
                        d[key] = Value();
                        Ws();
                        if (i < s.Length && s[i] == ',') { i++; continue; }
                        if (i < s.Length && s[i] == '}') { i++; return d; }
                        throw Error();
                    }
                }
                if (c == '[')
                {
                    var l = new List<object>();
                    i++; Ws();
                    if (i < s.Length && s[i] == ']') { i++; return l; }
                    while (true)
                    {
                        l.Add(Value());
                        Ws();
                        if (i < s.Length && s[i] == ',') { i++; continue; }
                        if (i < s.Length && s[i] == ']') { i++; return l; }
                        throw Error();
                    }
                }
                if (c == '"') return Str();
                if (Word("true")) return true;
                if (Word("false")) return false;
                if (Word("null")) return null;
                int start = i;
                while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
                if (start == i) throw Error();
                return new Num { text = s.Substring(start, i - start) };
            }

            bool Word(string w)
            {
                if (string.CompareOrdinal(s, i, w, 0, w.Length) != 0) return false;
                i += w.Length;
                return true;
            }

            string Str()
            {
                if (i >= s.Length || s[i] != '"') throw Error();
                i++;
                var sb = new StringBuilder();
                while (i < s.Length && s[i] != '"')
                {
                    char c = s[i++];
                    if (c != '\\') { sb.Append(c); continue; }
                    if (i >= s.Length) throw Error();
                    i = SimpleJSON.JSONNode.AppendEscape(sb, s, i);
                }
                if (i >= s.Length) throw Error();
                i++;
                return sb.ToString();
            }
        }
    }
}
