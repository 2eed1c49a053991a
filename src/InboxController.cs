/*
 * Rebuilds the inbox list from scratch on each refresh. refreshUI destroys the rows it made
 * before, then reads the stored messages from MessageManager after the optional notice. It hands
 * each new row this dialog and its message through MessageUIItem.Init, so every row holds a
 * reference back to the dialog.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The inbox dialog: one item per message (the server notice first), made from the prefab of the
/// message's type: "notice", an invite reward (type containing "invite"), or a ruby gift.
/// </summary>
public class InboxController : Dialog
{
    public Transform content;
    public GameObject noticeItem, inviteItem, rubbyItem;
    public GameObject topRubby;
    public GameObject emptyTip;

    /// <summary>
    /// Holds only the rows built by refreshUI; objects placed under content by hand are not
    /// tracked, so they are never destroyed here.
    /// </summary>
    private readonly List<GameObject> items = new List<GameObject>();

    protected override void Start()
    {
        base.Start();
        if (topRubby != null) topRubby.SetActive(false);
        refreshUI();
    }

    public void showTopRubby()
    {
        if (topRubby != null) topRubby.SetActive(true);
    }

    public void refreshUI()
    {
        foreach (GameObject item in items)
        {
            if (item != null) Destroy(item);
        }
        items.Clear();

        List<MessageManager.Message> messages = new List<MessageManager.Message>();
        if (CombineDataUtils.notice != null) messages.Add(CombineDataUtils.notice);
        messages.AddRange(MessageManager.getMessages());
        foreach (MessageManager.Message msg in messages)
        {
            GameObject prefab = msg.type == "notice" ? noticeItem
                : msg.type != null && msg.type.Contains("invite") ? inviteItem : rubbyItem;
            // A missing prefab skips that message, so it neither shows nor counts against the
            // empty tip.
            if (prefab == null) continue;
            GameObject go = Instantiate(prefab);
            // SetParent keeps the world transform, so the scale is reset to one afterwards.
            go.transform.SetParent(content != null ? content : transform);
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            // Every prefab needs a MessageUIItem component, or GetComponent returns null here.
            go.GetComponent<MessageUIItem>().Init(this, msg);
            items.Add(go);
        }
        if (emptyTip != null) emptyTip.SetActive(items.Count == 0);
        Debug.Log("Inbox: " + items.Count + " messages");
    }
}
