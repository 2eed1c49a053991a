/*
 * Stores inbox messages as one JSON string under a single preference key. getMessages parses it on
 * every call and returns an empty list when the string is missing or unreadable; addMessage merges
 * incoming JSON by id and saves; deleteMessage removes by id. A message with a new id sets both
 * inboxTip and settingTip, static flags left for other code to clear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MessageManager
{
    const string KEY = "messages";

    public static bool inboxTip;
    public static bool settingTip;

    [Serializable]
    public class Message
    {
        public int id;
        public string type;
        public string content;
        public string @params;

        public Dictionary<string, string> getParams()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(@params)) return result;
            foreach (string pair in @params.Split('&'))
            {
                int eq = pair.IndexOf('=');
                // eq > 0 drops pairs with no '=' or with an empty key. Splitting at the first '='
                // keeps any later '=' in the value, so "a=b=c" gives a -> "b=c", and a repeated
                // key keeps its last value.
                if (eq > 0)
                    result[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            return result;
        }
    }

    [Serializable]
    public class MessageInfos : NetInfo
    {
        public List<Message> data;
    }

    static MessageInfos parse(string json)
    {
        if (string.IsNullOrEmpty(json)) return null;
        // Malformed JSON returns null instead of throwing, so callers treat it like an absent
        // list.
        try
        {
            return JsonUtility.FromJson<MessageInfos>(json);
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static List<Message> getMessages()
    {
        MessageInfos infos = parse(CPlayerPrefs.GetString(KEY, string.Empty));
        return infos != null && infos.data != null ? infos.data : new List<Message>();
    }

    static void save(List<Message> list)
    {
        CPlayerPrefs.SetString(KEY, JsonUtility.ToJson(new MessageInfos { data = list }));
    }

    public static void addMessage(string json)
    {
        MessageInfos infos = parse(json);
        if (infos == null || infos.data == null) return;
        List<Message> list = getMessages();
        foreach (Message msg in infos.data)
        {
            if (msg == null) continue;
            int index = list.FindIndex(x => x.id == msg.id);
            // A known id replaces the stored message in place and raises no tips.
            if (index >= 0)
            {
                list[index] = msg;
            }
            else
            {
                list.Add(msg);
                inboxTip = true;
                settingTip = true;
            }
        }
        save(list);
    }

    public static void deleteMessage(Message msg)
    {
        List<Message> list = getMessages();
        if (list.RemoveAll(x => x.id == msg.id) > 0) save(list);
    }
}
