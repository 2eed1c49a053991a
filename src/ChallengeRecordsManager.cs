/*
 * Keeps the stars earned on each challenge day, and the list of days still to upload, as comma
 * strings in CPlayerPrefs keyed by day number. The whole star map is parsed on each read and
 * rewritten on each save.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class ChallengeRecordsManager
{
    const string STARS = "challenge_day_stars", NEED_SYNC = "challenge_need_sync";

    public static int GetDayFromDate(DateTime date)
    {
        // Counts whole days from the 1970 epoch to the date part, dropping the time of day.
        return (int)(date.Date - new DateTime(1970, 1, 1)).TotalDays;
    }

    static int Today() { return GetDayFromDate(DateTime.Now); }

    // day -> stars, stored as "day:stars,day:stars".
    static Dictionary<int, int> AllStars()
    {
        return CUtils.BuildListFromString<string>(CPlayerPrefs.GetString(STARS, string.Empty))
            .Select(s => s.Split(':')).ToDictionary(p => int.Parse(p[0]), p => int.Parse(p[1]));
    }

    public static int GetStarsForDay(int day)
    {
        int stars;
        return AllStars().TryGetValue(day, out stars) ? stars : 0;
    }

    public static void saveChallengeStarsForToday(int challengeLevel)
    {
        Dictionary<int, int> all = AllStars();
        // Replaces any earlier score for today rather than keeping the best one.
        all[Today()] = Prefs.StarsForLevel(challengeLevel);
        CPlayerPrefs.SetString(STARS, Format(all.Keys, all));
    }

    public static int GetAllStars() { return AllStars().Values.Sum(); }

    public static void AddTodayToNeedSync()
    {
        List<int> days = GetNeedSyncDays();
        if (!days.Contains(Today())) days.Add(Today());
        CPlayerPrefs.SetString(NEED_SYNC, string.Join(",", days));
    }

    internal static List<int> GetNeedSyncDays() { return CUtils.BuildListFromString<int>(CPlayerPrefs.GetString(NEED_SYNC, string.Empty)); }

    internal static void RemoveNeedSync(IEnumerable<int> synced)
    {
        CPlayerPrefs.SetString(NEED_SYNC, string.Join(",", GetNeedSyncDays().Except(synced)));
    }

    // "day:stars" comma list of the given days.
    internal static string Format(IEnumerable<int> days, Dictionary<int, int> stars = null)
    {
        stars = stars ?? AllStars();
        // Days with no stars recorded are written as day:0.
        return string.Join(",", days.Select(d => d + ":" + (stars.ContainsKey(d) ? stars[d] : 0)));
    }
}
