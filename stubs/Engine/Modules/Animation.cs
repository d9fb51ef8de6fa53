// Stand-in for the engine's animation module: animators keep parameters and the state last played; nothing moves.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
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
        public string name;
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;
        public int nameHash => Animator.StringToHash(name);
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public int fullPathHash => stateName == null ? 0 : Animator.StringToHash(FullName);
        public int shortNameHash => stateName == null ? 0 : Animator.StringToHash(stateName.Substring(stateName.LastIndexOf('.') + 1));
        public int nameHash => fullPathHash;
        public bool IsName(string name) => stateName != null && (name == FullName || name == stateName.Substring(stateName.LastIndexOf('.') + 1));
        string FullName => stateName.Contains('.') ? stateName : "Base Layer." + stateName;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip => null;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, AnimatorControllerParameter> parameterTable = new Dictionary<int, AnimatorControllerParameter>();
        readonly Dictionary<int, object> values = new Dictionary<int, object>();
        readonly Dictionary<int, string> stateNames = new Dictionary<int, string>();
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
            int id = StringToHash(name);
            if (!parameterTable.ContainsKey(id)) parameterTable[id] = new AnimatorControllerParameter { name = name, type = type };
            values[id] = value;
        }
        void Set(int id, object value) => values[id] = value;
        T Get<T>(int id) => values.TryGetValue(id, out var v) && v is T t ? t : default;

        public void SetBool(string name, bool value) => Set(name, AnimatorControllerParameterType.Bool, value);
        public void SetBool(int id, bool value) => Set(id, value);
        public bool GetBool(string name) => Get<bool>(StringToHash(name));
        public bool GetBool(int id) => Get<bool>(id);
        public void SetInteger(string name, int value) => Set(name, AnimatorControllerParameterType.Int, value);
        public void SetInteger(int id, int value) => Set(id, value);
        public int GetInteger(string name) => Get<int>(StringToHash(name));
        public void SetFloat(string name, float value) => Set(name, AnimatorControllerParameterType.Float, value);
        public void SetFloat(int id, float value) => Set(id, value);
        public float GetFloat(string name) => Get<float>(StringToHash(name));
        public void SetTrigger(string name) => Set(name, AnimatorControllerParameterType.Trigger, true);
        public void SetTrigger(int id) => Set(id, true);
        public void ResetTrigger(string name) => Set(name, AnimatorControllerParameterType.Trigger, false);
        public void ResetTrigger(int id) => Set(id, false);

        public void Play(string stateName) => currentState = stateName;
        public void Play(string stateName, int layer) => currentState = stateName;
        public void Play(string stateName, int layer, float normalizedTime) => currentState = stateName;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { stateName = currentState };
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];
        public void SetLayerWeight(int layerIndex, float weight) { }
        public void StopPlayback() { }
    }

    public class AnimationState
    {
        readonly Animation owner;
        float elapsed;
        double lastSeen;
        internal bool playing;

        internal AnimationState(Animation owner, string name, AnimationClip clip)
        {
            this.owner = owner;
            this.name = name;
            this.clip = clip;
        }

        public string name { get; }
        public AnimationClip clip { get; }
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
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return true;
                return time < length;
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
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        GradientColorKey[] colors = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] alphas = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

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
