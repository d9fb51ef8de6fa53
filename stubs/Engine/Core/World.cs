// Stand-in for the engine's object world: the live objects, their lifecycle messages and end-of-frame destruction.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Host
{
    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, double time)> pendingDestroy = new List<(Object, double)>();
        internal static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        internal static bool building;
        internal static int activeScene = 1;

        internal static void Register(GameObject go)
        {
            go.sceneHandle = activeScene;
            objects.Add(go);
        }

        internal static IEnumerable<MonoBehaviour> Scripts(GameObject go) =>
            go.components.OfType<MonoBehaviour>().Where(m => !m.destroyed).ToArray();

        // A component added to a live object: Awake and OnEnable at once (deferred while a scene is built).
        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.gameObject.isAsset) return;
            if (building) { deferred.Add(mb); return; }
            if (c.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Call(mb, "Awake");
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            }
            if (mb.enabled) Messages.Call(mb, "OnEnable");
        }

        internal static void RunDeferred()
        {
            var list = deferred.ToArray();
            deferred.Clear();
            foreach (var mb in list) if (!mb.awoken) Wake(mb);
        }

        // activeInHierarchy of go flipped: its scripts and those of its active children get Awake/OnEnable or OnDisable, parents first.
        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (go.isAsset || building) return;
            foreach (var mb in Scripts(go))
            {
                if (nowActive) Wake(mb);
                else if (mb.awoken && mb.enabled) Messages.Call(mb, "OnDisable");
            }
            if (!nowActive) Coroutines.StopAll(go);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, nowActive);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || b.gameObject == null || !b.gameObject.activeInHierarchy || building) return;
            if (!mb.awoken) { Wake(mb); return; }
            Messages.Call(mb, b.enabled ? "OnEnable" : "OnDisable");
        }

        internal static List<Transform> Subtree(Transform root)
        {
            var list = new List<Transform> { root };
            for (int i = 0; i < list.Count; i++) list.AddRange(list[i].children);
            return list;
        }

        internal static void SwapToRect(GameObject go)
        {
            var old = go.transform;
            var rt = new RectTransform { gameObject = go };
            rt.parentT = old.parentT;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            foreach (var c in old.children) { rt.children.Add(c); c.parentT = rt; }
            rt.localPosition = old.localPosition;
            rt.localRotation = old.localRotation;
            rt.localScale = old.localScale;
            go.components[0] = rt;
            old.destroyed = true;
        }

        internal static void EndOfFrameDestroy()
        {
            var due = pendingDestroy.Where(p => p.time <= Time.gameTime + 1e-5).ToList();
            pendingDestroy.RemoveAll(p => p.time <= Time.gameTime + 1e-5);
            foreach (var p in due) DestroyNow(p.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            // A Transform destroys its whole GameObject here, whereas Unity refuses to destroy a
            // Transform component, logs an error and leaves the object alive.
            if (obj is GameObject go) DestroyObject(go);
            else if (obj is Transform t) DestroyObject(t.gameObject);
            else if (obj is Component c) DestroyComponent(c, true);
            else obj.destroyed = true;
        }

        static void DestroyObject(GameObject go)
        {
            if (go.destroyed) return;
            var tree = Subtree(go.transform);
            bool active = go.activeInHierarchy;
            foreach (var t in tree)
                foreach (var mb in Scripts(t.gameObject))
                    if (active && t.gameObject.activeInHierarchy && mb.awoken && mb.enabled) Messages.Call(mb, "OnDisable");
            foreach (var t in tree)
                foreach (var mb in Scripts(t.gameObject))
                    if (mb.awoken) Messages.Call(mb, "OnDestroy");
            go.transform.parentT?.children.Remove(go.transform);
            foreach (var t in tree)
            {
                foreach (var c in t.gameObject.components) Kill(c);
                t.gameObject.destroyed = true;
                objects.Remove(t.gameObject);
            }
        }

        static void DestroyComponent(Component c, bool message)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb && message && mb.awoken)
            {
                if (mb.enabled && mb.gameObject.activeInHierarchy) Messages.Call(mb, "OnDisable");
                Messages.Call(mb, "OnDestroy");
            }
            c.gameObject?.components.Remove(c);
            Kill(c);
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); Invokes.Cancel(mb, null); }
        }

        // Destroys everything at once, without messages (EngineLoop.Reset).
        internal static void Clear()
        {
            foreach (var go in objects.ToArray())
            {
                foreach (var c in go.components) Kill(c);
                go.destroyed = true;
            }
            objects.Clear();
            pendingDestroy.Clear();
            deferred.Clear();
            building = false;
        }
    }
}
