/*
 * Downloads level data, either the main word dictionary or challenge data depending on dataType.
 * loadData sends the version of the cached list together with a timestamp and a token derived from
 * it. NetBase then calls finishLoad, which logs the result state to analytics, saves the content
 * to the matching store on success and invokes the callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZKWCryptoPlayerPrefs;
using Bravivio;

/// <summary>
/// 从联网获取关卡数据
/// </summary>
public partial class NetWord : NetBase
{

    public const int WORD_TYPE_DIC = 1;
    public const int WORD_TYPE_CHALLENGE = 2;
    /// <summary>
    /// Defaults to the dictionary. setDataType has to be called before loadData to fetch challenge
    /// data.
    /// </summary>
    private int dataType = WORD_TYPE_DIC;
    

    public void setDataType(int type)
    {
        dataType = type;
    }

    public void loadData(Action onLoadFinished)
    {
        this.onLoadFinished = onLoadFinished;
        string ts = NetManager.GetTimeStamp(false);
        string token = getToken(ts);
        // Stays "0" when no cached list exists, and for challenge data also when a forced update
        // is flagged.
        string version = "0";
        if (dataType == WORD_TYPE_DIC)
        {
            var words = Utils.getWordList();
            if (words != null)
            {
                version = words.version;
            }
        }
        else if (dataType == WORD_TYPE_CHALLENGE)
        {
            var words = ChallengeUtil.getWordList();
            if (words != null)
            {
                version = words.version;
                if (Prefs.forceUpdateChallengeData)
                {
                    version = "0";
                }
            }
        }
        else
        {
            // An unknown type returns without sending a request, so the callback is never invoked.
            return;
        }
        string url = string.Empty;
        if(dataType == WORD_TYPE_DIC)
        {
            url = NetManager.SERVER + "leveldata_v3?version=" + version + "&ts=" + ts + "&token=" + token;
        }
        else if(dataType == WORD_TYPE_CHALLENGE)
        {
            url = NetManager.SERVER + "challengedata_v2?version=" + version + "&ts=" + ts + "&token=" + token;
        }
        loadData(url);
    }

    protected override void finishLoad(int result, string errorCode , string content)
    {
        var umengParam = new Dictionary<string, string>();
        umengParam.Add("State", errorCode);
        // The state is logged for every result, before any content is saved.
        Umeng.Analytics.Event("94", umengParam);

        var paramFB = new Dictionary<string, object>();
        paramFB.Add("State", errorCode);
        FacebookUtil.LogAppEvent("leveldata_download", fbParam: paramFB);

        if (result == SUCCESS)
        {
            if (dataType == WORD_TYPE_DIC)
            {
                Utils.saveWord(content);
            }
            else if (dataType == WORD_TYPE_CHALLENGE)
            {
                ChallengeUtil.saveWord(content);
            }

        }
        if (onLoadFinished != null)
        {
            onLoadFinished();
        }
    }

    private string getToken(string time)
    {
        // Hashes the MD5 of the timestamp with a fixed string appended, then keeps the 12
        // characters starting at index 4.
        string rs = NetManager.getMD5(NetManager.getMD5(time) + "YOUR_TOKEN_SALT");
        return rs.Substring(4, 12);
    }

}
