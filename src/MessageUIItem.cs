/*
 * Base for inbox rows. Init stores the owning dialog and message and calls updateUI; OnClick plays
 * the default button sound, then passes the stored message to onMessageclick. Subclasses override
 * those two hooks.
 */
using UnityEngine;

/// <summary>
/// One inbox entry; its button calls OnClick.
/// </summary>
public class MessageUIItem : MonoBehaviour
{
    protected InboxController controller;
    protected MessageManager.Message message;

    public void Init(InboxController controller, MessageManager.Message message)
    {
        this.controller = controller;
        this.message = message;
        updateUI(message);
    }

    public void OnClick()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        onMessageclick(message);
    }

    public virtual void updateUI(MessageManager.Message msg)
    {
        gameObject.name = "Message " + msg.id;
    }

    public virtual void onMessageclick(MessageManager.Message msg)
    {
        Debug.Log("Message clicked: " + msg.id);
    }
}
