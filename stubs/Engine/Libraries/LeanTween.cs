// Stands in for the LeanTween tweening library (global LeanTween and its LTDescr chains), run by a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each tween comes from a static LeanTween call and runs on one hidden runner object, which steps
/// every tween once a frame. A tween reads its start value when it begins after its delay, then
/// moves toward the end along the chosen ease. Unlike LeanTween, there is no cancel, pause,
/// setLoopCount or setRepeat, and only four easing curves besides linear.
/// </summary>
public class LTDescr
{
    internal GameObject owner;
    internal Action<float> apply;
    internal Action begin;
    internal float time, delay, elapsed;
    internal Func<float, float> ease = t => t;
    internal int loop;   // 0 once, 1 clamp (restart), 2 ping-pong
    internal bool started, reverse;
    internal Action onComplete;

    public LTDescr setEaseInOutSine() { ease = t => -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f); return this; }
    public LTDescr setEaseInSine() { ease = t => 1f - Mathf.Cos(t * Mathf.PI / 2f); return this; }
    public LTDescr setEaseOutSine() { ease = t => Mathf.Sin(t * Mathf.PI / 2f); return this; }
    public LTDescr setEaseOutBounce() { ease = Bounce; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setLoopPingPong() { loop = 2; return this; }
    public LTDescr setLoopClamp() { loop = 1; return this; }

    static float Bounce(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }

    // Advances one frame; true when the tween has ended.
    internal bool Step(float deltaTime)
    {
        if (owner == null) return true;
        if (delay > 0f) { delay -= deltaTime; return false; }
        if (!started) { started = true; begin?.Invoke(); }
        elapsed += deltaTime;
        float percent = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
        apply(ease(reverse ? 1f - percent : percent));
        if (percent < 1f) return false;
        if (loop == 0) { onComplete?.Invoke(); return true; }
        elapsed = 0f;
        if (loop == 2) reverse = !reverse;
        return false;
    }
}

public class LeanTween
{
    static LeanTweenRunner runner;

    static LTDescr Add(GameObject owner, float time, Action begin, Action<float> apply)
    {
        if (runner == null)
        {
            var go = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTweenRunner>();
        }
        var tween = new LTDescr { owner = owner, time = time, begin = begin, apply = apply };
        runner.tweens.Add(tween);
        return tween;
    }

    public static LTDescr move(GameObject target, Vector3 to, float time)
    {
        Transform tr = target.transform;
        Vector3 from = Vector3.zero;
        return Add(target, time, () => from = tr.position, t => tr.position = from * (1f - t) + to * t);
    }

    // Follows the target transform while it moves.
    public static LTDescr move(GameObject target, Transform to, float time)
    {
        Transform tr = target.transform;
        Vector3 from = Vector3.zero;
        return Add(target, time, () => from = tr.position, t => tr.position = from * (1f - t) + to.position * t);
    }

    public static LTDescr moveX(GameObject target, float to, float time)
    {
        Transform tr = target.transform;
        float from = 0f;
        return Add(target, time, () => from = tr.position.x,
            t => { Vector3 p = tr.position; p.x = from * (1f - t) + to * t; tr.position = p; });
    }

    public static LTDescr moveLocalY(GameObject target, float to, float time)
    {
        Transform tr = target.transform;
        float from = 0f;
        return Add(target, time, () => from = tr.localPosition.y,
            t => { Vector3 p = tr.localPosition; p.y = from * (1f - t) + to * t; tr.localPosition = p; });
    }

    public static LTDescr rotate(GameObject target, Vector3 to, float time)
    {
        Transform tr = target.transform;
        Vector3 from = Vector3.zero;
        return Add(target, time, () => from = tr.eulerAngles, t => tr.eulerAngles = from * (1f - t) + to * t);
    }

    public static LTDescr rotateLocal(GameObject target, Vector3 to, float time)
    {
        Transform tr = target.transform;
        Vector3 from = Vector3.zero;
        return Add(target, time, () => from = tr.localEulerAngles, t => tr.localEulerAngles = from * (1f - t) + to * t);
    }

    public static LTDescr scale(GameObject target, Vector3 to, float time)
    {
        Transform tr = target.transform;
        Vector3 from = Vector3.zero;
        return Add(target, time, () => from = tr.localScale, t => tr.localScale = from * (1f - t) + to * t);
    }

    public static LTDescr alphaCanvas(CanvasGroup group, float to, float time)
    {
        float from = 0f;
        return Add(group.gameObject, time, () => from = group.alpha, t => group.alpha = from * (1f - t) + to * t);
    }

    // Tweens the colour of the UI graphic on the rect's object.
    public static LTDescr color(RectTransform rect, Color to, float time)
    {
        Graphic graphic = rect.GetComponent<Graphic>();
        Color from = Color.white;
        return Add(rect.gameObject, time, () => from = graphic.color, t => graphic.color = from * (1f - t) + to * t);
    }
}

// Hidden object that advances every LeanTween tween once a frame.
class LeanTweenRunner : MonoBehaviour
{
    internal readonly List<LTDescr> tweens = new List<LTDescr>();

    void Update()
    {
        foreach (var tween in tweens.ToArray())
            if (tween.Step(Time.deltaTime)) tweens.Remove(tween);
    }
}
