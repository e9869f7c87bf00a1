// Stand-in for Unity's Object.Instantiate cloning (object tree, serialized fields, references remapped onto the clone).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

#pragma warning disable SYSLIB0050 // [NonSerialized] / [Serializable] are read as Unity's serializer reads them

namespace UnityEngine
{
    public static partial class Runtime
    {
        static readonly object Skip = new object();

        /// <summary>
        /// Clones the GameObject tree of original (a GameObject or a component of one), creates each
        /// component with its constructor, copies the serialized fields with references inside the
        /// tree remapped onto the clone, then runs Awake/OnEnable of the active clone.
        /// </summary>
        internal static Object Instantiate(Object original, Action<Transform> place)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
            if (source is null)
            {
                Object copy = original.MemberwiseCopy();
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> pairs = new List<Component>();
            GameObject root = CloneObject(source, null, map, pairs);
            root.m_Name = source.m_Name + "(Clone)";
            if (!(source.m_Transform.m_Parent is null))
            {
                root.m_Transform.position = source.m_Transform.position;
                root.m_Transform.rotation = source.m_Transform.rotation;
            }
            for (int i = 0; i < pairs.Count; i += 2)
            {
                CopyFields(pairs[i], pairs[i + 1], map, 0);
                if (pairs[i] is Behaviour b) ((Behaviour)pairs[i + 1]).m_Enabled = b.m_Enabled;
            }
            place?.Invoke(root.m_Transform);
            RefreshTree(root);
            return (Object)map[original];
        }

        static GameObject CloneObject(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> pairs)
        {
            GameObject go = new GameObject(source.m_Name, source.m_Transform is RectTransform);
            go.m_ActiveSelf = source.m_ActiveSelf;
            Transform from = source.m_Transform, to = go.m_Transform;
            to.m_LocalPosition = from.m_LocalPosition;
            to.m_LocalRotation = from.m_LocalRotation;
            to.m_LocalScale = from.m_LocalScale;
            if (!(parent is null)) { to.m_Parent = parent; parent.m_Children.Add(to); }
            map[source] = go;
            map[from] = to;
            pairs.Add(from);
            pairs.Add(to);
            foreach (Component c in source.m_Components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                pairs.Add(c);
                pairs.Add(copy);
            }
            foreach (Transform child in from.m_Children) CloneObject(child.m_GameObject, to, map, pairs);
            return go;
        }

        static bool IsEngineBase(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(Transform);
        }

        /// <summary>Copies public and [SerializeField] instance fields (not [NonSerialized]) of the type and its bases.</summary>
        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            for (Type t = from.GetType(); !IsEngineBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    object value = CopyValue(f.GetValue(from), f.FieldType, map, depth);
                    if (value != Skip) f.SetValue(to, value);
                }
        }

        /// <summary>The value as Unity's serializer would carry it over; Skip for what it does not serialize.</summary>
        static object CopyValue(object value, Type declared, Dictionary<object, object> map, int depth)
        {
            if (declared == typeof(object) || declared.IsInterface || typeof(Delegate).IsAssignableFrom(declared) || depth > 10) return Skip;
            // On the clone, a null field of a [Serializable] class, list or array stays null.
            // Unity's serializer has no null for these and gives an empty instance or an empty
            // collection.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsValueType || value is string) return value;
            if (value is UnityEventBase e) return e.ClonePersistent(x => map.TryGetValue(x, out object m) ? m : x);
            if (value is Array array)
            {
                Type element = t.GetElementType();
                if (array.Rank != 1) return Skip;
                Array copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item = CopyValue(array.GetValue(i), element, map, depth + 1);
                    if (item != Skip) copy.SetValue(item, i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = t.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    object c = CopyValue(item, element, map, depth + 1);
                    // Elements Unity does not serialize, such as object, interfaces or nested
                    // lists, still give a list of the same length here, with null in their slots.
                    // Unity leaves such a field at its default instead.
                    copy.Add(c == Skip ? null : c);
                }
                return copy;
            }
            if ((t.Attributes & TypeAttributes.Serializable) != 0 && !(t.Namespace ?? "").StartsWith("System"))
            {
                object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return Skip;
        }
    }
}
