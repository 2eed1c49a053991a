// Stand-in for Unity's object model (UnityEngine.Object, Component, Behaviour, MonoBehaviour, GameObject).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

public partial class Object
{
    internal string _name = "";
    internal bool _dead;

    public string name
    {
        get => this is Component c && c._go != null ? c._go._name : _name;
        set { if (this is Component c && c._go != null) c._go._name = value; else _name = value; }
    }
    public override string ToString() => name + " (" + GetType().FullName + ")";
    public override bool Equals(object o) => o is Object b ? this == b : o == null && _dead;
    public override int GetHashCode() => base.GetHashCode();
    public static implicit operator bool(Object o) => o is not null && !o._dead;
    public static bool operator ==(Object a, Object b)
    {
        if (a is null) return b is null || b._dead;
        if (b is null) return a._dead;
        return ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) => !(a == b);

    public static void Destroy(Object o) => Engine.DestroyLater(o);
    public static void DestroyObject(Object o) => Engine.DestroyLater(o);
    public static void DestroyImmediate(Object o) => Engine.Kill(o);
    public static void DontDestroyOnLoad(Object o)
    {
        var g = o as GameObject ?? (o as Component)?._go;
        // Sets the keep flag on the top of the object's hierarchy, so a child marks its root;
        // Unity applies DontDestroyOnLoad only to root objects and warns about a child.
        if (g != null) g._tr.root._go._keep = true;
    }

    public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, position, rotation);

    public static Object FindObjectOfType(Type t) => FindObjectsOfType(t).FirstOrDefault();
    public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
    public static Object[] FindObjectsOfType(Type t)
    {
        var gos = Engine.all.Where(g => !g._dead && g.activeInHierarchy);
        // A type that GameObject is assignable to, such as Object, returns only the active game
        // objects here; Unity also returns the loaded components of that type.
        if (t.IsAssignableFrom(typeof(GameObject))) return gos.ToArray();
        return gos.SelectMany(g => g._comps).Where(c => !c._dead && t.IsInstanceOfType(c)).ToArray();
    }
}

public partial class Component : Object
{
    internal GameObject _go;
    public GameObject gameObject => _go;
    public Transform transform => _go?._tr;
    public bool CompareTag(string t) => _go.tag == t;
    public T GetComponent<T>() => _go.GetComponent<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => _go.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
}

public partial class Behaviour : Component
{
    internal bool _enabled = true;
    public bool enabled { get => _enabled; set { if (_enabled == value) return; _enabled = value; Engine.Refresh(this); } }
}

public partial class MonoBehaviour : Behaviour
{
    internal bool _awoken, _on, _started;
    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCo(this, routine);
    public void StopAllCoroutines() => Engine.StopAll(this);
}

public sealed partial class GameObject : Object
{
    internal RectTransform _tr;
    internal readonly List<Component> _comps = new List<Component>();
    internal bool _self = true, _scene, _keep;
    public string tag { get; set; } = "Untagged";

    public GameObject() : this("New Game Object", true) { }
    public GameObject(string name) : this(name, true) { }
    internal GameObject(string name, bool scene)
    {
        _name = name; _scene = scene;
        // Every game object here gets a RectTransform as its transform, where Unity gives a plain
        // Transform unless a RectTransform is added.
        _tr = new RectTransform { _go = this };
        _comps.Add(_tr);
        if (scene) Engine.all.Add(this);
    }

    public Transform transform => _tr;
    public bool activeSelf => _self;
    public bool activeInHierarchy => _self && (_tr._parent == null || _tr._parent._go.activeInHierarchy);
    public bool active { get => activeInHierarchy; set => SetActive(value); }
    public void SetActive(bool value) { if (_self == value) return; _self = value; Engine.Refresh(this); }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type t)
    {
        if (typeof(Transform).IsAssignableFrom(t)) return _tr;
        var c = (Component)Activator.CreateInstance(t, true);
        c._go = this;
        _comps.Add(c);
        if (_scene && c is MonoBehaviour b) Engine.behaviours.Add(b);
        Engine.Refresh(c);
        return c;
    }

    public T GetComponent<T>() { foreach (var c in _comps) if (c is T t) return t; return default; }
    public Component GetComponent(Type t) => _comps.FirstOrDefault(t.IsInstanceOfType);
    public T[] GetComponents<T>() => _comps.OfType<T>().ToArray();
    IEnumerable<GameObject> Tree(bool inc)
    {
        if (!inc && !activeInHierarchy) yield break;
        yield return this;
        foreach (var k in _tr._kids.ToArray()) foreach (var g in k._go.Tree(inc)) yield return g;
    }
    public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g._comps.OfType<T>()).ToArray();

    public void SendMessage(string m, object value = null, SendMessageOptions o = SendMessageOptions.RequireReceiver)
    {
        if (!activeInHierarchy) return;
        bool any = false;
        foreach (var c in _comps.ToArray())
            if (c is MonoBehaviour b && !b._dead && Engine.Method(b.GetType(), m, value != null ? 1 : 0) != null) { any = true; Engine.Send(b, m, value != null ? new[] { value } : Array.Empty<object>()); }
        if (!any && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + m + " has no receiver!");
    }
    public void BroadcastMessage(string m, object value = null, SendMessageOptions o = SendMessageOptions.RequireReceiver)
    {
        // The options argument is ignored, so no error is logged when nothing in the tree receives
        // the message, unlike Unity under RequireReceiver.
        foreach (var g in Tree(false).ToArray()) g.SendMessage(m, value, SendMessageOptions.DontRequireReceiver);
    }

    public static GameObject Find(string name)
    {
        if (name.Contains('/'))
        {
            var parts = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
            foreach (var r in Engine.all.Where(g => !g._dead && g._tr._parent == null && g._name == parts[0] && g.activeInHierarchy))
            {
                var t = parts.Length == 1 ? r._tr : r._tr.Find(string.Join("/", parts.Skip(1)));
                if (t != null && t._go.activeInHierarchy) return t._go;
            }
            return null;
        }
        return Engine.all.FirstOrDefault(g => !g._dead && g._name == name && g.activeInHierarchy);
    }
    public static GameObject FindWithTag(string tag) => Engine.all.FirstOrDefault(g => !g._dead && g.tag == tag && g.activeInHierarchy);
    public static GameObject[] FindAll() => Engine.all.Where(g => !g._dead).ToArray();
}
