using UnityEngine;

public class CommentDialog : Dialog
{
    public static bool isCommentShow;
    public static bool isNeedShow;
    public string storeUrl = "market://details?id=com.solvario.wordzoo";

    protected override void Start()
    {
        base.Start();
        isCommentShow = true;
        isNeedShow = false;
    }

    public void OnRateClick()
    {
        // Rating ends the asking for good.
        Prefs.isShowComment = false;
        Sound.instance.PlayButton(Sound.Button.Default);
        Application.OpenURL(storeUrl);
        Close();
    }

    public void OnLaterClick()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        Close();
    }

    public override void Close()
    {
        isCommentShow = false;
        base.Close();
    }
}
