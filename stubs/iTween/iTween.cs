// Stand-in for iTween (global class): ScaleTo, MoveTo, ValueTo and PunchRotation from Hashtable args on game time, callbacks by SendMessage.
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public static class iTween
{
    public enum LoopType { none, loop }
    public enum EaseType { linear, easeOutBack }

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable(args.Length / 2);
        // With an odd count the last argument is dropped silently; iTween's Hash logs an error and
        // returns null instead.
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, null, (a, tw) =>
    {
        var t = target.transform;
        var s = t.localScale;
        var e = a["scale"] is Vector3 v ? v : s;
        return p => t.localScale = s + (e - s) * p;
    });

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, null, (a, tw) =>
    {
        var t = target.transform;
        bool local = a["islocal"] is bool b && b;
        var cur = local ? t.localPosition : t.position;
        var pts = a["path"] as Vector3[] ?? new[] { a["position"] is Vector3 v ? v : cur };
        var path = new Vector3[pts.Length + 1];
        path[0] = cur;
        pts.CopyTo(path, 1);
        float len = 0;
        for (int i = 1; i < path.Length; i++) len += Vector3.Distance(path[i - 1], path[i]);
        if (a["speed"] != null) tw.duration = len / F(a["speed"]);
        return p =>
        {
            float d = p * len;
            var at = path[path.Length - 1];
            for (int i = 1; i < path.Length; i++)
            {
                float seg = Vector3.Distance(path[i - 1], path[i]);
                if (d <= seg && seg > 0) { at = path[i - 1] + (path[i] - path[i - 1]) * (d / seg); break; }
                d -= seg;
            }
            if (local) t.localPosition = at; else t.position = at;
        };
    });

    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, null, (a, tw) =>
    {
        float f = F(a["from"]), e = F(a["to"]);
        return p => a["onupdateparams"] = f + (e - f) * p;
    });

    public static void PunchRotation(GameObject target, Hashtable args) => Launch(target, args, Ease.Linear, (a, tw) =>
    {
        var t = target.transform;
        var r = t.localRotation;
        var m = (Vector3)a["amount"];
        return p =>
        {
            float k = p <= 0 || p >= 1 ? 0 : (float)(Math.Pow(2, -10 * p) * Math.Sin(p * 2 * Math.PI / 0.3));
            t.localRotation = r * Quaternion.Euler(new Vector3(m.x * k, m.y * k, m.z * k));
        };
    });

    static void Launch(GameObject go, Hashtable args, Ease? force, Func<Hashtable, Tweener, Action<float>> make)
    {
        var a = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
        Tweener tw = null;
        tw = new Tweener(go, a["time"] != null ? F(a["time"]) : 1f, () => make(a, tw));
        tw.pauseInactive = true;
        tw.delay = a["delay"] != null ? F(a["delay"]) : 0f;
        string en = a["easetype"]?.ToString() ?? "easeOutExpo";
        tw.ease = force ?? (Enum.TryParse(en.StartsWith("ease") ? en.Substring(4) : en, true, out Ease e) ? e : Ease.OutExpo);
        tw.loops = a["looptype"]?.ToString() == "loop" ? -1 : 1;
        tw.onStart = Callback(go, a, "onstart");
        tw.onUpdate = Callback(go, a, "onupdate");
        tw.onComplete = Callback(go, a, "oncomplete");
    }

    static TweenCallback Callback(GameObject go, Hashtable a, string n)
    {
        if (!(a[n] is string method)) return null;
        return () =>
        {
            var t = a[n + "target"] as GameObject ?? go;
            if (t == null) return;
            t.SendMessage(method, a[n + "params"], SendMessageOptions.DontRequireReceiver);
        };
    }

    static float F(object o) => Convert.ToSingle(o);
}
