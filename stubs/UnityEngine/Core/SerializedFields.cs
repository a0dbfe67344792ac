// Stand-in engine internals (not the real engine): what Unity's loader does to a component or asset it creates —
// null serialized fields (public or [SerializeField]) of serializable kinds are filled: strings empty, arrays and
// Lists empty, UnityEvents and [Serializable] classes new (filled in turn), Dictionaries empty on Odin's Serialized* bases.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        // Unity stops nesting serializable classes at this depth
        private const int MaxDepth = 7;

        private static readonly Dictionary<Type, bool> plainStructs = new Dictionary<Type, bool>();

        internal static void Fill(object target)
        {
            Fill(target, IsOdin(target.GetType()), 0);
        }

        private static void Fill(object target, bool odin, int depth)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)))
                    {
                        continue;
                    }
                    object value = f.GetValue(target);
                    if (value == null)
                    {
                        value = NewEmpty(f.FieldType, odin, depth);
                        if (value != null)
                        {
                            f.SetValue(target, value);
                        }
                    }
                    else if (depth < MaxDepth && !(value is Object) && IsSerializableClass(value.GetType()))
                    {
                        Fill(value, odin, depth + 1);
                    }
                }
            }
        }

        private static object NewEmpty(Type type, bool odin, int depth)
        {
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                return odin ? Activator.CreateInstance(type) : null;
            }
            if (depth < MaxDepth && IsSerializableClass(type))
            {
                object created = Cloner.Create(type);
                Fill(created, odin, depth + 1);
                return created;
            }
            return null;
        }

        /// <summary>A plain class Unity would serialize by value: UnityEvents, AnimationCurve, Gradient, and the game's [Serializable] classes.</summary>
        internal static bool IsSerializableClass(Type type)
        {
            if (!type.IsClass || type.IsAbstract || type.IsArray || type == typeof(string)
                || typeof(Delegate).IsAssignableFrom(type) || typeof(Object).IsAssignableFrom(type))
            {
                return false;
            }
            if (typeof(Events.UnityEventBase).IsAssignableFrom(type) || type == typeof(AnimationCurve) || type == typeof(Gradient))
            {
                return true;
            }
            return type.IsSerializable && !IsSystemType(type);
        }

        internal static bool IsSystemType(Type type)
        {
            return type.Namespace != null && (type.Namespace == "System" || type.Namespace.StartsWith("System.", StringComparison.Ordinal));
        }

        /// <summary>Odin's SerializedMonoBehaviour / SerializedScriptableObject (found by name, whoever declares them).</summary>
        internal static bool IsOdin(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (t.Namespace == "Sirenix.OdinInspector" && (t.Name == "SerializedMonoBehaviour" || t.Name == "SerializedScriptableObject"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>A struct holding only numbers, enums and such structs (Vector3, Color...): copying the value copies all of it.</summary>
        internal static bool IsPlainStruct(Type type)
        {
            bool plain;
            if (plainStructs.TryGetValue(type, out plain))
            {
                return plain;
            }
            plain = true;
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type ft = f.FieldType;
                if (!(ft.IsPrimitive || ft.IsEnum || (ft.IsValueType && ft != type && IsPlainStruct(ft))))
                {
                    plain = false;
                    break;
                }
            }
            plainStructs[type] = plain;
            return plain;
        }
    }
}
