/*
 * Marks a section in a list. SpawnStart resets the item for reuse; ActiveSection clears the static
 * isActiveSection flag, then after the delay shows the active mark, pops the item in with an
 * elastic scale and sets WordControl.isUIEnable when that ends. SetFriendTitleByMaxLevel shows a
 * friend's photo and level.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WorldItem : MonoBehaviour
{
    public static bool isActiveSection;
    public GameObject activeMark;
    public Photo friendPhoto;
    public Text friendLevel;
    public int friendMaxLevel;

    string Title
    {
        get
        {
            // Title reads the child Text named "Name", else the object's name; it only feeds log
            // lines.
            Transform t = transform.Find("Name");
            Text text = t != null ? t.GetComponent<Text>() : null;
            return text != null ? text.text : name;
        }
    }

    // Sent by the chapter list after a pooled item is placed: clears what a former use left.
    void SpawnStart()
    {
        friendMaxLevel = 0;
        transform.localScale = Vector3.one;
        if (activeMark != null) activeMark.SetActive(false);
        if (friendPhoto != null) friendPhoto.gameObject.SetActive(false);
        if (friendLevel != null) friendLevel.text = string.Empty;
    }

    public void ActiveSection(float delay)
    {
        isActiveSection = false;
        Timer.Schedule(this, delay, () =>
        {
            if (activeMark != null) activeMark.SetActive(true);
            transform.localScale = Vector3.zero;
            transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutElastic).OnComplete(() =>
            {
                WordControl.isUIEnable = true;
                Debug.Log("Section active: " + Title);
            });
        });
    }

    // Shows the picture of the furthest friend whose level lies in this section.
    public void SetFriendTitleByMaxLevel(int level, string picture)
    {
        // Only a higher level replaces the shown friend: levels 12 then 9 keep 12, and after
        // SpawnStart any level above 0 is shown.
        if (level <= friendMaxLevel) return;
        friendMaxLevel = level;
        if (friendLevel != null) friendLevel.text = level.ToString();
        if (friendPhoto != null)
        {
            friendPhoto.gameObject.SetActive(true);
            friendPhoto.url = picture;
            friendPhoto.Load();
        }
        Debug.Log("Friend on " + Title + ": level " + level + " " + picture);
    }
}
