/*
 * Uploads the daily challenge stars still marked for sync, and clears those days once the server
 * accepts them. postAll sends every pending day and postNew sends only today's. Both call onFinish
 * when done, whether or not anything was sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class ChallengeRecordSync
{
    public static void postAll(MonoBehaviour behaviour, Action onFinish)
    {
        Post(behaviour, ChallengeRecordsManager.GetNeedSyncDays(), onFinish);
    }

    public static void postNew(MonoBehaviour behaviour, Action onFinish)
    {
        int today = ChallengeRecordsManager.GetDayFromDate(DateTime.Now);
        Post(behaviour, ChallengeRecordsManager.GetNeedSyncDays().FindAll(d => d == today), onFinish);
    }

    static void Post(MonoBehaviour behaviour, List<int> days, Action onFinish)
    {
        if (days.Count == 0 || !NetManager.isNetWorkAvailable())
        {
            if (onFinish != null) onFinish();
            return;
        }
        string userId = CPlayerPrefs.GetString("facebook_uid", string.Empty);
        WWWForm form = new WWWForm();
        // Uses the stored Facebook id when there is one, otherwise the device id.
        form.AddField("userId", userId == string.Empty ? SystemInfo.deviceUniqueIdentifier : userId);
        form.AddField("records", ChallengeRecordsManager.Format(days));
        behaviour.StartCoroutine(Send(new WWW(NetManager.SERVER + "challengerecord", form), days, onFinish));
    }

    static IEnumerator Send(WWW request, List<int> days, Action onFinish)
    {
        yield return request;
        try
        {
            // Only the days sent are removed, so a day added while the request was out stays
            // pending. A failed request or a reply without code 200 keeps them all, and parse
            // errors are swallowed.
            if (request.error == null && JsonUtility.FromJson<NetInfo>(request.text).code == "200")
                ChallengeRecordsManager.RemoveNeedSync(days);
        }
        catch (Exception) { }
        if (onFinish != null) onFinish();
    }
}
