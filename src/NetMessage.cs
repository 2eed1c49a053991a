/*
 * Fetches the player's messages from the server, keeps the new ones and reports their ids back as
 * read. loadData builds a request with the device id and stored user id, and NetBase hands the
 * reply to finishLoad. finishLoad drops messages whose ids are already waiting to be reported,
 * passes the rest to MessageManager and appends their ids to a comma-separated list kept in
 * encrypted prefs. If that list is not empty, SendPost reports it while checkTimeOut waits five
 * seconds. Two flags ensure the load callback runs once, from whichever of the two finishes first.
 */
using UnityEngine;
using System.Collections;
using System;
using ZKWCryptoPlayerPrefs;
using System.Collections.Generic;

public class NetMessage : NetBase
{

    /// <summary>
    /// Set by checkTimeOut when five seconds pass with no post response; SendPost then skips the
    /// callback so it runs only once.
    /// </summary>
    bool timeOuted;
    /// <summary>
    /// Cleared when the post response arrives, so a later timeout check does nothing.
    /// </summary>
    private bool doTimeOut = true;


    public void loadData(Action onLoadFinished)
    {
        this.onLoadFinished = onLoadFinished;
        // The query carries the device id and the stored user id, which is empty when none is
        // saved.
        string url = NetManager.SERVER + "getmessages"
                              + "?deviceId=" + SystemInfo.deviceUniqueIdentifier
                              + "&userId=" + CPlayerPrefs.GetString("facebook_uid", string.Empty);
        loadData(url);
    }

    protected override void finishLoad(int result, string errorCode, string content)
    {
        bool needRunAction = true;
        if (result == SUCCESS)
        {
            MessageManager.MessageInfos messageInfos = null;
            // A parse failure leaves messageInfos null, so the callback runs at once below.
            try
            {
                messageInfos = JsonUtility.FromJson<MessageManager.MessageInfos>(content);
            }
            catch (Exception)
            {
            }
            if (messageInfos != null && messageInfos.data != null && messageInfos.data.Count != 0)
            {
                var unpostMsgIDs = getUnpostMsgIDs();
                if (unpostMsgIDs != null)
                {
                    List<string> unpostMsgList = new List<string>(unpostMsgIDs);
                    // Messages whose ids are already in the pending list are dropped so they are
                    // not added twice, with ids compared as strings. For a stored list "3,5" and
                    // incoming ids 3, 5 and 7, only 7 remains.
                    messageInfos.data.RemoveAll(x => (unpostMsgList.Contains(x.id + string.Empty)));
                }

                if (messageInfos.data != null && messageInfos.data.Count != 0)
                {
                    MessageManager.addMessage(JsonUtility.ToJson(messageInfos));
                    // The new ids are appended so they get reported as read below, which gives
                    // "3,5,7" in the example.
                    addUnPostMsg(messageInfos.data);
                }
                // The list is read again after the append, so ids left over from an earlier failed
                // post are sent again even when nothing new arrived.
                unpostMsgIDs = getUnpostMsgIDs();
                if (unpostMsgIDs != null && unpostMsgIDs.Length > 0)
                {
                    // The callback now waits for the post or the five-second timeout, whichever
                    // comes first.
                    needRunAction = false;
                    StartCoroutine(SendPost(onLoadFinished));
                    StartCoroutine(checkTimeOut(onLoadFinished));
                }
            }

        }
        
        if(needRunAction && onLoadFinished != null)
        {
            onLoadFinished();
        }


    }

    IEnumerator SendPost(Action onPostFinished = null)
    {

        WWWForm form = new WWWForm();
        form.AddField("deviceId", SystemInfo.deviceUniqueIdentifier);
        form.AddField("userId", CPlayerPrefs.GetString("facebook_uid", string.Empty));
        // The whole comma-separated id list is sent in this one field.
        form.AddField("messageId", CPlayerPrefs.GetString("messages_unpost_id", string.Empty));
        
        string url = string.Empty;
        if (DebugUtil.isDebugBuild)
        {
            url = "http://test.wordgame-api.example/api/wordzoo/messagereaded";
        }
        else
        {
            url = "http://www.wordgame-api.example/api/wordzoo/messagereaded";
        }
        WWW postData = new WWW(url, form); //post message id

        yield return postData;
        // Marks the response as received, so checkTimeOut no longer fires after this point.
        doTimeOut = false;
        if (postData.error != null)
        {
            Debug.LogWarning("post message id error:" + postData.error);
        }
        else
        {
            Debug.Log("post message id result:" + postData.text);
            try
            {
                NetInfo resultInfo = JsonUtility.FromJson<NetInfo>(postData.text);
                // Only a response code of "200" clears the pending list. Errors and other codes
                // keep the ids for the next load.
                if ("200".Equals(resultInfo.code))
                {
                    CPlayerPrefs.SetString("messages_unpost_id", string.Empty);//clear local message id
                }
            }
            catch (Exception)
            {
            }
        }
        // Skipped when the timeout has already run the callback.
        if (!timeOuted && onPostFinished != null)
        {
            onPostFinished();
        }

    }

    IEnumerator checkTimeOut(Action onPostFinished = null)
    {
        yield return new WaitForSeconds(5);
        if (doTimeOut)
        {
            timeOuted = true;
            if (onPostFinished != null)
                onPostFinished();
        }
    }

    /// <summary>
    /// Returns null rather than an empty array when nothing is pending.
    /// </summary>
    string[] getUnpostMsgIDs()
    {
        string unpostMsgIDs = CPlayerPrefs.GetString("messages_unpost_id", string.Empty);
        if (unpostMsgIDs != string.Empty)
        {
            return unpostMsgIDs.Split(',');
        }
        return null;
    }

    void addUnPostMsg(List<MessageManager.Message> msgs)
    {
        if(msgs == null || msgs.Count == 0)
        {
            return;
        }
        string unpostMsgIDs = CPlayerPrefs.GetString("messages_unpost_id", string.Empty);
        for (int i = 0; i < msgs.Count; i++)
        {
            if (unpostMsgIDs != string.Empty)
            {
                unpostMsgIDs += "," + msgs[i].id;
                
            }
            else
            {
                unpostMsgIDs += string.Empty + msgs[i].id;
            }
        }
        CPlayerPrefs.SetString("messages_unpost_id", unpostMsgIDs);
    }
}
