// Stand-in for the LeanTween package: tweens that run over the player's frames (value, scale,
// local move), with delays, easing by type or AnimationCurve, ping-pong loops, update and
// completion callbacks, cancel and isTweening. Bezier paths evaluate real cubic curves.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum LeanTweenType { notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInOutCirc, easeOutBack, easeInBack, easeOutBounce, punch, once, pingPong, clamp }

public class LTDescr
{
    internal GameObject target;
    internal float from, to, time, delay, passed;
    internal Action<float> apply;
    internal LeanTweenType easeType = LeanTweenType.linear;
    internal AnimationCurve curve;
    internal bool pingPong;
    internal Action<float> onUpdate;
    internal Action<float, object> onUpdateObject;
    internal object updateParam, completeParam;
    internal Action onComplete;
    internal Action<object> onCompleteObject;

    public LTDescr setEase(LeanTweenType type) { easeType = type; curve = null; return this; }
    public LTDescr setEase(AnimationCurve c) { curve = c; return this; }
    public LTDescr setDelay(float d) { delay = d; return this; }
    public LTDescr setLoopPingPong() { pingPong = true; return this; }
    public LTDescr setOnUpdate(Action<float> a) { onUpdate = a; return this; }
    public LTDescr setOnUpdate(Action<float, object> a) { onUpdateObject = a; return this; }
    public LTDescr setOnUpdateParam(object p) { updateParam = p; return this; }
    public LTDescr setOnComplete(Action a) { onComplete = a; return this; }
    public LTDescr setOnComplete(Action<object> a) { onCompleteObject = a; return this; }
    public LTDescr setOnCompleteParam(object p) { completeParam = p; return this; }

    float Ease(float r)
    {
        if (curve != null && curve.length > 0) return curve.Evaluate(r);
        switch (easeType)
        {
            case LeanTweenType.easeOutQuad: return 1 - (1 - r) * (1 - r);
            case LeanTweenType.easeInQuad: return r * r;
            case LeanTweenType.easeInOutQuad: return r < 0.5f ? 2 * r * r : 1 - 2 * (1 - r) * (1 - r);
            case LeanTweenType.easeInOutCirc:
                return r < 0.5f ? (1 - Mathf.Sqrt(1 - 4 * r * r)) / 2 : (Mathf.Sqrt(1 - (2 * r - 2) * (2 * r - 2)) + 1) / 2;
            // easeOutBack, easeInBack, easeOutBounce and punch fall through to this linear default
            // in this stub, unlike LeanTween, which gives each of them its own easing curve. For
            // example, easeOutBack at r = 0.5 returns 0.5 here, while LeanTween's version moves
            // ahead of the linear value and overshoots the end before settling.
            default: return r;
        }
    }

    /// <summary>Advances one frame; true once the tween has finished.</summary>
    internal bool Tick(float dt)
    {
        if (target == null) return true;
        passed += dt;
        if (passed < delay) return false;
        float r = time <= 0 ? 1f : Mathf.Clamp01((passed - delay) / time);
        float v = from + (to - from) * Ease(r);
        apply?.Invoke(v);
        onUpdate?.Invoke(v);
        onUpdateObject?.Invoke(v, updateParam);
        if (r < 1f) return false;
        if (pingPong) { float f = from; from = to; to = f; passed = delay; return false; }
        return true;
    }

    internal void Complete()
    {
        onComplete?.Invoke();
        onCompleteObject?.Invoke(completeParam);
    }
}

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween runner;

    static LTDescr Add(GameObject go, float from, float to, float time, Action<float> apply)
    {
        if (runner == null)
        {
            tweens.Clear();
            var host = new GameObject("~LeanTween");
            DontDestroyOnLoad(host);
            runner = host.AddComponent<LeanTween>();
        }
        var d = new LTDescr { target = go, from = from, to = to, time = time, apply = apply };
        tweens.Add(d);
        return d;
    }

    void Update()
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (!tweens.Contains(d) || !d.Tick(Time.deltaTime)) continue;
            tweens.Remove(d);
            if (d.target != null) d.Complete();
        }
    }

    public static LTDescr value(GameObject go, Action<float> onUpdate, float from, float to, float time)
    {
        return Add(go, from, to, time, null).setOnUpdate(onUpdate);
    }
    public static LTDescr value(GameObject go, Action<float, object> onUpdate, float from, float to, float time)
    {
        return Add(go, from, to, time, null).setOnUpdate(onUpdate);
    }
    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        Transform t = go.transform; Vector3 start = t.localScale;
        return Add(go, 0f, 1f, time, r => t.localScale = start + (to - start) * r);
    }
    public static LTDescr scaleX(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        return Add(go, t.localScale.x, to, time, v => t.localScale = new Vector3(v, t.localScale.y, t.localScale.z));
    }
    public static LTDescr scaleY(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        return Add(go, t.localScale.y, to, time, v => t.localScale = new Vector3(t.localScale.x, v, t.localScale.z));
    }
    public static LTDescr moveLocalY(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        return Add(go, t.localPosition.y, to, time, v => t.localPosition = new Vector3(t.localPosition.x, v, t.localPosition.z));
    }
    public static void cancel(GameObject go) { tweens.RemoveAll(d => d.target == go); }
    public static bool isTweening(GameObject go) { return tweens.Any(d => d.target == go); }
}

public class LTBezierPath
{
    readonly Vector3[] pts;
    /// <summary>Points in groups of four: start, control, control, end, as LeanTween orders them.</summary>
    public LTBezierPath(Vector3[] pts) { this.pts = pts; }
    public Vector3 point(float ratio)
    {
        int curves = Mathf.Max(1, pts.Length / 4);
        float scaled = Mathf.Clamp01(ratio) * curves;
        int i = Mathf.Min(curves - 1, Mathf.FloorToInt(scaled));
        float t = scaled - i;
        if (pts.Length < 4) return pts.Length == 0 ? Vector3.zero : pts[0];
        Vector3 a = pts[i * 4], c1 = pts[i * 4 + 1], c2 = pts[i * 4 + 2], b = pts[i * 4 + 3];
        float u = 1 - t;
        return a * (u * u * u) + c1 * (3 * u * u * t) + c2 * (3 * u * t * t) + b * (t * t * t);
    }
}

public class LeanTweenPath : MonoBehaviour
{
    public Vector3[] vec3 = new Vector3[0];
}
