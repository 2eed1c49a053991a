/*
 * Applies the server's combined payload and reads its stored settings back. saveData parses the
 * JSON wrapper and passes the discount block to SalesUtil. It keeps a valid notice in memory and
 * writes each settings section that is present back out as JSON through CUtils. Each getter later
 * parses its section from CUtils and falls back to a default object when nothing usable is stored.
 * Sections missing from a payload keep their earlier stored values.
 */
using System;
using UnityEngine;
using DG.Tweening;
using ZKWCryptoPlayerPrefs;
using System.IO.Compression;

public class CombineDataUtils 
{
	/// <summary>
	/// Last valid notice received; held in memory only and replaced by each payload that carries
	/// one.
	/// </summary>
	public static CombineDataInfo.Notice notice;

    [Serializable]
    public class CombineDataInfoBase : NetInfo{
        public CombineDataInfo data;
    }

    /// <summary>
    /// Returns "-1" when the payload has no data block, otherwise the wrapper's own code, whatever
    /// the sections held.
    /// </summary>
    public static String saveData(string data){
        CombineDataInfoBase resultInfo = JsonUtility.FromJson<CombineDataInfoBase>(data);

        CombineDataInfo dataInfo = resultInfo.data;
        if (dataInfo != null)
        {

            // The discount block is rewrapped with code "200" so that SalesUtil can parse it in
            // its own format.
            SalesUtil.saveData(JsonUtility.ToJson(new SalesInfo(){code = "200", data = dataInfo.discount}));

            if(dataInfo.settings != null && dataInfo.settings.notice != null && dataInfo.settings.notice.isValid()){
                // Assigned even when the id was seen before; type is forced to "notice",
                // overriding the server value.
                notice = dataInfo.settings.notice;
                notice.type = "notice";
                // A notice id raises the inbox and settings tips only the first time it is
                // recorded through CUtils.
                if(!CUtils.getNoticeIDs().Contains(notice.id)){
                    CUtils.addNoticeID(notice.id);
                    MessageManager.inboxTip = true;
                    MessageManager.settingTip = true;
                }
            }
			if(dataInfo.settings != null &&  dataInfo.settings.global!=null)  {
				CUtils.setSettingsGlobal(JsonUtility.ToJson(dataInfo.settings.global));
			}
			if (dataInfo.settings != null && dataInfo.settings.dailyReward!=null) {
				CUtils.setSettingsDailyReward(JsonUtility.ToJson(dataInfo.settings.dailyReward));
			}
			if (dataInfo.settings != null && dataInfo.settings.dailyRewardNew!=null) {
				CUtils.setSettingsDailyRewardNew(JsonUtility.ToJson(dataInfo.settings.dailyRewardNew));
			}
            if(dataInfo.settings != null && dataInfo.settings.passedVideo != null){
                CUtils.setSettingsPassedVideo(JsonUtility.ToJson(dataInfo.settings.passedVideo));
            }
            if(dataInfo.settings != null && dataInfo.settings.notification_normal != null){
                CUtils.setSettingsNotificationNormal(JsonUtility.ToJson(dataInfo.settings.notification_normal));
            }
            if(dataInfo.settings != null && dataInfo.settings.notification_important != null){
                CUtils.setSettingsNotificationImportant(JsonUtility.ToJson(dataInfo.settings.notification_important));
            }
            if(dataInfo.settings != null && dataInfo.settings.notification_challenge != null){
                CUtils.setSettingsNotificationChallenge(JsonUtility.ToJson(dataInfo.settings.notification_challenge));
            }
            if(dataInfo.settings != null && dataInfo.settings.notification_regular != null){
                CUtils.setSettingsNotificationRegular(JsonUtility.ToJson(dataInfo.settings.notification_regular));
            }

            if(dataInfo.settings != null && dataInfo.settings.userPath != null){
                CUtils.setSettingsUserPath(JsonUtility.ToJson(dataInfo.settings.userPath));
            }
            
        }else {//data must not empty
            return "-1";
        }
        return resultInfo.code;
    }


