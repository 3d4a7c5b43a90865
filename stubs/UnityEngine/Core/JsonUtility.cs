// Stand-in for the Unity engine: JsonUtility. Plain replacement, not Unity's code.
// Reads and writes the same fields Instantiate copies (public or [SerializeField] fields of serializable types;
// no properties, no dictionaries), calling ISerializationCallbackReceiver around it. A null string is written as
// "", a null list as [], a null serializable class as its default; an Object reference as its instanceID.
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class JsonUtility
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static string ToJson(object obj)
        {
            if (obj == null) return string.Empty;
            var sb = new StringBuilder();
            WriteObject(sb, obj, 0);
            return sb.ToString();
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json)) return;
            using var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
            ReadObject(doc.RootElement, objectToOverwrite);
        }

        static void WriteObject(StringBuilder sb, object obj, int depth)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            sb.Append('{');
            bool first = true;
            if (depth < 10)
                foreach (var f in Cloner.SerializedFields(obj.GetType()))
                {
                    if (!first) sb.Append(',');
                    first = false;
                    WriteString(sb, f.Name);
                    sb.Append(':');
                    WriteValue(sb, f.GetValue(obj), f.FieldType, depth);
                }
            sb.Append('}');
        }

        /// <summary>
        /// Floats and doubles are written with the round-trip "R" format, so a whole number such as
        /// 1f comes out as 1, where Unity writes 1.0. Both read back as the same value.
        /// </summary>
        static void WriteValue(StringBuilder sb, object v, Type t, int depth)
        {
            if (t == typeof(string)) WriteString(sb, (string)v ?? string.Empty);
            else if (t == typeof(bool)) sb.Append((bool)v ? "true" : "false");
            else if (t.IsEnum) sb.Append(System.Convert.ToInt64(v, Inv).ToString(Inv));
            else if (t == typeof(float)) sb.Append(((float)v).ToString("R", Inv));
            else if (t == typeof(double)) sb.Append(((double)v).ToString("R", Inv));
            else if (t == typeof(char)) sb.Append(((int)(char)v).ToString(Inv));
            else if (t.IsPrimitive) sb.Append(System.Convert.ToString(v, Inv));
            else if (typeof(Object).IsAssignableFrom(t)) sb.Append("{\"instanceID\":").Append(v is Object o && o ? o.GetInstanceID() : 0).Append('}');
            else if (t.IsArray || Cloner.IsList(t))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                sb.Append('[');
                int i = 0;
                if (v is IEnumerable items)
                    foreach (var e in items) { if (i++ > 0) sb.Append(','); WriteValue(sb, e, et, depth + 1); }
                sb.Append(']');
            }
            else WriteObject(sb, v ?? Cloner.New(t), depth + 1);
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (var c in s)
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
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4", Inv)); else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        static void ReadObject(JsonElement e, object target)
        {
            foreach (var f in Cloner.SerializedFields(target.GetType()))
                if (e.TryGetProperty(f.Name, out var p)) f.SetValue(target, ReadValue(p, f.FieldType, f.GetValue(target)));
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        static object ReadValue(JsonElement e, Type t, object existing)
        {
            var k = e.ValueKind;
            if (t == typeof(string))
                return k == JsonValueKind.String ? e.GetString() : k == JsonValueKind.Null ? string.Empty : e.GetRawText();
            if (t == typeof(bool))
                return k == JsonValueKind.True || (k == JsonValueKind.Number && e.GetDouble() != 0) ||
                    (k == JsonValueKind.String && bool.TryParse(e.GetString(), out var b) && b);
            if (t.IsEnum)
            {
                if (k == JsonValueKind.Number) return Enum.ToObject(t, e.TryGetInt64(out var l) ? l : (long)e.GetDouble());
                if (k == JsonValueKind.String && Enum.TryParse(t, e.GetString(), true, out var ev)) return ev;
                return existing;
            }
            if (t.IsPrimitive)
            {
                string text = k == JsonValueKind.Number ? e.GetRawText() : k == JsonValueKind.String ? e.GetString() :
                    k == JsonValueKind.True ? "1" : k == JsonValueKind.False ? "0" : null;
                if (text == null) return existing;
                if (t == typeof(float) || t == typeof(double))
                    return double.TryParse(text, NumberStyles.Float, Inv, out var d) ? System.Convert.ChangeType(d, t, Inv) : existing;
                if (long.TryParse(text, NumberStyles.Integer, Inv, out var n)) return Integer(n, t);
                if (ulong.TryParse(text, NumberStyles.Integer, Inv, out var u)) return Integer(unchecked((long)u), t);
                return double.TryParse(text, NumberStyles.Float, Inv, out var dd) ? Integer((long)dd, t) : existing;
            }
            if (typeof(Object).IsAssignableFrom(t)) return existing;
            if (t.IsArray || Cloner.IsList(t))
            {
                if (k != JsonValueKind.Array && k != JsonValueKind.Null) return existing;
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                int count = k == JsonValueKind.Array ? e.GetArrayLength() : 0;
                IList list = t.IsArray ? Array.CreateInstance(et, count) : (IList)Activator.CreateInstance(t, count);
                int i = 0;
                if (k == JsonValueKind.Array)
                    foreach (var item in e.EnumerateArray())
                    {
                        var v = ReadValue(item, et, et.IsValueType ? Activator.CreateInstance(et) : null);
                        if (t.IsArray) list[i++] = v; else list.Add(v);
                    }
                return list;
            }
            var target = t.IsValueType ? existing ?? Activator.CreateInstance(t) : existing ?? Cloner.New(t);
            if (k == JsonValueKind.Object) ReadObject(e, target);
            return target;
        }

        static object Integer(long n, Type t) => Type.GetTypeCode(t) switch
        {
            TypeCode.SByte => (sbyte)n, TypeCode.Byte => (byte)n, TypeCode.Int16 => (short)n, TypeCode.UInt16 => (ushort)n,
            TypeCode.Int32 => (int)n, TypeCode.UInt32 => (uint)n, TypeCode.UInt64 => (ulong)n, TypeCode.Char => (char)n, _ => (object)n,
        };
    }
}
