// Stand-in for the Unity player: runs the game's objects from a command script.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace ConsolePlayer;

record Str(string V);
record Word(string V);
record Json(string V);

class Parser
{
    readonly string s;
    int i;
    public Parser(string s) { this.s = s; }

    void Ws() { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

    public List<object> Rest()
    {
        var l = new List<object>();
        for (Ws(); i < s.Length; Ws()) l.Add(Value());
        return l;
    }

    object Value()
    {
        Ws();
        if (i >= s.Length) throw new Exception("value expected");
        if (s[i] == '"') return new Str(Quoted());
        if (s[i] == '[')
        {
            i++;
            var l = new List<object>();
            Ws();
            if (i < s.Length && s[i] == ']') { i++; return l; }
            while (true)
            {
                l.Add(Value());
                Ws();
                if (i >= s.Length) throw new Exception("missing ]");
                if (s[i++] == ']') return l;
                if (s[i - 1] != ',') throw new Exception($"',' or ']' expected at '{s[(i - 1)..]}'");
            }
        }
        int st = i;
        while (i < s.Length && !char.IsWhiteSpace(s[i]) && s[i] != ',' && s[i] != ']') i++;
        if (st == i) throw new Exception($"unexpected '{s[i..]}'");
        var w = s[st..i];
        if (w != "json") return new Word(w);
        Ws();
        st = i;
        int d = 0;
        bool q = false;
        for (; i < s.Length; i++)
        {
            char c = s[i];
            if (q) { if (c == '\\') i++; else if (c == '"') q = false; }
            else if (c == '"') q = true;
            else if (c == '{' || c == '[') d++;
            else if ((c == '}' || c == ']') && --d == 0) { i++; break; }
            else if (d == 0 && (char.IsWhiteSpace(c) || c == ',' || c == ']')) break;
        }
        if (d > 0 || q || st == i) throw new Exception("unfinished json");
        return new Json(s[st..i]);
    }

    string Quoted()
    {
        var b = new StringBuilder();
        for (i++; i < s.Length && s[i] != '"'; i++)
        {
            char c = s[i];
            if (c == '\\' && i + 1 < s.Length) { c = s[++i]; c = c == 'n' ? '\n' : c == 't' ? '\t' : c; }
            b.Append(c);
        }
        if (i++ >= s.Length) throw new Exception("missing \"");
        return b.ToString();
    }
}

class Cut : JsonConverter
{
    readonly JsonWriter w;
    public Cut(JsonWriter w) { this.w = w; }
    public override bool CanRead => false;
    public override bool CanConvert(Type t) => typeof(UnityEngine.Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || Program.Plain(t)
        || !t.IsPrimitive && !t.IsEnum && t != typeof(string) && w.Path.Count(c => c == '.' || c == '[') >= 5;
    public override void WriteJson(JsonWriter w, object v, JsonSerializer s) =>
        w.WriteValue(v is UnityEngine.Object || v is Delegate || Program.Plain(v.GetType()) ? Program.Fmt(v) : "...");
    public override object ReadJson(JsonReader r, Type t, object v, JsonSerializer s) => throw new NotSupportedException();
}

static class Program
{
    const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
    // Static members are reached as public API only.
    const BindingFlags Pub = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly object None = new object();
    static readonly Type[] types = new[] { typeof(NetManager).Assembly, typeof(GameObject).Assembly }.SelectMany(a => a.GetTypes()).ToArray();

    static int Main(string[] args)
    {
        TextReader input;
        try { input = args.Length > 0 ? new StreamReader(args[0]) : Console.In; }
        catch (Exception e) { Console.WriteLine($"error: {args[0]}: {e.Message}"); return 1; }
        for (string line; (line = input.ReadLine()) != null;)
        {
            line = Strip(line);
            if (line == "") continue;
            Console.WriteLine("> " + line);
            bool ran = false;
            try { ran = Run(line); }
            catch (Exception e) { Error(line, e); }
            // Unless the command advanced frames itself, one frame runs after it, so time moves
            // only as commands arrive, unlike the Unity player, which runs frames continuously.
            if (!ran)
                try { Engine.Frame(); } catch (Exception e) { Error(line, e); }
        }
        Engine.Frame();
        return 0;
    }

    static void Error(string line, Exception e)
    {
        while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
        Console.WriteLine($"error: {line}: {e.Message.Replace('\n', ' ')}");
    }

