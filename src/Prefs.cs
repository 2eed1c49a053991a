/*
 * Wraps CPlayerPrefs keys in typed static properties for level progress, the daily challenge and
 * assorted counters, with defaults when a key is absent. Setting any of the three unlocked values
 * recomputes levelInTotal from the word list. Every challenge value goes through DailyKey, which
 * wipes the challenge keys whenever NetManager's day string differs from the last one stored.
 */
using System;
using System.Collections.Generic;
using Bravivio;

public static class Prefs
{
    static int GetInt(string key, int def = 0) { return CPlayerPrefs.GetInt(key, def); }
    /// <summary>
    /// Longs are stored as strings; a missing or non-numeric value reads as 0.
    /// </summary>
    static long GetLong(string key) { long v; return long.TryParse(CPlayerPrefs.GetString(key, "0"), out v) ? v : 0; }
    static void SetLong(string key, long v) { CPlayerPrefs.SetString(key, v.ToString()); }
    static string[] GetStringArray(string key) { return CryptoPlayerPrefsX.GetStringArray(key); }

    public static int currentWorld { get { return GetInt("current_world"); } set { CPlayerPrefs.SetInt("current_world", value); } }
    public static int currentSubWorld { get { return GetInt("current_sub_world"); } set { CPlayerPrefs.SetInt("current_sub_world", value); } }
    public static int currentLevel { get { return GetInt("current_level"); } set { CPlayerPrefs.SetInt("current_level", value); } }
    public static int unlockedWorld { get { return GetInt("unlocked_world"); } set { CPlayerPrefs.SetInt("unlocked_world", value); FollowUnlocked(); } }
    public static int unlockedSubWorld { get { return GetInt("unlocked_sub_world"); } set { CPlayerPrefs.SetInt("unlocked_sub_world", value); FollowUnlocked(); } }
    public static int unlockedLevel { get { return GetInt("unlocked_level"); } set { CPlayerPrefs.SetInt("unlocked_level", value); FollowUnlocked(); } }

    // Id of the furthest level reached (one past the last id once every chapter is clear).
    public static int levelInTotal
    {
        get
        {
            // A stored value wins. Otherwise the value is derived from the unlocked position, and
            // any exception there, such as a bad index or a non-numeric id, yields 1.
            if (CPlayerPrefs.HasKey("level_in_total")) return GetInt("level_in_total");
            try { return UnlockedLevelId(); } catch (Exception) { return 1; }
        }
        set { CPlayerPrefs.SetInt("level_in_total", value); }
    }

    /// <summary>
    /// Past the last chapter, returns the final subsection's id plus one, so a final id "300" gives
    /// 301. Otherwise it returns the id of the unlocked world, subworld and level, parsed as an
    /// integer.
    /// </summary>
    static int UnlockedLevelId()
    {
        List<Chapter> chapters = Utils.getWordList().chapter;
        if (unlockedWorld >= chapters.Count)
        {
            List<Section> sections = chapters[chapters.Count - 1].section;
            List<SubSection> last = sections[sections.Count - 1].subsection;
            return int.Parse(last[last.Count - 1].id) + 1;
        }
        return int.Parse(Utils.getSubSection(unlockedWorld, unlockedSubWorld, unlockedLevel).id);
    }

    static void FollowUnlocked()
    {
        // Exceptions are swallowed, so levelInTotal keeps its last stored value.
        try { levelInTotal = UnlockedLevelId(); } catch (Exception) { }
    }

    /// <summary>
    /// Orders positions by world, then subworld, then level. Example: (1,2,0) against (1,1,9) gives
    /// 1, because the subworlds already differ.
    /// </summary>
    static int Compare(int w1, int s1, int l1, int w2, int s2, int l2)
    {
        return w1 != w2 ? w1.CompareTo(w2) : s1 != s2 ? s1.CompareTo(s2) : l1.CompareTo(l2);
    }

    public static bool IsLastLevel()
    {
        // True when the current position is at or past the unlocked one.
        return Compare(currentWorld, currentSubWorld, currentLevel, unlockedWorld, unlockedSubWorld, unlockedLevel) >= 0;
    }

    public static bool IsThisSubWorldPassed()
    {
        // Level is 0 on both sides, so this is true only when the unlocked world and subworld pair
        // is strictly ahead of the current one.
        return Compare(unlockedWorld, unlockedSubWorld, 0, currentWorld, currentSubWorld, 0) > 0;
    }

    public static bool isAllChapterClear()
    {
        return unlockedWorld >= Utils.getWordList().chapter.Count;
    }

    // The day's challenge state: reset when the date changes.
    static readonly string[] CHALLENGE_KEYS = { "challenge_level", "challenge_progress", "challenge_hint_progress", "challenge_hint_total_num" };

    /// <summary>
    /// Returns key unchanged; the work is the side effect. On the first access with a new day
    /// string, it deletes all four challenge keys and records the day, so the next read gets the
    /// default 0. Setters call it too, so a write on a new day clears the other three keys first.
    /// </summary>
    static string DailyKey(string key)
    {
        string today = NetManager.getDayTime();
        if (CPlayerPrefs.GetString("challenge_day", string.Empty) != today)
        {
            foreach (string k in CHALLENGE_KEYS) CPlayerPrefs.DeleteKey(k);
            CPlayerPrefs.SetString("challenge_day", today);
        }
        return key;
    }

