// Stand-in for the engine's Android bridge: on the desktop player every Java call does nothing and returns a default (an empty string for strings).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public T GetStatic<T>(string fieldName) => Default<T>();
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => Default<T>();
        public void Dispose() { }

        static T Default<T>() => typeof(T) == typeof(string) ? (T)(object)"" : default;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread() => 0;
    }
}

namespace UnityEngine.Android
{
    // Named only by a using line in the game.
    public struct Permission
    {
    }
}