	public static CombineDataInfo.Global getSettingsGlobal() {
		CombineDataInfo.Global obj = null;
		try {
			// A parse failure or a null result both fall through to a new default instance, so
			// these getters never return null.
			obj = JsonUtility.FromJson<CombineDataInfo.Global> (CUtils.getSettingsGlobal ());
		} catch (Exception) {
		}
		if (obj == null) {
			obj = new CombineDataInfo.Global ();
		}
		return obj;
	}
	public static CombineDataInfo.DailyReward getSettingsDailyReward() {
		CombineDataInfo.DailyReward obj = null;
		try {
			obj = JsonUtility.FromJson<CombineDataInfo.DailyReward> (CUtils.getSettingsDailyReward ());
		} catch (Exception) {
		}
		if (obj == null) {
			obj = new CombineDataInfo.DailyReward ();
		}
		return obj;
	}
	public static CombineDataInfo.DailyRewardNew getSettingsDailyRewardNew() {
		CombineDataInfo.DailyRewardNew obj = null;
		try {
			obj = JsonUtility.FromJson<CombineDataInfo.DailyRewardNew> (CUtils.getSettingsDailyRewardNew ());
		} catch (Exception) {
		}
		if (obj == null) {
			obj = new CombineDataInfo.DailyRewardNew ();
		}
		return obj;
	}

    public static CombineDataInfo.PassedVideo getSettingsPassedVideo() {
        CombineDataInfo.PassedVideo obj = null;
        try {
            obj = JsonUtility.FromJson<CombineDataInfo.PassedVideo> (CUtils.getSettingsPassedVideo ());
        } catch (Exception) {
        }
        if (obj == null) {
            obj = new CombineDataInfo.PassedVideo ();
        }
        return obj;
    }

    public static CombineDataInfo.NotificationSetting getSettingNotifycationNormal() {
        CombineDataInfo.NotificationSetting obj = null;
        try {
            obj = JsonUtility.FromJson<CombineDataInfo.NotificationSetting> (CUtils.getSettingsNotificationNormal ());
        } catch (Exception) {
        }
        if (obj == null) {
            // Notification sections fall back to per-kind factory defaults rather than an empty
            // object.
            obj = CombineDataInfo.NotificationSetting.newForNormal ();
        }
        return obj;
    }

    public static CombineDataInfo.NotificationSetting getSettingNotifycationImportant() {
        CombineDataInfo.NotificationSetting obj = null;
        try {
            obj = JsonUtility.FromJson<CombineDataInfo.NotificationSetting> (CUtils.getSettingsNotificationImportant ());
        } catch (Exception) {
        }
        if (obj == null) {
            obj = CombineDataInfo.NotificationSetting.newForImportant ();
        }
        return obj;
    }

    public static CombineDataInfo.NotificationSetting getSettingNotifycationChallenge() {
        CombineDataInfo.NotificationSetting obj = null;
        try {
            obj = JsonUtility.FromJson<CombineDataInfo.NotificationSetting> (CUtils.getSettingsNotificationChallenge ());
        } catch (Exception) {
        }
        if (obj == null) {
            obj = CombineDataInfo.NotificationSetting.newForChallenge ();
        }
        return obj;
    }

    public static CombineDataInfo.NotificationSettingNew getSettingNotifycationRegular() {
        CombineDataInfo.NotificationSettingNew obj = null;
        try {
            obj = JsonUtility.FromJson<CombineDataInfo.NotificationSettingNew> (CUtils.getSettingsNotificationRegular ());
        } catch (Exception) {
        }
        if (obj == null) {
            // The regular section uses the newer NotificationSettingNew type and its own default
            // factory.
            obj = CombineDataInfo.NotificationSettingNew.newSetting ();
        }
        return obj;
    }

    public static CombineDataInfo.UserPath getSettingsUserPath() {
        CombineDataInfo.UserPath obj = null;
        try {
            obj = JsonUtility.FromJson<CombineDataInfo.UserPath> (CUtils.getSettingsUserPath ());
        } catch (Exception) {
        }
        if (obj == null) {
            obj = new CombineDataInfo.UserPath ();
        }
        return obj;
    }
    
}
