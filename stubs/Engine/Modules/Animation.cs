// Stand-in for the engine's animation module: animators keep their parameters and the state last played (no controller runs), legacy animations time their states; gradients evaluate for real.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, PingPong = 4 }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class RuntimeAnimatorController : Object
    {
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
    }

    public class AnimationClip : Object
    {
    }

    public class AnimatorControllerParameter
    {
        /// <summary>
        /// This is internal here, so game code cannot read it, unlike the engine, where name is a
        /// public property.
        /// </summary>
        internal string name;
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;
    }

    // No controller runs: the state is the one last named to Animator.Play ("Layer.State", or a state of "Base Layer").
    public struct AnimatorStateInfo
    {
        internal string stateName;
        public int fullPathHash => stateName == null ? 0 : Animator.StringToHash(FullName);
        public int nameHash => fullPathHash;
        public int shortNameHash => stateName == null ? 0 : Animator.StringToHash(stateName.Substring(stateName.LastIndexOf('.') + 1));
        public bool IsName(string name) => stateName != null && (name == FullName || name == stateName.Substring(stateName.LastIndexOf('.') + 1));
        string FullName => stateName.Contains('.') ? stateName : "Base Layer." + stateName;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip => null;
    }

    // Keeps the parameters the game sets (the parameter list holds those set so far) and the state last played.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, AnimatorControllerParameter> parameterTable = new Dictionary<string, AnimatorControllerParameter>();
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        string currentState;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        // The engine's hash is a CRC32 of the name.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }

        public AnimatorControllerParameter[] parameters => parameterTable.Values.ToArray();

        void Set(string name, AnimatorControllerParameterType type, object value)
        {
            // A parameter the stub has not seen is added with the type of this first call. The
            // engine instead warns that the parameter does not exist and changes nothing.
            if (!parameterTable.ContainsKey(name)) parameterTable[name] = new AnimatorControllerParameter { name = name, type = type };
            values[name] = value;
        }
        T Get<T>(string name) => values.TryGetValue(name, out var v) && v is T t ? t : default;

        public void SetBool(string name, bool value) => Set(name, AnimatorControllerParameterType.Bool, value);
        public bool GetBool(string name) => Get<bool>(name);
        public bool IsInTransition(int layerIndex) => false; // no controller, so no transitions
        public void SetInteger(string name, int value) => Set(name, AnimatorControllerParameterType.Int, value);
        public int GetInteger(string name) => Get<int>(name);
        public void SetFloat(string name, float value) => Set(name, AnimatorControllerParameterType.Float, value);
        public void SetTrigger(string name) => Set(name, AnimatorControllerParameterType.Trigger, true);
        public void ResetTrigger(string name) => Set(name, AnimatorControllerParameterType.Trigger, false);

        public void Play(string stateName) => currentState = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { stateName = currentState };
        /// <summary>
        /// Always empty, unlike the engine, which lists the clips playing on the layer.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];
        /// <summary>
        /// The weight is ignored, unlike the engine, which applies it to the layer.
        /// </summary>
        public void SetLayerWeight(int layerIndex, float weight) { }
        public void StopPlayback() { }
    }

    public class AnimationState
    {
        readonly Animation owner;
        float elapsed;
        double lastSeen;
        internal bool playing;

        internal readonly string name;

        internal AnimationState(Animation owner, string name, AnimationClip clip)
        {
            this.owner = owner;
            this.name = name;
            this.clip = clip;
        }

        public AnimationClip clip { get; }
        /// <summary>
        /// Always 0 here, where the engine gives the clip's length. Running below therefore holds
        /// for a playing state only in PingPong mode or while its time is below zero, and Play of
        /// any other state leaves isPlaying false.
        /// </summary>
        public float length => 0f;
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }

        // Time advances with game time at the state's speed while the state plays.
        public float time
        {
            get { Advance(); return elapsed; }
            set { Advance(); elapsed = value; }
        }

        internal void Start() { elapsed = 0f; lastSeen = Time.time; playing = true; }

        internal bool Running
        {
            get
            {
                if (!playing) return false;
                var mode = wrapMode == WrapMode.Default ? owner.wrapMode : wrapMode;
                return mode == WrapMode.PingPong || time < length;
            }
        }

        void Advance()
        {
            double now = Time.time;
            if (playing) elapsed += (float)(now - lastSeen) * speed;
            lastSeen = now;
        }
    }

    public class Animation : Behaviour
    {
        readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }

        // A state the component does not hold yet is made on first use, with a blank clip of that name.
        public AnimationState this[string name]
        {
            get
            {
                var s = states.Find(x => x.name == name);
                // The engine returns null for an unknown name instead.
                if (s == null) states.Add(s = new AnimationState(this, name, new AnimationClip { name = name }));
                return s;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(x => x.name == newName);
            states.Add(new AnimationState(this, newName, clip));
        }

        public bool isPlaying => states.Any(s => s.Running);

        public bool Play() => Play(clip != null ? clip.name : "");
        /// <summary>
        /// Always returns true, even for a name no clip was added under, whereas the engine returns
        /// false when it has nothing to play.
        /// </summary>
        public bool Play(string animation)
        {
            foreach (var s in states) s.playing = false;
            this[animation].Start();
            return true;
        }

        public void Stop()
        {
            foreach (var s in states) s.playing = false;
        }
    }

    public class AnimationCurve
    {
        readonly List<(float time, float value)> keys = new List<(float, float)>();

        public int AddKey(float time, float value)
        {
            int i = keys.FindIndex(k => k.time >= time);
            if (i >= 0 && keys[i].time == time) return -1;
            if (i < 0) i = keys.Count;
            keys.Insert(i, (time, value));
            return i;
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
    }

    [Serializable]
    public class Gradient
    {
        GradientColorKey[] colors = { new GradientColorKey { color = Color.white, time = 0f }, new GradientColorKey { color = Color.white, time = 1f } };
        GradientAlphaKey[] alphas = { new GradientAlphaKey { alpha = 1f, time = 0f }, new GradientAlphaKey { alpha = 1f, time = 1f } };

        public GradientColorKey[] colorKeys { get => (GradientColorKey[])colors.Clone(); set => colors = value.OrderBy(k => k.time).ToArray(); }
        public GradientAlphaKey[] alphaKeys { get => (GradientAlphaKey[])alphas.Clone(); set => alphas = value.OrderBy(k => k.time).ToArray(); }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        // Blend mode: linear between the neighbouring keys, the end keys' values held outside them.
        public Color Evaluate(float time)
        {
            Color c = Blend(colors.Select(k => (k.time, k.color)).ToArray(), time, Color.white, Color.Lerp);
            c.a = Blend(alphas.Select(k => (k.time, k.alpha)).ToArray(), time, 1f, Mathf.Lerp);
            return c;
        }

        static T Blend<T>((float time, T value)[] keys, float t, T none, Func<T, T, float, T> lerp)
        {
            if (keys.Length == 0) return none;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (t <= keys[i].time)
                {
                    float span = keys[i].time - keys[i - 1].time;
                    return lerp(keys[i - 1].value, keys[i].value, span > 0f ? (t - keys[i - 1].time) / span : 1f);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
