using UnityEngine;

/// <summary>
/// A one-time guide: Show opens its content until Done, which is remembered.
/// </summary>
public class Guide : MonoBehaviour
{
    public enum Type { Hint, ExtraWord, Shuffle, Challenge, Theme, Rank }

    public Type type;
    public GameObject content;

    private string Key { get { return "guide_done_" + type; } }

    public bool IsDone()
    {
        return CPlayerPrefs.GetBool(Key, false);
    }

    public void Show()
    {
        if (IsDone()) return;
        content.SetActive(true);
        Debug.Log("Guide shown: " + type);
    }

    public void Done()
    {
        content.SetActive(false);
        CPlayerPrefs.SetBool(Key, true);
    }
}
