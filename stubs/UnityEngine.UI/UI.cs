// Stand-in for Unity's UnityEngine.UI (Graphic, Text, Image, Button, ScrollRect).
using UnityEngine.Events;

namespace UnityEngine.UI;

public partial class Graphic : MonoBehaviour
{
    public Color color { get; set; } = Color.white;
    public RectTransform rectTransform => (RectTransform)transform;
}

public partial class Text : Graphic
{
    string _text = "";
    public string text { get => _text; set => _text = value ?? ""; }
    public Font font { get; set; }
    public int fontSize { get; set; } = 14;
    /// <summary>
    /// Width is estimated as half the font size per character, not measured from the font's glyphs
    /// as Unity does.
    /// </summary>
    public float preferredWidth => _text.Length * fontSize * 0.5f;
}

public partial class Image : Graphic
{
    float _fill = 1;
    Sprite _override;
    public Sprite sprite { get; set; }
    public Sprite overrideSprite { get => _override ?? sprite; set => _override = value; }
    public float fillAmount { get => _fill; set => _fill = Mathf.Clamp01(value); }
}

public partial class Selectable : MonoBehaviour
{
    public bool interactable { get; set; } = true;
}

public partial class Button : Selectable
{
    public partial class ButtonClickedEvent : UnityEvent { }
    public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
}

public partial class ScrollRect : MonoBehaviour
{
    float _verticalPosition = 1;
    public float verticalNormalizedPosition { get => _verticalPosition; set => _verticalPosition = Mathf.Clamp01(value); }
}
