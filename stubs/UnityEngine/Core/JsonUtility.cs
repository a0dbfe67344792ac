// Stand-in for Unity's UnityEngine.JsonUtility (not the real engine): writes and reads the public and [SerializeField]
// fields (numbers, bools, strings, enums as numbers, arrays, Lists, nested [Serializable] classes); like Unity it
// creates the objects it reads without running their constructors, and writes null strings, arrays and classes empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Only ToJson(object) and FromJson&lt;T&gt; exist in this stub. Unity's class also has ToJson
    /// with a prettyPrint flag, FromJson with a Type argument, and FromJsonOverwrite.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions stringOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            StringBuilder json = new StringBuilder();
            WriteObject(json, obj);
            return json.ToString();
        }

        public static T FromJson<T>(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                // T is not checked here, so a MonoBehaviour or ScriptableObject type gets an
                // instance built without its constructor. Unity throws an ArgumentException for
                // such types and points to FromJsonOverwrite.
                return (T)ReadObject(document.RootElement, typeof(T));
            }
        }

        // base class fields first, then the derived ones, each in declaration order
        private static List<FieldInfo> Fields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(Object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Supported(f.FieldType))
                    {
                        fields.Add(f);
                    }
                }
            }
            return fields;
        }

        private static bool Supported(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && SupportedElement(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return SupportedElement(type.GetGenericArguments()[0]);
            }
            return SupportedElement(type);
        }

        private static bool SupportedElement(Type type)
        {
            // Fields whose type derives from UnityEngine.Object fail this test and are left out of
            // the JSON altogether. Unity instead writes such a reference as its instance ID.
            return type == typeof(string) || type.IsEnum || (type.IsPrimitive && type != typeof(IntPtr) && type != typeof(UIntPtr))
                || (!type.IsArray && !type.IsAbstract && type.IsSerializable && !typeof(Object).IsAssignableFrom(type)
                    && !typeof(Delegate).IsAssignableFrom(type) && !SerializedFields.IsSystemType(type));
        }

        private static void WriteObject(StringBuilder json, object obj)
        {
            json.Append('{');
            bool first = true;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (!first)
                {
                    json.Append(',');
                }
                first = false;
                json.Append(JsonSerializer.Serialize(f.Name, stringOptions)).Append(':');
                WriteValue(json, f.GetValue(obj), f.FieldType);
            }
            json.Append('}');
        }

        private static void WriteValue(StringBuilder json, object value, Type type)
        {
            if (type == typeof(string))
            {
                json.Append(JsonSerializer.Serialize((string)value ?? "", stringOptions));
            }
            else if (type == typeof(bool))
            {
                json.Append((bool)value ? "true" : "false");
            }
            else if (type == typeof(float))
            {
                json.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (type == typeof(double))
            {
                json.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (type.IsEnum)
            {
                json.Append(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
            }
            else if (type.IsPrimitive)
            {
                json.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (type.IsArray || type.IsGenericType)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                json.Append('[');
                bool first = true;
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        if (!first)
                        {
                            json.Append(',');
                        }
                        first = false;
                        WriteValue(json, item, element);
                    }
                }
                json.Append(']');
            }
            else
            {
                WriteObject(json, value ?? RuntimeHelpers.GetUninitializedObject(type));
            }
        }

        private static object ReadObject(JsonElement element, Type type)
        {
            object obj = RuntimeHelpers.GetUninitializedObject(type);
            foreach (FieldInfo f in Fields(type))
            {
                JsonElement value;
                if (element.TryGetProperty(f.Name, out value))
                {
                    f.SetValue(obj, ReadValue(value, f.FieldType));
                }
            }
            return obj;
        }

        private static object ReadValue(JsonElement element, Type type)
        {
            if (element.ValueKind == JsonValueKind.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return element.GetString();
            }
            if (type == typeof(bool))
            {
                return element.GetBoolean();
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, element.GetInt64());
            }
            if (type == typeof(float) || type == typeof(double))
            {
                return Convert.ChangeType(element.GetDouble(), type, CultureInfo.InvariantCulture);
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(element.GetInt64(), type, CultureInfo.InvariantCulture);
            }
            if (type.IsArray || type.IsGenericType)
            {
                Type itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                List<object> items = new List<object>();
                foreach (JsonElement item in element.EnumerateArray())
                {
                    items.Add(ReadValue(item, itemType));
                }
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(itemType, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    return array;
                }
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in items)
                {
                    list.Add(item);
                }
                return list;
            }
            return ReadObject(element, type);
        }
    }
}
