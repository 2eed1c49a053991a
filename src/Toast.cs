/*
 * Shows a message for a set time: ShowMessage writes it to the Text, then ShowFor activates
 * content, or failing that the Text's object, and deactivates it once the time has passed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Toast : MonoBehaviour
{
    private static Toast _instance;
    public static Toast instance { get { return Singleton.Get(ref _instance); } }

    public GameObject content;
    public Text text;

    void Awake()
    {
        _instance = this;
    }

    public void ShowMessage(string message, float time)
    {
        Debug.Log("Toast: " + message);
        if (text == null) text = GetComponentInChildren<Text>(true);
        if (text != null) text.text = message;
        // A new message restarts the countdown, so an older one cannot hide it early.
        StopAllCoroutines();
        StartCoroutine(ShowFor(time));
    }

    private IEnumerator ShowFor(float time)
    {
        GameObject shown = content != null ? content : text != null ? text.gameObject : null;
        if (shown != null) shown.SetActive(true);
        yield return new WaitForSeconds(time);
        if (shown != null) shown.SetActive(false);
    }
}
