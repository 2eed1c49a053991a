/*
 * Groups small helpers used across the game: comma-list parsing, one geometry helper, and getters
 * and setters that keep purchase history, notification state, platform versions and server
 * settings in CPlayerPrefs. The notice id list and the settings strings are read and rewritten
 * whole on each change. Purchase and ad-removal state feed ShowInterstitialAd, which hands off to
 * AdsController only while ads are not removed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class CUtils
{
    public static List<T> BuildListFromString<T>(string values, char separator = ',')
    {
        List<T> list = new List<T>();
        // Null or empty input gives an empty list rather than one blank element.
        if (string.IsNullOrEmpty(values)) return list;
        foreach (string s in values.Split(separator))
        {
            // Blank pieces are skipped and the rest are converted with the invariant culture; for
            // int, " 3, ,5" gives [3, 5], and a piece that does not convert throws.
            if (s.Trim().Length > 0) list.Add((T)Convert.ChangeType(s.Trim(), typeof(T), CultureInfo.InvariantCulture));
        }
        return list;
    }

    public static double GetCurrentTimeInDays()
    {
        // Fractional days from the 1970 epoch to now, using the local clock.
        return (DateTime.Now - new DateTime(1970, 1, 1)).TotalDays;
    }

    public static Vector3 GetMiddlePoint(Vector3 start, Vector3 end, float delta)
    {
        Vector3 middle = (start + end) * 0.5f;
        // Offsets the midpoint along the segment turned a quarter turn counter-clockwise, scaled
        // by delta; start (0,0,0), end (2,0,0) and delta 0.5 give (1,0,0) + (0,2,0) * 0.5 =
        // (1,1,0).
        return middle + new Vector3(start.y - end.y, end.x - start.x, 0) * delta;
    }

    // Purchase history: count, highest price and whether a bought item removed the ads.
    public static void AddPurchase(float price, bool removesAds)
    {
        CPlayerPrefs.SetInt("purchase_count", CPlayerPrefs.GetInt("purchase_count", 0) + 1);
        // Only a higher price replaces the stored maximum, and the ad-removal flag is only ever
        // set to true here.
        if (price > GetMaxPurchaser()) CPlayerPrefs.SetFloat("purchase_max_price", price);
        if (removesAds) CPlayerPrefs.SetBool("ads_removed", true);
    }

    public static bool IsBuyItem() { return CPlayerPrefs.GetInt("purchase_count", 0) > 0; }
    public static float GetMaxPurchaser() { return CPlayerPrefs.GetFloat("purchase_max_price", 0f); }
    public static bool IsAdsRemoved() { return CPlayerPrefs.GetBool("ads_removed", false); }

    public static void ShowInterstitialAd()
    {
        // Interstitials stay off once a purchase has removed ads; otherwise AdsController either
        // shows one or starts loading one when none is ready.
        if (!IsAdsRemoved() && AdsController.instance != null) AdsController.instance.ShowInterstitial();
    }

    public static void LoadScene(int index, bool useScreenFader, Action onLoaded = null)
    {
        SceneManager.LoadScene(index);
        // onLoaded runs straight after the load call, in the same frame.
        if (onLoaded != null) onLoaded();
    }

    public static void SetAndroidVersion(string version) { CPlayerPrefs.SetString("android_version", version); }
    public static void SetIOSVersion(string version) { CPlayerPrefs.SetString("ios_version", version); }
    public static void SetWindowsPhoneVersion(string version) { CPlayerPrefs.SetString("wp_version", version); }

    public static void SetThemeDialogShown() { CPlayerPrefs.SetBool("theme_dialog_shown", true); }
    public static void SetPauseThemeDotShown() { CPlayerPrefs.SetBool("pause_theme_dot_shown", true); }

    public static List<int> getNoticeIDs() { return BuildListFromString<int>(CPlayerPrefs.GetString("notice_ids", string.Empty)); }
    public static void addNoticeID(int id)
    {
        List<int> ids = getNoticeIDs();
        // An id that is already listed is not added twice, and the whole list is written back as a
        // comma string.
        if (!ids.Contains(id)) ids.Add(id);
        CPlayerPrefs.SetString("notice_ids", string.Join(",", ids));
    }

    public static string getNotificationMsg() { return CPlayerPrefs.GetString("notification_msg", string.Empty); }
    public static void setNotificationMsg(string msg) { CPlayerPrefs.SetString("notification_msg", msg); }
    /// <summary>
    /// Notifications count as enabled until set otherwise.
    /// </summary>
    public static bool isNotificationEnable() { return CPlayerPrefs.GetBool("notification_enable", true); }
    public static void setNotificationEnable(bool enable) { CPlayerPrefs.SetBool("notification_enable", enable); }

    /// <summary>
    /// Each settings entry is raw JSON under a "settings_" key, and reads as an empty string when
    /// never saved.
    /// </summary>
    static string Get(string name) { return CPlayerPrefs.GetString("settings_" + name, string.Empty); }
    static void Set(string name, string json) { CPlayerPrefs.SetString("settings_" + name, json); }
    public static string getSettingsGlobal() { return Get("global"); }
    public static void setSettingsGlobal(string json) { Set("global", json); }
    public static string getSettingsDailyReward() { return Get("daily_reward"); }
    public static void setSettingsDailyReward(string json) { Set("daily_reward", json); }
    public static string getSettingsDailyRewardNew() { return Get("daily_reward_new"); }
    public static void setSettingsDailyRewardNew(string json) { Set("daily_reward_new", json); }
    public static string getSettingsPassedVideo() { return Get("passed_video"); }
    public static void setSettingsPassedVideo(string json) { Set("passed_video", json); }
    public static string getSettingsNotificationNormal() { return Get("notification_normal"); }
    public static void setSettingsNotificationNormal(string json) { Set("notification_normal", json); }
    public static string getSettingsNotificationImportant() { return Get("notification_important"); }
    public static void setSettingsNotificationImportant(string json) { Set("notification_important", json); }
    public static string getSettingsNotificationChallenge() { return Get("notification_challenge"); }
    public static void setSettingsNotificationChallenge(string json) { Set("notification_challenge", json); }
    public static string getSettingsNotificationRegular() { return Get("notification_regular"); }
    public static void setSettingsNotificationRegular(string json) { Set("notification_regular", json); }
    public static string getSettingsUserPath() { return Get("user_path"); }
    public static void setSettingsUserPath(string json) { Set("user_path", json); }
}
