/*
 * Parses a sales response and caches it only when its code is "200" and it has data. Returns that
 * code, or "-1" when the JSON yields no object.
 */
using System;
using UnityEngine;

public static class SalesUtil
{
    public static string saveData(string json)
    {
        SalesInfo info = null;
        try
        {
            info = JsonUtility.FromJson<SalesInfo>(json);
        }
        catch (Exception)
        {
        }
        if (info == null) return "-1";
        if ("200".Equals(info.code) && info.data != null)
        {
            StoreageUtil<SalesInfo>.saveCacheData(info, StoreageUtil<SalesInfo>.SALES);
        }
        return info.code;
    }
}
