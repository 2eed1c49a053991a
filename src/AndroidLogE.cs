/*
 * Writes strings to Android's error log from Unity code, and does nothing on other platforms. E
 * queues each string under the queue's lock and posts ShowLogE to the current activity's UI
 * thread. Each run of ShowLogE takes one string and passes it to android.util.Log.e under a fixed
 * tag. GetInstance creates the single component on a new GameObject on first use, and the
 * constructor looks up the activity only on Android.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 该类用于在Android端输出错误日志
/// </summary>
public class AndroidLogE : MonoBehaviour
{

    private static AndroidLogE _ins;//单例

    private Queue<string> datas;

    public static AndroidLogE GetInstance()
    {
        if (_ins == null)
        {
            GameObject go = new GameObject("SystemToast");
            _ins = go.AddComponent<AndroidLogE>();
        }
        return _ins;
    }
    AndroidJavaObject currentActivity;

    private AndroidLogE()
    {
        if (Application.platform== RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }


    private Queue<string> Datas
    {
        get
        {
            if (datas == null)
            {
                datas = new Queue<string>();
            }
            return datas;
        }
    }

    public static void E(string data)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Each call queues one line and posts one run that dequeues one line, so lines reach
            // the log in the order they were queued.
            lock (GetInstance().Datas) GetInstance().Datas.Enqueue(data);
            GetInstance().currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(GetInstance().ShowLogE));
        }
    }

    private void ShowLogE()
    {
        string line;
        Queue<string> queue = GetInstance().Datas;
        // The UI thread dequeues what the Unity thread enqueues, so both hold the queue's lock.
        lock (queue)
        {
            if (queue.Count <= 0) return;
            line = queue.Dequeue();
        }
        AndroidJavaClass LogClass = new AndroidJavaClass("android.util.Log");
        AndroidJavaObject tag = new AndroidJavaObject("java.lang.String", "Unity_SystemToast");
        AndroidJavaObject obj = new AndroidJavaObject("java.lang.String", line);
        LogClass.CallStatic<int>("e", tag, obj);
    }
}
