// Stand-in for Unity's player loop (frames, lifecycle calls, coroutines, Destroy, Instantiate) plus Time, Input, Screen and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class YieldInstruction { }
public sealed partial class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
public sealed partial class WaitForEndOfFrame : YieldInstruction { }
public sealed partial class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    internal object wait;
    internal double until;
    internal int frame;
    internal bool done;
}

public static partial class Time
{
    internal static double elapsed;
    /// <summary>
    /// Advances only by a fixed step per simulated frame, unlike Unity, which reads the real clock.
    /// </summary>
    public static float realtimeSinceStartup => (float)elapsed;
    /// <summary>
    /// Fixed at one thirtieth of a second, where Unity reports the actual duration of the last
    /// frame.
    /// </summary>
    public static float deltaTime => 1f / 30;
    public static int frameCount { get; internal set; }
}

public static partial class Screen
{
    /// <summary>
    /// Screen size is fixed at 1080 by 1920 here, while Unity reports the real display or window.
    /// </summary>
    public static int width => 1080;
    public static int height => 1920;
}

public static partial class Input
{
    static readonly HashSet<KeyCode> next = new HashSet<KeyCode>(), now = new HashSet<KeyCode>();
    static bool tapNext, tapNow;
    public static bool GetKeyDown(KeyCode k) => now.Contains(k);
    /// <summary>
    /// Only the left button can report a press here, set by a tap queued before the frame; Unity
    /// reports every mouse button.
    /// </summary>
    public static bool GetMouseButtonDown(int button) => button == 0 && tapNow;
    internal static void Press(KeyCode k) => next.Add(k);
    internal static void Tap() => tapNext = true;
    internal static void Begin() { now.Clear(); now.UnionWith(next); next.Clear(); tapNow = tapNext; tapNext = false; }
    internal static void Clear() { now.Clear(); next.Clear(); tapNow = tapNext = false; }
}

public static partial class Engine
{
    internal static readonly List<GameObject> all = new List<GameObject>();
    internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    static readonly List<MonoBehaviour> starts = new List<MonoBehaviour>();
    static readonly List<Object> doomed = new List<Object>();
    static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
    static bool inFrame, eof;

    public static void Frame()
    {
        inFrame = true; eof = false;
        Time.frameCount++;
        Input.Begin();
        while (starts.Count > 0)
        {
            var b = starts[0]; starts.RemoveAt(0);
            if (b._dead || !b._on || b._started || Doomed(b)) continue;
            b._started = true;
            Send(b, "Start", Array.Empty<object>());
        }
        Each("Update");
        RunCoroutines();
        Each("LateUpdate");
        eof = true;
        RunCoroutines();
        foreach (var d in doomed.ToArray()) { doomed.Remove(d); Kill(d); }
        inFrame = eof = false;
        Time.elapsed += Time.deltaTime;
    }
    public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
    public static void Wait(float seconds) { var end = Time.elapsed + seconds - 1e-6; while (Time.elapsed < end) Frame(); }
    public static void PressKey(KeyCode k) => Input.Press(k);
    public static void Tap() => Input.Tap();
    public static void Pause(bool paused) { foreach (var b in behaviours.ToArray()) if (!b._dead && b._awoken) Send(b, "OnApplicationPause", new object[] { paused }); }

    public static void Reset()
    {
        for (int pass = 0; pass < 3 && all.Count > 0; pass++) foreach (var g in all.ToArray()) if (g._tr._parent == null) Kill(g);
        all.Clear(); behaviours.Clear(); coroutines.Clear(); starts.Clear(); doomed.Clear();
        Time.elapsed = 0; Time.frameCount = 0;
        Input.Clear();
        SceneManagement.SceneManager.ResetScene();
        PlayerPrefs.Reload();
        WWW.DropClient();
        Resources.Clear();
        RenderTexture.active = null;
    }

    static void Each(string m)
    {
        foreach (var b in behaviours.ToArray())
            if (b._on && b._started && !b._dead && Method(b.GetType(), m, 0) != null) Send(b, m, Array.Empty<object>());
    }

    internal static void Refresh(GameObject g)
    {
        if (g == null) return;
        foreach (var c in g._comps.ToArray()) Refresh(c);
        foreach (var k in g._tr._kids.ToArray()) Refresh(k._go);
    }

