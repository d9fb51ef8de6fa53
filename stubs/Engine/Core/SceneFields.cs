// Stand-in for the engine's scene loader: serialized fields of scene objects still null get what a blank scene would give them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Host
{
    public static class SceneFields
    {
        const int MaxDepth = 8;
        // Set by the host: component types that belong to a scene of their own, so no blank one is made elsewhere.
        public static Func<Type, bool> LeaveUnset;
        // Set by the host: fields the scene files leave unset, for the game to set at run time.
        public static Func<FieldInfo, bool> LeaveFieldUnset;

        public static void Fill(GameObject root)
        {
            bool was = World.building;
            World.building = true;
            try { FillTree(root, 0); }
            finally { World.building = was; }
            if (!was) World.RunDeferred();
        }

        // A blank ScriptableObject asset: lists, arrays, strings and plain classes as the engine would load them.
        internal static void FillAsset(Object asset) => FillObject(asset, null, 1);

        // A component carried by a live copy of a blank prefab: its fields filled as a blank scene's before its Awake.
        internal static Component Carry(GameObject go, Type type)
        {
            bool was = World.building;
            World.building = true;
            Component c;
            try { c = go.AddComponent(type); FillObject(c, go, 1); }
            finally { World.building = was; }
            if (!was) World.RunDeferred();
            return c;
        }

        static void FillTree(GameObject root, int depth)
        {
            foreach (var t in World.Subtree(root.transform))
                foreach (var c in t.gameObject.components.ToArray())
                    if (c.GetType().Assembly != Serial.Engine) FillObject(c, c.gameObject, depth);
        }

        // For the host's scene table: the lists of scene objects on the root's scripts (views, options, ...) hold count blank elements.
        public static void FillLists(GameObject root, int count)
        {
            foreach (var c in root.components.ToArray())
            {
                if (c.GetType().Assembly == Serial.Engine) continue;
                foreach (var f in Serial.Fields(c.GetType()))
                {
                    var e = Serial.ElementType(f.FieldType);
                    var list = f.GetValue(c) as IList;
                    if (e == null || (e != typeof(GameObject) && !typeof(Component).IsAssignableFrom(e)) || (list != null && list.Count > 0)) continue;
                    list = Serial.NewList(f.FieldType, f.FieldType.IsArray ? count : 0);
                    for (int i = 0; i < count; i++)
                    {
                        var v = Make(e, f.Name + i, c.gameObject, 1, c, true);
                        if (f.FieldType.IsArray) list[i] = v; else list.Add(v);
                    }
                    f.SetValue(c, list);
                }
            }
        }

        static void FillObject(object target, GameObject owner, int depth)
        {
            foreach (var f in Serial.Fields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                // A reference hidden from the inspector is never set in a scene: the game assigns it at run time.
                if ((f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)) && f.IsDefined(typeof(HideInInspector), false)) continue;
                if (LeaveFieldUnset != null && LeaveFieldUnset(f)) continue;
                try
                {
                    var v = Make(f.FieldType, f.Name, owner, depth, target);
                    if (v != null) f.SetValue(target, v);
                }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static object Make(Type type, string fieldName, GameObject owner, int depth, object self, bool fresh = false)
        {
            if (type == typeof(string)) return "";
            if (Serial.ElementType(type) != null) return Serial.NewList(type, 0);
            if (Serial.IsPlainSerializable(type))
            {
                if (depth >= MaxDepth) return null;
                var v = Serial.New(type);
                FillObject(v, owner, depth + 1);
                return v;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (owner == null) return null;
                // A prefab field refers to an asset, not to an object of the scene: a blank prefab.
                if (fieldName.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 && !type.IsAbstract && type != typeof(Transform))
                {
                    var prefab = new GameObject(fieldName, true, type == typeof(RectTransform) || owner.transform is RectTransform) { placeholder = true };
                    return type == typeof(GameObject) ? prefab : typeof(Transform).IsAssignableFrom(type) ? prefab.transform : (object)prefab.AddComponent(type);
                }
                if (type != typeof(GameObject) && !typeof(Transform).IsAssignableFrom(type) && !fresh)
                {
                    // A blank engine component made for one field (a text, an image) is not another field's, nor is a blank
                    // game script that a script holds in several fields or a list (an input, an option, a button);
                    // any other game script made blank is the scene's one instance of it. A transform field, like a GameObject
                    // field, is an object of its own, since every object has a transform.
                    var same = SceneObjects(owner).Where(g => !g.blank || type.Assembly != Serial.Engine && !Several(type)).SelectMany(g => g.components).Where(c => !c.destroyed && c != self && type.IsInstanceOfType(c)).Take(2).ToList();
                    if (same.Count == 1) return same[0];
                }
                if (LeaveUnset != null && LeaveUnset(type)) return null;
                // The depth bound stops game scripts and objects; an engine component is a leaf and is always made.
                if ((depth >= MaxDepth && (type == typeof(GameObject) || type.Assembly != Serial.Engine)) || type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour)) return null;
                var child = new GameObject(fieldName, false, type == typeof(RectTransform) || owner.transform is RectTransform);
                child.blank = true;
                child.transform.SetParent(owner.transform, false);
                // A blank UI element fills its parent.
                if (child.transform is RectTransform rt) { rt.anchorMin = Vector2.zero; rt.anchorMax = Vector2.one; rt.sizeDelta = Vector2.zero; }
                if (type == typeof(GameObject)) return child;
                if (typeof(Transform).IsAssignableFrom(type)) return child.transform;
                var comp = child.AddComponent(type);
                // The component and the ones it requires get their serialized fields.
                foreach (var c in child.components.ToArray())
                    if (c.GetType().Assembly != Serial.Engine) FillObject(c, child, depth + 1);
                return comp;
            }
            if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var asset = (Object)Activator.CreateInstance(type);
                asset.name = fieldName;
                if (asset is ScriptableObject && depth < MaxDepth) FillObject(asset, owner, depth + 1);
                return asset;
            }
            return null;
        }

        // The game scripts that a script or serializable class of their assembly holds in two fields or in a list.
        static readonly Dictionary<Assembly, HashSet<Type>> several = new Dictionary<Assembly, HashSet<Type>>();
        static bool Several(Type type)
        {
            if (!several.TryGetValue(type.Assembly, out var set))
                several[type.Assembly] = set = new HashSet<Type>(type.Assembly.GetTypes()
                    .Where(t => typeof(Object).IsAssignableFrom(t) || Serial.IsPlainSerializable(t)).SelectMany(t => Serial.Fields(t)
                    .SelectMany(f => Serial.ElementType(f.FieldType) is Type e ? new[] { e, e } : new[] { f.FieldType })
                    .GroupBy(e => e).Where(g => g.Count() > 1).Select(g => g.Key)));
            return set.Contains(type);
        }

        static IEnumerable<GameObject> SceneObjects(GameObject owner)
        {
            var handle = owner.transform.root.gameObject.sceneHandle;
            return World.objects.Where(g => !g.destroyed && g.transform.root.gameObject.sceneHandle == handle).ToArray();
        }
    }
}
