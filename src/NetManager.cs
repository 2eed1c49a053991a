/*
 * Starts the startup network tasks together and reports progress as each one finishes. Awake picks
 * the test host in debug builds and adds the loader components to this object. These are two
 * NetWord instances, one marked for challenge words, plus data sync, combined data and message
 * loaders. loadData gives each of them, and ChallengeRecordSync.postAll, the same onItemLoadFinish
 * callback, which counts completions against six. The static helpers supply network reachability,
 * Unix time stamps, the local yyyyMMdd day string and MD5 hex digests.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System;
using System.Globalization;

public class NetManager : MonoBehaviour
{ 
    public const string HOST_TEST = "http://test.game-server.example/api/wordzoo/";
    public const string HOST = "http://www.game-server.example/api/wordzoo/";
    System.Action onLoadFinished;
    System.Action<int, int> onLoadPregress;

    NetWord mNetWord;
    NetWord mNetChallengeWord;
    NetDataSync mNetDataSync;
    NetCombineData mNetCombineData;
    NetMessage mNetMessage;
    const int NET_COUNT = 6;
    int finishCount;
    /// <summary>
    /// Static so other classes can build URLs from it; Awake replaces it with the test host in
    /// debug builds.
    /// </summary>
    public static string SERVER = HOST;

    public static bool isNetWorkAvailable()
    {
        // Any reachability other than NotReachable counts as available; this does not test an
        // actual connection.
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public static string GetTimeStamp(bool bflag = true)
    {
        // Seconds or milliseconds since the Unix epoch in UTC, rounded by Convert.ToInt64; true
        // gives seconds.
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        string ret = string.Empty;
        if (bflag)
            ret = Convert.ToInt64(ts.TotalSeconds).ToString();
        else
            ret = Convert.ToInt64(ts.TotalMilliseconds).ToString();

        return ret;
    }

    public static int GetTimeStampS()
    {
        return Convert.ToInt32((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
    }

    public static string getDayTime()
    {
        // Local date as year, month and day digits in the invariant culture, the same form the
        // challenge entries' date keys are compared against.
        return DateTime.Now.ToString("yyyyMMdd", DateTimeFormatInfo.InvariantInfo);
    }

    public static DateTime getDateTime(string time)
    {
        DateTime dateTime;
        DateTimeFormatInfo dtFormat = new DateTimeFormatInfo();
        dtFormat.ShortDatePattern = "yyyyMMdd";
        // ParseExact throws FormatException for a string not in yyyyMMdd form.
        dateTime = DateTime.ParseExact(time, dtFormat.ShortDatePattern, dtFormat);
        return dateTime;
    }

    public static string getMD5(string msg)
    {
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] msgBytes = Encoding.UTF8.GetBytes(msg);
        byte[] msgMD5Bytes = md5.ComputeHash(msgBytes, 0, msgBytes.Length);
        md5.Clear();
        string msgMD5String = string.Empty;

        for (int i = 0; i < msgMD5Bytes.Length; i++)
        {
            // Each byte becomes two lower-case hex digits; PadLeft keeps a byte of 10 as "0a"
            // rather than "a".
            msgMD5String += Convert.ToString(msgMD5Bytes[i], 16).PadLeft(2, '0');
        }
        msgMD5String = msgMD5String.PadLeft(32, '0');

        return msgMD5String;
    }

    void Awake()
    {
        if(DebugUtil.isDebugBuild)
        {
            SERVER = HOST_TEST;
        }

        mNetWord = gameObject.AddComponent<NetWord>();
        mNetChallengeWord = gameObject.AddComponent<NetWord>();
        mNetChallengeWord.setDataType(NetWord.DATA_TYPE_CHALLENGE);
        mNetDataSync = gameObject.AddComponent<NetDataSync>();
        mNetCombineData = gameObject.AddComponent<NetCombineData>();
        mNetMessage = gameObject.AddComponent<NetMessage>();
    }

    public void loadData(System.Action onLoadFinished, System.Action<int, int> onLoadPregress)
    {
        this.onLoadFinished = onLoadFinished;
        this.onLoadPregress = onLoadPregress;
        mNetWord.loadData(onItemLoadFinish);
        mNetChallengeWord.loadData(onItemLoadFinish);
        mNetDataSync.loadData(onItemLoadFinish);
        mNetCombineData.loadData(onItemLoadFinish);
        mNetMessage.loadData(onItemLoadFinish);
        ChallengeRecordSync.postAll(this, onItemLoadFinish);
    }

    void onItemLoadFinish()
    {
        finishCount++;
        if(onLoadPregress != null)
        {
            // Progress is reported as (finished, 6) after every completion, for example (3, 6)
            // halfway.
            onLoadPregress(finishCount, NET_COUNT);
        }
        // The final callback fires once the count reaches six.
        if(finishCount >= NET_COUNT)
        {
            if (onLoadFinished != null)
            {
                onLoadFinished();
            }
        }
    }
}
