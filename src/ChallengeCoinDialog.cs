/*
 * Prompt that sends the player toward the daily challenge and logs the origin as "rubyNotEnough".
 * Start stamps the current day in CPlayerPrefs, which lets HasDialogShownToday limit it to once
 * per day. The first choice, "close" or "challenge", is reported once, together with the stored
 * level.
 */
using System;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ChallengeCoinDialog : Dialog
{
	const String DAY_CHALLENGE_COIN = "day_challenge_coin";
	private bool hasEventReported = false;
	private string level;

	protected override void Start ()
	{
		base.Start ();
		SetDialogShownToday ();
		level = StatisticsUtil.getCurrentLevel ();
	}

	public override void Close ()
	{
		ReportEvent ("close");
		base.Close ();
	}

	public void GoToDailyChallenge ()
	{
		ReportEvent ("challenge");
		var date = NetManager.getDayTime ();
		int index;
		// If today has an entry and the player's challenge progress is below its challenge count,
		// scene 4 loads with page type 2. Otherwise scene 6 loads, and Close runs as the load
		// callback.
		var item = ChallengeUtil.getWordList ().items.Find ((x) => x.date == date);
		if (item != null && Prefs.getChallengeLevel () < item.challenges.Count) {
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data.Add ("From", "Popup");
			Umeng.Analytics.Event ("110", data);

			Dictionary<string, object> data2 = new Dictionary<string, object> ();
			data2.Add ("From", "Popup");
			FacebookUtil.LogAppEvent ("dailychallenge_click", null, data2);
			MainController.setPageType (2);
			index = 4;
		} else {
			index = 6;
		}
		Sound.instance.PlayButton (Sound.Button.Default);
		CUtils.LoadScene (index, true, () => Close ());
	}

	private void ReportEvent (string result)
	{
		// Only the first choice is logged, so the Close that follows GoToDailyChallenge adds no
		// second event.
		if (hasEventReported) {
			return;
		}
		hasEventReported = true;
		Dictionary<string, object> data = new Dictionary<string, object> ();
		data.Add ("from", "rubyNotEnough");
		data.Add ("level", level);
		data.Add ("click", result);
		FacebookUtil.LogAppEvent ("DailyChallenge_Unlock_POPUP", null, data);
	}

	public void SetLevel (string level)
	{
		this.level = level; 
	}

	public static bool HasDialogShownToday ()
	{
		int currentTime = (int)CUtils.GetCurrentTimeInDays ();
		int preTime = CPlayerPrefs.GetInt (DAY_CHALLENGE_COIN, -1);
		// The default of -1 means the dialog was never shown, so this returns false. With a stored
		// day of 19000, today 19000 gives true and today 19001 gives false.
		return preTime >= currentTime;
	}

	public static void SetDialogShownToday ()
	{
		int currentTime = (int)CUtils.GetCurrentTimeInDays ();
		CPlayerPrefs.SetInt (DAY_CHALLENGE_COIN, currentTime);
	}
}
