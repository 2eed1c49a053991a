/*
 * Limits consecutive video watches: once the count in Prefs reaches the videoTimes setting, a
 * cooldown of timeInterval seconds starts. The start time is saved in Prefs, so a cooldown
 * continues after a restart when Instance restores it. A DOTween tween drives the per-frame
 * updates, while the remaining time comes from the wall clock. Listeners receive the progress
 * fraction and the seconds left.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class VideoCountManager : MonoBehaviour
{
    private Tweener tweener;

    public delegate void OnTimePassed(float percent ,int timeLeft);
    public static event OnTimePassed onTimePassedListener;
    public static VideoCountManager instance;
    /// <summary>
    /// True while a cooldown counts down. AddWatchCount ignores watches during it.
    /// </summary>
    private bool timeerStarted;

    public static VideoCountManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(VideoCountManager)) as VideoCountManager;

                if (instance == null)
                {
                    var container = new GameObject("VideoCountManager");
                    DontDestroyOnLoad(container);

                    instance = container.AddComponent<VideoCountManager>();
                    // On creation, a saved count at the limit means a cooldown was running. If its
                    // interval has passed, the count and start time are cleared; otherwise the
                    // timer resumes with the seconds already passed.
                    var passedTime = ConvertDateTimeInt(DateTime.Now) - Prefs.watchVideoWaitingStartTime;
                    if(Prefs.watchVideoContinuityCount >= CombineDataUtils.getSettingsGlobal().videoTimes)
                    {
                        if (passedTime >= CombineDataUtils.getSettingsGlobal().timeInterval)
                        {
                            Prefs.watchVideoContinuityCount = 0;
                            Prefs.watchVideoWaitingStartTime = 0;
                        }
                        else
                        {
                            instance.startTimer(passedTime);
                        }
                    }

                }
            }

            return instance;
        }
    }




    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void AddWatchCount()
    {
        if (timeerStarted)
        {
            return;
        }
        var times = CombineDataUtils.getSettingsGlobal().videoTimes;
        if (Prefs.watchVideoContinuityCount >= times)
        {
            return ;
        }


       
        Prefs.watchVideoContinuityCount++;

        // Reaching the limit exactly starts a fresh cooldown.
        if(Prefs.watchVideoContinuityCount == times)
        {
            startTimer(0);
        }
    }

    public void startTimer(int passedTime)
    {
        timeerStarted = true;
        int tmp = 0;

        int timeInterval = CombineDataUtils.getSettingsGlobal().timeInterval;

        if (onTimePassedListener != null)
            onTimePassedListener(0, timeInterval);

        // Zero means a new cooldown, so the start time is saved now. A resumed cooldown keeps its
        // saved start time.
        if (passedTime == 0)
        {
            //第一次倒计时
            Prefs.watchVideoWaitingStartTime = ConvertDateTimeInt(DateTime.Now);
        }
       
        // The tween only supplies updates across the remaining seconds, and progress is recomputed
        // from the clock. With an interval of 600 and 450 seconds passed, it runs for 150 seconds
        // and first reports 0.75 and 150.
        tweener = DOTween.To(() => tmp, x => tmp = x, timeInterval - passedTime, timeInterval - passedTime)
            .SetEase(Ease.Linear)
            .OnUpdate(() =>
            {
                if (onTimePassedListener != null)
                {
                    var tmpPassedTime = ConvertDateTimeInt(DateTime.Now) - Prefs.watchVideoWaitingStartTime;
                    var timeLeft = timeInterval - tmpPassedTime;
                    timeLeft = timeLeft > 0 ? timeLeft : 0;
                    onTimePassedListener(tmpPassedTime*1.0f / timeInterval, timeLeft);

                    if(timeLeft == 0)
                    {
                        onAnimComplete();
                        if (tweener != null)
                        {
                            // Kill(false) stops without completing, so OnComplete does not call
                            // onAnimComplete again.
                            tweener.Kill(false);
                        }
                    }
                }
            })
            .OnComplete(()=> 
            {
                // Ends the cooldown when no listener is attached, because the check in OnUpdate
                // needs a listener to run.
                onAnimComplete();
            });
    }

    void onAnimComplete() 
    {
        timeerStarted = false;
        Prefs.watchVideoContinuityCount = 0;
        Prefs.watchVideoWaitingStartTime = 0;
        if (onTimePassedListener != null)
            onTimePassedListener(1f, CombineDataUtils.getSettingsGlobal().timeInterval);
    }

    public void addOnTimePassedListener(OnTimePassed listener)
    {
        onTimePassedListener += listener;
    }

    public void removeOnTimePassedListener(OnTimePassed listener)
    {
        onTimePassedListener -= listener;
    }

    /// <summary>
    /// 时间转时间戳
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static int ConvertDateTimeInt(System.DateTime time)
    {
        double intResult = 0;
        // The Unix epoch, read as UTC and shifted to local time, so a local time yields Unix
        // seconds, truncated to int.
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        intResult = (time - startTime).TotalSeconds;
        return (int)intResult;
    }
}
