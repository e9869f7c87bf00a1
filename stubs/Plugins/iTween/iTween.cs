// Stand-in for iTween: value tweens (ValueTo) driven by the frame loop, with message-style callbacks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// One component per ValueTo call, on the tweened GameObject; it removes itself when done.
public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutBounce }

    public enum LoopType { none, pingPong }

    object from, to;          // both float or both Vector3
    float time, elapsed;
    EaseType easeType;
    LoopType loopType;
    object onUpdate;          // Action<object>, or a method name sent to this GameObject
    string onComplete;
    GameObject onCompleteTarget;
    object onCompleteParams;
    bool stopped;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Dictionary<string, object> a = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry e in args)
            a[e.Key.ToString()] = e.Value;

        iTween t = target.AddComponent<iTween>();
        t.from = Clean(Get(a, "from"));
        t.to = Clean(Get(a, "to"));
        t.time = a.ContainsKey("time") ? (float)Clean(a["time"]) : 1f;
        t.easeType = a.ContainsKey("easetype") ? (EaseType)a["easetype"] : EaseType.linear;
        t.loopType = a.ContainsKey("looptype") ? (LoopType)a["looptype"] : LoopType.none;
        t.onUpdate = Get(a, "onupdate");
        t.onComplete = Get(a, "oncomplete") as string;
        t.onCompleteTarget = a.ContainsKey("oncompletetarget") ? a["oncompletetarget"] as GameObject : target;
        t.onCompleteParams = Get(a, "oncompleteparams");
    }

    // Removes every tween on target; their oncomplete is not called.
    public static void Stop(GameObject target)
    {
        if (target == null)
            return;
        foreach (iTween t in target.GetComponents<iTween>())
        {
            t.stopped = true;
            Destroy(t);
        }
    }

    static object Get(Dictionary<string, object> a, string key)
    {
        object value;
        return a.TryGetValue(key, out value) ? value : null;
    }

    // int, double and other numbers become float; a Vector3 stays as it is.
    static object Clean(object value)
    {
        if (value == null || value is Vector3)
            return value;
        return Convert.ToSingle(value, CultureInfo.InvariantCulture);
    }

    void Update()
    {
        if (stopped)
            return;
        elapsed += Time.deltaTime;
        bool end = elapsed >= time - 1e-5f;
        object value = end ? to : Lerp(Ease(elapsed / time));
        if (onUpdate is Action<object>)
            ((Action<object>)onUpdate)(value);
        else if (onUpdate is string)
            gameObject.SendMessage((string)onUpdate, value);
        if (!end || stopped)
            return;

        if (loopType == LoopType.pingPong)
        {
            object swap = from;
            from = to;
            to = swap;
            elapsed = Mathf.Max(0f, elapsed - time);
        }
        else
        {
            stopped = true;
            Destroy(this);
        }
        if (!string.IsNullOrEmpty(onComplete) && onCompleteTarget != null)
        {
            // As SendMessage: private methods too, a 0-parameter method gets no params, a missing one is skipped.
            if (onCompleteParams != null)
                onCompleteTarget.SendMessage(onComplete, onCompleteParams);
            else
                onCompleteTarget.SendMessage(onComplete);
        }
    }

    object Lerp(float p)
    {
        if (to is Vector3)
            return Vector3.Lerp((Vector3)from, (Vector3)to, p);
        return Mathf.Lerp((float)from, (float)to, p);
    }

    float Ease(float p)
    {
        if (easeType != EaseType.easeOutBounce)
            return p;
        // Falls to 1 and bounces three times with shrinking height.
        const float k = 7.5625f, d = 2.75f;
        if (p < 1f / d)
            return k * p * p;
        if (p < 2f / d)
        {
            p -= 1.5f / d;
            return k * p * p + 0.75f;
        }
        if (p < 2.5f / d)
        {
            p -= 2.25f / d;
            return k * p * p + 0.9375f;
        }
        p -= 2.625f / d;
        return k * p * p + 0.984375f;
    }
}
