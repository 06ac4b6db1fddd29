// The engine stand-in's serializer, as Unity's behaves for the callers: a new component's serialized
// fields (public or [SerializeField]) of array, List<>, string and [Serializable] class types are
// never null; Instantiate deep-copies a GameObject with its children and components, copying the
// serialized fields and pointing references inside the copied hierarchy at the copies; and
// Resources.Load fills a component's serialized fields from JSON by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serialization
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The fields Unity would serialize, base classes' private ones included.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (s_fields.TryGetValue(type, out fields))
                return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                        list.Add(f);
                }
            }
            fields = list.ToArray();
            s_fields[type] = fields;
            return fields;
        }

        private static bool IsSerializable(Type t)
        {
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (IsList(t))
                return IsSerializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsSerializableClass(t) || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static bool IsSerializableClass(Type t)
        {
            // Only [Serializable] types from the assembly that holds UnityEngine.Object count
            // here, unlike Unity, which also serializes such classes from the game's own
            // assemblies.
            return (t.IsClass || t.IsValueType) && !t.IsAbstract && !t.IsPrimitive && !t.IsEnum && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly;
        }

        internal static void FillSerializedFields(object target)
        {
            Fill(target, 0);
        }

        private static void Fill(object target, int depth)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.FieldType.IsValueType || f.GetValue(target) != null)
                    continue;
                object value = NewEmpty(f.FieldType, depth);
                if (value != null)
                    f.SetValue(target, value);
            }
        }

        private static object NewEmpty(Type t, int depth)
        {
            if (t == typeof(string))
                return "";
            if (t.IsArray)
                return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t))
                return Activator.CreateInstance(t);
            if (IsSerializableClass(t) && depth < 7)
            {
                object value = Activator.CreateInstance(t, true);
                Fill(value, depth + 1);
                return value;
            }
            return null;
        }

        // ---- Instantiate ------------------------------------------------------------------------

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);

            PlayerLoop.s_suppressLifecycle++;
            GameObject copy;
            try
            {
                copy = CloneHierarchy(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                {
                    if (pair.Key is MonoBehaviour || (pair.Key is Component && !(pair.Key is Transform)))
                        CopyFields(pair.Key, pair.Value, map);
                }
                copy.name = source.name + "(Clone)";
                copy.transform.m_localPosition = position ?? source.transform.position;
                copy.transform.m_localRotation = rotation ?? source.transform.rotation;
            }
            finally
            {
                PlayerLoop.s_suppressLifecycle--;
            }
            if (copy.activeInHierarchy)
                PlayerLoop.Activate(copy);
            return map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.m_activeSelf = source.m_activeSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null)
            {
                copy.transform.m_parent = parent;
                parent.m_children.Add(copy.transform);
            }
            copy.transform.m_localPosition = source.transform.m_localPosition;
            copy.transform.m_localRotation = source.transform.m_localRotation;
            copy.transform.m_localScale = source.transform.m_localScale;
            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_destroyed)
                    continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_gameObject = copy;
                Behaviour b = c as Behaviour;
                if (b != null)
                    ((Behaviour)cc).m_enabled = b.m_enabled;
                copy.m_components.Add(cc);
                PlayerLoop.OnComponentAdded(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.m_children)
                CloneHierarchy(child.gameObject, copy.transform, map);
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.FieldType, f.GetValue(from), map, 0));
        }

        private static object CopyValue(Type type, object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
                return type.IsValueType ? null : NewEmpty(type, depth);
            Object obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : value;
            }
            if (value is string || type.IsPrimitive || type.IsEnum)
                return value;
            if (type.IsArray)
            {
                Array source = (Array)value;
                Type elementType = type.GetElementType();
                Array copy = Array.CreateInstance(elementType, source.Length);
                for (int i = 0; i < source.Length; ++i)
                    copy.SetValue(CopyValue(elementType, source.GetValue(i), map, depth), i);
                return copy;
            }
            if (IsList(type))
            {
                Type elementType = type.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    copy.Add(CopyValue(elementType, item, map, depth));
                return copy;
            }
            if (IsSerializableClass(value.GetType()) && depth < 7)
            {
                object copy = value.GetType().IsValueType ? value : Activator.CreateInstance(value.GetType(), true);
                foreach (FieldInfo f in SerializedFields(value.GetType()))
                    f.SetValue(copy, CopyValue(f.FieldType, f.GetValue(value), map, depth + 1));
                return copy;
            }
            return value;
        }

        // ---- JSON (Resources.Load) --------------------------------------------------------------

        internal static void FillFromJson(object target, JsonElement json)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                JsonElement value;
                if (json.TryGetProperty(f.Name, out value))
                    f.SetValue(target, FromJson(f.FieldType, value));
            }
        }

        private static object FromJson(Type type, JsonElement json)
        {
            // A JSON value for an engine-object field always loads as null, or a default for a
            // value type. A loaded component therefore keeps no references to other assets, unlike
            // a Unity prefab, whose references load with it.
            if (json.ValueKind == JsonValueKind.Null || typeof(Object).IsAssignableFrom(type))
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string))
                return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
            if (type == typeof(bool))
                return json.GetBoolean();
            if (type.IsEnum)
                return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt64());
            if (type.IsPrimitive)
                return Convert.ChangeType(json.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
            if (type.IsArray || IsList(type))
            {
                Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                List<object> items = json.EnumerateArray().Select(e => FromJson(elementType, e)).ToList();
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(elementType, items.Count);
                    for (int i = 0; i < items.Count; ++i)
                        array.SetValue(items[i], i);
                    return array;
                }
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in items)
                    list.Add(item);
                return list;
            }
            object result = Activator.CreateInstance(type, true);
            FillSerializedFields(result);
            FillFromJson(result, json);
            return result;
        }
    }
}
