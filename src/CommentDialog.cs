public class CommentDialog : Dialog
{
    public static bool isCommentShow;
    public static bool isNeedShow;

    protected override void Start()
    {
        base.Start();
        isCommentShow = true;
        isNeedShow = false;
    }

    public override void Close()
    {
        isCommentShow = false;
        base.Close();
    }
}
