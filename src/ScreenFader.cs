/*
 * Each call stops any fade in progress and lerps from the last alpha reached toward the target, so
 * a reversed fade continues from where the other stopped. The cover blocks input while its alpha
 * is above zero. It is switched off only when a fade to zero completes, and onFaded runs once the
 * target is reached.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Fades a full-screen cover (a CanvasGroup) in and out.
/// </summary>
public class ScreenFader : MonoBehaviour
{
    private static ScreenFader _instance;
    public static ScreenFader instance { get { return Singleton.Get(ref _instance); } }

    public CanvasGroup cover;
    public float duration = 0.3f;
    private float alpha;

    void Awake()
    {
        _instance = this;
    }

    public void FadeOut(Action onFaded)
    {
        Debug.Log("Screen fade out");
        StopAllCoroutines();
        StartCoroutine(Fade(1, onFaded));
    }

    public void FadeIn()
    {
        Debug.Log("Screen fade in");
        StopAllCoroutines();
        StartCoroutine(Fade(0, null));
    }

    private IEnumerator Fade(float target, Action onFaded)
    {
        if (cover != null) cover.gameObject.SetActive(true);
        float start = alpha;
        // With a duration of 0 the loop is skipped and the target is set at once.
        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            SetAlpha(Mathf.Lerp(start, target, t / duration));
            yield return null;
        }
        SetAlpha(target);
        if (cover != null && target == 0) cover.gameObject.SetActive(false);
        if (onFaded != null) onFaded();
    }

    private void SetAlpha(float value)
    {
        alpha = value;
        if (cover != null)
        {
            cover.alpha = value;
            cover.blocksRaycasts = value > 0;
        }
    }
}
