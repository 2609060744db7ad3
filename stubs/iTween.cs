// Stand-in for the iTween tweening package: each tween is a component on the tweened object that runs
// on the frame loop over its time (scaled), after its delay, and ends exactly on its target. Easing is
// linear. A new move, rotate or scale tween replaces a running one of its kind on the same object.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInQuart, easeOutQuart, easeInBack, easeOutBack, easeInOutBack, easeInCirc, easeOutCirc, easeInOutCirc, spring, punch }
    public enum LoopType { none, loop, pingPong }

    string kind;
    Hashtable args;
    float delay;
    float time;
    float elapsed;
    LoopType loopType;
    bool reverse;
    Func<Action<float>> begin;
    Action<float> apply;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        // An odd trailing argument is silently dropped here, whereas iTween's Hash logs an error
        // for an odd count.
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "value", tween => t =>
        {
            object from = tween.args["from"], to = tween.args["to"], value;
            // Vector2 and Rect values, which iTween also tweens, fall through to Convert.ToSingle
            // here and throw.
            if (from is Color)
                value = Color.Lerp((Color)from, (Color)to, t);
            else if (from is Vector3)
                value = Vector3.LerpUnclamped((Vector3)from, (Vector3)to, t);
            else
                value = Mathf.Lerp(Convert.ToSingle(from), Convert.ToSingle(to), t);
            tween.Notify("onupdate", value);
        });
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "move", tween =>
        {
            Vector3 start = tween.Position, end = tween.Target("position", start);
            return t => tween.Position = Vector3.LerpUnclamped(start, end, t);
        });
    }

    public static void MoveFrom(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args, "move", null);
        Vector3 end = tween.Position, start = tween.Target("position", end);
        tween.Position = start;
        tween.begin = () => t => tween.Position = Vector3.LerpUnclamped(start, end, t);
    }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        Launch(target, args, "move", tween =>
        {
            Vector3 amount = tween.Target("amount", Vector3.zero);
            if (tween.Get("space", Space.Self) == Space.Self)
                amount = target.transform.rotation * amount;
            float done = 0;
            return t =>
            {
                target.transform.position += amount * (t - done);
                done = t;
            };
        });
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "rotate", tween =>
        {
            bool local = tween.Get("islocal", false);
            Transform tr = target.transform;
            Quaternion start = local ? tr.localRotation : tr.rotation;
            Quaternion end = Quaternion.Euler(tween.Target("rotation", start.eulerAngles));
            return t =>
            {
                Quaternion q = t >= 1 ? end : Quaternion.Slerp(start, end, t);
                if (local)
                    tr.localRotation = q;
                else
                    tr.rotation = q;
            };
        });
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "scale", tween =>
        {
            Vector3 start = target.transform.localScale, end = tween.Target("scale", start);
            return t => target.transform.localScale = Vector3.LerpUnclamped(start, end, t);
        });
    }

    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args, "scale", null);
        Vector3 end = target.transform.localScale, start = tween.Target("scale", end);
        target.transform.localScale = start;
        tween.begin = () => t => target.transform.localScale = Vector3.LerpUnclamped(start, end, t);
    }

    public static void Stop(GameObject target) { Stop(target, false); }

    public static void Stop(GameObject target, bool includechildren)
    {
        foreach (iTween tween in target.GetComponentsInChildren<iTween>(true).Where(t => includechildren || t.gameObject == target))
            DestroyImmediate(tween);
    }

    static iTween Launch(GameObject target, Hashtable args, string kind, Func<iTween, Action<float>> begin)
    {
        if (kind != "value")
            foreach (iTween running in target.GetComponentsInChildren<iTween>(true).Where(t => t.gameObject == target && t.kind == kind))
                DestroyImmediate(running);
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = new Hashtable();
        foreach (DictionaryEntry e in args)
            tween.args[e.Key.ToString().ToLower()] = e.Value;
        // Only time, delay and looptype are read; easetype and speed are ignored, so every tween
        // runs linearly over its time, unlike iTween, whose default ease is not linear and which
        // accepts a speed in place of a time.
        tween.time = tween.Get("time", 1f);
        tween.delay = tween.Get("delay", 0f);
        tween.loopType = tween.Get("looptype", LoopType.none);
        if (begin != null)
            tween.begin = () => begin(tween);
        return tween;
    }

    T Get<T>(string key, T fallback)
    {
        object v = args[key];
        if (v == null)
            return fallback;
        if (typeof(T) == typeof(float))
            return (T)(object)Convert.ToSingle(v);
        if (typeof(T).IsEnum && v is string)
            return (T)Enum.Parse(typeof(T), (string)v);
        return (T)v;
    }

    /// <summary>The target vector under key, else current with the x, y and z keys applied.</summary>
    Vector3 Target(string key, Vector3 current)
    {
        if (args[key] is Vector3)
            return (Vector3)args[key];
        return new Vector3(Get("x", current.x), Get("y", current.y), Get("z", current.z));
    }

    Vector3 Position
    {
        get { return Get("islocal", false) ? transform.localPosition : transform.position; }
        set
        {
            if (Get("islocal", false))
                transform.localPosition = value;
            else
                transform.position = value;
        }
    }

    void Notify(string key, object value)
    {
        object handler = args[key];
        if (handler is Action<object>)
            ((Action<object>)handler)(value);
        else if (handler is string && (string)handler != string.Empty)
            ((args[key + "target"] as GameObject) ?? gameObject).SendMessage((string)handler, value);
    }

    void Update()
    {
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            if (delay > 0)
                return;
        }
        if (apply == null)
            apply = begin();
        elapsed += Time.deltaTime;
        float t = time <= 0 ? 1 : Mathf.Clamp01(elapsed / time);
        apply(reverse ? 1 - t : t);
        if (t < 1)
            return;
        elapsed = 0;
        if (loopType == LoopType.pingPong)
            reverse = !reverse;
        if (loopType != LoopType.none)
            return;
        DestroyImmediate(this);
        Notify("oncomplete", args["oncompleteparams"]);
    }
}
