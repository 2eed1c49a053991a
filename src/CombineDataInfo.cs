/*
 * Describes the combined server payload: sale discounts plus a settings block. Its parts cover
 * notices, global values, rewards, video and notification rules, and level thresholds. Field
 * initializers supply the values a new instance starts with. The switch strings read as on only
 * when they say ON, ignoring case and surrounding spaces.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CombineDataInfo
{
    public List<SalesInfo.Sales> discount;
    public Settings settings;

    [Serializable]
    public class Settings
    {
        public Notice notice;
        public Global global;
        public DailyReward dailyReward;
        public DailyRewardNew dailyRewardNew;
        public PassedVideo passedVideo;
        public NotificationSetting notification_normal;
        public NotificationSetting notification_important;
        public NotificationSetting notification_challenge;
        public NotificationSettingNew notification_regular;
        public UserPath userPath;
    }

    [Serializable]
    public class Notice : MessageManager.Message
    {
        public string link;

        public bool isValid()
        {
            // A notice counts only with a positive id and with both its text and its link present.
            return id > 0 && !string.IsNullOrEmpty(content) && !string.IsNullOrEmpty(link);
        }
    }

    [Serializable]
    public class Global
    {
        public int binding = 60;
        public string dailyChallengeReward = "3,4,5,6,7,8";
        public int timeInterval = 1800;
        public int videoTimes = 5;
    }

    [Serializable]
    public class DailyReward { }

    [Serializable]
    public class DailyRewardNew { }

    [Serializable]
    public class PassedVideo
    {
        public int appearOrNot = 1;
        public float multipleOfExtraRubyReward = 2;
    }

    [Serializable]
    public class NotificationSetting
    {
        public int starttime;
        public int endtime;
        public int frequency;
        /// <summary>
        /// Defaults to on, so each setting built by the factories below starts switched on.
        /// </summary>
        public string switcher = "ON";

        public bool isSwitcherOn()
        {
            return IsOn(switcher);
        }

        static NotificationSetting Make(int start, int end, int frequency)
        {
            return new NotificationSetting { starttime = start, endtime = end, frequency = frequency };
        }

        /// <summary>
        /// The three defaults share the 9 to 21 window and differ only in frequency.
        /// </summary>
        public static NotificationSetting newForNormal() { return Make(9, 21, 24); }
        public static NotificationSetting newForImportant() { return Make(9, 21, 48); }
        public static NotificationSetting newForChallenge() { return Make(9, 21, 3); }
    }

    [Serializable]
    public class NotificationSettingNew
    {
        public int timeX = 12;
        public int timeY = 20;
        public string switchers = "ON,ON";

        public bool isSwitcherXOn() { return Switch(0); }
        public bool isSwitcherYOn() { return Switch(1); }

        bool Switch(int i)
        {
            // switchers is a comma list, first entry for X and second for Y; "ON,off" turns only X
            // on, and a missing entry, such as Y in "ON", reads as off.
            string[] parts = (switchers ?? string.Empty).Split(',');
            return i < parts.Length && IsOn(parts[i]);
        }

        public static NotificationSettingNew newSetting() { return new NotificationSettingNew(); }
    }

    [Serializable]
    public class UserPath
    {
        public int dailyChallengeLevel = 10;
        public int newSecondPromoteLevel = 20;
        public int newThirdPromoteLevel = 30;
        public int videoRewardLevel = 5;
        public string videoRewardPayUser = "OFF";
    }

    static bool IsOn(string s)
    {
        // Null reads as off; " on " and "On" both read as on.
        return s != null && s.Trim().Equals("ON", StringComparison.OrdinalIgnoreCase);
    }
}
