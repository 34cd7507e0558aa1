// Stand-in for Unity's JsonUtility: reflection over the fields Unity would serialize (public or
// [SerializeField], not [NonSerialized]), written and read with System.Text.Json. Obscured types
// travel as their plain values; UnityEngine.Object references are skipped.
using System;
using System.Linq;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private const string ObscuredNamespace = "CodeStage.AntiCheat.ObscuredTypes";
        // Depth counts nested objects. Null nested objects are written with default values only
        // up to Unity's depth limit of 10; past MaxDepth nothing more is written, which also ends
        // reference cycles.
        private const int FillDepth = 10;
        private const int MaxDepth = 32;

        private static readonly ConcurrentDictionary<Type, FieldInfo[]> fieldCache = new ConcurrentDictionary<Type, FieldInfo[]>();
        private static readonly ConcurrentDictionary<Type, MethodInfo[]> obscuredCache = new ConcurrentDictionary<Type, MethodInfo[]>();

        private static readonly JsonWriterOptions WriteOptions = new JsonWriterOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        private static readonly JsonDocumentOptions ReadOptions = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };

        // ---------------------------------------------------------------- writing

        /// <summary>
        /// Like Unity, null strings are written as "", null lists/arrays as [] and null nested
        /// objects as objects with default values. A plain or obscured value on its own is written
        /// as that JSON value.
        /// </summary>
        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, WriteOptions))
                {
                    Type type = obj.GetType();
                    // A primitive, string, array or list passed on its own is written here as that
                    // JSON value, for example 5 gives "5". Unity's JsonUtility instead serializes
                    // the public instance fields of such a value, so it returns an empty object
                    // "{}".
                    if (IsLeaf(type) || IsSequence(type))
                    {
                        WriteValue(writer, type, obj, 0);
                    }
                    else
                    {
                        WriteObject(writer, type, obj, 0);
                    }
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static void WriteObject(Utf8JsonWriter writer, Type type, object obj, int depth)
        {
            writer.WriteStartObject();
            if (obj == null && depth < FillDepth)
            {
                obj = CreateInstance(type);
            }
            if (obj != null && depth < MaxDepth)
            {
                foreach (FieldInfo field in GetFields(type))
                {
                    writer.WritePropertyName(field.Name);
                    WriteValue(writer, field.FieldType, field.GetValue(obj), depth);
                }
            }
            writer.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter writer, Type type, object value, int depth)
        {
            if (IsObscured(type))
            {
                MethodInfo[] converters = GetObscuredConverters(type);
                object plain = value == null ? null : converters[0].Invoke(null, new object[] { value });
                WriteValue(writer, converters[0].ReturnType, plain, depth);
            }
            else if (type == typeof(string))
            {
                writer.WriteStringValue((string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (type == typeof(float) || type == typeof(double))
            {
                double number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                string text = type == typeof(float)
                    ? ((float)value).ToString("R", CultureInfo.InvariantCulture)
                    : number.ToString("R", CultureInfo.InvariantCulture);
                if (double.IsFinite(number))
                {
                    writer.WriteRawValue(text);
                }
                else
                {
                    writer.WriteStringValue(text);
                }
            }
            else if (type == typeof(decimal))
            {
                writer.WriteNumberValue((decimal)value);
            }
            else if (type == typeof(ulong))
            {
                writer.WriteNumberValue((ulong)value);
            }
            else if (type.IsEnum || type.IsPrimitive)
            {
                writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else if (IsSequence(type))
            {
                Type element_type = ElementType(type);
                writer.WriteStartArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        WriteValue(writer, element_type, item, depth);
                    }
                }
                writer.WriteEndArray();
            }
            else
            {
                WriteObject(writer, type, value, depth + 1);
            }
        }

        // ---------------------------------------------------------------- reading

        /// <summary>
        /// Keys missing from the JSON (and JSON nulls) leave fields at the values the constructor
        /// gave them; unknown keys are ignored. Numbers and booleans sent as strings are accepted.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            JsonDocument document;
            try
            {
                document = JsonDocument.Parse(json, ReadOptions);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            using (document)
            {
                if (document.RootElement.ValueKind != JsonValueKind.Object)
                {
                    throw new ArgumentException("JSON must represent an object type.");
                }
                // A type deriving from UnityEngine.Object is created and filled here like any
                // other class. Unity's FromJson throws an ArgumentException for MonoBehaviour and
                // ScriptableObject types, which need FromJsonOverwrite on an existing instance.
                object target = CreateInstance(typeof(T));
                Populate(document.RootElement, target, typeof(T));
                return (T)target;
            }
        }

        private static void Populate(JsonElement element, object target, Type type)
        {
            foreach (FieldInfo field in GetFields(type))
            {
                JsonElement item;
                if (!element.TryGetProperty(field.Name, out item))
                {
                    continue;
                }
                object value;
                if (TryRead(item, field.FieldType, field.GetValue(target), out value))
                {
                    field.SetValue(target, value);
                }
            }
        }

        private static bool TryRead(JsonElement element, Type type, object existing, out object value)
        {
            value = null;
            if (element.ValueKind == JsonValueKind.Null || element.ValueKind == JsonValueKind.Undefined)
            {
                return false;
            }
            if (IsObscured(type))
            {
                MethodInfo[] converters = GetObscuredConverters(type);
                object plain;
                if (!TryRead(element, converters[0].ReturnType, null, out plain))
                {
                    return false;
                }
                value = converters[1].Invoke(null, new object[] { plain });
                return true;
            }
            if (type == typeof(string))
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.String:
                        value = element.GetString();
                        return true;
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                        value = element.GetRawText();
                        return true;
                    default:
                        return false;
                }
            }
            if (type == typeof(bool))
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.True:
                        value = true;
                        return true;
                    case JsonValueKind.False:
                        value = false;
                        return true;
                }
                string text = ScalarText(element);
                bool flag;
                double number;
                if (text != null && bool.TryParse(text.Trim(), out flag))
                {
                    value = flag;
                    return true;
                }
                if (text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    value = number != 0;
                    return true;
                }
                return false;
            }
            if (type.IsEnum)
            {
                string text = ScalarText(element);
                if (text == null)
                {
                    return false;
                }
                long number;
                if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                {
                    value = Enum.ToObject(type, number);
                    return true;
                }
                object named;
                if (Enum.TryParse(type, text, true, out named))
                {
                    value = named;
                    return true;
                }
                return false;
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return TryReadNumber(ScalarText(element), type, out value);
            }
            if (IsSequence(type))
            {
                if (element.ValueKind != JsonValueKind.Array)
                {
                    return false;
                }
                Type element_type = ElementType(type);
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element_type));
                foreach (JsonElement item in element.EnumerateArray())
                {
                    object item_value;
                    if (!TryRead(item, element_type, null, out item_value))
                    {
                        item_value = DefaultOf(element_type);
                    }
                    list.Add(item_value);
                }
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element_type, list.Count);
                    list.CopyTo(array, 0);
                    value = array;
                }
                else
                {
                    value = list;
                }
                return true;
            }
            if (element.ValueKind != JsonValueKind.Object)
            {
                return false;
            }
            object target = existing ?? CreateInstance(type);
            if (target == null)
            {
                return false;
            }
            Populate(element, target, type);
            value = target;
            return true;
        }

        private static string ScalarText(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    return element.GetRawText();
                case JsonValueKind.True:
                    return "1";
                case JsonValueKind.False:
                    return "0";
                default:
                    return null;
            }
        }

        private static bool TryReadNumber(string text, Type type, out object value)
        {
            value = null;
            if (text == null)
            {
                return false;
            }
            text = text.Trim();
            try
            {
                if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
                {
                    double number;
                    if (type == typeof(decimal))
                    {
                        decimal exact;
                        if (decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out exact))
                        {
                            value = exact;
                            return true;
                        }
                        return false;
                    }
                    if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        return false;
                    }
                    value = type == typeof(float) ? (object)(float)number : number;
                    return true;
                }
                if (type == typeof(char))
                {
                    int code;
                    if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out code))
                    {
                        value = (char)code;
                        return true;
                    }
                    if (text.Length == 1)
                    {
                        value = text[0];
                        return true;
                    }
                    return false;
                }
                long whole;
                if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole))
                {
                    value = Convert.ChangeType(whole, type, CultureInfo.InvariantCulture);
                    return true;
                }
                ulong large;
                if (ulong.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out large))
                {
                    value = Convert.ChangeType(large, type, CultureInfo.InvariantCulture);
                    return true;
                }
                double real;
                if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out real))
                {
                    value = Convert.ChangeType(Math.Truncate(real), type, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (OverflowException)
            {
            }
            catch (InvalidCastException)
            {
            }
            return false;
        }

        // ---------------------------------------------------------------- type rules

        private static FieldInfo[] GetFields(Type type)
        {
            return fieldCache.GetOrAdd(type, t =>
            {
                List<Type> chain = new List<Type>();
                for (Type current = t; current != null && current != typeof(object) && !IsEngineBase(current); current = current.BaseType)
                {
                    chain.Insert(0, current);
                }
                List<FieldInfo> fields = new List<FieldInfo>();
                foreach (Type level in chain)
                {
                    foreach (FieldInfo field in level.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsInitOnly || field.IsLiteral || (field.Attributes & FieldAttributes.NotSerialized) != 0)
                        {
                            continue;
                        }
                        if (!field.IsPublic && !HasSerializeField(field))
                        {
                            continue;
                        }
                        if (!IsSerializableType(field.FieldType))
                        {
                            continue;
                        }
                        fields.Add(field);
                    }
                }
                return fields.ToArray();
            });
        }

        private static bool HasSerializeField(FieldInfo field)
        {
            foreach (object attribute in field.GetCustomAttributes(true))
            {
                if (attribute.GetType().Name == "SerializeField")
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsEngineBase(Type type)
        {
            return type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour)
                || type == typeof(MonoBehaviour);
        }

        private static bool IsSerializableType(Type type)
        {
            if (IsObscured(type))
            {
                MethodInfo[] converters = GetObscuredConverters(type);
                return converters != null && IsSerializableType(converters[0].ReturnType);
            }
            if (IsLeaf(type))
            {
                return true;
            }
            if (IsSequence(type))
            {
                Type element_type = ElementType(type);
                return !IsSequence(element_type) && IsSerializableType(element_type);
            }
            return IsNestedObject(type);
        }

        private static bool IsLeaf(Type type)
        {
            return (type.IsPrimitive && type != typeof(IntPtr) && type != typeof(UIntPtr))
                || type.IsEnum || type == typeof(string) || type == typeof(decimal) || IsObscured(type);
        }

        private static bool IsNestedObject(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type.IsInterface || type.IsAbstract || type.IsPointer
                || type.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(type)
                || typeof(Object).IsAssignableFrom(type))
            {
                return false;
            }
            string space = type.Namespace ?? "";
            if (space == "System" || space.StartsWith("System.", StringComparison.Ordinal))
            {
                return false;
            }
            if (type.IsValueType && (space == "UnityEngine" || space.StartsWith("UnityEngine.", StringComparison.Ordinal)))
            {
                return true;
            }
            return (type.Attributes & TypeAttributes.Serializable) != 0;
        }

        private static bool IsSequence(Type type)
        {
            return (type.IsArray && type.GetArrayRank() == 1)
                || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>));
        }

        private static Type ElementType(Type type)
        {
            return type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
        }

        private static bool IsObscured(Type type)
        {
            return type.Namespace == ObscuredNamespace && GetObscuredConverters(type) != null;
        }

        /// <summary>[0] converts obscured to plain, [1] plain to obscured; null if the type has no such pair.</summary>
        internal static MethodInfo[] GetObscuredConverters(Type type)
        {
            return obscuredCache.GetOrAdd(type, t =>
            {
                // The plain type is the one the type converts both to and from.
                MethodInfo[] implicits = t.GetMethods(BindingFlags.Public | BindingFlags.Static).Where(m => m.Name == "op_Implicit").ToArray();
                MethodInfo from_plain = null;
                MethodInfo to_plain = implicits.FirstOrDefault(to => to.GetParameters()[0].ParameterType == t
                    && (from_plain = implicits.FirstOrDefault(from => from.ReturnType == t && from.GetParameters()[0].ParameterType == to.ReturnType)) != null);
                if (to_plain == null)
                {
                    return null;
                }
                return new MethodInfo[] { to_plain, from_plain };
            });
        }

        private static object CreateInstance(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            if (type.IsAbstract || type.IsInterface)
            {
                return null;
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        private static object DefaultOf(Type type)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
    }
}
