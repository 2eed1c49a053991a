// Stand-in for Unity's Transform and RectTransform (hierarchy, local/world position, rotation, scale, UI rect).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public enum Space { World, Self }

public partial class Transform : Component, IEnumerable
{
    internal Transform _parent;
    internal readonly List<Transform> _kids = new List<Transform>();
    internal Vector3 _lp, _ls = Vector3.one;
    internal Quaternion _lr = Quaternion.identity;

    public Transform parent { get => _parent; set => SetParent(value); }
    public Transform root => _parent == null ? this : _parent.root;
    public int childCount => _kids.Count;
    public Transform GetChild(int index) => _kids[index];
    public IEnumerator GetEnumerator() => _kids.ToArray().GetEnumerator();
    public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t._parent) if (t == p) return true; return false; }

    public void SetParent(Transform p) => SetParent(p, true);
    public void SetParent(Transform p, bool worldPositionStays)
    {
        if (ReferenceEquals(p, _parent) || (p != null && p.IsChildOf(this))) return;
        Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
        _parent?._kids.Remove(this);
        _parent = p;
        p?._kids.Add(this);
        if (worldPositionStays)
        {
            position = wp; rotation = wr;
            var ps = p == null ? Vector3.one : p.lossyScale;
            _ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
        }
        Engine.Refresh(_go);
    }
    static float Div(float a, float b) => b == 0 ? 0 : a / b;

    public int GetSiblingIndex() => _parent == null ? 0 : _parent._kids.IndexOf(this);
    public void SetSiblingIndex(int i)
    {
        if (_parent == null) return;
        var k = _parent._kids; k.Remove(this); k.Insert(Mathf.Clamp(i, 0, k.Count), this);
    }
    public void SetAsFirstSibling() => SetSiblingIndex(0);
    public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

    public Transform Find(string n)
    {
        var t = this;
        foreach (var part in n.Split('/'))
        {
            Transform next = null;
            foreach (var k in t._kids) if (k._go._name == part) { next = k; break; }
            if (next == null) return null;
            t = next;
        }
        return t;
    }
    public Transform FindChild(string n) => Find(n);

    public Vector3 localPosition { get => _lp; set => _lp = value; }
    public Quaternion localRotation { get => _lr; set => _lr = value; }
    public Vector3 localScale { get => _ls; set => _ls = value; }
    public Vector3 localEulerAngles { get => _lr.eulerAngles; set => _lr = Quaternion.Euler(value); }
    public Vector3 lossyScale => _parent == null ? _ls : Vector3.Scale(_parent.lossyScale, _ls);
    public Vector3 position
    {
        get => _parent == null ? _lp : _parent.TransformPoint(_lp);
        set => _lp = _parent == null ? value : _parent.InverseTransformPoint(value);
    }
    public Quaternion rotation
    {
        get => _parent == null ? _lr : _parent.rotation * _lr;
        set => _lr = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 right => rotation * Vector3.right;
    public Vector3 up => rotation * Vector3.up;
    public Vector3 forward => rotation * Vector3.forward;

    public Vector3 TransformPoint(Vector3 p)
    {
        var v = _lp + _lr * Vector3.Scale(_ls, p);
        return _parent == null ? v : _parent.TransformPoint(v);
    }
    public Vector3 InverseTransformPoint(Vector3 p)
    {
        if (_parent != null) p = _parent.InverseTransformPoint(p);
        var v = Quaternion.Inverse(_lr) * (p - _lp);
        return new Vector3(Div(v.x, _ls.x), Div(v.y, _ls.y), Div(v.z, _ls.z));
    }
    public Vector3 TransformDirection(Vector3 d) => rotation * d;
    public void Translate(Vector3 v, Space s = Space.Self) => position += s == Space.Self ? rotation * v : v;
    public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
    public void Rotate(Vector3 euler, Space s = Space.Self)
    {
        if (s == Space.Self) _lr = _lr * Quaternion.Euler(euler); else rotation = Quaternion.Euler(euler) * rotation;
    }
    public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
}

public partial class RectTransform : Transform
{
    public enum Axis { Horizontal, Vertical }
    internal Vector2 _size = new Vector2(100, 100), _pivot = new Vector2(0.5f, 0.5f), _amin = new Vector2(0.5f, 0.5f), _amax = new Vector2(0.5f, 0.5f);

    public Vector2 sizeDelta { get => _size; set => _size = value; }
    public Vector2 pivot { get => _pivot; set => _pivot = value; }
    public Vector2 anchorMin { get => _amin; set => _amin = value; }
    public Vector2 anchorMax { get => _amax; set => _amax = value; }
    public Vector2 anchoredPosition { get => new Vector2(_lp.x, _lp.y); set { _lp.x = value.x; _lp.y = value.y; } }
    public Vector3 anchoredPosition3D { get => _lp; set => _lp = value; }
    Vector2 ParentSize => _parent is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height);
    public Rect rect
    {
        get
        {
            var ps = ParentSize;
            float w = _size.x + ps.x * (_amax.x - _amin.x), h = _size.y + ps.y * (_amax.y - _amin.y);
            return new Rect(-_pivot.x * w, -_pivot.y * h, w, h);
        }
    }
    public Vector2 offsetMin
    {
        get => anchoredPosition - Vector2.Scale(_size, _pivot);
        set { var d = value - offsetMin; _size -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - _pivot); }
    }
    public Vector2 offsetMax
    {
        get => anchoredPosition + Vector2.Scale(_size, Vector2.one - _pivot);
        set { var d = value - offsetMax; _size += d; anchoredPosition += Vector2.Scale(d, _pivot); }
    }
    public void SetSizeWithCurrentAnchors(Axis axis, float size)
    {
        var ps = ParentSize;
        if (axis == Axis.Horizontal) _size.x = size - ps.x * (_amax.x - _amin.x);
        else _size.y = size - ps.y * (_amax.y - _amin.y);
    }
    internal void CopyFrom(RectTransform s)
    {
        _lp = s._lp; _lr = s._lr; _ls = s._ls; _size = s._size; _pivot = s._pivot; _amin = s._amin; _amax = s._amax;
    }
}
