/*
 * hideWord shrinks the object to zero over 0.3 seconds, deactivates it, then runs onHideEnd once.
 * The callback is cleared before it runs, so it can register a new one.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class Pan : MonoBehaviour
{
    public static Pan instance;
    public static Action onHideEnd;

    void Awake()
    {
        instance = this;
    }

    public void hideWord()
    {
        transform.DOScale(Vector3.zero, 0.3f).OnComplete(() =>
        {
            gameObject.SetActive(false);
            Debug.Log("Pan hidden");
            Action end = onHideEnd;
            onHideEnd = null;
            if (end != null) end();
        });
    }
}
