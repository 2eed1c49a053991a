/*
 * Queues purchase reports and posts them to the server one at a time from a single coroutine. Each
 * report carries device, version and level details plus fields supplied by the caller. A failed
 * post is retried until three attempts have been made, and then the report is dropped. For
 * validated purchases, a finished report also fetches the successful-purchase count, stores it in
 * Prefs and logs the purchase with Facebook using parameters saved in static fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;

public class PurchasePostManager
{

    private static List<PurchaseLogData> datas = new List<PurchaseLogData>();
    /// <summary>
    /// True while SendPost drains the queue, so a second coroutine is not started. Entries added
    /// meanwhile are picked up by the running loop.
    /// </summary>
    private static bool isRunning;
    private static Dictionary<string, object> paramSuccessFB;
    /// <summary>
    /// Shared by all success entries: each postPurhaseSuccessData call replaces these, and the
    /// purchase log uses the values set last.
    /// </summary>
    private static PurchaseEventArgs args;

    public static void postPurhaseData(long timeStamps, string goods, Dictionary<string, string> param, string from = "")
    {
        PurchaseLogData data = new PurchaseLogData();
        data.timeStamps = timeStamps;
        data.goods = goods;
        data.param = param;
        data.from = from;
        datas.Add(data);
        if (!isRunning)
        {
            // Runs on the Purchaser instance because this class is not a MonoBehaviour.
            Purchaser.instance.StartCoroutine(SendPost());
        }
    }

    public static void postPurhaseSuccessData(long timeStamps, string goods, Dictionary<string, string> param, string from ,Dictionary<string, object> paramFB ,PurchaseEventArgs arg)
    {
        PurchaseLogData data = new PurchaseLogData();
        data.timeStamps = timeStamps;
        data.goods = goods;
        data.param = param;
        data.from = from;
        data.isValidateSuccess = true;
        PurchasePostManager.paramSuccessFB = paramFB;
        PurchasePostManager.args = arg;
        datas.Add(data);
        if (!isRunning)
        {
            Purchaser.instance.StartCoroutine(SendPost());
        }
    }


    static IEnumerator SendPost()
    {
        isRunning = true;
        int failCount = 0;
        while (datas.Count > 0)
        {
            WWWForm form = new WWWForm();
            // Sends 1 for Android and 2 for every other platform.
            form.AddField("deviceType", Application.platform == RuntimePlatform.Android ? 1 : 2);
            form.AddField("deviceId", SystemInfo.deviceUniqueIdentifier);
            form.AddField("timestamp", datas[0].timeStamps + string.Empty);
            form.AddField("version", Application.version);
            // Purchases from the home screen report "HomePage". Otherwise the field holds the
            // current normal level, or "challenge_" plus the next challenge level, so challenge
            // level 4 gives "challenge_5".
            form.AddField("levelId", (datas[0].from == "Home") ? "HomePage" : MainController.isNormalState() ? StatisticsUtil.currentLevel : "challenge_" +(Prefs.getChallengeLevel() + 1));
            form.AddField("goods", datas[0].goods);
            // Fields supplied by the caller are added after the fixed ones.
            foreach (var entry in datas[0].param)
            {
                form.AddField(entry.Key, entry.Value);
            }
            string url = string.Empty;
            if (DebugUtil.isDebugBuild)
            {
                url = "http://test.wordgame-api.example/api/wordzoo/iapreport";
            }
            else
            {
                url = "http://www.wordgame-api.example/api/wordzoo/iapreport";
            }
            WWW postData = new WWW(url, form); 
            yield return postData;
            if (postData.error != null)
            {
                failCount++;
                // The head entry is retried at once after a failure and dropped after the third
                // failure, so one report makes at most three attempts.
                if (failCount == 3)
                {
                    // A validated purchase still triggers the count fetch and purchase log even
                    // when its report never succeeded.
                    if (datas[0].isValidateSuccess)
                    {
                        Purchaser.instance.StartCoroutine(getPurchaseSuccessNum());
                    }
                    datas.RemoveAt(0);
                    failCount = 0;
                }
            }
            else
            {
                if (datas[0].isValidateSuccess)
                {
                    Purchaser.instance.StartCoroutine(getPurchaseSuccessNum());
                }
                datas.RemoveAt(0);
                failCount = 0;
            }
        }
        isRunning = false;
    }



    public static IEnumerator getPurchaseSuccessNum()
    {
        string url = string.Empty;
        if (DebugUtil.isDebugBuild)
        {
            url = "http://test.wordgame-api.example/api/wordzoo/iapnum";
        }
        else
        {
            url = "http://www.wordgame-api.example/api/wordzoo/iapnum";
        }
        WWW postData = new WWW(url + "?deviceId=" + SystemInfo.deviceUniqueIdentifier); //获取订阅成功数
        yield return postData;
        if (postData != null)
        {
            if (postData.error == null)
            {
                ResultInfo data = JsonUtility.FromJson<ResultInfo>(postData.text);
                if (data.code == 200)
                {
                    // A 200 response replaces the local count with the server's value. Any other
                    // outcome adds one to the local count.
                    Prefs.purchaseSuccessNumber = data.data.iapnum;
                }
                else
                {
                    Prefs.purchaseSuccessNumber++;
                }
            }
            else
            {
                Prefs.purchaseSuccessNumber++;
            }
        }
        else
        {
            Prefs.purchaseSuccessNumber++;
        }

        postPurchaseSuccessFB();
    }


    public static void postPurchaseSuccessFB()
    {

        // Adds the count under "status" to the stored parameters, then logs the price and currency
        // taken from the stored purchase arguments.
        paramSuccessFB.Add("status", Prefs.purchaseSuccessNumber);
        FacebookUtil.LogPurchase((float)args.purchasedProduct.metadata.localizedPrice, args.purchasedProduct.metadata.isoCurrencyCode, paramSuccessFB);

    }

    [System.Serializable]
    public class ResultInfo
    {
        public int code;
		public DataInfo data;

    }

    [System.Serializable]
    public class DataInfo
    {
        public int  iapnum;
    }

    class PurchaseLogData
    {
        public long timeStamps;
        public string goods;
        public Dictionary<string, string> param;
        /// <summary>
        /// 来自哪里,商城...
        /// </summary>
        public string from = string.Empty;
        /// <summary>
        ///是否是校验成功的数据
        /// </summary>
        public bool isValidateSuccess;
    }

}
