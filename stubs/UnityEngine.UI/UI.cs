// Stand-in for Unity's UnityEngine.UI (Graphic, Text, Image, Button, ScrollRect).
using UnityEngine.Events;

namespace UnityEngine.UI;

public partial class Graphic : MonoBehaviour
{
    public Color color { get; set; } = Color.white;
    public bool raycastTarget { get; set; } = true;
    public RectTransform rectTransform => (RectTransform)transform;
}

public partial class Text : Graphic
{
    string _text = "";
    public string text { get => _text; set => _text = value ?? ""; }
    public Font font { get; set; }
    public int fontSize { get; set; } = 14;
    public float preferredWidth => _text.Length * fontSize * 0.5f;
    public float preferredHeight => fontSize * (1 + _text.Split('\n').Length - 1) * 1.2f;
}

public partial class Image : Graphic
{
    public enum Type { Simple, Sliced, Tiled, Filled }
    float _fill = 1;
    Sprite _override;
    public Sprite sprite { get; set; }
    public Sprite overrideSprite { get => _override ?? sprite; set => _override = value; }
    public float fillAmount { get => _fill; set => _fill = Mathf.Clamp01(value); }
    public Type type { get; set; }
    public bool preserveAspect { get; set; }
    public void SetNativeSize() { var s = overrideSprite; if (s != null) rectTransform.sizeDelta = s.rect.size; }
}

public partial class Selectable : MonoBehaviour
{
    public bool interactable { get; set; } = true;
    public bool IsInteractable() => interactable && enabled;
}

public partial class Button : Selectable
{
    public partial class ButtonClickedEvent : UnityEvent { }
    public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
}

public partial class ScrollRect : MonoBehaviour
{
    float _v = 1, _h;
    public RectTransform content { get; set; }
    public bool vertical { get; set; } = true;
    public bool horizontal { get; set; } = true;
    public float verticalNormalizedPosition { get => _v; set => _v = Mathf.Clamp01(value); }
    public float horizontalNormalizedPosition { get => _h; set => _h = Mathf.Clamp01(value); }
    public Vector2 normalizedPosition { get => new Vector2(_h, _v); set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; } }
    public Vector2 velocity { get; set; }
    public void StopMovement() => velocity = Vector2.zero;
}