    static string Strip(string s)
    {
        bool q = false;
        for (int i = 0; i < s.Length; i++)
        {
            if (q && s[i] == '\\') i++;
            else if (s[i] == '"') q = !q;
            else if (!q && s[i] == '#') return s[..i].Trim();
        }
        return s.Trim();
    }

    static string S(object v) => v is Word w ? w.V : v is Str s ? s.V : throw new Exception("name expected");

    static void Need(List<object> a, int min, int max)
    {
        if (a.Count < min || a.Count > max) throw new Exception(min == max ? $"{min} argument(s) expected" : $"{min} to {max} arguments expected");
    }

    static bool Run(string line)
    {
        var a = new Parser(line).Rest();
        var cmd = S(a[0]);
        a.RemoveAt(0);
        switch (cmd)
        {
            case "go":
                Need(a, 1, 2);
                var parent = a.Count > 1 ? Obj(S(a[1])) : null;
                var go = new GameObject(S(a[0]));
                if (parent != null) go.transform.SetParent(parent.transform);
                break;
            case "add":
                Need(a, 2, 2);
                Obj(S(a[0])).AddComponent(FindType(S(a[1])));
                break;
            case "set":
                {
                    Need(a, 2, 2);
                    var (o, t, m) = Path(S(a[0]));
                    Set(Member(t, m), o, a[1]);
                    break;
                }
            case "call":
                {
                    Need(a, 1, 99);
                    var (o, t, m) = Path(S(a[0]));
                    Show(Call(t, o, m, a.Skip(1).ToList(), false));
                    break;
                }
            case "static":
                {
                    Need(a, 1, 99);
                    var p = S(a[0]);
                    int d = p.LastIndexOf('.');
                    if (d < 0) throw new Exception("TYPE.MEMBER expected");
                    var t = FindType(p[..d]);
                    var n = p[(d + 1)..];
                    var args = a.Skip(1).ToList();
                    if (Hier(t).Any(b => b.GetMethods(Pub).Any(x => x.Name == n))) Show(Call(t, null, n, args, true));
                    else if (args.Count == 0) Show(Get(Member(t, n, Pub), null));
                    else if (args.Count == 1) Set(Member(t, n, Pub), null, args[0]);
                    else throw new Exception("one value expected");
                    break;
                }
            case "active":
                Need(a, 2, 2);
                Obj(S(a[0])).SetActive((bool)Conv(a[1], typeof(bool)));
                break;
            case "frames":
                Need(a, 1, 1);
                Engine.Frames((int)Conv(a[0], typeof(int)));
                return true;
            case "wait":
                Need(a, 1, 1);
                Engine.Wait((float)Conv(a[0], typeof(float)));
                return true;
            case "key":
                Need(a, 1, 1);
                Engine.PressKey((KeyCode)Conv(a[0], typeof(KeyCode)));
                break;
            case "tap":
                Need(a, 0, 0);
                Engine.Tap();
                break;
            case "print":
                Need(a, 1, 1);
                Print(S(a[0]));
                break;
            case "prefs":
                Need(a, 0, 0);
                foreach (var kv in PlayerPrefs.All.OrderBy(kv => kv.Key, StringComparer.Ordinal))
                    Console.WriteLine($"{kv.Key}={Convert.ToString(kv.Value, Inv)}");
                break;
            default:
                throw new Exception("unknown command");
        }
        return false;
    }

    static void Print(string n)
    {
        var go = Find(n);
        if (go == null && n.Contains('.'))
        {
            var (o, t, m) = Path(n);
            Show(Get(Member(t, m), o));
            return;
        }
        go = Obj(n);
        Console.WriteLine($"{go.name}: {(go.activeInHierarchy ? "active" : go.activeSelf ? "inactive (parent inactive)" : "inactive")}");
        var text = go.GetComponent<UnityEngine.UI.Text>();
        if (text != null) Console.WriteLine($"  text: {Fmt(text.text)}");
        var img = go.GetComponent<UnityEngine.UI.Image>();
        if (img != null) Console.WriteLine($"  image: sprite={Fmt(img.sprite)} fillAmount={Fmt(img.fillAmount)}");
        Console.WriteLine("  components: " + string.Join(", ", go.GetComponents<Component>().Select(c => c.GetType().Name)));
        var tr = go.transform;
        Console.WriteLine("  children: " + string.Join(", ", Enumerable.Range(0, tr.childCount).Select(i => tr.GetChild(i).name)));
    }

