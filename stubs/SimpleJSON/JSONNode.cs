// Stand-in for the SimpleJSON library (namespace SimpleJSON): the JSON tree that src/ reads and
// makes packet and table bodies with. JSONNode is the base of every node; reading a key or index
// that is not there gives a placeholder node (Tag None) that equals null, so chained reads work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public enum JSONNodeType
    {
        Array = 1,
        Object = 2,
        String = 3,
        Number = 4,
        NullValue = 5,
        Boolean = 6,
        None = 7,
    }

    public abstract class JSONNode : IEnumerable, IDisposable
    {
        public abstract JSONNodeType Tag { get; }

        public virtual JSONNode this[int aIndex] { get { return new JSONLazyCreator(this, aIndex); } }
        public virtual JSONNode this[string aKey] { get { return new JSONLazyCreator(this, aKey); } set { } }

        /// <summary>The node as text: a string's text, a number or bool written out, "" for the rest.</summary>
        public virtual string Value { get { return ""; } }
        public virtual int Count { get { return 0; } }

        public virtual void Add(string aKey, JSONNode aItem) { }
        public virtual void Add(JSONNode aItem) { Add(null, aItem); }
        public virtual JSONNode Remove(string aKey) { return null; }
        public virtual JSONNode Remove(int aIndex) { return null; }

        /// <summary>Removes every item of an object or array.</summary>
        public virtual void Clear() { }
        /// <summary>Nodes are garbage collected; there is nothing to give back, and the node stays usable.</summary>
        public void Dispose() { }

        public virtual IEnumerable<JSONNode> Children { get { yield break; } }

        /// <summary>An object gives its KeyValuePair&lt;string, JSONNode&gt; entries, an array its nodes.</summary>
        public IEnumerator GetEnumerator() { return EnumerateNode(); }
        internal virtual IEnumerator EnumerateNode() { yield break; }

        // ---- reading as a value -------------------------------------------------------------

        public virtual double AsDouble
        {
            get
            {
                double v;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) return v;
                return 0.0;
            }
        }
        public virtual int AsInt
        {
            get { return (int)AsDouble; }
        }
        public virtual long AsLong
        {
            get
            {
                long v;
                if (long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) return v;
                return (long)AsDouble;
            }
        }
        public virtual float AsFloat
        {
            get { return (float)AsDouble; }
        }
        /// <summary>true/false text, or a number that is not 0 (tables write flags as 1 and 0).</summary>
        public virtual bool AsBool
        {
            // Any text other than true or false is read as a number here, so the string "0" gives
            // false. SimpleJSON instead counts any non-empty text that is not true or false as
            // true.
            get
            {
                bool b;
                if (bool.TryParse(Value, out b)) return b;
                double d;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d != 0.0;
                return false;
            }
        }
        /// <summary>
        /// Three numbers: an array [x, y, z], an object {"x":..,"y":..,"z":..}, or text such as
        /// "(1.0, 2.0, 3.0)" or "255,128,0". Missing parts are 0.
        /// </summary>
        public JSONVector3 AsVector3
        {
            // SimpleJSON's AsVector3 gives a UnityEngine.Vector3 and reads only an object or an
            // array, giving zero for anything else. This stub gives the JSONVector3 struct and
            // also parses text: "255,128,0" splits into three parts and gives x 255, y 128, z 0,
            // where SimpleJSON gives 0, 0, 0.
            get
            {
                var v = new JSONVector3();
                if (this is JSONArray)
                {
                    v.x = this[0].AsFloat; v.y = this[1].AsFloat; v.z = this[2].AsFloat;
                }
                else if (this is JSONObject)
                {
                    v.x = this["x"].AsFloat; v.y = this["y"].AsFloat; v.z = this["z"].AsFloat;
                }
                else
                {
                    string[] parts = Value.Trim().Trim('(', ')').Split(',');
                    float f;
                    if (parts.Length > 0 && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out f)) v.x = f;
                    if (parts.Length > 1 && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out f)) v.y = f;
                    if (parts.Length > 2 && float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out f)) v.z = f;
                }
                return v;
            }
        }
        public virtual JSONArray AsArray { get { return this as JSONArray; } }
        public virtual JSONObject AsObject { get { return this as JSONObject; } }

        // ---- conversions --------------------------------------------------------------------

        public static implicit operator JSONNode(string s) { return s == null ? (JSONNode)new JSONNull() : new JSONString(s); }
        public static implicit operator string(JSONNode d) { return IsNullNode(d) ? null : d.Value; }
        public static implicit operator JSONNode(double n) { return new JSONNumber(n); }
        public static implicit operator double(JSONNode d) { return IsNullNode(d) ? 0.0 : d.AsDouble; }
        public static implicit operator JSONNode(float n) { return new JSONNumber(n); }
        public static implicit operator float(JSONNode d) { return IsNullNode(d) ? 0f : d.AsFloat; }
        public static implicit operator JSONNode(int n) { return new JSONNumber(n); }
        public static implicit operator int(JSONNode d) { return IsNullNode(d) ? 0 : d.AsInt; }
        public static implicit operator JSONNode(long n) { return new JSONLong(n); }
        public static implicit operator long(JSONNode d) { return IsNullNode(d) ? 0L : d.AsLong; }
        public static implicit operator JSONNode(bool b) { return new JSONBool(b); }
        public static implicit operator bool(JSONNode d) { return IsNullNode(d) ? false : d.AsBool; }

        /// <summary>A C# null, a JSON null and a placeholder for a missing key all count as null.</summary>
        static bool IsNullNode(object o) { return ReferenceEquals(o, null) || o is JSONNull || o is JSONLazyCreator; }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool aIsNull = IsNullNode(a);
            bool bIsNull = IsNullNode(b);
            if (aIsNull && bIsNull) return true;
            return !aIsNull && a.Equals(b);
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
        public override int GetHashCode() { return base.GetHashCode(); }

        // ---- text ---------------------------------------------------------------------------

        /// <summary>The node as compact JSON.</summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            WriteToStringBuilder(sb, 0, 0);
            return sb.ToString();
        }
        /// <summary>The node as JSON, each level indented by <paramref name="aIndent"/> spaces.</summary>
        public virtual string ToString(int aIndent)
        {
            var sb = new StringBuilder();
            WriteToStringBuilder(sb, 0, aIndent);
            return sb.ToString();
        }
        internal abstract void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc);

        internal static string Escape(string aText)
        {
            var sb = new StringBuilder(aText.Length + 2);
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("X4"));
                        else sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>Parses JSON text; empty or malformed text gives null.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrEmpty(aJSON)) return null;
            // Malformed text comes back as null here because the FormatException is caught.
            // SimpleJSON throws on some malformed text, such as a stray closing bracket, so
            // callers there see an exception rather than null.
            try { return new JSONParser(aJSON).ParseDocument(); }
            catch (FormatException) { return null; }
        }
    }

    /// <summary>Three floats read by JSONNode.AsVector3.</summary>
    public struct JSONVector3
    {
        public float x;
        public float y;
        public float z;
    }

    /// <summary>JSON.Parse(text): the same as JSONNode.Parse.</summary>
    public static class JSON
    {
        public static JSONNode Parse(string aJSON) { return JSONNode.Parse(aJSON); }
    }

    public class JSONObject : JSONNode
    {
        readonly Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();
        readonly List<string> m_Order = new List<string>();

        public override JSONNodeType Tag { get { return JSONNodeType.Object; } }

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                if (aKey != null && m_Dict.TryGetValue(aKey, out node)) return node;
                return new JSONLazyCreator(this, aKey);
            }
            set { Add(aKey, value); }
        }
        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_Order.Count) return new JSONLazyCreator(this, aIndex);
                return m_Dict[m_Order[aIndex]];
            }
        }
        public override int Count { get { return m_Order.Count; } }

        /// <summary>Sets the value under the key (a repeated key replaces the old value); a null key makes a fresh one.</summary>
        public override void Add(string aKey, JSONNode aItem)
        {
            if (aItem == null && !(aItem is JSONNull)) aItem = new JSONNull();
            if (aKey == null) aKey = Guid.NewGuid().ToString();
            if (!m_Dict.ContainsKey(aKey)) m_Order.Add(aKey);
            m_Dict[aKey] = aItem;
        }
        public override JSONNode Remove(string aKey)
        {
            JSONNode node;
            if (aKey == null || !m_Dict.TryGetValue(aKey, out node)) return null;
            m_Dict.Remove(aKey);
            m_Order.Remove(aKey);
            return node;
        }
        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_Order.Count) return null;
            return Remove(m_Order[aIndex]);
        }
        public bool HasKey(string aKey) { return aKey != null && m_Dict.ContainsKey(aKey); }
        public override void Clear() { m_Dict.Clear(); m_Order.Clear(); }

        public override IEnumerable<JSONNode> Children { get { foreach (string key in m_Order.ToArray()) yield return m_Dict[key]; } }

        public struct Enumerator : IEnumerator<KeyValuePair<string, JSONNode>>
        {
            readonly JSONObject m_Owner;
            int m_Index;
            internal Enumerator(JSONObject owner) { m_Owner = owner; m_Index = -1; }
            public KeyValuePair<string, JSONNode> Current
            {
                get { string key = m_Owner.m_Order[m_Index]; return new KeyValuePair<string, JSONNode>(key, m_Owner.m_Dict[key]); }
            }
            object IEnumerator.Current { get { return Current; } }
            public bool MoveNext() { return m_Owner != null && ++m_Index < m_Owner.m_Order.Count; }
            public void Reset() { m_Index = -1; }
            public void Dispose() { }
        }
        public new Enumerator GetEnumerator() { return new Enumerator(this); }
        internal override IEnumerator EnumerateNode() { return GetEnumerator(); }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc)
        {
            aSB.Append('{');
            bool first = true;
            foreach (string key in m_Order)
            {
                if (!first) aSB.Append(',');
                first = false;
                if (aIndentInc > 0) aSB.Append('\n').Append(' ', aIndent + aIndentInc);
                aSB.Append('\"').Append(Escape(key)).Append('\"').Append(aIndentInc > 0 ? " : " : ":");
                m_Dict[key].WriteToStringBuilder(aSB, aIndent + aIndentInc, aIndentInc);
            }
            if (aIndentInc > 0 && m_Order.Count > 0) aSB.Append('\n').Append(' ', aIndent);
            aSB.Append('}');
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNodeType Tag { get { return JSONNodeType.Array; } }

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_List.Count) return new JSONLazyCreator(this, aIndex);
                return m_List[aIndex];
            }
        }
        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set { Add(value); }
        }
        public override int Count { get { return m_List.Count; } }

        /// <summary>An array has no keys: the item goes to the end.</summary>
        public override void Add(string aKey, JSONNode aItem)
        {
            if (aItem == null && !(aItem is JSONNull)) aItem = new JSONNull();
            m_List.Add(aItem);
        }
        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_List.Count) return null;
            JSONNode node = m_List[aIndex];
            m_List.RemoveAt(aIndex);
            return node;
        }

        public override void Clear() { m_List.Clear(); }
        public void RemoveRange(int index, int count) { m_List.RemoveRange(index, count); }

        public override IEnumerable<JSONNode> Children { get { return m_List.ToArray(); } }
        public new IEnumerator<JSONNode> GetEnumerator() { return ((IEnumerable<JSONNode>)m_List.ToArray()).GetEnumerator(); }
        internal override IEnumerator EnumerateNode() { return GetEnumerator(); }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc)
        {
            aSB.Append('[');
            for (int i = 0; i < m_List.Count; i++)
            {
                if (i > 0) aSB.Append(',');
                if (aIndentInc > 0) aSB.Append('\n').Append(' ', aIndent + aIndentInc);
                m_List[i].WriteToStringBuilder(aSB, aIndent + aIndentInc, aIndentInc);
            }
            if (aIndentInc > 0 && m_List.Count > 0) aSB.Append('\n').Append(' ', aIndent);
            aSB.Append(']');
        }
    }

    public class JSONString : JSONNode
    {
        string m_Data;
        public JSONString(string aData) { m_Data = aData ?? ""; }
        public override JSONNodeType Tag { get { return JSONNodeType.String; } }
        public override string Value { get { return m_Data; } }
        public override bool Equals(object obj)
        {
            if (base.Equals(obj)) return true;
            string s = obj as string;
            if (s != null) return m_Data == s;
            JSONString other = obj as JSONString;
            return other != null && other.m_Data == m_Data;
        }
        public override int GetHashCode() { return m_Data.GetHashCode(); }
        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc)
        {
            aSB.Append('\"').Append(Escape(m_Data)).Append('\"');
        }
    }

    public class JSONNumber : JSONNode
    {
        double m_Data;
        public JSONNumber(double aData) { m_Data = aData; }
        public JSONNumber(int aData) { m_Data = aData; }
        public JSONNumber(long aData) { m_Data = aData; }
        /// <summary>Keeps the float's own shortest digits (0.1f is written 0.1, not 0.10000000149011612).</summary>
        public JSONNumber(float aData) { m_Data = double.Parse(aData.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture); }
        public override JSONNodeType Tag { get { return JSONNodeType.Number; } }
        public override string Value
        {
            get { return m_Data.ToString("R", CultureInfo.InvariantCulture); }
        }
        public override double AsDouble { get { return m_Data; } }
        public override long AsLong { get { return (long)m_Data; } }
        public override bool AsBool { get { return m_Data != 0.0; } }
        public override bool Equals(object obj)
        {
            if (base.Equals(obj)) return true;
            JSONNumber other = obj as JSONNumber;
            if (other != null) return other.m_Data == m_Data;
            return IsNumber(obj) && Convert.ToDouble(obj) == m_Data;
        }
        public override int GetHashCode() { return m_Data.GetHashCode(); }
        internal static bool IsNumber(object o) { return o is int || o is uint || o is long || o is ulong || o is short || o is ushort || o is sbyte || o is byte || o is float || o is double || o is decimal; }
        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc) { aSB.Append(Value); }
    }

    /// <summary>A whole number kept as a long, so that tick counts and ids keep every digit.</summary>
    public class JSONLong : JSONNode
    {
        long m_Data;
        public JSONLong(long aData) { m_Data = aData; }
        public override JSONNodeType Tag { get { return JSONNodeType.Number; } }
        public override string Value
        {
            get { return m_Data.ToString(CultureInfo.InvariantCulture); }
        }
        public override double AsDouble { get { return m_Data; } }
        public override int AsInt { get { return (int)m_Data; } }
        public override long AsLong { get { return m_Data; } }
        public override bool AsBool { get { return m_Data != 0; } }
        public override bool Equals(object obj)
        {
            if (base.Equals(obj)) return true;
            JSONLong other = obj as JSONLong;
            if (other != null) return other.m_Data == m_Data;
            return JSONNumber.IsNumber(obj) && Convert.ToDouble(obj) == m_Data;
        }
        public override int GetHashCode() { return m_Data.GetHashCode(); }
        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc) { aSB.Append(Value); }
    }

    public class JSONBool : JSONNode
    {
        bool m_Data;
        public JSONBool(bool aData) { m_Data = aData; }
        public override JSONNodeType Tag { get { return JSONNodeType.Boolean; } }
        public override string Value
        {
            get { return m_Data ? "true" : "false"; }
        }
        public override bool AsBool { get { return m_Data; } }
        public override double AsDouble { get { return m_Data ? 1 : 0; } }
        public override bool Equals(object obj)
        {
            if (base.Equals(obj)) return true;
            if (obj is bool) return (bool)obj == m_Data;
            JSONBool other = obj as JSONBool;
            return other != null && other.m_Data == m_Data;
        }
        public override int GetHashCode() { return m_Data.GetHashCode(); }
        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc) { aSB.Append(Value); }
    }

    public class JSONNull : JSONNode
    {
        public override JSONNodeType Tag { get { return JSONNodeType.NullValue; } }
        public override string Value { get { return "null"; } }
        public override bool AsBool { get { return false; } }
        public override bool Equals(object obj) { return ReferenceEquals(this, obj) || obj == null || obj is JSONNull || obj is JSONLazyCreator; }
        public override int GetHashCode() { return 0; }
        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc) { aSB.Append("null"); }
    }

    /// <summary>
    /// What reading a missing key or index gives: Tag None, equal to null, every value empty or 0.
    /// Setting a key or adding an item on it puts a new object or array into its owner at that place.
    /// </summary>
    internal class JSONLazyCreator : JSONNode
    {
        JSONNode m_Node;
        readonly string m_Key;
        readonly int m_Index = -1;

        public JSONLazyCreator(JSONNode aNode, string aKey) { m_Node = aNode; m_Key = aKey; }
        public JSONLazyCreator(JSONNode aNode, int aIndex) { m_Node = aNode; m_Index = aIndex; }

        public override JSONNodeType Tag { get { return JSONNodeType.None; } }

        T Set<T>(T aVal) where T : JSONNode
        {
            if (m_Node != null)
            {
                if (m_Key != null) m_Node.Add(m_Key, aVal);
                else m_Node.Add(aVal);
                m_Node = null;
            }
            return aVal;
        }

        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this, aIndex); }
        }
        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set { Set(new JSONObject()).Add(aKey, value); }
        }
        public override void Add(JSONNode aItem) { Set(new JSONArray()).Add(aItem); }
        public override void Add(string aKey, JSONNode aItem) { Set(new JSONObject()).Add(aKey, aItem); }

        public override JSONArray AsArray { get { return null; } }
        public override JSONObject AsObject { get { return null; } }
        public override bool Equals(object obj) { return obj == null || ReferenceEquals(this, obj) || obj is JSONNull || obj is JSONLazyCreator; }
        public override int GetHashCode() { return 0; }
        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc) { aSB.Append("null"); }
    }
}
