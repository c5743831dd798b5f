// Stand-in for iTween (the free Unity tween library, a single MonoBehaviour): a small working
// tween component covering what the game calls: Hash, FadeTo, FadeFrom, ColorTo, MoveTo, ScaleTo,
// RotateTo and Stop, with the keys time, delay, speed, easetype, looptype, oncomplete,
// oncompletetarget, oncompleteparams, islocal, includechildren and the value keys of each tween.
// Each tween is an iTween component added to its target; it moves the value frame by frame in
// Update using Time.deltaTime. Written from the game's calls, not from the library's source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
    // The usual easing names. Each maps to a curve in Ease() below.
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad,
        easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart,
        easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine,
        easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc,
        linear, spring,
        easeInBounce, easeOutBounce, easeInOutBounce,
        easeInBack, easeOutBack, easeInOutBack,
        easeInElastic, easeOutElastic, easeInOutElastic,
        punch
    }

    public enum LoopType { none, loop, pingPong }

    // Which value a tween drives. A new tween of the same kind on the same object replaces the
    // older one. FadeTo and ColorTo are both colour tweens towards a value, so they share a kind;
    // FadeFrom (a tween from a value) is its own kind.
    enum Kind { ColorTo, ColorFrom, Move, Scale, Rotate }

    // When no easetype is given iTween eases with easeOutExpo.
    const EaseType DefaultEase = EaseType.easeOutExpo;

    Kind kind;
    Hashtable args;
    float duration = 1f;
    float delay;
    float speed = -1f;
    EaseType ease = DefaultEase;
    LoopType loop = LoopType.none;
    bool isLocal;

    bool started;
    bool dead;
    float waited;
    float elapsed;

    // Colour state for this object (colour tweens act on one object each; children get their own).
    bool[] channelSet = new bool[4];
    float[] channelEnd = new float[4];
    float[] channelStart = new float[4];

    // Transform state.
    Vector3 vecStart;
    Vector3 vecEnd;

    // ------------------------------------------------------------------ public API

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        if (args == null) return table;
        // An odd count only logs an error here and still returns a table without the unpaired
        // value, unlike iTween, whose Hash returns null in that case.
        if (args.Length % 2 != 0)
            Debug.LogError("iTween.Hash: an odd number of arguments was given; the last one is ignored.");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            // A null key is skipped and a repeated key keeps its last value here, while iTween's
            // Hash adds each pair to its Hashtable, which throws on both.
            if (args[i] == null) continue;
            table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
        }
        return table;
    }

    public static void FadeTo(GameObject target, float alpha, float time)
    {
        FadeTo(target, Hash("alpha", alpha, "time", time));
    }

    public static void FadeTo(GameObject target, Hashtable args)
    {
        LaunchColour(target, Normalise(args), Kind.ColorTo, true);
    }

    public static void FadeFrom(GameObject target, Hashtable args)
    {
        LaunchColour(target, Normalise(args), Kind.ColorFrom, true);
    }

    public static void ColorTo(GameObject target, Hashtable args)
    {
        LaunchColour(target, Normalise(args), Kind.ColorTo, false);
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Normalise(args), Kind.Move, false);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, Normalise(args), Kind.Scale, false);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, Normalise(args), Kind.Rotate, false);
    }

    // Stops and removes every tween on the object and on all its children.
    public static void Stop(GameObject target)
    {
        // A null target returns quietly here; iTween's Stop reads the target's components at once
        // and so fails on null.
        if (target == null) return;
        foreach (var tw in target.GetComponents<iTween>())
            tw.Kill();
        var tr = target.transform;
        // Children are stopped as well, unlike iTween's Stop(GameObject), which stops only the
        // target's own tweens and leaves children to its overload with an includechildren flag.
        for (int i = 0; i < tr.childCount; i++)
            Stop(tr.GetChild(i).gameObject);
    }

    // ------------------------------------------------------------------ launching

    // Copies the table with every key lower-cased, so callers' own Hashtables work too.
    static Hashtable Normalise(Hashtable args)
    {
        var table = new Hashtable();
        if (args == null) return table;
        foreach (DictionaryEntry e in args)
        {
            if (e.Key == null) continue;
            table[e.Key.ToString().ToLowerInvariant()] = e.Value;
        }
        return table;
    }

    // Colour tweens act on the target and (unless includechildren is false) on every child,
    // each object getting its own component. Only the target's tween calls oncomplete.
    static void LaunchColour(GameObject target, Hashtable args, Kind kind, bool alphaOnly)
    {
        if (target == null) return;
        Launch(target, args, kind, alphaOnly);

        bool includeChildren = !args.ContainsKey("includechildren") || ToBool(args["includechildren"]);
        if (!includeChildren) return;

        var childArgs = (Hashtable)args.Clone();
        childArgs.Remove("oncomplete");
        childArgs.Remove("oncompletetarget");
        childArgs.Remove("oncompleteparams");
        var tr = target.transform;
        for (int i = 0; i < tr.childCount; i++)
            LaunchColour(tr.GetChild(i).gameObject, childArgs, kind, alphaOnly);
    }

    static void Launch(GameObject target, Hashtable args, Kind kind, bool alphaOnly)
    {
        if (target == null) return;

        // The newer tween of a kind replaces the older one on the same object.
        foreach (var old in target.GetComponents<iTween>())
            if (!old.dead && old.kind == kind)
                old.Kill();

        var tw = target.AddComponent<iTween>();
        tw.kind = kind;
        tw.args = args;
        tw.ReadCommon();
        if (kind == Kind.ColorTo || kind == Kind.ColorFrom)
            tw.ReadColourTarget(alphaOnly);
    }

    void ReadCommon()
    {
        if (args.ContainsKey("time")) duration = ToFloat(args["time"]);
        if (args.ContainsKey("delay")) delay = ToFloat(args["delay"]);
        if (args.ContainsKey("speed")) speed = ToFloat(args["speed"]);
        if (args.ContainsKey("easetype")) ease = ToEase(args["easetype"]);
        if (args.ContainsKey("looptype")) loop = ToLoop(args["looptype"]);
        if (args.ContainsKey("islocal")) isLocal = ToBool(args["islocal"]);
    }

    void ReadColourTarget(bool alphaOnly)
    {
        if (alphaOnly)
        {
            // FadeTo / FadeFrom: "amount" is the alpha when given, else "alpha", else "a".
            object a = args.ContainsKey("amount") ? args["amount"]
                     : args.ContainsKey("alpha") ? args["alpha"]
                     : args.ContainsKey("a") ? args["a"] : null;
            if (a != null) { channelSet[3] = true; channelEnd[3] = ToFloat(a); }
            return;
        }

        if (args.ContainsKey("color") && args["color"] is Color c)
        {
            channelSet[0] = channelSet[1] = channelSet[2] = channelSet[3] = true;
            channelEnd[0] = c.r; channelEnd[1] = c.g; channelEnd[2] = c.b; channelEnd[3] = c.a;
        }
        string[] keys = { "r", "g", "b", "a" };
        for (int i = 0; i < 4; i++)
        {
            if (args.ContainsKey(keys[i])) { channelSet[i] = true; channelEnd[i] = ToFloat(args[keys[i]]); }
        }
        if (!channelSet[3] && args.ContainsKey("alpha")) { channelSet[3] = true; channelEnd[3] = ToFloat(args["alpha"]); }
    }

    void Kill()
    {
        dead = true;
        enabled = false;
        Destroy(this);
    }

    // ------------------------------------------------------------------ running

    void Update()
    {
        if (dead) return;
        // Time always advances by Time.deltaTime: an ignoretimescale key is never read, whereas
        // iTween then runs the tween on unscaled time.
        float dt = Time.deltaTime;

        if (!started)
        {
            waited += dt;
            if (waited < delay) return;
            Begin();
            elapsed = waited - delay;
            if (elapsed < 0f) elapsed = 0f;
        }
        else
        {
            elapsed += dt;
        }

        if (duration <= 0f)
        {
            Finish();
            return;
        }

        if (loop == LoopType.none)
        {
            if (elapsed >= duration) { Finish(); return; }
            Apply(Ease(ease, elapsed / duration));
            return;
        }

        float cycles = elapsed / duration;
        int whole = (int)Math.Floor(cycles);
        float frac = cycles - whole;
        float t = loop == LoopType.pingPong && (whole % 2) == 1 ? 1f - frac : frac;
        Apply(Ease(ease, t));
    }

    // Captures the start values, once any delay is over.
    void Begin()
    {
        started = true;
        var tr = transform;
        switch (kind)
        {
            case Kind.ColorTo:
            {
                var cur = ReadColour();
                for (int i = 0; i < 4; i++)
                {
                    channelStart[i] = Channel(cur, i);
                    if (!channelSet[i]) channelEnd[i] = channelStart[i];
                }
                break;
            }
            case Kind.ColorFrom:
            {
                // From the given value to the current one: swap, then show the start at once.
                var cur = ReadColour();
                for (int i = 0; i < 4; i++)
                {
                    float now = Channel(cur, i);
                    channelStart[i] = channelSet[i] ? channelEnd[i] : now;
                    channelEnd[i] = now;
                }
                // With a delay, the from-value appears only when the delay ends; iTween's FadeFrom
                // sets it during the call, so the object shows it throughout the delay.
                Apply(0f);
                break;
            }
            case Kind.Move:
            {
                vecStart = isLocal ? tr.localPosition : tr.position;
                vecEnd = vecStart;
                // Only position, a Transform or x, y and z set the end point; path keys such as
                // path and orienttopath, which iTween's MoveTo follows, are ignored here.
                if (args.ContainsKey("position"))
                {
                    var p = args["position"];
                    if (p is Vector3 v) vecEnd = v;
                    else if (p is Transform t) vecEnd = isLocal ? t.localPosition : t.position;
                }
                ReadXYZ(ref vecEnd);
                break;
            }
            case Kind.Scale:
            {
                vecStart = tr.localScale;
                vecEnd = vecStart;
                if (args.ContainsKey("scale"))
                {
                    var s = args["scale"];
                    if (s is Vector3 v) vecEnd = v;
                    else if (s is Transform t) vecEnd = t.localScale;
                }
                ReadXYZ(ref vecEnd);
                break;
            }
            case Kind.Rotate:
            {
                vecStart = isLocal ? tr.localEulerAngles : tr.eulerAngles;
                Vector3 end = vecStart;
                if (args.ContainsKey("rotation"))
                {
                    var r = args["rotation"];
                    if (r is Vector3 v) end = v;
                    else if (r is Transform t) end = isLocal ? t.localEulerAngles : t.eulerAngles;
                }
                ReadXYZ(ref end);
                // Each axis turns the short way round.
                vecEnd = new Vector3(
                    vecStart.x + ShortAngle(vecStart.x, end.x),
                    vecStart.y + ShortAngle(vecStart.y, end.y),
                    vecStart.z + ShortAngle(vecStart.z, end.z));
                break;
            }
        }

        // "speed" (units or degrees per second) sets the time from the distance to cover.
        if (speed > 0f && (kind == Kind.Move || kind == Kind.Scale || kind == Kind.Rotate))
        {
            Vector3 d = vecEnd - vecStart;
            duration = (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z) / speed;
        }
    }

    void ReadXYZ(ref Vector3 v)
    {
        if (args.ContainsKey("x")) v.x = ToFloat(args["x"]);
        if (args.ContainsKey("y")) v.y = ToFloat(args["y"]);
        if (args.ContainsKey("z")) v.z = ToFloat(args["z"]);
    }

    // Sets the value at eased progress e (0 = start, 1 = end; may overshoot for back/elastic).
    void Apply(float e)
    {
        var tr = transform;
        switch (kind)
        {
            case Kind.ColorTo:
            case Kind.ColorFrom:
            {
                if (!HasColourTarget()) return;
                var c = ReadColour();
                float[] ch = { c.r, c.g, c.b, c.a };
                for (int i = 0; i < 4; i++)
                {
                    // Channels the tween does not drive are left as they are now, so a fade
                    // and an r/g/b tween on the same object do not fight.
                    if (!channelSet[i]) continue;
                    ch[i] = channelStart[i] + (channelEnd[i] - channelStart[i]) * e;
                }
                WriteColour(new Color(ch[0], ch[1], ch[2], ch[3]));
                break;
            }
            case Kind.Move:
            {
                var p = vecStart + (vecEnd - vecStart) * e;
                if (isLocal) tr.localPosition = p; else tr.position = p;
                break;
            }
            case Kind.Scale:
                tr.localScale = vecStart + (vecEnd - vecStart) * e;
                break;
            case Kind.Rotate:
            {
                var r = vecStart + (vecEnd - vecStart) * e;
                if (isLocal) tr.localEulerAngles = r; else tr.eulerAngles = r;
                break;
            }
        }
    }

    // Ends a non-looping tween: exact end value, remove, then oncomplete.
    void Finish()
    {
        Apply(1f);
        GameObject receiver = gameObject;
        Kill();

        // Only oncomplete is ever sent; onstart and onupdate, which iTween also calls, are not
        // read here.
        if (!args.ContainsKey("oncomplete") || args["oncomplete"] == null) return;
        string method = args["oncomplete"].ToString();
        if (args.ContainsKey("oncompletetarget") && args["oncompletetarget"] is GameObject go && go != null)
            receiver = go;
        if (args.ContainsKey("oncompleteparams"))
            receiver.SendMessage(method, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
        else
            receiver.SendMessage(method, null, SendMessageOptions.DontRequireReceiver);
    }

    // ------------------------------------------------------------------ colour access

    // The colour of this object: SpriteRenderer.color, else TextMesh.color, else the
    // Renderer's material colour.
    bool HasColourTarget()
    {
        // A Light is never a colour target here, although iTween's FadeTo and ColorTo also change
        // a Light's colour.
        return GetComponent<SpriteRenderer>() != null
            || GetComponent<TextMesh>() != null
            || GetComponent<Renderer>() != null;
    }

    Color ReadColour()
    {
        var sr = GetComponent<SpriteRenderer>();
        if (sr != null) return sr.color;
        var tm = GetComponent<TextMesh>();
        if (tm != null) return tm.color;
        var r = GetComponent<Renderer>();
        if (r != null && r.material != null) return r.material.color;
        return new Color(1f, 1f, 1f, 1f);
    }

    void WriteColour(Color c)
    {
        var sr = GetComponent<SpriteRenderer>();
        if (sr != null) { sr.color = c; return; }
        var tm = GetComponent<TextMesh>();
        if (tm != null) { tm.color = c; return; }
        var r = GetComponent<Renderer>();
        if (r != null && r.material != null) r.material.color = c;
    }

    static float Channel(Color c, int i)
    {
        switch (i) { case 0: return c.r; case 1: return c.g; case 2: return c.b; default: return c.a; }
    }

    // ------------------------------------------------------------------ value conversion

    static float ToFloat(object o)
    {
        if (o == null) return 0f;
        if (o is float f) return f;
        if (o is string s)
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0f;
        try { return Convert.ToSingle(o, CultureInfo.InvariantCulture); }
        catch { return 0f; }
    }

    static bool ToBool(object o)
    {
        if (o is bool b) return b;
        if (o is string s) return s.Equals("true", StringComparison.OrdinalIgnoreCase);
        if (o == null) return false;
        try { return Convert.ToDouble(o, CultureInfo.InvariantCulture) != 0; }
        catch { return false; }
    }

    static EaseType ToEase(object o)
    {
        if (o is EaseType e) return e;
        if (o is string s && Enum.TryParse<EaseType>(s.Trim(), true, out var parsed)) return parsed;
        if (o is int i && Enum.IsDefined(typeof(EaseType), i)) return (EaseType)i;
        return DefaultEase;
    }

    static LoopType ToLoop(object o)
    {
        if (o is LoopType l) return l;
        if (o is string s)
        {
            switch (s.Trim().ToLowerInvariant())
            {
                case "pingpong": return LoopType.pingPong;
                case "loop": return LoopType.loop;
                default: return LoopType.none;
            }
        }
        return LoopType.none;
    }

    static float ShortAngle(float from, float to)
    {
        float d = (to - from) % 360f;
        if (d > 180f) d -= 360f;
        if (d < -180f) d += 360f;
        return d;
    }

    // ------------------------------------------------------------------ easing curves

    static float Ease(EaseType type, float t)
    {
        const float PI = (float)Math.PI;
        switch (type)
        {
            case EaseType.linear: return t;

            case EaseType.easeInQuad: return PowIn(t, 2);
            case EaseType.easeOutQuad: return PowOut(t, 2);
            case EaseType.easeInOutQuad: return PowInOut(t, 2);
            case EaseType.easeInCubic: return PowIn(t, 3);
            case EaseType.easeOutCubic: return PowOut(t, 3);
            case EaseType.easeInOutCubic: return PowInOut(t, 3);
            case EaseType.easeInQuart: return PowIn(t, 4);
            case EaseType.easeOutQuart: return PowOut(t, 4);
            case EaseType.easeInOutQuart: return PowInOut(t, 4);
            case EaseType.easeInQuint: return PowIn(t, 5);
            case EaseType.easeOutQuint: return PowOut(t, 5);
            case EaseType.easeInOutQuint: return PowInOut(t, 5);

            case EaseType.easeInSine: return 1f - (float)Math.Cos(t * PI / 2f);
            case EaseType.easeOutSine: return (float)Math.Sin(t * PI / 2f);
            case EaseType.easeInOutSine: return (1f - (float)Math.Cos(PI * t)) / 2f;

            case EaseType.easeInExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
            case EaseType.easeInOutExpo:
                if (t <= 0f) return 0f;
                if (t >= 1f) return 1f;
                return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f
                                : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;

            case EaseType.easeInCirc: return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
            case EaseType.easeOutCirc: return (float)Math.Sqrt(Math.Max(0f, 1f - (t - 1f) * (t - 1f)));
            case EaseType.easeInOutCirc:
                return t < 0.5f
                    ? (1f - (float)Math.Sqrt(Math.Max(0f, 1f - 4f * t * t))) / 2f
                    : ((float)Math.Sqrt(Math.Max(0f, 1f - (2f * t - 2f) * (2f * t - 2f))) + 1f) / 2f;

            case EaseType.easeInBack: return BackIn(t);
            case EaseType.easeOutBack: return 1f - BackIn(1f - t);
            case EaseType.easeInOutBack:
                return t < 0.5f ? BackIn(2f * t) / 2f : 0.5f + (1f - BackIn(2f - 2f * t)) / 2f;

            case EaseType.easeOutBounce: return BounceOut(t);
            case EaseType.easeInBounce: return 1f - BounceOut(1f - t);
            case EaseType.easeInOutBounce:
                return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) / 2f : (1f + BounceOut(2f * t - 1f)) / 2f;

            case EaseType.easeOutElastic: return ElasticOut(t);
            case EaseType.easeInElastic: return 1f - ElasticOut(1f - t);
            case EaseType.easeInOutElastic:
                return t < 0.5f ? (1f - ElasticOut(1f - 2f * t)) / 2f : (1f + ElasticOut(2f * t - 1f)) / 2f;

            // A damped overshoot that settles on the end value.
            case EaseType.spring:
                if (t >= 1f) return 1f;
                return 1f - (float)(Math.Exp(-6.0 * t) * Math.Cos(3.5 * Math.PI * t));

            // A punch shakes and comes back; here it is treated as an elastic arrival.
            case EaseType.punch: return ElasticOut(t);

            default: return t;
        }
    }

    static float PowIn(float t, int n) => (float)Math.Pow(t, n);
    static float PowOut(float t, int n) => 1f - (float)Math.Pow(1f - t, n);
    static float PowInOut(float t, int n) =>
        t < 0.5f ? (float)Math.Pow(2f * t, n) / 2f : 1f - (float)Math.Pow(2f - 2f * t, n) / 2f;

    static float BackIn(float t)
    {
        const float s = 1.70158f;
        return t * t * ((s + 1f) * t - s);
    }

    static float BounceOut(float t)
    {
        const float k = 7.5625f;
        if (t < 1f / 2.75f) return k * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return k * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return k * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return k * t * t + 0.984375f;
    }

    static float ElasticOut(float t)
    {
        if (t <= 0f) return 0f;
        if (t >= 1f) return 1f;
        return (float)(Math.Pow(2, -10 * t) * Math.Sin((10 * t - 0.75) * (2 * Math.PI / 3))) + 1f;
    }
}
