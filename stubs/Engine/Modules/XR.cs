// Stand-in for the engine's XR subsystems: this machine has no XR device, so no input subsystem is ever found.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class SubsystemManager
    {
        public static void GetInstances<T>(List<T> subsystems) => subsystems.Clear();
    }
}

namespace UnityEngine.SubsystemsImplementation
{
    // Named only by a using line in the game.
    public abstract class SubsystemProvider
    {
    }
}

namespace UnityEngine.XR
{
    public enum TrackingOriginModeFlags { Unknown = 0 }

    public class XRInputSubsystemDescriptor
    {
        public string id { get; internal set; }
    }

    public class XRInputSubsystem
    {
        public XRInputSubsystemDescriptor SubsystemDescriptor { get; internal set; }
        public TrackingOriginModeFlags GetTrackingOriginMode() => TrackingOriginModeFlags.Unknown;
    }
}
