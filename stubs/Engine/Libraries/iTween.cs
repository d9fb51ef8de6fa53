// Stands in for the iTween tweening library (global iTween component driven by Hashtable arguments).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each tween is its own iTween component added to the tweened object. The static calls gather
/// Hashtable arguments, replace a conflicting tween and read time, delay, loop and ease. Update
/// then reads the start and end after the delay, applies the eased fraction each frame and sends
/// onstart, onupdate and oncomplete messages. Unlike iTween, keys such as islocal, space and
/// ignoretimescale are ignored, so positions are world positions and time always follows
/// Time.deltaTime.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum LoopType { none, loop, pingPong }

    /// <summary>
    /// Only one ease is named here, unlike iTween's full EaseType list; other eases can still be
    /// passed by name as strings.
    /// </summary>
    public enum EaseType { easeInOutSine }

    enum Kind { Move, Rotate, Scale, Value }

    Kind kind;
    string method;
    Dictionary<string, object> args;
    float duration, delay, elapsed, percent;
    bool started, reverse, stopped;
    LoopType loop;
    Func<float, float> ease;

    // Move/scale/rotate: start and end of the tween; path points for a path move.
    Vector3 from, to, lastOffset;
    Vector3[] path;
    bool orientToPath;
    float lookTime;
    string axis;
    object valueFrom, valueTo;

    /// <summary>
    /// An odd count drops the last lone value here, whereas iTween logs an error and returns null.
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Move, "to");
    public static void MoveBy(GameObject target, Hashtable args) => Launch(target, args, Kind.Move, "by");
    public static void MoveFrom(GameObject target, Hashtable args) => Launch(target, args, Kind.Move, "from");
    public static void RotateBy(GameObject target, Hashtable args) => Launch(target, args, Kind.Rotate, "by");
    public static void ScaleBy(GameObject target, Hashtable args) => Launch(target, args, Kind.Scale, "by");
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Scale, "to");
    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Value, "to");

    // Called every frame by its caller: moves a step toward the position, arriving in about "time" seconds.
    public static void MoveUpdate(GameObject target, Hashtable args)
    {
        // This steps with a plain Lerp, whereas iTween's MoveUpdate smooths the move with
        // SmoothDamp.
        var a = Keys(args);
        float time = a.TryGetValue("time", out var t) ? Convert.ToSingle(t) : 1f;
        Vector3 goal = TargetVector(a, target.transform.position, "position");
        float step = time <= 0f ? 1f : Mathf.Clamp01(Time.deltaTime / time);
        target.transform.position = Vector3.Lerp(target.transform.position, goal, step);
    }

    public static void Stop(GameObject target)
    {
        foreach (var tween in target.GetComponents<iTween>()) tween.Dispose();
    }

    public static void Pause(GameObject target)
    {
        foreach (var tween in target.GetComponents<iTween>()) tween.enabled = false;
    }

    public static void Resume(GameObject target)
    {
        foreach (var tween in target.GetComponents<iTween>()) tween.enabled = true;
    }

    public static int Count(GameObject target)
    {
        int count = 0;
        foreach (var tween in target.GetComponents<iTween>()) if (!tween.stopped) count++;
        return count;
    }

    // Draws the path as an editor gizmo; nothing is drawn here.
    public static void DrawPath(Transform[] path) { }

    static Dictionary<string, object> Keys(Hashtable table)
    {
        var a = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry e in table) a[e.Key.ToString()] = e.Value;
        return a;
    }

    static void Launch(GameObject target, Hashtable table, Kind kind, string method)
    {
        var a = Keys(table);
        // A running tween of the same kind and method is replaced, unless it was started with the same arguments.
        foreach (var other in target.GetComponents<iTween>())
        {
            if (other.stopped || other.kind != kind || other.method != method || kind == Kind.Value) continue;
            if (SameArgs(other.args, a)) return;
            other.Dispose();
        }
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.method = method;
        tween.args = a;
        tween.Configure();
    }

    static bool SameArgs(Dictionary<string, object> x, Dictionary<string, object> y)
    {
        if (x.Count != y.Count) return false;
        foreach (var pair in y)
            if (!x.TryGetValue(pair.Key, out var v) || !Equals(v, pair.Value)) return false;
        return true;
    }

    void Configure()
    {
        duration = args.TryGetValue("time", out var t) ? Convert.ToSingle(t) : 1f;
        delay = args.TryGetValue("delay", out var d) ? Convert.ToSingle(d) : 0f;
        loop = args.TryGetValue("looptype", out var l)
            ? (l is LoopType lt ? lt : (LoopType)Enum.Parse(typeof(LoopType), l.ToString(), true))
            : LoopType.none;
        ease = Ease(args.TryGetValue("easetype", out var e) ? e.ToString() : "easeOutExpo");
        orientToPath = args.TryGetValue("orienttopath", out var o) && Convert.ToBoolean(o);
        lookTime = args.TryGetValue("looktime", out var lk) ? Convert.ToSingle(lk) : 0f;
        axis = args.TryGetValue("axis", out var ax) ? ax.ToString() : null;
    }

    // Reads the start and end values when the tween begins (after its delay), as the object is then.
    void Begin()
    {
        started = true;
        Transform tr = transform;
        switch (kind)
        {
            case Kind.Move:
                if (method == "by")
                {
                    from = Vector3.zero;
                    to = TargetVector(args, Vector3.zero, "amount");
                }
                else if (args.TryGetValue("path", out var p))
                {
                    var points = new List<Vector3>();
                    if (p is Transform[] transforms) foreach (var pt in transforms) points.Add(pt.position);
                    else points.AddRange((Vector3[])p);
                    if (points[0] != tr.position) points.Insert(0, tr.position);
                    path = points.ToArray();
                }
                else
                {
                    from = tr.position;
                    to = TargetVector(args, tr.position, "position");
                    if (method == "from") { (from, to) = (to, from); tr.position = from; }
                }
                break;
            case Kind.Rotate:
                from = Vector3.zero;
                to = TargetVector(args, Vector3.zero, "amount") * 360f;
                break;
            case Kind.Scale:
                from = tr.localScale;
                if (method == "by")
                {
                    Vector3 amount = TargetVector(args, Vector3.one, "amount");
                    to = new Vector3(from.x * amount.x, from.y * amount.y, from.z * amount.z);
                }
                else to = TargetVector(args, tr.localScale, "scale");
                break;
            case Kind.Value:
                valueFrom = args["from"];
                valueTo = args["to"];
                break;
        }
        if (args.TryGetValue("speed", out var s) && !args.ContainsKey("time"))
            duration = Length() / Convert.ToSingle(s);
        Send("onstart", Param("onstartparams"));
    }

    // A Vector3 from the key (a Vector3 or a Transform's position) or from x/y/z keys over a base value.
    static Vector3 TargetVector(Dictionary<string, object> a, Vector3 baseValue, string key)
    {
        if (a.TryGetValue(key, out var v)) return v is Transform t ? t.position : (Vector3)v;
        if (a.TryGetValue("x", out var x)) baseValue.x = Convert.ToSingle(x);
        if (a.TryGetValue("y", out var y)) baseValue.y = Convert.ToSingle(y);
        if (a.TryGetValue("z", out var z)) baseValue.z = Convert.ToSingle(z);
        return baseValue;
    }

    float Length()
    {
        if (path == null) return Vector3.Distance(from, to);
        float length = 0f;
        for (int i = 1; i < path.Length; i++) length += Vector3.Distance(path[i - 1], path[i]);
        return length;
    }

    void Update()
    {
        if (stopped) return;
        if (delay > 0f) { delay -= Time.deltaTime; return; }
        if (!started) Begin();
        elapsed += Time.deltaTime;
        percent = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
        Apply(ease(reverse ? 1f - percent : percent));
        if (percent < 1f) return;
        switch (loop)
        {
            case LoopType.loop:
                elapsed = 0f;
                Apply(ease(0f));
                break;
            case LoopType.pingPong:
                elapsed = 0f;
                reverse = !reverse;
                break;
            default:
                Dispose();
                Send("oncomplete", Param("oncompleteparams"));
                break;
        }
    }

    void Apply(float t)
    {
        Transform tr = transform;
        switch (kind)
        {
            case Kind.Move:
                if (method == "by")
                {
                    Vector3 offset = from * (1f - t) + to * t;
                    tr.position += tr.rotation * (offset - lastOffset);
                    lastOffset = offset;
                }
                else if (path != null)
                {
                    tr.position = PathPoint(t);
                    // The look-ahead is fixed at 0.05 of the tween here, whereas iTween reads it
                    // from a lookahead argument.
                    if (orientToPath) Orient(PathPoint(Mathf.Min(1f, t + 0.05f)) - tr.position);
                }
                else
                {
                    tr.position = from * (1f - t) + to * t;
                    if (orientToPath) Orient(to - tr.position);
                }
                break;
            case Kind.Rotate:
            {
                Vector3 offset = from * (1f - t) + to * t;
                tr.localRotation = tr.localRotation * Quaternion.Euler(offset - lastOffset);
                lastOffset = offset;
                break;
            }
            case Kind.Scale:
                tr.localScale = from * (1f - t) + to * t;
                break;
            case Kind.Value:
                // Only Color, Vector2, Vector3 and numbers are interpolated. iTween's ValueTo also
                // takes a Rect, which here falls to the numeric case and throws in
                // Convert.ToSingle.
                object value = valueFrom switch
                {
                    Color c => c * (1f - t) + (Color)valueTo * t,
                    Vector2 v2 => v2 * (1f - t) + (Vector2)valueTo * t,
                    Vector3 v3 => v3 * (1f - t) + (Vector3)valueTo * t,
                    _ => (object)(Convert.ToSingle(valueFrom) + (Convert.ToSingle(valueTo) - Convert.ToSingle(valueFrom)) * t),
                };
                Send("onupdate", value);
                return;
        }
        Send("onupdate", Param("onupdateparams"));
    }

    // Catmull-Rom curve through the path points, each segment taking an equal share of the tween.
    Vector3 PathPoint(float t)
    {
        int segments = path.Length - 1;
        if (segments == 0) return path[0];
        float scaled = Mathf.Clamp01(t) * segments;
        int i = Mathf.Min(segments - 1, (int)scaled);
        float u = scaled - i;
        Vector3 p0 = path[Math.Max(0, i - 1)], p1 = path[i], p2 = path[i + 1], p3 = path[Math.Min(segments, i + 2)];
        return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u)
            + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
    }

    // Turns toward the direction of travel, over looktime seconds; only around y when axis is "y".
    void Orient(Vector3 direction)
    {
        if (axis == "y") direction.y = 0f;
        if (direction.sqrMagnitude < 1e-8f) return;
        Quaternion look = Quaternion.LookRotation(direction);
        float step = lookTime <= 0f ? 1f : Mathf.Clamp01(Time.deltaTime / lookTime);
        transform.rotation = Quaternion.Slerp(transform.rotation, look, step);
    }

    // Calls the named method like SendMessage on the callback's target (the tweened object unless named).
    void Send(string callback, object parameter)
    {
        if (!args.TryGetValue(callback, out var name) || name == null) return;
        GameObject target = args.TryGetValue(callback + "target", out var t) && t is GameObject go ? go : gameObject;
        if (target == null) return;
        if (parameter == null) target.SendMessage(name.ToString(), SendMessageOptions.DontRequireReceiver);
        else target.SendMessage(name.ToString(), parameter, SendMessageOptions.DontRequireReceiver);
    }

    object Param(string key) => args.TryGetValue(key, out var value) ? value : null;

    void Dispose()
    {
        stopped = true;
        Destroy(this);
    }

    static Func<float, float> Ease(string name)
    {
        switch (name.ToLowerInvariant())
        {
            case "linear": return t => t;
            case "easeinoutsine": return t => -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
            case "easeoutsine": return t => Mathf.Sin(t * Mathf.PI / 2f);
            case "easeinoutquad": return t => t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case "spring":
                return t => (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
            case "easeoutbounce": return Bounce;
            // Names not listed here, such as easeInQuad, fall to this easeOutExpo curve, whereas
            // iTween gives each of its ease types its own curve.
            default: return t => t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
        }
    }

    static float Bounce(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}
