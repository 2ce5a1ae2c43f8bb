// Stand-in for uLink (uLink.BitStream): a stream of typed values, the form in which RPC arguments,
// login data and server-registry data travel between processes. Each value is written with a
// type tag, so a reader asks for the type it expects and TryRead fails on anything else.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace uLink
{
    public class BitStream
    {
        // Type tags of the values this stream carries.
        internal const byte TagNull = 0, TagBool = 1, TagByte = 2, TagSByte = 3, TagShort = 4, TagUShort = 5,
            TagInt = 6, TagUInt = 7, TagLong = 8, TagULong = 9, TagFloat = 10, TagDouble = 11, TagChar = 12,
            TagString = 13, TagEnum = 14, TagBytes = 15, TagArray = 16, TagVector3 = 17, TagIPEndPoint = 18,
            TagNetworkEndPoint = 19, TagNetworkPlayer = 20, TagNetworkViewID = 21;

        readonly MemoryStream m_stream;
        readonly BinaryWriter m_writer;
        readonly BinaryReader m_reader;

        internal BitStream() : this(new byte[0]) { }
        internal BitStream(byte[] data)
        {
            m_stream = new MemoryStream();
            m_stream.Write(data, 0, data.Length);
            m_stream.Position = 0;
            m_writer = new BinaryWriter(m_stream, Encoding.UTF8);
            m_reader = new BinaryReader(m_stream, Encoding.UTF8);
        }

        /// <summary>True once every value written has been read.</summary>
        public bool isEOF { get { return m_stream.Position >= m_stream.Length; } }

        internal byte[] GetBytes() { return m_stream.ToArray(); }

        /// <summary>A stream holding the given values, in order.</summary>
        internal static BitStream FromValues(object[] values)
        {
            var s = new BitStream();
            if (values != null) foreach (object v in values) s.WriteValue(v);
            s.m_stream.Position = 0;
            return s;
        }

        /// <summary>Reads every value left in the stream.</summary>
        internal object[] ReadAll()
        {
            var list = new List<object>();
            while (!isEOF) list.Add(ReadValue());
            return list.ToArray();
        }

        public int ReadInt32() { return Read<int>(); }
        public string ReadString() { return Read<string>(); }

        internal T Read<T>()
        {
            if (!TryRead(out T value)) throw new InvalidOperationException("BitStream: no " + typeof(T).Name + " to read at position " + m_stream.Position);
            return value;
        }

        /// <summary>Reads the next value as a <typeparamref name="T"/>; false (and the position kept) when the stream is at its end or holds another type there.</summary>
        public bool TryRead<T>(out T value)
        {
            value = default(T);
            if (isEOF) return false;
            long start = m_stream.Position;
            try
            {
                object raw = ReadValue();
                if (Convert(raw, typeof(T), out object converted)) { value = (T)converted; return true; }
            }
            catch (EndOfStreamException) { }
            catch (InvalidDataException) { }
            m_stream.Position = start;
            return false;
        }

        // ---- tagged values ----

        internal void WriteValue(object v)
        {
            m_stream.Seek(0, SeekOrigin.End);
            switch (v)
            {
                case null: m_writer.Write(TagNull); break;
                case bool b: m_writer.Write(TagBool); m_writer.Write(b); break;
                case byte b: m_writer.Write(TagByte); m_writer.Write(b); break;
                case sbyte b: m_writer.Write(TagSByte); m_writer.Write(b); break;
                case Enum e: m_writer.Write(TagEnum); m_writer.Write(System.Convert.ToInt64(e)); break;
                case short s: m_writer.Write(TagShort); m_writer.Write(s); break;
                case ushort s: m_writer.Write(TagUShort); m_writer.Write(s); break;
                case int i: m_writer.Write(TagInt); m_writer.Write(i); break;
                case uint i: m_writer.Write(TagUInt); m_writer.Write(i); break;
                case long l: m_writer.Write(TagLong); m_writer.Write(l); break;
                case ulong l: m_writer.Write(TagULong); m_writer.Write(l); break;
                case float f: m_writer.Write(TagFloat); m_writer.Write(f); break;
                case double d: m_writer.Write(TagDouble); m_writer.Write(d); break;
                case char c: m_writer.Write(TagChar); m_writer.Write((ushort)c); break;
                case string s: m_writer.Write(TagString); m_writer.Write(s); break;
                case byte[] bytes: m_writer.Write(TagBytes); m_writer.Write(bytes.Length); m_writer.Write(bytes); break;
                case UnityEngine.Vector3 p: m_writer.Write(TagVector3); m_writer.Write(p.x); m_writer.Write(p.y); m_writer.Write(p.z); break;
                case IPEndPoint ep: m_writer.Write(TagIPEndPoint); m_writer.Write(ep.Address.ToString()); m_writer.Write(ep.Port); break;
                case NetworkEndPoint ep: m_writer.Write(TagNetworkEndPoint); m_writer.Write(ep.ipAddress.ToString()); m_writer.Write(ep.port); break;
                case NetworkPlayer p: m_writer.Write(TagNetworkPlayer); m_writer.Write(p.id); break;
                case NetworkViewID id: m_writer.Write(TagNetworkViewID); m_writer.Write(id.id); break;
                case Array a:
                    {
                        Type element = a.GetType().GetElementType();
                        m_writer.Write(TagArray);
                        m_writer.Write(ElementTag(element));
                        m_writer.Write(a.Length);
                        foreach (object item in a) WriteValue(item);
                        break;
                    }
                default:
                    throw new ArgumentException("uLink.BitStream cannot serialize a value of type " + v.GetType().FullName);
            }
        }

        internal object ReadValue()
        {
            byte tag = m_reader.ReadByte();
            switch (tag)
            {
                case TagNull: return null;
                case TagBool: return m_reader.ReadBoolean();
                case TagByte: return m_reader.ReadByte();
                case TagSByte: return m_reader.ReadSByte();
                case TagShort: return m_reader.ReadInt16();
                case TagUShort: return m_reader.ReadUInt16();
                case TagInt: return m_reader.ReadInt32();
                case TagUInt: return m_reader.ReadUInt32();
                case TagLong: return m_reader.ReadInt64();
                case TagULong: return m_reader.ReadUInt64();
                case TagFloat: return m_reader.ReadSingle();
                case TagDouble: return m_reader.ReadDouble();
                case TagChar: return (char)m_reader.ReadUInt16();
                case TagString: return m_reader.ReadString();
                case TagEnum: return new EnumValue(m_reader.ReadInt64());
                case TagBytes: return m_reader.ReadBytes(m_reader.ReadInt32());
                case TagVector3: return new UnityEngine.Vector3(m_reader.ReadSingle(), m_reader.ReadSingle(), m_reader.ReadSingle());
                case TagIPEndPoint: return new IPEndPoint(IPAddress.Parse(m_reader.ReadString()), m_reader.ReadInt32());
                case TagNetworkEndPoint: return new NetworkEndPoint(IPAddress.Parse(m_reader.ReadString()), m_reader.ReadInt32());
                case TagNetworkPlayer: return new NetworkPlayer(m_reader.ReadInt32());
                case TagNetworkViewID: return new NetworkViewID(m_reader.ReadInt32());
                case TagArray:
                    {
                        Type element = TypeOfTag(m_reader.ReadByte());
                        int count = m_reader.ReadInt32();
                        var items = new object[count];
                        for (int i = 0; i < count; i++) items[i] = ReadValue();
                        if (element == typeof(object)) return items;
                        Array typed = Array.CreateInstance(element, count);
                        for (int i = 0; i < count; i++)
                        {
                            if (!Convert(items[i], element, out object item)) return items;
                            typed.SetValue(item, i);
                        }
                        return typed;
                    }
                default: throw new InvalidDataException("uLink.BitStream: unknown type tag " + tag);
            }
        }

        /// <summary>An enum value as it travels: its number, turned into the enum type the reader asks for.</summary>
        internal sealed class EnumValue
        {
            public readonly long Value;
            public EnumValue(long value) { Value = value; }
            public override string ToString() { return Value.ToString(); }
        }

        static byte ElementTag(Type t)
        {
            if (t.IsEnum) return TagEnum;
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.Boolean: return TagBool;
                case TypeCode.Byte: return TagByte;
                case TypeCode.SByte: return TagSByte;
                case TypeCode.Int16: return TagShort;
                case TypeCode.UInt16: return TagUShort;
                case TypeCode.Int32: return TagInt;
                case TypeCode.UInt32: return TagUInt;
                case TypeCode.Int64: return TagLong;
                case TypeCode.UInt64: return TagULong;
                case TypeCode.Single: return TagFloat;
                case TypeCode.Double: return TagDouble;
                case TypeCode.Char: return TagChar;
                case TypeCode.String: return TagString;
            }
            if (t == typeof(byte[])) return TagBytes;
            if (t == typeof(UnityEngine.Vector3)) return TagVector3;
            if (t == typeof(IPEndPoint)) return TagIPEndPoint;
            if (t == typeof(NetworkEndPoint)) return TagNetworkEndPoint;
            if (t == typeof(NetworkPlayer)) return TagNetworkPlayer;
            if (t == typeof(NetworkViewID)) return TagNetworkViewID;
            return TagNull; // any other element type: the items carry their own tags
        }

        static Type TypeOfTag(byte tag)
        {
            switch (tag)
            {
                case TagBool: return typeof(bool);
                case TagByte: return typeof(byte);
                case TagSByte: return typeof(sbyte);
                case TagShort: return typeof(short);
                case TagUShort: return typeof(ushort);
                case TagInt: return typeof(int);
                case TagUInt: return typeof(uint);
                case TagLong: return typeof(long);
                case TagULong: return typeof(ulong);
                case TagFloat: return typeof(float);
                case TagDouble: return typeof(double);
                case TagChar: return typeof(char);
                case TagString: return typeof(string);
                case TagBytes: return typeof(byte[]);
                case TagVector3: return typeof(UnityEngine.Vector3);
                case TagIPEndPoint: return typeof(IPEndPoint);
                case TagNetworkEndPoint: return typeof(NetworkEndPoint);
                case TagNetworkPlayer: return typeof(NetworkPlayer);
                case TagNetworkViewID: return typeof(NetworkViewID);
                default: return typeof(object); // enums and mixed items: typed by the receiver
            }
        }

        /// <summary>Turns a value read from a stream into the type a receiver asks for (numbers widen or narrow when they fit, numbers become enums).</summary>
        internal static bool Convert(object value, Type target, out object result)
        {
            result = null;
            if (target == typeof(object)) { result = value is EnumValue ev0 ? (object)ev0.Value : value; return true; }
            if (value == null)
            {
                bool nullable = !target.IsValueType || Nullable.GetUnderlyingType(target) != null;
                return nullable;
            }
            Type inner = Nullable.GetUnderlyingType(target);
            if (inner != null) target = inner;
            if (target.IsInstanceOfType(value)) { result = value; return true; }
            try
            {
                if (target.IsEnum)
                {
                    if (value is EnumValue ev) { result = Enum.ToObject(target, ev.Value); return true; }
                    if (IsIntegral(value)) { result = Enum.ToObject(target, System.Convert.ToInt64(value)); return true; }
                    return false;
                }
                if (value is EnumValue e)
                {
                    if (!IsIntegralType(target)) return false;
                    result = System.Convert.ChangeType(e.Value, target);
                    return true;
                }
                if (IsNumber(value) && IsNumberType(target))
                {
                    // an integer may become any number type it fits; a fraction only a float or double
                    if (!IsIntegral(value) && IsIntegralType(target)) return false;
                    result = System.Convert.ChangeType(value, target);
                    return true;
                }
                if (target == typeof(IPEndPoint) && value is NetworkEndPoint nep) { result = nep.ToIPEndPoint(); return true; }
                if (target == typeof(NetworkEndPoint) && value is IPEndPoint iep) { result = (NetworkEndPoint)iep; return true; }
                if (target.IsArray && value is Array source)
                {
                    Type element = target.GetElementType();
                    Array typed = Array.CreateInstance(element, source.Length);
                    for (int i = 0; i < source.Length; i++)
                    {
                        if (!Convert(source.GetValue(i), element, out object item)) return false;
                        typed.SetValue(item, i);
                    }
                    result = typed;
                    return true;
                }
            }
            catch (OverflowException) { }
            catch (InvalidCastException) { }
            return false;
        }

        static bool IsIntegral(object v) { return IsIntegralType(v.GetType()); }
        static bool IsNumber(object v) { return IsNumberType(v.GetType()); }
        static bool IsIntegralType(Type t)
        {
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                    return !t.IsEnum;
                default: return false;
            }
        }
        static bool IsNumberType(Type t)
        {
            if (IsIntegralType(t)) return true;
            TypeCode c = Type.GetTypeCode(t);
            return (c == TypeCode.Single || c == TypeCode.Double) && !t.IsEnum;
        }

        // ---- plain fields of the wire format (no tags) ----

        internal void WriteByte(byte b) { m_stream.Seek(0, SeekOrigin.End); m_writer.Write(b); }
        internal void WriteInt(int i) { m_stream.Seek(0, SeekOrigin.End); m_writer.Write(i); }
        internal void WriteText(string s) { m_stream.Seek(0, SeekOrigin.End); m_writer.Write(s ?? ""); }
        internal void WriteBlock(byte[] b) { m_stream.Seek(0, SeekOrigin.End); m_writer.Write(b.Length); m_writer.Write(b); }
        internal byte ReadByteField() { return m_reader.ReadByte(); }
        internal int ReadIntField() { return m_reader.ReadInt32(); }
        internal string ReadTextField() { return m_reader.ReadString(); }
        internal byte[] ReadBlockField() { return m_reader.ReadBytes(m_reader.ReadInt32()); }
    }
}
