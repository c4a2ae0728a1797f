// Stand-in for the LeanTween tweening library, written from the game's calls only:
// LeanTween.value (float and Vector2 callbacks), delayedCall, moveLocal/moveLocalX/moveLocalY,
// scale (GameObject and RectTransform), scaleY, alpha (the colour alpha of the object's UI Graphic),
// textAlpha, textColor (its Text), rotateZ, cancel (by id or by object), cancelAll; LTDescr with
// setEase, setOnComplete, setLoopPingPong and id; LeanTweenType with the eases the game names.
// Tweens really run on the engine stand-in's simulated clock: a hidden driver object (created on
// first use, again after EngineHost.Reset destroyed it) advances them by Time.deltaTime in its
// Update. A tween takes its start value on its first step and onComplete fires in the frame in which
// its time has passed. setLoopPingPong(n) plays n round trips (there and back, each leg lasting the
// tween's time) before onComplete; -1 loops until cancelled. Cancelling never fires onComplete;
// a tween whose object was destroyed is dropped silently; one whose callback throws is dropped and
// the error raised (to the engine) after the other tweens of the frame have run.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
    linear, easeInSine, easeOutSine, easeInOutSine, easeInOutQuint,
    easeOutBack, easeOutBounce, easeOutElastic, easeInOutElastic
}

public class LTDescr
{
    static int lastId;
    const float Epsilon = 1e-4f;   // float sums of 1/60 s steps must not cost a frame

    public int id { get; }
    internal readonly GameObject target;   // null for delayedCall
    internal bool done;
    readonly float time;
    readonly Func<Action<float>> begin;   // reads the start value, returns the setter of an eased ratio
    Action<float> apply;
    bool started;
    LeanTweenType ease = LeanTweenType.linear;
    Action onComplete;
    int legsLeft;     // ping-pong legs still to play; -1 forever; 0 no loop
    bool back;
    float passed;

    internal LTDescr(GameObject target, float time, Func<Action<float>> begin)
    {
        id = ++lastId;
        this.target = target;
        this.time = time;
        this.begin = begin;
    }

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setLoopPingPong(int loops) { legsLeft = loops < 0 ? -1 : loops * 2; return this; }

    internal bool TargetLost => !ReferenceEquals(target, null) && target == null;

    internal void Complete() { onComplete?.Invoke(); }

    /// <summary>Advances by dt; true when the tween has finished (onComplete is then due).</summary>
    internal bool Step(float dt)
    {
        if (!started)
        {
            started = true;
            apply = begin?.Invoke();
        }
        if (time <= 0f)
        {
            Set(1f);
            return true;
        }
        passed += dt;
        while (passed >= time - Epsilon)
        {
            if (legsLeft == 0)
            {
                Set(1f);
                return true;
            }
            Set(back ? 0f : 1f);
            passed = Math.Max(0f, passed - time);
            back = !back;
            if (legsLeft > 0 && --legsLeft == 0) return true;
        }
        float t = passed / time;
        Set(back ? 1f - t : t);
        return false;
    }

    void Set(float t) { apply?.Invoke(Ease(ease, t)); }

    static float Ease(LeanTweenType type, float t)
    {
        const float pi = (float)Math.PI;
        switch (type)
        {
            case LeanTweenType.easeInSine: return 1f - (float)Math.Cos(t * pi / 2f);
            case LeanTweenType.easeOutSine: return (float)Math.Sin(t * pi / 2f);
            case LeanTweenType.easeInOutSine: return -((float)Math.Cos(pi * t) - 1f) / 2f;
            case LeanTweenType.easeInOutQuint:
                return t < 0.5f ? 16f * t * t * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 5) / 2f;
            case LeanTweenType.easeOutBack:
                {
                    const float c1 = 1.70158f, c3 = c1 + 1f;
                    float u = t - 1f;
                    return 1f + c3 * u * u * u + c1 * u * u;
                }
            case LeanTweenType.easeOutBounce: return Bounce(t);
            case LeanTweenType.easeOutElastic:
                if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
            case LeanTweenType.easeInOutElastic:
                {
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    double c5 = 2 * Math.PI / 4.5, s = Math.Sin((20 * t - 11.125) * c5);
                    return (float)(t < 0.5f ? -(Math.Pow(2, 20 * t - 10) * s) / 2 : Math.Pow(2, -20 * t + 10) * s / 2 + 1);
                }
            default: return t;
        }
    }

    static float Bounce(float t)
    {
        const float n1 = 7.5625f, d1 = 2.75f;
        if (t < 1f / d1) return n1 * t * t;
        if (t < 2f / d1) { t -= 1.5f / d1; return n1 * t * t + 0.75f; }
        if (t < 2.5f / d1) { t -= 2.25f / d1; return n1 * t * t + 0.9375f; }
        t -= 2.625f / d1;
        return n1 * t * t + 0.984375f;
    }
}

/// <summary>The hidden object's component that runs every tween once per frame.</summary>
sealed class LeanTweenDriver : MonoBehaviour
{
    internal readonly List<LTDescr> tweens = new List<LTDescr>();

