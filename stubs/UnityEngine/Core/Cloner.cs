// Stand-in engine internals (not the real engine): Instantiate's copy. A GameObject hierarchy is copied whole; each
// component's fields are copied with references into the original hierarchy pointed at their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private sealed class Context
        {
            public readonly Dictionary<object, object> Map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            public bool Odin;
        }

        // marks a field whose value is not copied: the copy keeps what its own constructor gave it
        private static readonly object Keep = new object();

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original is null || original.hostDestroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (parent is not null && parent.hostDestroyed)
            {
                parent = null;
            }
            Context context = new Context();
            if (!(original is GameObject) && !(original is Component))
            {
                Object copy = (Object)Create(original.GetType());
                copy.HostRegister();
                context.Map[original] = copy;
                context.Odin = SerializedFields.IsOdin(original.GetType());
                CopyFields(original, copy, context);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject)
                {
                    Host.AwakeAsset((ScriptableObject)copy);
                }
                return copy;
            }

            GameObject sourceRoot = original as GameObject ?? ((Component)original).hostGameObject;
            List<(Component source, Component copy)> pairs = new List<(Component, Component)>();
            List<GameObject> created = new List<GameObject>();
            GameObject root = CopyTree(sourceRoot, null, context, pairs, created);
            root.name = sourceRoot.name + "(Clone)";
            foreach ((Component source, Component copy) in pairs)
            {
                context.Odin = SerializedFields.IsOdin(source.GetType());
                CopyFields(source, copy, context);
            }

            Transform t = root.hostTransform;
            if (parent is not null)
            {
                // the copy keeps the original's local values under its new parent
                t.HostSetParent(parent, false);
            }
            else
            {
                t.localPosition = sourceRoot.hostTransform.position;
                t.localRotation = sourceRoot.hostTransform.rotation;
            }
            if (placed)
            {
                t.position = position;
                t.rotation = rotation;
            }
            Host.ObjectsCreated(created);
            return original is GameObject ? root : (Object)context.Map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Context context,
            List<(Component, Component)> pairs, List<GameObject> created)
        {
            GameObject go = new GameObject(source.hostTransform.GetType(), source.name);
            go.hostActiveSelf = source.hostActiveSelf;
            go.layer = source.layer;
            go.tag = source.tag;
            created.Add(go);
            context.Map[source] = go;
            foreach (Component c in source.hostComponents)
            {
                Component copy;
                if (c is Transform)
                {
                    copy = go.hostTransform;
                }
                else
                {
                    copy = (Component)Create(c.GetType());
                    copy.HostRegister();
                    copy.hostGameObject = go;
                    go.hostComponents.Add(copy);
                }
                context.Map[c] = copy;
                pairs.Add((c, copy));
            }
            if (parent is not null)
            {
                go.hostTransform.hostParent = parent;
                parent.hostChildren.Add(go.hostTransform);
            }
            foreach (Transform child in source.hostTransform.hostChildren)
            {
                CopyTree(child.hostGameObject, go.hostTransform, context, pairs, created);
            }
            return go;
        }

        // runs the parameterless constructor when there is one (as Unity does), else makes the object without it
        internal static object Create(Type type)
        {
            ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return constructor != null ? constructor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        // every instance field up the class chain except [NonSerialized], readonly and delegate (event) fields;
        // a field not copied keeps the copy's constructor value (in a struct: the default)
        private static void CopyFields(object source, object copy, Context context)
        {
            bool intoStruct = source.GetType().IsValueType;
            for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Every instance field that passes this check is copied, private ones without
                    // [SerializeField] included, and lists, hash sets and dictionaries are copied
                    // deeply as well. Unity's Instantiate copies only serialized fields, so its
                    // copy's other fields keep their initial values, and it does not copy
                    // dictionaries or hash sets.
                    if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    object value = CopyValue(f.GetValue(source), context, true);
                    if (!ReferenceEquals(value, Keep))
                    {
                        f.SetValue(copy, value);
                    }
                    else if (intoStruct)
                    {
                        f.SetValue(copy, null);
                    }
                }
            }
        }

        private static object CopyValue(object value, Context context, bool asField)
        {
            if (value == null)
            {
                return null;
            }
            Object unityObject = value as Object;
            if (unityObject is not null)
            {
                object mapped;
                return context.Map.TryGetValue(unityObject, out mapped) ? mapped : unityObject;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
            {
                return value;
            }
            if (value is Delegate)
            {
                return asField ? Keep : null;
            }
            if (type.IsValueType)
            {
                if (SerializedFields.IsPlainStruct(type))
                {
                    return value;
                }
                object boxed = RuntimeHelpers.GetObjectValue(value);
                CopyFields(value, boxed, context);
                return boxed;
            }
            object done;
            if (context.Map.TryGetValue(value, out done))
            {
                return done;
            }
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                Array source = (Array)value;
                Array array = Array.CreateInstance(type.GetElementType(), source.Length);
                context.Map[value] = array;
                for (int i = 0; i < source.Length; i++)
                {
                    array.SetValue(CopyValue(source.GetValue(i), context, false), i);
                }
                return array;
            }
            if (type.IsGenericType)
            {
                Type definition = type.GetGenericTypeDefinition();
                if (definition == typeof(List<>) || definition == typeof(HashSet<>))
                {
                    object collection = Activator.CreateInstance(type);
                    context.Map[value] = collection;
                    MethodInfo add = type.GetMethod("Add");
                    foreach (object item in (IEnumerable)value)
                    {
                        add.Invoke(collection, new object[] { CopyValue(item, context, false) });
                    }
                    return collection;
                }
                if (definition == typeof(Dictionary<,>))
                {
                    IDictionary dictionary = (IDictionary)Activator.CreateInstance(type);
                    context.Map[value] = dictionary;
                    foreach (DictionaryEntry entry in (IDictionary)value)
                    {
                        dictionary[CopyValue(entry.Key, context, false)] = CopyValue(entry.Value, context, false);
                    }
                    return dictionary;
                }
            }
            if (SerializedFields.IsSerializableClass(type) || (context.Odin && !SerializedFields.IsSystemType(type)))
            {
                object copy = Create(type);
                // The map is filled before the fields are copied. Two fields that share one
                // plain-class instance therefore share one copy, and a reference cycle ends at the
                // copy already made. Unity's serializer, without [SerializeReference], gives each
                // such field a separate copy.
                context.Map[value] = copy;
                CopyFields(value, copy, context);
                return copy;
            }
            return asField ? Keep : value;
        }
    }
}
