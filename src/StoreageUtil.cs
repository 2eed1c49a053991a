/*
 * Loads JSON data of type T, preferring a cached file in persistentDataPath and falling back to a
 * bundled Resources text asset of the same name. For example, loadData("leveldata") first reads
 * persistentDataPath + "/leveldata.json".
 */
using UnityEngine;
using System;
using System.IO;

public class StoreageUtil<T> 
{
    public const string CONTENT = "leveldata";
    public const string CHALLENGE = "challenge";
    public const string SALES = "sales";

    static string CACHE_PATH = Application.persistentDataPath + "/";
    public static T loadData(string defaultPath)
    {
        T data = loadCacheData(defaultPath);
        // A missing or unreadable cache file gives default(T), which triggers the fallback.
        if (data == null)
        {
            data = loadDefaultData(defaultPath);
        }

        return data;
    }


    static T loadDefaultData(string jsonPath)
    {
        TextAsset jsonAsset = Resources.Load<TextAsset>(jsonPath);
        if (jsonAsset != null)
        {
            string json = jsonAsset.text;

            T dataContent = JsonUtility.FromJson<T>(json);

            return dataContent;
        }

        return default(T);

    }

    static T loadCacheData(string jsonPath)
    {
        T dataContent = default(T);




        try
        {
            // Any read or parse error is swallowed and default(T) is returned.
            using (StreamReader sr = new StreamReader(CACHE_PATH + jsonPath + ".json"))
            {
                string json = sr.ReadToEnd();
                dataContent = JsonUtility.FromJson<T>(json);
            }
        }
        catch (Exception)
        {

        }
        return dataContent;
    }



    public static void saveCacheData(T dataContent, string jsonPath)
    {
        try
        {
            // The file is overwritten in full, and write errors are swallowed.
            StreamWriter sw = new StreamWriter(CACHE_PATH + jsonPath + ".json");
            string json = JsonUtility.ToJson(dataContent);
            sw.Write(json);
            sw.Close();
        }
        catch (Exception)
        {

        }
    }

}
