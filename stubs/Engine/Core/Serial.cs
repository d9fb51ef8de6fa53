// Stand-in for the engine's serialization rules: which fields it keeps (used by Instantiate, scene fields and JsonUtility).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Host
{
    internal static class Serial
    {
        internal static readonly Assembly Engine = typeof(Object).Assembly;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        // Serialized fields of a type, base classes first (public or [SerializeField], not static/readonly/[NonSerialized]).
        internal static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out var found)) return found;
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject)
                 && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(ValueType); t = t.BaseType)
                chain.Insert(0, t);
            var list = new List<FieldInfo>();
            // Fields marked only [SerializeReference] are not picked up, and interface or abstract
            // field types are rejected, whereas Unity serializes such fields by reference.
            foreach (var t in chain)
                foreach (var f in t.GetFields(Declared))
                    if (!f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute))
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && CanSerialize(f.FieldType))
                        list.Add(f);
            return cache[type] = list.ToArray();
        }

        internal static bool IsPlainSerializable(Type t) =>
            !typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && t.Assembly != typeof(object).Assembly
            && (t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Assembly == Engine))
            && !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !typeof(Delegate).IsAssignableFrom(t);

        internal static Type ElementType(Type t) =>
            t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        internal static bool CanSerialize(Type t)
        {
            var e = ElementType(t);
            if (e != null) return ElementType(e) == null && CanSerialize(e);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsPlainSerializable(t);
        }

        // A new instance the way the engine's deserializer makes one: the parameterless constructor if any, else a blank object.
        internal static object New(Type t) =>
            t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        internal static IList NewList(Type listType, int count) =>
            listType.IsArray ? Array.CreateInstance(listType.GetElementType(), count) : (IList)Activator.CreateInstance(listType);
    }
}
