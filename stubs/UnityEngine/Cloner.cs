// Stand-in for the engine's Instantiate: copies a whole hierarchy with its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            GameObject copy = CopyObjects(source, null, map, made);
            copy.objectName = source.objectName + "(Clone)";
            foreach (var pair in map.ToList()) { if (pair.Key is Component c) { CopyFields(c, (Component)pair.Value, map); } }
            // The copies wake once the whole hierarchy is there, as the engine does.
            foreach (GameObject g in made)
            {
                if (!g.activeInHierarchy) { continue; }
                foreach (Component c in g.components.ToList()) { EngineHost.Wake(c); }
            }
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
        {
            GameObject g = new GameObject(source.objectName, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            g.active = source.active;
            g.layer = source.layer;
            made.Add(g);
            map[source] = g;
            map[source.transform] = g.transform;
            if (parent != null) { g.transform.parentTransform = parent; parent.children.Add(g.transform); }
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) { continue; }
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.owner = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children) { CopyObjects(child.gameObject, g.transform, map, made); }
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engineType = true;
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.GetCustomAttribute<NonSerializedAttribute>() != null) { continue; }
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) { continue; }
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) { return map.TryGetValue(o, out Object mapped) ? mapped : o; }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) { copy.SetValue(CopyValue(array.GetValue(i), map), i); }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) { copy.Add(CopyValue(item, map)); }
                return copy;
            }
            // Any other reference is shared with the original in this stub. That includes an
            // instance of a [Serializable] class or a Dictionary. Unity instead gives the copy its
            // own serialized copy, or a fresh value for a type it does not serialize.
            return value;
        }
    }
}