    void Update()
    {
        float dt = Time.deltaTime;
        Exception error = null;
        foreach (LTDescr d in tweens.ToArray())   // tweens added by callbacks start next frame
        {
            if (d.done) continue;   // cancelled earlier in this pass
            if (d.TargetLost) { Remove(d); continue; }
            try
            {
                if (!d.Step(dt)) continue;
                Remove(d);
                d.Complete();
            }
            catch (Exception e)   // the failing tween is dropped; the others still run this frame
            {
                Remove(d);
                error = error ?? e;
            }
        }
        if (error != null) ExceptionDispatchInfo.Capture(error).Throw();   // reported by the engine
    }

    internal void Remove(LTDescr d)
    {
        d.done = true;
        tweens.Remove(d);
    }
}

public static class LeanTween
{
    static LeanTweenDriver driver;

    static LTDescr Add(GameObject target, float time, Func<Action<float>> begin)
    {
        if (driver == null)
        {
            GameObject go = new GameObject("~LeanTween");
            go.hideFlags = HideFlags.HideAndDontSave;
            UnityEngine.Object.DontDestroyOnLoad(go);
            driver = go.AddComponent<LeanTweenDriver>();
        }
        LTDescr d = new LTDescr(target, time, begin);
        driver.tweens.Add(d);
        return d;
    }

    static float Lerp(float a, float b, float t) { return a + (b - a) * t; }
    static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t)); }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(gameObject, time, () => t => callOnUpdate(Lerp(from, to, t)));
    }

    public static LTDescr value(GameObject gameObject, Action<Vector2> callOnUpdate, Vector2 from, Vector2 to, float time)
    {
        return Add(gameObject, time, () => t => callOnUpdate(new Vector2(Lerp(from.x, to.x, t), Lerp(from.y, to.y, t))));
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(null, delayTime, null).setOnComplete(callback);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Add(gameObject, time, () =>
        {
            Transform tr = gameObject.transform;
            Vector3 from = tr.localPosition;
            return t => tr.localPosition = Lerp(from, to, t);
        });
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        return Add(gameObject, time, () =>
        {
            Transform tr = gameObject.transform;
            float from = tr.localPosition.x;
            return t => { Vector3 p = tr.localPosition; p.x = Lerp(from, to, t); tr.localPosition = p; };
        });
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        return Add(gameObject, time, () =>
        {
            Transform tr = gameObject.transform;
            float from = tr.localPosition.y;
            return t => { Vector3 p = tr.localPosition; p.y = Lerp(from, to, t); tr.localPosition = p; };
        });
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Add(gameObject, time, () =>
        {
            Transform tr = gameObject.transform;
            Vector3 from = tr.localScale;
            return t => tr.localScale = Lerp(from, to, t);
        });
    }

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
    {
        return scale(rectTrans.gameObject, to, time);
    }

    public static LTDescr scaleY(GameObject gameObject, float to, float time)
    {
        return Add(gameObject, time, () =>
        {
            Transform tr = gameObject.transform;
            float from = tr.localScale.y;
            return t => { Vector3 s = tr.localScale; s.y = Lerp(from, to, t); tr.localScale = s; };
        });
    }

    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        return Add(gameObject, time, () =>
        {
            Transform tr = gameObject.transform;
            float from = tr.eulerAngles.z;
            return t => { Vector3 e = tr.eulerAngles; e.z = Lerp(from, to, t); tr.eulerAngles = e; };
        });
    }

    /// <summary>Fades the colour alpha of the UI Graphic (Image, Text...) on the object.</summary>
    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        return Add(rectTrans.gameObject, time, () => AlphaSetter(rectTrans.GetComponent<Graphic>(), to));
    }

    public static LTDescr textAlpha(RectTransform rectTransform, float to, float time)
    {
        return Add(rectTransform.gameObject, time, () => AlphaSetter(rectTransform.GetComponent<Text>(), to));
    }

    public static LTDescr textColor(RectTransform rectTransform, Color to, float time)
    {
        return Add(rectTransform.gameObject, time, () =>
        {
            Text text = rectTransform.GetComponent<Text>();
            if (text == null) return null;
            Color from = text.color;
            return t => text.color = new Color(Lerp(from.r, to.r, t), Lerp(from.g, to.g, t), Lerp(from.b, to.b, t), Lerp(from.a, to.a, t));
        });
    }

    static Action<float> AlphaSetter(Graphic graphic, float to)
    {
        if (graphic == null) return null;
        float from = graphic.color.a;
        return t => { Color c = graphic.color; c.a = Lerp(from, to, t); graphic.color = c; };
    }

    public static void cancel(int uniqueId)
    {
        if (driver == null) return;
        LTDescr d = driver.tweens.Find(x => x.id == uniqueId);
        if (d != null) driver.Remove(d);
    }

    public static void cancel(GameObject gameObject)
    {
        if (driver == null || ReferenceEquals(gameObject, null)) return;
        foreach (LTDescr d in driver.tweens.FindAll(x => ReferenceEquals(x.target, gameObject))) driver.Remove(d);
    }

    public static void cancelAll()
    {
        if (driver == null) return;
        foreach (LTDescr d in driver.tweens.ToArray()) driver.Remove(d);
    }
}
