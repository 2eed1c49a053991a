/*
 * Counts play time in ticks of 60f, adding one to Prefs.useTime per tick until it reaches
 * USE_TIME. After that, while comment prompts are enabled, it keeps ticking and flags the comment
 * dialog if it is not showing.
 */
using UnityEngine;

public class TimerTask : MonoBehaviour
{
    /// <summary>
    /// Static, so later instances skip the counting chain unless comment prompts are on.
    /// </summary>
    private static bool isSchedule = false;
    private int USE_TIME = 14;

    void Start()
    {
        if (DebugUtil.isDebugBuild)
        {
            USE_TIME = 1;
        }
        if ((Prefs.useTime < USE_TIME && !isSchedule) || Prefs.isShowComment)
        {
            isSchedule = true;
            schedule();
        }
    }

    private void schedule()
    {
        Timer.Schedule(this, 60f, () =>
        {
            if (Prefs.useTime < USE_TIME)
            {
                Prefs.useTime = Prefs.useTime + 1;
                schedule();
            }
            else if (Prefs.isShowComment)
            {
                if (!CommentDialog.isCommentShow)
                {
                    CommentDialog.isNeedShow = true;
                }
                schedule();
            }
        });
    }
}
