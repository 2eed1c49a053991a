/*
 * Scales a UI bar's width to current divided by target, measured against the width captured in
 * Awake; setting current redraws the bar.
 */
using UnityEngine;

public class ExtraProgress : MonoBehaviour
{

    public float target;
    public float _current;

    RectTransform rt;
    public float maxWidth;


    public float current
    {
        get
        {
            return _current;
        }

        set
        {
            this._current = value;
            this.UpdateUI();
        }
    }


    void Awake()
    {
        rt = GetComponent<RectTransform>();
        maxWidth = rt.rect.width;
    }

    void UpdateUI()
    {
        if (target == 0)
        {
            return;
        }
        // Example: maxWidth 200, current 3 and target 4 give 150; a target of 0 leaves the bar
        // unchanged.
        float per = Mathf.Clamp(current / target, 0f, 1f);
        rt.sizeDelta = new Vector2( maxWidth * per , rt.rect.height);
    }
}