    internal static void Refresh(Component c)
    {
        if (c is not MonoBehaviour b || b._dead) return;
        var g = b._go;
        if (g._scene && !g._dead && g.activeInHierarchy && !b._awoken) { b._awoken = true; Send(b, "Awake", Array.Empty<object>()); }
        if (b._dead) return;
        bool on = g._scene && !g._dead && g.activeInHierarchy && b._enabled && b._awoken;
        if (on && !b._on)
        {
            b._on = true;
            Send(b, "OnEnable", Array.Empty<object>());
            if (!b._started && !starts.Contains(b)) starts.Add(b);
        }
        else if (!on && b._on) { b._on = false; Send(b, "OnDisable", Array.Empty<object>()); }
        if (!g.activeInHierarchy) StopAll(b);
    }

    internal static MethodInfo Method(Type type, string m, int argc)
    {
        if (methods.TryGetValue((type, m, argc), out var mi)) return mi;
        for (var t = type; mi == null && t != null && t != typeof(Object); t = t.BaseType)
        {
            var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == m && !x.IsGenericMethod).ToArray();
            mi = ms.FirstOrDefault(x => x.GetParameters().Length == argc) ?? (argc == 1 ? ms.FirstOrDefault(x => x.GetParameters().Length == 0) : null);
        }
        return methods[(type, m, argc)] = mi;
    }

    internal static object Send(MonoBehaviour b, string m, object[] args)
    {
        var mi = Method(b.GetType(), m, args.Length);
        if (mi == null) return null;
        try
        {
            var ps = mi.GetParameters();
            object[] a = null;
            if (ps.Length == 1)
            {
                var v = args.Length > 0 ? args[0] : null; var pt = ps[0].ParameterType;
                if (v != null && !pt.IsInstanceOfType(v) && v is IConvertible && !pt.IsEnum) v = Convert.ChangeType(v, pt, CultureInfo.InvariantCulture);
                else if (v == null && pt.IsValueType) v = Activator.CreateInstance(pt);
                a = new[] { v };
            }
            var r = mi.Invoke(b, a);
            return r is IEnumerator e ? StartCo(b, e) : r;
        }
        catch (Exception ex) { Report(b.GetType().Name, m, ex); return null; }
    }

    internal static void Report(string type, string m, Exception ex)
    {
        while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
        // Failures in lifecycle calls and coroutines are printed to the console as one line, where
        // Unity logs the whole exception to its own console.
        Console.WriteLine("Error: " + type + "." + m + ": " + ex.Message);
        if (Environment.GetEnvironmentVariable("UNITY_TRACE") == "1") Console.WriteLine(ex.StackTrace);
    }

    internal static Coroutine StartCo(MonoBehaviour b, IEnumerator e)
    {
        if (e == null) return null;
        if (!b._go.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
            return null;
        }
        var c = new Coroutine { owner = b };
        c.stack.Push(e);
        coroutines.Add(c);
        Step(c);
        return c;
    }

    static void Step(Coroutine c)
    {
        while (c.stack.Count > 0 && !c.done)
        {
            var e = c.stack.Peek();
            bool more;
            try { more = e.MoveNext(); }
            catch (Exception ex)
            {
                var n = e.GetType().Name; int i = n.IndexOf('>');
                Report(c.owner.GetType().Name, n.StartsWith("<") && i > 0 ? n.Substring(1, i - 1) : n, ex);
                break;
            }
            if (!more) { c.stack.Pop(); continue; }
            var y = e.Current;
            if (y is IEnumerator ie) { c.stack.Push(ie); continue; }
            c.wait = y;
            c.frame = Time.frameCount + (y is WaitForEndOfFrame && inFrame && !eof ? 0 : 1);
            if (y is WaitForSeconds w) c.until = Time.elapsed + w.seconds;
            return;
        }
        c.done = true;
    }

    static void RunCoroutines()
    {
        foreach (var c in coroutines.ToArray())
        {
            if (c.done) continue;
            if (!c.owner || !c.owner._go.activeInHierarchy) { c.done = true; continue; }
            if ((c.wait is WaitForEndOfFrame) != eof || Time.frameCount < c.frame) continue;
            bool ready = c.wait switch
            {
                WaitForSeconds _ => Time.elapsed >= c.until - 1e-6,
                Coroutine o => o.done,
                _ => true
            };
            if (ready) Step(c);
        }
        coroutines.RemoveAll(c => c.done);
    }

    internal static void StopAll(MonoBehaviour b) { foreach (var c in coroutines) if (c.owner == b) c.done = true; }

    static bool Doomed(MonoBehaviour b)
    {
        bool D(Object o) => doomed.Exists(d => ReferenceEquals(d, o));
        for (Transform t = b._go._tr; t != null; t = t._parent) if (D(t._go)) return true;
        return D(b);
    }

    internal static void DestroyLater(Object o)
    {
        if (o is null || o._dead) return;
        doomed.Add(o);
    }

    /// <summary>
    /// Destroying a Transform is silently ignored here, where Unity logs an error.
    /// </summary>
    internal static void Kill(Object o)
    {
        if (o is null || o._dead) return;
        if (o is GameObject g)
        {
            g._tr._parent?._kids.Remove(g._tr);
            g._tr._parent = null;
            KillTree(g);
        }
        else if (o is Transform) return;
        else if (o is Component c) { KillComp(c); c._go?._comps.Remove(c); }
        else o._dead = true;
    }

    static void KillTree(GameObject g)
    {
        foreach (var c in g._comps.ToArray()) KillComp(c);
        foreach (var k in g._tr._kids.ToArray()) KillTree(k._go);
        g._dead = true;
        all.Remove(g);
    }

    static void KillComp(Component c)
    {
        if (c._dead) return;
        if (c is MonoBehaviour b)
        {
            if (b._on) { b._on = false; Send(b, "OnDisable", Array.Empty<object>()); }
            if (b._awoken) Send(b, "OnDestroy", Array.Empty<object>());
            StopAll(b);
            behaviours.Remove(b);
        }
        c._dead = true;
    }

    internal static Object Clone(Object orig, Vector3? pos, Quaternion? rot)
    {
        var src = orig as GameObject ?? (orig as Component)?._go ?? throw new ArgumentException("The Object you want to instantiate is null.");
        var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        var gos = new List<GameObject>();
        var root = Copy(src, map, gos);
        root._name = src._name + "(Clone)";
        foreach (var kv in map) if (kv.Key is Component sc && sc is not Transform) CopyFields(sc, (Component)kv.Value, map);
        foreach (var g in gos)
        {
            g._scene = true; all.Add(g);
            foreach (var c in g._comps) if (c is MonoBehaviour b) behaviours.Add(b);
        }
        if (pos.HasValue) root._tr.position = pos.Value;
        if (rot.HasValue) root._tr.rotation = rot.Value;
        Refresh(root);
        return orig is GameObject ? root : map[orig];
    }

    static void Link(GameObject g, Transform p) { g._tr._parent = p; p._kids.Add(g._tr); }

    static GameObject Copy(GameObject s, Dictionary<Object, Object> map, List<GameObject> gos)
    {
        var d = new GameObject(s._name, false) { tag = s.tag, _self = s._self };
        gos.Add(d);
        map[s] = d; map[s._tr] = d._tr;
        d._tr.CopyFrom(s._tr);
        foreach (var c in s._comps)
        {
            if (c is Transform || c._dead) continue;
            var n = (Component)Activator.CreateInstance(c.GetType(), true);
            n._go = d; d._comps.Add(n); map[c] = n;
        }
        foreach (var k in s._tr._kids) Link(Copy(k._go, map, gos), d._tr);
        return d;
    }

    static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
    {
        if (s is Behaviour sb) ((Behaviour)d)._enabled = sb._enabled;
        // Copies every instance field declared below MonoBehaviour, private ones included, and
        // shares dictionaries and plain objects by reference. Unity's Instantiate copies only
        // serialized fields and deep-copies serializable classes.
        for (var t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(d, Remap(f.GetValue(s), map));
    }

    static object Remap(object v, Dictionary<Object, Object> map)
    {
        switch (v)
        {
            case Object o: return map.TryGetValue(o, out var r) ? r : o;
            case Array a when a.Rank == 1:
                var na = (Array)a.Clone();
                for (int i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i), map), i);
                return na;
            case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) nl.Add(Remap(x, map));
                return nl;
            default: return v;
        }
    }
}
