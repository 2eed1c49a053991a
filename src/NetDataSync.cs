/*
 * Downloads and uploads a signed-in player's progress. loadData fetches the saved record for the
 * stored user id with a ten-second timeout. dealRequestMsg then compares the server level number
 * with the local unlocked level. If the server is ahead, it moves the current and unlocked
 * position to that level and copies the hint count and extra words; otherwise it sets localIsNew.
 * Each outcome goes through finishLoad, which logs analytics events with the state code and then
 * runs the caller's callback, while the static post uploads local level, coins, hints and extra
 * words with a short hash token.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZKWCryptoPlayerPrefs;

public class NetDataSync : MonoBehaviour
{
    /// <summary>
    /// Shape of the server's JSON reply; dealRequestMsg treats code 200 as success.
    /// </summary>
    [System.Serializable]
    public class ResultInfo
    {
        public int code;
        public string msg;
        public DataInfo data;
    }

    [System.Serializable]
    public class DataInfo
    {
        public int levelNo;//当前关卡编号
        public int goldCoins;//当前金币
        public int extraHits;//奖励提示词次数
        /// <summary>
        /// Comma-separated word list, split on ',' when applied and joined with ',' when posted.
        /// </summary>
        public string extraWords;//奖励提示词
    }

    WWW request;
    System.Action onLoadFinished;
    int SUCCESS = 1;
    int FAILED = 0;
    /// <summary>
    /// Set true when the server record is not ahead of local progress; reset to false at the start
    /// of each loadData.
    /// </summary>
    public bool localIsNew;
    /// <summary>
    /// Set once a reply arrives, so the timeout does not report a second outcome.
    /// </summary>
    bool hasResult;

    public void loadData(System.Action onLoadFinished)
    {
        localIsNew = false;
        // With no stored user id, the callback runs immediately and no request or analytics event
        // is made.
        if (CPlayerPrefs.GetString("facebook_uid", string.Empty) == string.Empty)
        {//进度同步还未登陆
            onLoadFinished();
            return;
        }
        this.onLoadFinished = onLoadFinished;
        if (NetManager.isNetWorkAvailable())
        {//有网络
            StartCoroutine(getData());
            StartCoroutine(checkTimeOut());
        }
        else
        {//无网络
            // State "2" means no network; further down, "0", "1" and "-1" mean HTTP error, timeout
            // and parse failure.
            finishLoad(FAILED, "2");
        }
    }

    IEnumerator getData()
    {
        string url = string.Empty;
        // Debug builds read from the test host and other builds from the live host; the user id is
        // appended as the query value.
        if(DebugUtil.isDebugBuild)
        {
            url = "http://test.game-server.example/api/wordzoo/getuserdata?userId=" + CPlayerPrefs.GetString("facebook_uid", string.Empty);
        }
        else
        {
            url = "http://www.game-server.example/api/wordzoo/getuserdata?userId=" + CPlayerPrefs.GetString("facebook_uid", string.Empty);
        }       
        request = new WWW(url);
        yield return request;
        hasResult = true;
        if (request != null)
        {  
            if (request.error != null)
            {//http请求有错误
                Debug.LogWarning("data sync error:" + request.error);
                finishLoad(FAILED, "0");
            }
            else
            { 
                try
                {
                    dealRequestMsg(request.text);
                }
                catch (System.Exception ex)
                {
                    //解析有错误
                    Debug.LogWarning("data sync error:" + ex.Message);
                    finishLoad(FAILED, "-1");
                }
            }
            request = null;
        }
    }

    IEnumerator checkTimeOut()
    {
        yield return new WaitForSeconds(10);
        // A timeout is reported only if the request is still pending; clearing request makes
        // getData ignore a late reply.
        if (request != null && !hasResult)
        {
            request = null;
            finishLoad(FAILED, "1");
        }
    }

    void finishLoad(int result, string errorCode = "")
    {
        // The state code is logged under the key State as two analytics events before the callback
        // runs.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("State", errorCode);
        Umeng.Analytics.Event("91", param);

        Dictionary<string, object> eventValue = new Dictionary<string, object>();
        eventValue.Add("State", errorCode);
        FacebookUtil.LogAppEvent("userdata_download", null, eventValue);

        if (onLoadFinished != null)
        {
            onLoadFinished();
        }
    }

    void dealRequestMsg(string msg)
    {
        ResultInfo info = JsonUtility.FromJson<ResultInfo>(msg);

        // Any code other than 200 ends the load with that code as the state and leaves local
        // progress untouched.
        if(info.code != 200)
        {
            finishLoad(FAILED, info.code + string.Empty);
            return;
        }
        DataInfo data = info.data;
        if(data != null)
        {
            bool findit = false;
            Words words = Bravivio.Utils.getWordList();
            // Parses the id of the locally unlocked level as an integer and compares it with the
            // server level number; for example, local id 42 and server 57 means the server is
            // ahead.
            if (int.Parse(words.chapter[Prefs.unlockedWorld].section[Prefs.unlockedSubWorld].subsection[Prefs.unlockedLevel].id) < data.levelNo)
            { //网上的进度较新
                //解锁世界 大世界 关卡
                for (int i = 0; i < words.chapter.Count && !findit; i++)
                {
                    for (int j = 0; j < words.chapter[i].section.Count && !findit; j++)
                    {
                        for (int k = 0; k < words.chapter[i].section[j].subsection.Count && !findit; k++)
                        {
                            if (words.chapter[i].section[j].subsection[k].id == data.levelNo + string.Empty)
                            {
                                Prefs.currentWorld = i;
                                Prefs.currentSubWorld = j;
                                Prefs.currentLevel = k;

                                // Both the current and the unlocked position move to the match,
                                // and levelInTotal takes the server number.
                                Prefs.unlockedLevel = k;
                                Prefs.unlockedWorld = i;
                                Prefs.unlockedSubWorld = j;
                                Prefs.levelInTotal = data.levelNo;
                                findit = true;
                                break;
                            }
                        }
                    }
                }              

                Prefs.extraClaimNum = data.extraHits;
                // Extra words are replaced only when the server string is non-empty; an empty or
                // null value keeps the local list.
                if(data.extraWords != null && data.extraWords != string.Empty)
                {
                    Prefs.SetGlobalExtraWords(data.extraWords.Split(','));
                }               
            }
            else
            {
                // A server level equal to or below the local one leaves Prefs unchanged and marks
                // local progress as newer.
                localIsNew = true;
            }
        }
        // Also reached when data is null, which reports success with no changes.
        finishLoad(SUCCESS, info.code + string.Empty);//加载成功
    }

    /// <summary>
    /// With no stored user id, this returns at once without calling onPostFinished or logging
    /// anything.
    /// </summary>
    public static void post(MonoBehaviour monoBehaviour, System.Action onPostFinished = null)
    {
        //进度同步还未登陆
        if (CPlayerPrefs.GetString("facebook_uid", string.Empty) == string.Empty)
        {
            return;
        }
        // Without network, the callback runs first and then state "2" is logged.
        if(!NetManager.isNetWorkAvailable())
        {
            if (onPostFinished != null)
            {
                onPostFinished();
            }
            finishPost("2");
            return;
        }
        WWWForm wForm = new WWWForm();
        wForm.AddField("userId", CPlayerPrefs.GetString("facebook_uid", string.Empty));

        Words words = Bravivio.Utils.getWordList();
        int levelId = int.Parse(words.chapter[Prefs.unlockedWorld].section[Prefs.unlockedSubWorld].subsection[Prefs.unlockedLevel].id);
        wForm.AddField("levelNo", levelId);

        wForm.AddField("goldCoins", CurrencyController.GetBalance());
        wForm.AddField("extraHits", Prefs.extraClaimNum);

        string[] extraWords = Prefs.GetGlobalExtraWords();
        string extraWordStr = string.Empty;
        // Joins the words with commas and no trailing comma; ["cat","dog"] becomes "cat,dog", and
        // a null array gives an empty string.
        if (extraWords != null)
        {
            for (int i = 0; i < extraWords.Length; i++)
            {
                if (i == extraWords.Length - 1)
                {
                    extraWordStr += extraWords[i];
                }
                else
                {
                    extraWordStr += extraWords[i] + ",";
                }
            }
        }
        wForm.AddField("extraWords", extraWordStr);        

        // The token is characters 4 to 15 of the lower-case hex MD5 of the user id, level id,
        // balance and hint count concatenated as text; for example, "u1", 57, 300 and 2 hash the
        // string "u1573002".
        string token = NetManager.getMD5(CPlayerPrefs.GetString("facebook_uid", string.Empty) + levelId + string.Empty +
                                        CurrencyController.GetBalance() + string.Empty + Prefs.extraClaimNum).Substring(4, 12);
        wForm.AddField("token", token);

        string url = string.Empty;
        if(DebugUtil.isDebugBuild)
        {
            url = "http://test.game-server.example/api/wordzoo/saveuserdata";
        }
        else
        {
            url = "http://www.game-server.example/api/wordzoo/saveuserdata";
        }
        // The coroutine runs on the caller's MonoBehaviour, because post is static and has no
        // component of its own.
        monoBehaviour.StartCoroutine(SendPost(url, wForm, onPostFinished));
    }

    static IEnumerator SendPost(string _url, WWWForm _wForm, System.Action onPostFinished = null)
    {
        WWW postData = new WWW(_url, _wForm);
        yield return postData;
        // An HTTP error logs "0", an unparsable body logs "-1", and any other reply logs its own
        // code; onPostFinished runs after logging in each case.
        if (postData.error != null)
        {//http请求有错误    
            Debug.LogWarning("data sync error:" + postData.error);
            finishPost("0");
        }
        else
        { 
            try
            {
                ResultInfo info = JsonUtility.FromJson<ResultInfo>(postData.text);
                finishPost(info.code + string.Empty);
            }
            catch(System.Exception)
            {
                finishPost("-1");
            }            
        }
        if (onPostFinished != null)
        {
            onPostFinished();
        }
    }

    static void finishPost(string errorCode = "")
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("State", errorCode);
        Umeng.Analytics.Event("92", param);

        Dictionary<string, object> eventValue = new Dictionary<string, object>();
        eventValue.Add("State", errorCode);
        FacebookUtil.LogAppEvent("userdata_upload", null, eventValue);
    }
}