    public static int getChallengeLevel() { return GetInt(DailyKey("challenge_level")); }
    public static void SetChallengeLevel(int level) { CPlayerPrefs.SetInt(DailyKey("challenge_level"), level); }
    public static int challengeProgress { get { return GetInt(DailyKey("challenge_progress")); } set { CPlayerPrefs.SetInt(DailyKey("challenge_progress"), value); } }
    public static int challengeHintProgress { get { return GetInt(DailyKey("challenge_hint_progress")); } set { CPlayerPrefs.SetInt(DailyKey("challenge_hint_progress"), value); } }
    public static int challengeHintTotalNum { get { return GetInt(DailyKey("challenge_hint_total_num")); } set { CPlayerPrefs.SetInt(DailyKey("challenge_hint_total_num"), value); } }

    public static int getChallengeStars() { return StarsForLevel(getChallengeLevel()); }

    // Five challenges: 1-2 one star, 3-4 two, 5 three; any other count: one star a challenge.
    internal static int StarsForLevel(int level)
    {
        string today = NetManager.getDayTime();
        ChallengeWords words = ChallengeUtil.getWordList();
        Challenge challenge = words == null || words.items == null ? null : words.items.Find(x => x.date == today);
        // Without today's challenge, or with a count other than five, stars equal the level, with
        // negatives clamped to 0. With five challenges, level 2 gives 1, level 4 gives 2 and level
        // 5 gives 3.
        if (level <= 0 || challenge == null || challenge.challenges.Count != 5) return Math.Max(level, 0);
        return level < 3 ? 1 : level < 5 ? 2 : 3;
    }

    public static string[] GetChallengeRecords() { return GetStringArray("challenge_records") ?? new string[0]; }
    public static void saveChallengeRecords(List<string> records) { CryptoPlayerPrefsX.SetStringArray("challenge_records", records.ToArray()); }
    public static void ClearChallengeRecords() { CPlayerPrefs.DeleteKey("challenge_records"); }
    /// <summary>
    /// Unlike records and extra words, this passes on whatever GetStringArray returns, with no
    /// empty-array fallback.
    /// </summary>
    public static string[] GetChallengeResultList() { return GetStringArray("challenge_result_list"); }
    public static void SetChallengeResultList(string[] list) { CryptoPlayerPrefsX.SetStringArray("challenge_result_list", list); }
    public static string[] GetGlobalExtraWords() { return GetStringArray("global_extra_words") ?? new string[0]; }
    public static void SetGlobalExtraWords(string[] words) { CryptoPlayerPrefsX.SetStringArray("global_extra_words", words); }

    public static int extraClaimNum { get { return GetInt("extra_claim_num"); } set { CPlayerPrefs.SetInt("extra_claim_num", value); } }
    public static int unclaimGold { get { return GetInt("unclaim_gold"); } set { CPlayerPrefs.SetInt("unclaim_gold", value); } }
    public static int useTime { get { return GetInt("use_time"); } set { CPlayerPrefs.SetInt("use_time", value); } }
    /// <summary>
    /// Defaults to true when unset, like canShowBuyAdsDialog.
    /// </summary>
    public static bool isShowComment { get { return CPlayerPrefs.GetBool("is_show_comment", true); } set { CPlayerPrefs.SetBool("is_show_comment", value); } }
    public static bool forceUpdateChallengeData { get { return CPlayerPrefs.GetBool("force_update_challenge_data", false); } set { CPlayerPrefs.SetBool("force_update_challenge_data", value); } }
    public static string lastEnterChallengeTime { get { return CPlayerPrefs.GetString("last_enter_challenge_time", string.Empty); } set { CPlayerPrefs.SetString("last_enter_challenge_time", value); } }
    public static long lastDailyChallengeGuideShowTime { get { return GetLong("last_challenge_guide_time"); } set { SetLong("last_challenge_guide_time", value); } }
    public static long lastSalesDialogShowTime { get { return GetLong("last_sales_dialog_time"); } set { SetLong("last_sales_dialog_time", value); } }
    public static long salesEndTime { get { return GetLong("sales_end_time"); } set { SetLong("sales_end_time", value); } }
    public static int purchaseSuccessNumber { get { return GetInt("purchase_success_number"); } set { CPlayerPrefs.SetInt("purchase_success_number", value); } }
    public static bool canShowBuyAdsDialog { get { return CPlayerPrefs.GetBool("can_show_buy_ads_dialog", true); } set { CPlayerPrefs.SetBool("can_show_buy_ads_dialog", value); } }
    public static int startInsertAdsTime { get { return GetInt("start_insert_ads_time"); } set { CPlayerPrefs.SetInt("start_insert_ads_time", value); } }
    public static int showInsertAdsTimes { get { return GetInt("show_insert_ads_times"); } set { CPlayerPrefs.SetInt("show_insert_ads_times", value); } }
    public static int watchVideoContinuityCount { get { return GetInt("watch_video_continuity_count"); } set { CPlayerPrefs.SetInt("watch_video_continuity_count", value); } }
    public static int watchVideoWaitingStartTime { get { return GetInt("watch_video_waiting_start_time"); } set { CPlayerPrefs.SetInt("watch_video_waiting_start_time", value); } }
}
