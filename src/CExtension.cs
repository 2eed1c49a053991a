/*
 * Extension helpers that set a UI Text's string and shift or place a Transform.
 */
using UnityEngine;
using UnityEngine.UI;

public static class CExtension
{
    public static void SetText(this GameObject go, string text)
    {
        Text t = go.GetComponent<Text>();
        // Falls back to the first Text among the children when the object itself has none.
        if (t == null) t = go.GetComponentInChildren<Text>();
        t.text = text;
    }

    public static void SetText(this Text t, string text)
    {
        t.text = text;
    }

    public static void MoveLocalX(this Transform t, float delta)
    {
        Vector3 p = t.localPosition;
        p.x += delta;
        t.localPosition = p;
    }

    public static void SetPosition2D(this Transform t, Vector3 position)
    {
        // Takes x and y from the target but keeps this transform's own z.
        t.position = new Vector3(position.x, position.y, t.position.z);
    }
}
