/*
 * Downloads notification data with a ten-second timeout, checks each entry's time, stores the raw
 * JSON and reports a state code to analytics before invoking the caller's callback. The state
 * codes are "2" for no network, "0" for a request error, "1" for a timeout, "-1" for an exception
 * while handling the reply, and otherwise the server's own code. On any failure the last stored
 * message is registered again. Static helpers cancel or refresh local notifications through
 * LocalNotificationManager, and they record when the last refresh happened.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class NetNotification : MonoBehaviour
{

    private int SUCCESS = 1;
    private int FAILED = 0;

    /// <summary>
    /// Set by updateNotification from the scheduler's result and reset to None by
    /// cancelNotification.
    /// </summary>
    public static NotifyType notifyNormalType = NotifyType.None;
    public static NotifyType notifyImportantType = NotifyType.None;
    public static DateTime notifyTime;
    private WWW request;
    private Action onLoadFinished;
    /// <summary>
    /// Set once the request completes, so checkTimeOut leaves a finished request alone.
    /// </summary>
    private bool hasResult;


    public void loadData(Action onLoadFinished)
    {
        this.onLoadFinished = onLoadFinished;

        if (NetManager.isNetWorkAvailable())
        {
            StartCoroutine(getData());
            StartCoroutine(checkTimeOut());
        }
        else
        {
            // With no network, no request or timeout is started and the state "2" is reported at
            // once.
            finishLoad(FAILED, "2");
        }
    }

    IEnumerator getData()
    {
        string url = string.Empty;
        if (DebugUtil.isDebugBuild)
        {
            url = "http://test.wordgame-api.example/api/wordzoo/notifidata";
        }
        else
        {
            url = "http://www.wordgame-api.example/api/wordzoo/notifidata";
        }
        request = new WWW(url);
        yield return request;
        hasResult = true;
        // The field is null here when checkTimeOut gave up first, which keeps finishLoad from
        // running a second time.
        if (request != null)
        {
            if (request.error != null)
            {
                Debug.LogWarning("get notification error:" + request.error);
                finishLoad(FAILED, "0");

            }
            else
            {
                try
                {
                    dealRequestMsg(request.text);
                }
                catch (Exception)
                {
                    // This catches parse failures and the exception converTime throws for an
                    // unreadable time.
                    finishLoad(FAILED, "-1");
                }

            }
            request = null;
        }
    }

    IEnumerator checkTimeOut()
    {
        // After ten seconds with no response, the request is dropped and reported with state "1".
        yield return new WaitForSeconds(10);
        if (request != null && !hasResult)
        {
            request = null;
            finishLoad(FAILED, "1");
        }
    }

    void finishLoad(int result, string errorCode = "")
    {

        if (result == FAILED)
        {

            // On any failure, the last stored notification message is registered again in place of
            // new data.
            registerNotification();
        }

        // The state code is sent to both analytics services before the callback runs.
        var umengParam = new Dictionary<string, string>();
        umengParam.Add("State", errorCode);
        Umeng.Analytics.Event("93", umengParam);

        var paramFB = new Dictionary<string, object>();
        paramFB.Add("State", errorCode);
        FacebookUtil.LogAppEvent("pushdata_download", fbParam: paramFB);


        if (onLoadFinished != null)
        {
            onLoadFinished();
        }
    }

    void dealRequestMsg(string msg)
    {

        ResultInfo resultInfo = JsonUtility.FromJson<ResultInfo>(msg);
        if (resultInfo.code != 200)
        {
            // Any server code other than 200 counts as a failure, with that code as the state.
            finishLoad(FAILED, resultInfo.code + string.Empty);
            return;
        }
        var datas = resultInfo.data;



        if (datas != null)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                // Throws for an unreadable time, which getData turns into state "-1" before
                // anything is stored.
                datas[i].checkData();
            }

            // Reached only when every entry's time parsed. The raw JSON is stored here so later
            // failures can reuse it.
            registerNotification(msg);
        }
        finishLoad(SUCCESS, resultInfo.code + string.Empty);
    }

    [Serializable]
    public class ResultInfo
    {
        public int code;
        public string msg;
        public List<NotificationInfo> data;
    }

    [Serializable]
    public class NotificationInfo
    {
        public string time;
        public string title;
        public string desc;
        public string icon;

        public DateTime convertedTime;

        public void checkData()
        {
            convertedTime = converTime(time, DateTime.Now);
        }
    }

    public static void registerNotification(string notifyMsg = "")
    {
        // An empty argument falls back to the stored message and stops if none is stored. A
        // non-empty argument replaces the stored message.
        if (notifyMsg == null || notifyMsg == string.Empty)
        {
            notifyMsg = CUtils.getNotificationMsg();
            if (notifyMsg == string.Empty)
            {
                return;
            }
        }
        else
        {
            CUtils.setNotificationMsg(notifyMsg);
        }

        if (!CUtils.isNotificationEnable())
        {
            return;
        }
    }

    public static void cancelNotification()
    {
        LocalNotificationManager.cancelAllNotification();
        notifyNormalType = NotifyType.None;
        notifyImportantType = NotifyType.None;
    }

    public static void updateNotification()
    {
        LocalNotificationManager.cancelAllNotification();
        notifyNormalType = LocalNotificationManager.updateNotificationNormal();
        Debug.Log("notifyNormalType:" + notifyNormalType.ToString());
        notifyImportantType = LocalNotificationManager.updateNotificationImportant();
        Debug.Log("notifyImportantType:" + notifyImportantType.ToString());
        notifyTime = DateTime.Now;
    }

    public static void updateNotificationWithTime()
    {
        var dateTimeNow = DateTime.Now;
        var timeSpan = dateTimeNow - notifyTime;
        // notifyTime starts at DateTime.MinValue, so the first call always refreshes. Later calls
        // within a minute of a refresh are ignored.
        if (timeSpan.TotalMinutes > 1)
        {
            updateNotification();
        }
    }

    public static DateTime converTime(string time, DateTime dateTime)
    {
        try
        {
            int year = dateTime.Year;
            int month = dateTime.Month;
            int day = dateTime.Day;
            // Joins today's date with the given time and parses the result using the current
            // culture, so "20:30" becomes today at 20:30.
            return Convert.ToDateTime(year + "-" + month + "-" + day + " " + time);

        }
        catch (Exception)
        {
            throw new Exception("time is invalid:" +time);
            
        }
    }
}