    static void Show(object r)
    {
        if (r != None) Console.WriteLine("= " + Fmt(r));
    }

    public static string Fmt(object o)
    {
        switch (o)
        {
            case null: return "null";
            case UnityEngine.Object u: return u ? u.ToString() : "null (destroyed)";
            case string or char: return JsonConvert.SerializeObject(o);
            case bool b: return b ? "true" : "false";
            case Enum: return o.ToString();
            case IFormattable f when o.GetType().IsPrimitive || o is decimal: return f.ToString(null, Inv);
            case Delegate d: return d.Method.Name;
            case var _ when Plain(o.GetType()): return o.ToString();
        }
        var sw = new StringWriter(Inv);
        var w = new JsonTextWriter(sw);
        JsonSerializer.Create(new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Converters = { new Cut(w) },
            Error = (_, e) => e.ErrorContext.Handled = true,
        }).Serialize(w, o);
        return sw.ToString();
    }

    public static bool Plain(Type t) => t.IsValueType && t.Assembly == typeof(GameObject).Assembly && t.GetMethod("ToString", System.Type.EmptyTypes)?.DeclaringType == t;

    static GameObject Find(string n)
    {
        int d = n.IndexOf('/');
        var go = GameObject.FindAll().LastOrDefault(g => g != null && g.name == (d < 0 ? n : n[..d]));
        if (go == null || d < 0) return go;
        var c = go.transform.Find(n[(d + 1)..]);
        return c == null ? null : c.gameObject;
    }

    static GameObject Obj(string n) => Find(n) ?? throw new Exception($"no object {n}");

    static Type FindType(string n)
    {
        var c = types.Where(t => t.FullName.Replace('+', '.') == n).ToList();
        if (c.Count == 0) c = types.Where(t => t.Name == n).ToList();
        if (c.Count > 1 && c.Count(t => t.Namespace == null && !t.IsNested) == 1) c = c.Where(t => t.Namespace == null && !t.IsNested).ToList();
        if (c.Count != 1) throw new Exception(c.Count == 0 ? $"unknown type {n}" : $"ambiguous type {n}: {string.Join(", ", c.Select(t => t.FullName))}");
        return c[0];
    }

    static IEnumerable<Type> Hier(Type t)
    {
        for (; t != null; t = t.BaseType) yield return t;
    }

    static (object, Type, string) Path(string p)
    {
        int a = p.IndexOf('.'), b = p.LastIndexOf('.');
        if (a < 0 || a == b) throw new Exception("NAME.TYPE.MEMBER expected");
        var go = Obj(p[..a]);
        var t = FindType(p[(a + 1)..b]);
        return (Comp(go, t), t, p[(b + 1)..]);
    }

    static object Comp(GameObject go, Type t)
    {
        object c = t.IsInstanceOfType(go) ? go : go.GetComponent(t);
        return (c as UnityEngine.Object) != null ? c : throw new Exception($"no {t.Name} on {go.name}");
    }

    static MemberInfo Member(Type t, string n, BindingFlags flags = All) =>
        Hier(t).Select(b => (MemberInfo)b.GetField(n, flags) ?? b.GetProperty(n, flags)).FirstOrDefault(m => m != null)
        ?? throw new Exception($"{t.Name} has no field or property {n}");

    static object Get(MemberInfo m, object o) => m is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o);

    static void Set(MemberInfo m, object o, object v)
    {
        if (m is PropertyInfo p)
        {
            if (p.CanWrite) { p.SetValue(o, Conv(v, p.PropertyType)); return; }
            m = p.DeclaringType.GetField($"<{p.Name}>k__BackingField", All) ?? throw new Exception($"{p.Name} is read-only");
        }
        var f = (FieldInfo)m;
        f.SetValue(o, Conv(v, f.FieldType));
    }

