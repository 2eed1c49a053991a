/*
 * The rating prompt dialog; its two static flags tell DialogController whether a prompt is wanted
 * and whether one is already on screen.
 */
using UnityEngine;

public class CommentDialog : Dialog
{
    public static bool isCommentShow;
    public static bool isNeedShow;

    protected override void Start()
    {
        base.Start();
        isCommentShow = true;
        // Clearing the request once the prompt is shown stops the controller's Update from opening
        // it again.
        isNeedShow = false;
    }

    public void OnRateClick()
    {
        // Rating ends the asking for good.
        Prefs.isShowComment = false;
        Sound.instance.PlayButton(Sound.Button.Default);
        Application.OpenURL("market://details?id=" + ConfigController.Config.androidPackageID);
        Close();
    }

    public override void Close()
    {
        isCommentShow = false;
        base.Close();
    }
}
