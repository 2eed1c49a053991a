/*
 * Holds the daily challenge word list. The list is loaded lazily from storage once and shared
 * through a static field. A server reply may replace it, but only while no local challenge
 * progress exists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ChallengeWords
{
    public string version;
    public List<Challenge> items;
}

public class ChallengeUtil
{
    static readonly object lockHelper = new object();
    static ChallengeWords wordList = null;

    /// <summary>
    /// Double-checked locking means the first caller loads the stored list and later callers get
    /// the same instance.
    /// </summary>
    public static ChallengeWords getWordList()
    {
        if (wordList == null)
        {
            lock (lockHelper)
            {
                if (wordList == null)
                {
                    wordList = StoreageUtil<ChallengeWords>.loadData("challenge");
                }
            }
        }
        return wordList;
    }

    public static string saveWord(string wordContent)
    {
        string[] progress = DailyChallenge.GetChallengeProgress();
        // Any saved progress, or a nonzero challenge level, blocks the update and returns "0"
        // without parsing the reply.
        if ((progress != null && progress.Length > 0) || Prefs.getChallengeLevel() != 0)
        {
            //本地进度不为0 重试或弹新一期
            return "0";
        }

        ChallengeInfo info = JsonUtility.FromJson<ChallengeInfo>(wordContent);
        ChallengeWords words = info.data;
        // Only a non-empty item list replaces the cached list and clears the force-update flag;
        // the reply's code is returned either way.
        if (words != null && words.items != null && words.items.Count > 0)
        {
            wordList = words;
            StoreageUtil<ChallengeWords>.saveCacheData(words, "challenge");
            Prefs.forceUpdateChallengeData = false;
        }
        return info.code;
    }
}
