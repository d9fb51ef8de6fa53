// Stand-in for the engine's message calls: script methods found by name (private too) and called; exceptions are logged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Host
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
            // Parameterless overloads first: lifecycle messages and SendMessage without a value call those.
            return cache[(type, name)] = list.OrderBy(m => m.GetParameters().Length).ToArray();
        }

        internal static object Call(Object mb, string name) => Call(mb, name, null, out _);

        // Calls the message; an IEnumerator result of Start and the like runs as a coroutine.
        internal static object Call(Object mb, string name, object arg, out bool found)
        {
            found = false;
            var methods = Find(mb.GetType(), name);
            foreach (var m in methods)
            {
                var ps = m.GetParameters();
                object[] args;
                if (ps.Length == 0 && arg != null && Array.Exists(methods, o => o.GetParameters().Length == 1 && o.GetParameters()[0].ParameterType.IsInstanceOfType(arg))) continue;
                if (ps.Length == 0) args = null;
                else if (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)) args = new[] { arg };
                else if (arg == null && ps[0].HasDefaultValue) args = new[] { ps[0].DefaultValue };
                else continue;
                found = true;
                try { return m.Invoke(mb, args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, mb); }
                catch (Exception e) { Debug.LogException(e, mb); }
                return null;
            }
            return null;
        }

        internal static bool Has(MonoBehaviour mb, string name) => Find(mb.GetType(), name).Length > 0;

        // Lifecycle/SendMessage call: coroutine-returning methods are started as coroutines.
        internal static bool Send(MonoBehaviour mb, string name, object arg)
        {
            var r = Call(mb, name, arg, out bool found);
            if (r is IEnumerator e && !mb.destroyed) Coroutines.Start(mb, e, name);
            return found;
        }
    }
}
