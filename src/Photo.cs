/*
 * Load starts a coroutine that downloads url with WWW, turns the texture into a centred sprite and
 * passes it to OnPhotoLoaded. Subclasses can override that hook; by default it calls SetPhoto. A
 * failed download only logs a warning and keeps the current sprite. realSize is remembered so a
 * picture that arrives later is sized to it again; while it is zero, SetPhoto leaves the image
 * size alone.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A picture loaded from url into its Image (this object's, or photoImage). SetSize sizes the
/// frame, SetRealSize the picture inside it.
/// </summary>
public class Photo : MonoBehaviour
{
    public string url;
    public Image photoImage;
    private Vector2 realSize;

    private Image PhotoImage
    {
        get
        {
            // The lookup includes inactive objects and this object's own Image, and the result is
            // cached in photoImage.
            if (photoImage == null) photoImage = GetComponentInChildren<Image>(true);
            return photoImage;
        }
    }

    public void SetSize(float width, float height)
    {
        GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
    }

    public void SetRealSize(float width, float height)
    {
        realSize = new Vector2(width, height);
        if (PhotoImage != null) PhotoImage.rectTransform.sizeDelta = realSize;
    }

    public void SetPhoto(Sprite sprite)
    {
        if (PhotoImage == null) return;
        PhotoImage.sprite = sprite;
        if (realSize != Vector2.zero) PhotoImage.rectTransform.sizeDelta = realSize;
    }

    public void Load()
    {
        if (string.IsNullOrEmpty(url)) return;
        StartCoroutine(LoadPhoto(url));
    }

    private IEnumerator LoadPhoto(string photoUrl)
    {
        WWW www = new WWW(photoUrl);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning("Photo not loaded: " + photoUrl + " " + www.error);
            yield break;
        }
        Texture2D texture = www.texture;
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        sprite.name = photoUrl;
        OnPhotoLoaded(sprite);
    }

    protected virtual void OnPhotoLoaded(Sprite sprite)
    {
        Debug.Log("Photo loaded: " + url);
        SetPhoto(sprite);
    }
}
