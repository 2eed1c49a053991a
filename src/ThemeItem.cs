/*
 * Shows a sprite and a check mark; OnClick plays the button sound and passes its skin to the
 * listener set by SetClickListener, and Setinteractable blocks both the button and that path.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One theme in the theme list; its button calls OnClick.
/// </summary>
public class ThemeItem : MonoBehaviour
{
    public Skin skin;
    public Image itemImage;
    public GameObject checkedMark;
    public Button button;

    private bool interactable = true;
    private Action<Skin> onClick;

    public void SetChecked(bool isChecked)
    {
        if (checkedMark != null) checkedMark.SetActive(isChecked);
    }

    public void SetClickListener(Action<Skin> listener)
    {
        onClick = listener;
    }

    public void SetItemSprite(Sprite sprite)
    {
        if (itemImage == null) itemImage = GetComponent<Image>();
        if (itemImage != null) itemImage.sprite = sprite;
    }

    public void Setinteractable(bool value)
    {
        interactable = value;
        if (button != null) button.interactable = value;
    }

    public void OnClick()
    {
        // Without a listener, or while not interactable, a click does nothing, not even the sound.
        if (!interactable || onClick == null) return;
        Sound.instance.PlayButton(Sound.Button.Default);
        onClick(skin);
    }
}
