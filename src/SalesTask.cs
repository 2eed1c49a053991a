/*
 * Runs a 48-hour sale countdown whose end, in Unix seconds, is kept in Prefs.salesEndTime. refresh
 * opens a new window when none is set or the old one has passed, reports the remaining time, and
 * starts a timer callback that re-arms itself until time runs out.
 */
using UnityEngine;
using System;

public class SalesTask : MonoBehaviour
{
    public Action<string> timerCallBack;
    public Action<bool> statusCallBack;
    private int timeValue;
    private string salesTime;
    private bool isSchedule;
    private long salesEndTime;

    void Start()
    {
        refresh();
    }

    public static bool isOutDate()
    {
        long unixTimestamp = Prefs.salesEndTime;
        // Seconds left are the stored end minus seconds since 1970 by the local clock; zero or
        // less, including an unset end of 0, counts as outdated.
        int value = (int)(unixTimestamp - DateTime.Now.Subtract(new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
        if (value > 0)
        {
            return false;
        }
        return true;
    }

    public void refresh()
    {
        salesEndTime = Prefs.salesEndTime;
        if (salesEndTime == 0 || isOutDate())
        {
            TimeSpan span = DateTime.Now.AddHours(48) - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            salesEndTime = (long)span.TotalSeconds;
            Prefs.salesEndTime = salesEndTime;
        }
        timeValue = (int)(salesEndTime - DateTime.Now.Subtract(new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
        RefreshTime();
        RefreshStatus();
        // Repeated refresh calls start no second timer chain.
        if (!isSchedule)
        {
            Schedule();
            isSchedule = true;
        }
    }

    private void Schedule()
    {
        Timer.Schedule(this, 1, delegate()
        {
            timeValue = (int)(salesEndTime - DateTime.Now.Subtract(new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
            // At or past the end the display is clamped to zero and nothing is rescheduled.
            if (timeValue <= 0)
            {
                RefreshStatus();
                timeValue = 0;
                RefreshTime();
            }
            else
            {
                RefreshTime();
                Schedule();
            }
        });
    }

    private void RefreshStatus()
    {
    }

    private void RefreshTime()
    {
        TimeSpan timeSpan = TimeSpan.FromSeconds(timeValue);
        // Days fold into hours: 172800 seconds show as 48:00:00, 3725 as 1:02:05.
        salesTime = string.Format("{0}:{1:D2}:{2:D2}", timeSpan.Hours + timeSpan.Days * 24, timeSpan.Minutes, timeSpan.Seconds);
        if (timerCallBack != null)
        {
            timerCallBack("End In " + salesTime);
        }
    }

    public string getSalesTime()
    {
        return this.salesTime;
    }

}
