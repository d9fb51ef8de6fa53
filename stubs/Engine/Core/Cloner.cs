// Stand-in for the engine's Instantiate: clones a GameObject tree with its components; references into the tree point into the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Host
{
    internal static class Cloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, bool place = false,
            Vector3 position = default, Quaternion rotation = default)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var created = new List<Component>();
            var root = CloneTree(srcGo.transform, map, created);
            root.name = srcGo.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component src) CopyFields(src, pair.Value, map, src.GetType().Assembly == Serial.Engine);
            if (parent != null) root.transform.SetParent(parent, false);
            if (place) { root.transform.position = position; root.transform.rotation = rotation; }
            else if (parent != null && worldPositionStays)
            {
                // Only position and rotation get back their world values, and the local scale is
                // copied as is, unlike Unity, which also keeps the world scale when
                // worldPositionStays is true.
                root.transform.position = srcGo.transform.position;
                root.transform.rotation = srcGo.transform.rotation;
            }
            // A copy of a blank prefab: its components get their serialized fields as a blank scene object's, before Awake.
            if (srcGo.placeholder) SceneFields.Fill(root);
            foreach (var c in created) World.Added(c);
            return map[original];
        }

        static GameObject CloneTree(Transform src, Dictionary<Object, Object> map, List<Component> created)
        {
            var go = new GameObject(src.name, false, src is RectTransform) { placeholder = src.gameObject.placeholder };
            map[src.gameObject] = go;
            map[src] = go.transform;
            go.tag = src.gameObject.tag;
            go.layer = src.gameObject.layer;
            if (!src.gameObject.activeSelf) go.SetActive(false);
            go.transform.localPosition = src.localPosition;
            go.transform.localRotation = src.localRotation;
            go.transform.localScale = src.localScale;
            foreach (var c in src.gameObject.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Serial.New(c.GetType());
                nc.gameObject = go;
                if (c is Behaviour b) ((Behaviour)nc).SetEnabledSilently(b.enabled);
                go.components.Add(nc);
                map[c] = nc;
                created.Add(nc);
            }
            foreach (var child in src.children)
                CloneTree(child, map, created).transform.SetParent(go.transform, false);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, bool allFields)
        {
            if (!allFields)
            {
                foreach (var f in Serial.Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map, 0));
                return;
            }
            for (var t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(Transform)
                 && t != typeof(Object) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                    if (!f.IsInitOnly) f.SetValue(dst, t.Assembly == Serial.Engine ? CopyShallow(f.GetValue(src), map)
                        : Serial.Fields(t).Contains(f) ? Copy(f.GetValue(src), map, 0) : f.GetValue(dst));
        }

        static object CopyShallow(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is IList list && Serial.ElementType(v.GetType()) != null) return Copy(list, map, 0);
            // Serializable classes (a button's click event, ...) are the clone's own, as the engine copies them.
            if (v != null && !v.GetType().IsValueType && Serial.IsPlainSerializable(v.GetType())) return Copy(v, map, 0);
            return v;
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case IList list when Serial.ElementType(v.GetType()) != null:
                    var copy = Serial.NewList(v.GetType(), list.Count);
                    for (int i = 0; i < list.Count; i++)
                    {
                        var e = Copy(list[i], map, depth + 1);
                        if (copy is Array a) a.SetValue(e, i); else copy.Add(e);
                    }
                    return copy;
            }
            var t = v.GetType();
            if (t.IsValueType || !Serial.IsPlainSerializable(t) || depth > 7) return v;
            var n = Serial.New(t);
            if (t.Assembly != Serial.Engine)
                foreach (var f in Serial.Fields(t)) f.SetValue(n, Copy(f.GetValue(v), map, depth + 1));
            else // an engine class keeps its state in private fields
                for (var b = t; b != null && b != typeof(object); b = b.BaseType)
                    foreach (var f in b.GetFields(Declared))
                        if (!f.IsInitOnly) f.SetValue(n, Copy(f.GetValue(v), map, depth + 1));
            return n;
        }
    }
}
