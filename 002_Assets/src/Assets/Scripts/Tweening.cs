/*
 * Runs time-based tweens as coroutines on a MonoBehaviour, handing a TweenState eased by one of
 * the equations below to a caller callback each frame. Tween builds the state from an easing type
 * and a config, calls the callback once straight away, records the state in the shared running
 * table and starts DoTween. DoTween waits the configured delay and advances the state once per
 * frame until it is complete. It then either restarts itself for repeats or removes the entry and
 * fires the completion callback. KillAllTweens marks states as aborted, and DoTween drops them
 * from the table on its next frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class Tweening {

    // The running tweens and the behaviour each runs on
    static readonly Dictionary<TweenState, MonoBehaviour> running = new Dictionary<TweenState, MonoBehaviour>();

    public static TweenState Tween(
        this MonoBehaviour mb,
        float duration,
        Type type,
        System.Action<TweenState> onUpdate,
        TweenConfig config = null
    ) {
        if (config == null) {
            config = TweenConfig.Factory();
        }

        // Make sure delay is set
        config.SetNotInitializedProperties();

        // Create state object
        TweenState state = TweenState.Factory(EasingFromType(type), duration, config.delay);

        // Reverse tween (without and side effects on this tween's state object!)
        if (config.reversed) {
            // Inverting before the first callback means the caller's very first value already
            // comes from the reversed direction.
            state.Invert();
        }

        // First callback (make sure everything gets updated even if we don't update via coroutine)
        onUpdate(state);

        // Do the tween
        running[state] = mb;
        mb.StartCoroutine(DoTween(mb, state, onUpdate, config));

        // Return state
        return state;

    }

    /// <summary>
    /// Matching states are aborted here rather than removed, so the foreach never sees the
    /// dictionary change; DoTween removes each one when it next checks aborted, and onComplete is
    /// then skipped.
    /// </summary>
    public static void KillAllTweens(this MonoBehaviour mb) {
        foreach (KeyValuePair<TweenState, MonoBehaviour> tween in running)
            if (tween.Value == mb)
                tween.Key.Abort();
        Debug.Log("Killed ?");
    }

    static IEnumerator DoTween(MonoBehaviour mb, TweenState t, System.Action<TweenState> client, TweenConfig config) {

        yield return new WaitForSeconds(config.delay);

        while (!t.Complete()) {

            // Abort
            if (t.aborted) {
                // Abort is checked before Update, so an aborted tween stops without one more
                // client callback.
                running.Remove(t);
                yield break;
            }

            // Update
            t.Update();

            // Client update
            client(t);

            // Next
            yield return null;

        }

        // repeat is decremented on the config object itself, so a count of 2 gives three runs in
        // all. With repeatForever the flag keeps this branch taken even as repeat goes negative.
        // Yoyo inverts after each reset, so the runs alternate direction. Each repeat re-enters
        // DoTween from the top and waits the delay again.
        if (config.repeat > 0 || config.repeatForever) {

            // Repeat once (or forever)
            config.repeat--;

            // Reset tween
            t.Reset();

            // Should we yoyo?
            if (config.yoyo)
                t.Invert();

            // Repeat coroutine
            yield return mb.StartCoroutine(DoTween(mb, t, client, config));

        } else {

            // Completed
            running.Remove(t);
            config.onComplete();

        }

    }

    #region Easing Equations

    /// <summary>
    /// Every Type member has a case, so null comes back only for an integer cast to Type outside
    /// the declared members.
    /// </summary>
    static EasingEquation EasingFromType(Type type) {

        switch (type) {
            case Type.ExpoEaseInOut:
                return ExpoEaseInOut;
            case Type.ExpoEaseOut:
                return ExpoEaseOut;
            case Type.ElasticEaseIn:
                return ElasticEaseIn;
            case Type.ElasticEaseOut:
                return ElasticEaseOut;
            case Type.BackEaseOut:
                return BackEaseOut;
            case Type.Linear:
                return Linear;
            case Type.SineEaseIn:
                return SineEaseIn;
            case Type.SineEaseInOut:
                return SineEaseInOut;
            case Type.SineEaseOut:
                return SineEaseOut;
            case Type.CubicEaseInOut:
                return CubicEaseInOut;
        }

        return null;

    }

    /// <summary>
    /// In the equations t is elapsed time, b the start value, c the total change and d the
    /// duration; Linear, for example, gives b at t = 0 and b + c at t = d.
    /// </summary>
    public delegate float EasingEquation(float t, float b, float c, float d);

    // Easing enum
    public enum Type {
        ExpoEaseInOut,
        ExpoEaseOut,
        ElasticEaseIn,
        ElasticEaseOut,
        BackEaseOut,
        Linear,
        SineEaseIn,
        SineEaseOut,
        SineEaseInOut,
        CubicEaseInOut,
    }

    public static float SineEaseOut(float t, float b, float c, float d) {
        return c * Mathf.Sin(t / d * (Mathf.PI / 2)) + b;
    }

    public static float SineEaseIn(float t, float b, float c, float d) {
        return -c * Mathf.Cos(t / d * (Mathf.PI / 2)) + c + b;
    }

    public static float SineEaseInOut(float t, float b, float c, float d) {
        // t is rescaled so 0..d becomes 0..2 and the cosine formula covers the first half. For
        // example, t = d/2 gives t = 1, which falls to the second formula, where --t makes 0 and
        // the result is b + c/2.
        if ((t /= d / 2) < 1) {
            return -c / 2 * (Mathf.Cos(Mathf.PI * t / 2) - 1) + b;
        }
        return c / 2 * (Mathf.Sin(Mathf.PI * --t / 2) + 1) + b;
    }

    public static float Linear(float t, float b, float c, float d) {
        return c * t / d + b;
    }

    private static float ExpoEaseInOut(float t, float b, float c, float d) {
        t /= d / 2;
        if (t < 1) return c / 2 * Mathf.Pow(2, 10 * (t - 1)) + b;
        t--;
        return c / 2 * (-Mathf.Pow(2, -10 * t) + 2) + b;
    }

    private static float ExpoEaseOut(float t, float b, float c, float d) {
        return c * (-Mathf.Pow(2, -10 * t / d) + 1) + b;
    }

    private static float BackEaseOut(float t, float b, float c, float d) {
        float s = 1.70158f;
        // t is remapped to t/d − 1, running from −1 to 0; at t = d the polynomial term is 0 and
        // the result is exactly b + c, while s sets how far values overshoot before that.
        float postFix = t = t / d - 1;
        return c * (postFix * t * ((s + 1) * t + s) + 1) + b;
    }

    private static float ElasticEaseIn(float t, float b, float c, float d) {
        float a = float.MinValue;
        float p = 0;

        if (t == 0) return b;

        // Both ends return exactly b and b + c; between them t is normalised to 0..1, and because
        // a starts at float.MinValue the first branch below sets the amplitude to c and s to a
        // quarter of the 0.3·d period.
        if ((t /= d) == 1) return b + c;

        if (p == 0)
            p = d * 0.3f;

        float s = 0;
        if (a < Mathf.Abs(c)) {
            a = c;
            s = p / 4;
        } else {
            s = p / (2 * Mathf.PI) * Mathf.Asin(c / a);
        }


        return -(a * Mathf.Pow(2, 10 * (t -= 1)) * Mathf.Sin((t * d - s) * (2 * Mathf.PI) / p)) + b;
    }

    private static float ElasticEaseOut(float t, float b, float c, float d) {
        float a = float.MinValue;
        float p = 0;

        if (t == 0) return b;

        if ((t /= d) == 1) return b + c;

        if (p == 0)
            p = d * 0.3f;

        float s = 0;
        if (a < Mathf.Abs(c)) {
            a = c;
            s = p / 4;
        } else {
            s = p / (2 * Mathf.PI) * Mathf.Asin(c / a);
        }


        return a * Mathf.Pow(2, -10 * t) * Mathf.Sin((t * d - s) * (2 * Mathf.PI) / p) + c + b;
    }

    public static float CubicEaseInOut(float t, float b, float c, float d) {
        // Halved scale as in SineEaseInOut: the second half shifts t by −2, so t = d gives t = 0
        // and c/2·2 + b = b + c.
        if ((t /= d / 2) < 1) return c / 2 * t * t * t + b;
        return c / 2 * ((t -= 2) * t * t + 2) + b;
    }

    #endregion
}
