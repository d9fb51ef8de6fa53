/*
 * Converts SimpleJSON trees into typed C# values by reflection. Parse recurses on the target type:
 * arrays, List<T> and Dictionary<,> are filled element by element, and primitives read the node's
 * typed accessors. Other types are built with a parameterless constructor. They then parse
 * themselves through IParseable or get public fields filled from matching keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using SimpleJSON;
using System.Reflection;


public class NotSoSimpleJSON : MonoBehaviour
{
	/// <summary>
	/// Lets a type take over its own parsing. Parse then skips field matching for it.
	/// </summary>
	public interface IParseable
	{
		void Parse(JSONNode json);
	}
	
    public static T Parse<T>(string s)
    {
        return (T)Parse(typeof(T), JSON.Parse(s));
    }
    public static T Parse<T>(JSONNode json)
    {
        return (T)Parse(typeof(T), json);
    }
    public static object Parse(Type t, JSONNode json)
    {
        // Container cases return null when the node is not of the matching JSON kind.
        if (t.IsArray)
        {
            JSONArray ja = json.AsArray;
            if (ja == null)
                return null;
            Type elemType = t.GetElementType();
            Array arr = Array.CreateInstance(elemType, ja.Count);
            for (int i = 0; i < ja.Count; ++i)
            {
                arr.SetValue(Parse(elemType, ja[i]), i);
            }
            return arr;
        }
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            JSONArray ja = json.AsArray;
            if (ja == null)
                return null;
            object list = Activator.CreateInstance(t);
            Type elemType = t.GetGenericArguments()[0];
            MethodInfo methodAdd = t.GetMethod("Add", new Type[] { elemType });
            for (int i = 0; i < ja.Count; ++i)
            {
                methodAdd.Invoke(list, new object[] { Parse(elemType, ja[i]) });
            }
            return list;
        }
        if (t == typeof(string))
        {
            return json.Value;
        }
        if (t == typeof(bool))
        {
            return json.AsBool;
        }
        if (t == typeof(int))
        {
            return json.AsInt;
        }
        if (t == typeof(long))
        {
            // Long values are read through the int accessor.
            return (long)json.AsInt;
        }
        if (t == typeof(float))
        {
            return json.AsFloat;
        }
        if (t == typeof(double))
        {
            return json.AsDouble;
        }
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
        {
            JSONObject jo = json.AsObject;
            if (jo == null)
                return null;
            object dict = Activator.CreateInstance(t);
            Type[] elemTypes = t.GetGenericArguments();
            MethodInfo methodAdd = t.GetMethod("Add", new Type[] { elemTypes[0], elemTypes[1] });
            foreach (var kv in json.AsObject)
            {
                // Each key string is run through JSON.Parse and then converted to the key type,
                // like any value.
                methodAdd.Invoke(dict, new object[] { Parse(elemTypes[0], JSON.Parse(kv.Key)), Parse(elemTypes[1], kv.Value) });
            }
            return dict;
        }
        // object
        {
            JSONObject jo = json.AsObject;
            if (jo == null)
                return null;
            // The type needs a public parameterless constructor, since Activator.CreateInstance
            // throws otherwise.
            object o = Activator.CreateInstance(t);
            if (o is IParseable)
                (o as IParseable).Parse(json);
            else
                foreach (var kv in json.AsObject)
                {
                    // Keys must match public field names exactly. Keys with no matching field are
                    // ignored, and properties are never set.
                    FieldInfo fi = t.GetField(kv.Key);
                    if (fi != null)
                        fi.SetValue(o, Parse(fi.FieldType, kv.Value));
                }
            return o;
        }
    }

	// Use this for initialization
	void Start () {
        Debug.Log(Parse<int[]>("[1,2,3]"));

    }

	// Update is called once per frame
	void Update () {
	
	}
}
