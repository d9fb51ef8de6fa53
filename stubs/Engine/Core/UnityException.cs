// Stand-in for the engine's UnityException, the exception the game throws and catches for its own errors.
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
