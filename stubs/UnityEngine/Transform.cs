// Stand-in for Unity's Transform and RectTransform (hierarchy, local/world position, rotation, scale, UI rect).
using System.Collections.Generic;

namespace UnityEngine;

public enum Space { Self }

public partial class Transform : Component
{
    internal Transform _parent;
    internal readonly List<Transform> _kids = new List<Transform>();
    internal Vector3 _localPosition, _localScale = Vector3.one;
    internal Quaternion _localRotation = Quaternion.identity;

    public Transform root => _parent == null ? this : _parent.root;
    public int childCount => _kids.Count;
    public Transform GetChild(int index) => _kids[index];
    public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t._parent) if (t == p) return true; return false; }

    public void SetParent(Transform p)
    {
        if (ReferenceEquals(p, _parent) || (p != null && p.IsChildOf(this))) return;
        Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
        _parent?._kids.Remove(this);
        _parent = p;
        p?._kids.Add(this);
        position = wp; rotation = wr;
        var ps = p == null ? Vector3.one : p.lossyScale;
        _localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
        Engine.Refresh(_go);
    }
    static float Div(float a, float b) => b == 0 ? 0 : a / b;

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

    public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
    public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
    public Vector3 localScale { get => _localScale; set => _localScale = value; }
    public Vector3 localEulerAngles => _localRotation.eulerAngles;
    /// <summary>
    /// Multiplies scales per axis and ignores rotation, whereas Unity's lossyScale takes the
    /// parents' rotation and skew into account.
    /// </summary>
    public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);
    public Vector3 position
    {
        get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
        set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
    }
    public Quaternion rotation
    {
        get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
        set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }

    public Vector3 TransformPoint(Vector3 p)
    {
        var v = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
        return _parent == null ? v : _parent.TransformPoint(v);
    }
    public Vector3 InverseTransformPoint(Vector3 p)
    {
        if (_parent != null) p = _parent.InverseTransformPoint(p);
        var v = Quaternion.Inverse(_localRotation) * (p - _localPosition);
        return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
    }
}

public partial class RectTransform : Transform
{
    internal Vector2 _size = new Vector2(100, 100), _pivot = new Vector2(0.5f, 0.5f);

    public Vector2 sizeDelta { get => _size; set => _size = value; }
    public Vector2 pivot { get => _pivot; set => _pivot = value; }
    /// <summary>
    /// Only the local x and y, with no anchors modelled; in Unity anchoredPosition is measured from
    /// the anchor reference point, so the two agree only when that point is the parent's pivot.
    /// </summary>
    public Vector2 anchoredPosition { get => new Vector2(_localPosition.x, _localPosition.y); set { _localPosition.x = value.x; _localPosition.y = value.y; } }
    public Rect rect => new Rect(-_pivot.x * _size.x, -_pivot.y * _size.y, _size.x, _size.y);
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
    internal void CopyFrom(RectTransform s)
    {
        _localPosition = s._localPosition; _localRotation = s._localRotation; _localScale = s._localScale; _size = s._size; _pivot = s._pivot;
    }
}