    static object Call(Type t, object target, string name, List<object> args, bool statics)
    {
        var ms = Hier(t).SelectMany(b => b.GetMethods(statics ? Pub : All))
            .Where(m => m.Name == name && (m.IsStatic || !statics) && !m.IsGenericMethodDefinition)
            .OrderBy(m => m.GetParameters().Length != args.Count).ToList();
        if (ms.Count == 0) throw new Exception($"{t.Name} has no {(statics ? "static " : "")}method {name}");
        Exception last = null;
        foreach (var m in ms)
        {
            var ps = m.GetParameters();
            if (args.Count > ps.Length || ps.Skip(args.Count).Any(p => !p.IsOptional)) continue;
            object[] vals;
            try { vals = ps.Select((p, i) => i < args.Count ? Conv(args[i], p.ParameterType) : System.Type.Missing).ToArray(); }
            catch (Exception e) { last ??= e; continue; }
            var r = m.Invoke(m.IsStatic ? null : target, vals);
            if (r is IEnumerator co && target is MonoBehaviour mb) { mb.StartCoroutine(co); return None; }
            return m.ReturnType == typeof(void) ? None : r;
        }
        throw last ?? new Exception($"{t.Name}.{name} does not take {args.Count} argument(s)");
    }

    static Exception Bad(object v, Type t) =>
        new Exception($"bad value {(v is Word w ? w.V : v is Str s ? Fmt(s.V) : v is Json ? "json" : "[...]")} for {t.Name}");

    static object Conv(object v, Type t)
    {
        var u = Nullable.GetUnderlyingType(t);
        if (v is Word { V: "null" }) return !t.IsValueType || u != null ? null : throw Bad(v, t);
        t = u ?? t;
        switch (v)
        {
            case Json j:
                return JsonConvert.DeserializeObject(j.V, t);
            case List<object> l:
                {
                    var et = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : t == typeof(object) ? t : throw Bad(v, t);
                    var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                    foreach (var e in l) list.Add(Conv(e, et));
                    if (!t.IsArray) return t.IsInstanceOfType(list) ? list : Activator.CreateInstance(t, list);
                    var arr = Array.CreateInstance(et, list.Count);
                    list.CopyTo(arr, 0);
                    return arr;
                }
            case Str s:
                if (t.IsAssignableFrom(typeof(string))) return s.V;
                if (t == typeof(char) && s.V.Length == 1) return s.V[0];
                throw Bad(v, t);
            case Word { V: "cb" } when typeof(Delegate).IsAssignableFrom(t):
                return Cb(t);
        }
        var w = ((Word)v).V;
        if (w.StartsWith('@')) return Ref(w, t);
        if (t.IsEnum) return Enum.Parse(t, w[(w.LastIndexOf('.') + 1)..]);
        if ((w == "true" || w == "false") && t.IsAssignableFrom(typeof(bool))) return w == "true";
        if (t == typeof(object))
            return int.TryParse(w, NumberStyles.AllowLeadingSign, Inv, out var iv) ? iv
                : double.TryParse(w, NumberStyles.Float, Inv, out var dv) ? dv : throw Bad(v, t);
        var tc = System.Type.GetTypeCode(t);
        if (tc >= TypeCode.SByte && tc <= TypeCode.UInt64 && decimal.TryParse(w, NumberStyles.AllowLeadingSign, Inv, out var n))
            return Convert.ChangeType(n, t, Inv);
        if (tc >= TypeCode.Single && tc <= TypeCode.Decimal && double.TryParse(w, NumberStyles.Float, Inv, out var x))
            return Convert.ChangeType(x, t, Inv);
        throw Bad(v, t);
    }

    static object Ref(string w, Type t)
    {
        int d = w.IndexOf('.');
        var go = Obj(d < 0 ? w[1..] : w[1..d]);
        object o = go;
        if (d >= 0) o = Comp(go, FindType(w[(d + 1)..]));
        else if (!t.IsInstanceOfType(o) && typeof(Component).IsAssignableFrom(t)) o = go.GetComponent(t);
        return (o as UnityEngine.Object) != null && t.IsInstanceOfType(o) ? o : throw new Exception($"{w} is not a {t.Name}");
    }

    static Delegate Cb(Type t)
    {
        var inv = t.GetMethod("Invoke") ?? throw new Exception($"cb can't be a {t.Name}");
        var ps = inv.GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
        Expression body = Expression.Call(typeof(Program).GetMethod(nameof(Called), All),
            Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
        if (inv.ReturnType != typeof(void)) body = Expression.Block(body, Expression.Default(inv.ReturnType));
        return Expression.Lambda(t, body, ps).Compile();
    }

    static void Called(object[] a) => Console.WriteLine($"cb({string.Join(", ", a.Select(Fmt))})");
}
