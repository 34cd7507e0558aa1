// Stand-in for the SimpleJSON plug-in: a small editable JSON tree (objects, arrays, values) with
// the lenient access the game relies on. Parsing and writing are done by System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>
    /// Turns JSON text into an editable tree and back. JSON.Parse forwards to JSONNode.Parse, which
    /// lets System.Text.Json read the text; FromElement then copies each element into JSONClass,
    /// JSONArray or JSONData nodes, keeping each number as its raw text so ToString writes it back
    /// as it was read. Reading a key that an object lacks gives a JSONLazyCreator, which counts as
    /// null until something is assigned through it; it then stores that value, or a new JSONClass,
    /// under the key in its parent. ToString writes the tree with Utf8JsonWriter, with object keys
    /// in insertion order.
    /// </summary>
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }

    /// <summary>
    /// Base of every node. Reading a missing key of an object gives a placeholder that compares
    /// equal to null, reads as "" / 0, and creates the key (and any missing parents) when assigned.
    /// </summary>
    public abstract class JSONNode
    {
        private static readonly JsonDocumentOptions ParseOptions = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };

        private static readonly JsonWriterOptions WriteOptions = new JsonWriterOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        /// <summary>Returns null for null or blank text; throws on malformed JSON.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON))
            {
                return null;
            }
            using (JsonDocument document = JsonDocument.Parse(aJSON, ParseOptions))
            {
                return FromElement(document.RootElement);
            }
        }

        private static JSONNode FromElement(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONClass obj = new JSONClass();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        obj[property.Name] = FromElement(property.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    JSONArray array = new JSONArray();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        array.Add(FromElement(item));
                    }
                    return array;
                case JsonValueKind.String:
                    return new JSONData(element.GetString());
                case JsonValueKind.Number:
                    return new JSONData(element.GetRawText(), JSONData.Kind.Number);
                case JsonValueKind.True:
                    return new JSONData("true", JSONData.Kind.Bool);
                case JsonValueKind.False:
                    return new JSONData("false", JSONData.Kind.Bool);
                default:
                    return new JSONData(null, JSONData.Kind.Null);
            }
        }

        public virtual JSONNode this[string aKey]
        {
            get { return null; }
            set { }
        }

        public virtual string Value
        {
            get { return ""; }
        }

        public virtual int AsInt
        {
            get
            {
                string text = Value;
                int result;
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                {
                    return result;
                }
                double number;
                if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                    && number >= int.MinValue && number <= int.MaxValue)
                {
                    return (int)number;
                }
                return 0;
            }
            set { }
        }

        public virtual float AsFloat
        {
            get
            {
                float result;
                if (float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                {
                    return result;
                }
                return 0f;
            }
            set { }
        }

        public virtual JSONClass AsObject
        {
            get { return this as JSONClass; }
        }

        /// <summary>True for nodes that stand for "nothing": missing keys and JSON null.</summary>
        internal virtual bool IsNullLike
        {
            get { return false; }
        }

        internal abstract void Write(Utf8JsonWriter writer);

        public override string ToString()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, WriteOptions))
                {
                    Write(writer);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static implicit operator JSONNode(string s)
        {
            return s == null ? new JSONData(null, JSONData.Kind.Null) : new JSONData(s);
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            bool a_is_null = ReferenceEquals(a, null) || a.IsNullLike;
            JSONNode b_node = b as JSONNode;
            bool b_is_null = b == null || (!ReferenceEquals(b_node, null) && b_node.IsNullLike);
            return a_is_null && b_is_null;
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
    }

    /// <summary>A JSON object; keys keep their insertion order.</summary>
    public class JSONClass : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
    {
        private readonly List<string> keys = new List<string>();
        private readonly Dictionary<string, JSONNode> values = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                if (values.TryGetValue(aKey, out node))
                {
                    return node;
                }
                return new JSONLazyCreator(this, aKey);
            }
            set
            {
                if (ReferenceEquals(value, null))
                {
                    value = new JSONData(null, JSONData.Kind.Null);
                }
                if (!values.ContainsKey(aKey))
                {
                    keys.Add(aKey);
                }
                values[aKey] = value;
            }
        }

        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            List<KeyValuePair<string, JSONNode>> snapshot = new List<KeyValuePair<string, JSONNode>>(keys.Count);
            foreach (string key in keys)
            {
                snapshot.Add(new KeyValuePair<string, JSONNode>(key, values[key]));
            }
            return snapshot.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartObject();
            foreach (string key in keys)
            {
                writer.WritePropertyName(key);
                values[key].Write(writer);
            }
            writer.WriteEndObject();
        }
    }

    /// <summary>A JSON array.</summary>
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> items = new List<JSONNode>();

        /// <summary>
        /// Add is internal here and only FromElement calls it, so code outside this assembly cannot
        /// append to an array. In SimpleJSON, Add is public on every node.
        /// </summary>
        internal void Add(JSONNode item)
        {
            items.Add(item);
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartArray();
            foreach (JSONNode item in items)
            {
                item.Write(writer);
            }
            writer.WriteEndArray();
        }
    }

    /// <summary>A single value: string, number, boolean or JSON null, kept as its text.</summary>
    public class JSONData : JSONNode
    {
        internal enum Kind { String, Number, Bool, Null }

        private string data;
        private Kind kind;

        internal JSONData(string aData)
        {
            data = aData;
            kind = aData == null ? Kind.Null : Kind.String;
        }

        internal JSONData(string aData, Kind aKind)
        {
            data = aData;
            kind = aKind;
        }

        public override string Value
        {
            get { return kind == Kind.Null ? "null" : data; }
        }

        public override int AsInt
        {
            get { return base.AsInt; }
            set
            {
                data = value.ToString(CultureInfo.InvariantCulture);
                kind = Kind.Number;
            }
        }

        public override float AsFloat
        {
            get { return base.AsFloat; }
            set
            {
                data = value.ToString(CultureInfo.InvariantCulture);
                kind = float.IsFinite(value) ? Kind.Number : Kind.String;
            }
        }

        internal override bool IsNullLike
        {
            get { return kind == Kind.Null; }
        }

        internal static JSONData FromInt(int value)
        {
            JSONData node = new JSONData(null, Kind.Null);
            node.AsInt = value;
            return node;
        }

        internal static JSONData FromFloat(float value)
        {
            JSONData node = new JSONData(null, Kind.Null);
            node.AsFloat = value;
            return node;
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            switch (kind)
            {
                case Kind.Number:
                    writer.WriteRawValue(data);
                    break;
                case Kind.Bool:
                    writer.WriteBooleanValue(data == "true");
                    break;
                case Kind.Null:
                    writer.WriteNullValue();
                    break;
                default:
                    writer.WriteStringValue(data);
                    break;
            }
        }
    }

    /// <summary>
    /// Placeholder returned for a missing key. It equals null and reads as empty; assigning to it
    /// (a value, a key below it, AsInt or AsFloat) stores the value under the key in its parent,
    /// creating missing parent objects on the way.
    /// </summary>
    internal sealed class JSONLazyCreator : JSONNode
    {
        private JSONNode parent;
        private readonly string key;
        private JSONClass created;

        public JSONLazyCreator(JSONNode parent, string key)
        {
            this.parent = parent;
            this.key = key;
        }

        private void Set(JSONNode value)
        {
            if (parent != null)
            {
                parent[key] = value;
                parent = null;
            }
        }

        public override JSONNode this[string aKey]
        {
            get
            {
                if (created != null)
                {
                    return created[aKey];
                }
                return new JSONLazyCreator(this, aKey);
            }
            set
            {
                if (created == null)
                {
                    created = new JSONClass();
                    Set(created);
                }
                created[aKey] = value;
            }
        }

        public override int AsInt
        {
            get { return 0; }
            set { Set(JSONData.FromInt(value)); }
        }

        public override float AsFloat
        {
            get { return 0f; }
            set { Set(JSONData.FromFloat(value)); }
        }

        internal override bool IsNullLike
        {
            get { return created == null; }
        }

        public override string Value
        {
            get { return ""; }
        }

        public override JSONClass AsObject
        {
            get { return created; }
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            if (created != null)
            {
                created.Write(writer);
            }
            else
            {
                writer.WriteNullValue();
            }
        }

        public override string ToString()
        {
            return created != null ? created.ToString() : "";
        }
    }
}
