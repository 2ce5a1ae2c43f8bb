// Stand-in for the Unity engine's JsonUtility: JSON to and from objects over reflection, with the
// engine's rules: public fields and [SerializeField] fields (not static, const, readonly or
// [NonSerialized]) of primitive, enum (as its number), string, array, List<T> and [Serializable]
// class or struct types; properties and dictionaries are not serialized.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            Type t = obj.GetType();
            if (t.IsPrimitive || t == typeof(string) || t.IsArray || typeof(IList).IsAssignableFrom(t))
                throw new ArgumentException("JSON must represent an object type.");
            var sb = new StringBuilder();
            WriteObject(sb, obj, t, prettyPrint, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type.IsPrimitive || type == typeof(string) || type.IsArray || typeof(IList).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object tree = new Parser(json).ParseRoot();
            object target = Activator.CreateInstance(type, true);
            if (tree is Dictionary<string, object> d) Fill(target, type, d, 0);
            else throw new ArgumentException("JSON parse error: the root must be an object.");
            return target;
        }

        // ---- which fields and types serialize ----
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!Serializable(f.FieldType)) continue;
                    yield return f;
                }
        }
        static bool IsCustom(Type t) { return !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !t.IsArray && !IsList(t); }
        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }
        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && !IsList(t.GetElementType()) && Serializable(t.GetElementType());
            if (IsList(t)) return !ElementType(t).IsArray && !IsList(ElementType(t)) && Serializable(ElementType(t));
            // A field of a UnityEngine.Object type makes the field unserializable here, so ToJson
            // leaves it out and FromJson ignores it; Unity's ToJson instead writes such a field as
            // an object holding the referenced object's instance ID.
            if (typeof(Object).IsAssignableFrom(t)) return false;
            if (t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition) return false;
            if (t == typeof(decimal) || t == typeof(DateTime)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && !(t.IsGenericType && typeof(IDictionary).IsAssignableFrom(t));
        }

        // ---- writing ----
        static void Indent(StringBuilder sb, bool pretty, int depth) { if (pretty) sb.Append('\n').Append(' ', depth * 4); }
        static void WriteObject(StringBuilder sb, object obj, Type type, bool pretty, int depth)
        {
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo f in Fields(type))
            {
                if (depth >= MaxDepth && IsCustom(f.FieldType)) continue;
                if (!first) sb.Append(',');
                first = false;
                Indent(sb, pretty, depth + 1);
                WriteString(sb, f.Name);
                sb.Append(pretty ? ": " : ":");
                WriteValue(sb, obj != null ? f.GetValue(obj) : null, f.FieldType, pretty, depth + 1);
            }
            if (!first) Indent(sb, pretty, depth);
            sb.Append('}');
        }
        static void WriteValue(StringBuilder sb, object v, Type type, bool pretty, int depth)
        {
            if (type == typeof(string)) { WriteString(sb, (string)v ?? ""); return; }
            if (type == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
            if (type.IsEnum) { sb.Append(System.Convert.ToInt64(v, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)); return; }
            if (type == typeof(char)) { sb.Append(((int)(char)v).ToString(CultureInfo.InvariantCulture)); return; }
            if (type == typeof(float)) { sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (type == typeof(double)) { sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (type.IsPrimitive) { sb.Append(System.Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            if (type.IsArray || IsList(type))
            {
                Type et = ElementType(type);
                sb.Append('[');
                bool first = true;
                if (v != null)
                    foreach (object item in (IEnumerable)v)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        Indent(sb, pretty, depth + 1);
                        WriteValue(sb, item, et, pretty, depth + 1);
                    }
                if (!first) Indent(sb, pretty, depth);
                sb.Append(']');
                return;
            }
            // A null [Serializable] object is written with its defaults, as the engine has no null for them.
            WriteObject(sb, v ?? SafeCreate(type), type, pretty, depth);
        }
        static object SafeCreate(Type t) { try { return Activator.CreateInstance(t, true); } catch (MissingMethodException) { return null; } }
        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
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
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            sb.Append('"');
        }

        // ---- reading ----
        static void Fill(object target, Type type, Dictionary<string, object> data, int depth)
        {
            foreach (FieldInfo f in Fields(type))
                if (data.TryGetValue(f.Name, out object raw))
                {
                    if (depth >= MaxDepth && IsCustom(f.FieldType)) continue;
                    f.SetValue(target, ConvertValue(raw, f.FieldType, f.GetValue(target), depth + 1));
                }
        }
        static object ConvertValue(object raw, Type type, object existing, int depth)
        {
            if (type == typeof(string)) return raw == null ? null : raw is string s ? s : raw is bool b ? (b ? "true" : "false") : raw is Number n ? n.text : existing;
            if (type == typeof(bool)) return raw is bool bb ? bb : raw is Number bn ? bn.AsDouble() != 0 : existing;
            if (type.IsEnum) return raw is Number en ? Enum.ToObject(type, (long)en.AsDouble()) : existing;
            if (type.IsPrimitive)
            {
                if (raw is bool pb) raw = new Number(pb ? "1" : "0");
                if (!(raw is Number num)) return existing;
                if (type == typeof(float)) return (float)num.AsDouble();
                if (type == typeof(double)) return num.AsDouble();
                if (type == typeof(char)) return (char)(int)num.AsDouble();
                decimal dv;
                if (!decimal.TryParse(num.text, NumberStyles.Float, CultureInfo.InvariantCulture, out dv)) dv = (decimal)num.AsDouble();
                try { return System.Convert.ChangeType(decimal.Truncate(dv), type, CultureInfo.InvariantCulture); }
                catch (OverflowException) { return existing; }
            }
            if (type.IsArray || IsList(type))
            {
                Type et = ElementType(type);
                var items = (raw as List<object> ?? new List<object>()).Select(x => ConvertValue(x, et, DefaultOf(et), depth + 1)).ToList();
                if (type.IsArray)
                {
                    Array a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object x in items) list.Add(x);
                return list;
            }
            if (!(raw is Dictionary<string, object> d)) return existing ?? (raw == null ? null : existing);
            object target = existing ?? SafeCreate(type);
            if (target == null) return null;
            Fill(target, type, d, depth);
            return target;
        }
        static object DefaultOf(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }

        sealed class Number
        {
            public readonly string text;
            public Number(string text) { this.text = text; }
            public double AsDouble() { return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture); }
        }

        sealed class Parser
        {
            readonly string s;
            int i;
            public Parser(string json) { s = json; }
            Exception Error(string what) { return new ArgumentException("JSON parse error: " + what + " at " + i + "."); }
            void Ws() { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
            public object ParseRoot()
            {
                Ws();
                object v = Value();
                Ws();
                if (i < s.Length) throw Error("the document has more than one root");
                return v;
            }
            object Value()
            {
                Ws();
                if (i >= s.Length) throw Error("unexpected end");
                char c = s[i];
                if (c == '{') return Obj();
                if (c == '[') return Arr();
                if (c == '"') return Str();
                if (Word("true")) return true;
                if (Word("false")) return false;
                if (Word("null")) return null;
                if (c == '-' || char.IsDigit(c)) return Num();
                throw Error("invalid value");
            }
            bool Word(string w)
            {
                if (string.CompareOrdinal(s, i, w, 0, w.Length) != 0) return false;
                i += w.Length;
                return true;
            }
            Dictionary<string, object> Obj()
            {
                var d = new Dictionary<string, object>();
                i++;
                Ws();
                if (i < s.Length && s[i] == '}') { i++; return d; }
                while (true)
                {
                    Ws();
                    if (i >= s.Length || s[i] != '"') throw Error("missing a name for an object member");
                    string key = Str();
                    Ws();
                    if (i >= s.Length || s[i] != ':') throw Error("missing a colon after a name");
                    i++;
                    d[key] = Value();
                    Ws();
                    if (i < s.Length && s[i] == ',') { i++; continue; }
                    if (i < s.Length && s[i] == '}') { i++; return d; }
                    throw Error("missing a comma or '}' after an object member");
                }
            }
            List<object> Arr()
            {
                var l = new List<object>();
                i++;
                Ws();
                if (i < s.Length && s[i] == ']') { i++; return l; }
                while (true)
                {
                    l.Add(Value());
                    Ws();
                    if (i < s.Length && s[i] == ',') { i++; continue; }
                    if (i < s.Length && s[i] == ']') { i++; return l; }
                    throw Error("missing a comma or ']' after an array element");
                }
            }
            string Str()
            {
                var sb = new StringBuilder();
                i++;
                while (i < s.Length)
                {
                    char c = s[i++];
                    if (c == '"') return sb.ToString();
                    if (c != '\\') { sb.Append(c); continue; }
                    if (i >= s.Length) break;
                    char e = s[i++];
                    switch (e)
                    {
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'u':
                            if (i + 4 > s.Length) throw Error("incomplete unicode escape");
                            sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                            i += 4;
                            break;
                        default: sb.Append(e); break;
                    }
                }
                throw Error("missing a closing quotation mark in a string");
            }
            Number Num()
            {
                int start = i;
                if (s[i] == '-') i++;
                while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.' || s[i] == 'e' || s[i] == 'E' || s[i] == '+' || s[i] == '-')) i++;
                string text = s.Substring(start, i - start);
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out _)) throw Error("invalid number");
                return new Number(text);
            }
        }
    }
}
