/*
 * Dialog offering the daily challenge; both buttons log a Facebook app event tagged with the level
 * read at Start. The challenge button finds today's challenge by the day string from NetManager
 * and, if saved progress is below its challenge count, logs the entry and loads scene 4; otherwise
 * it loads scene 6. The dialog closes in the callback passed to CUtils.LoadScene.
 */
using System.Collections.Generic;
using UnityEngine;
using Umeng;
using Cross;

public class UnlockChallenge : Dialog {
	private string level;

	protected override void Start () {
		base.Start ();
		level = StatisticsUtil.getCurrentLevel ();
	}

	public void OnCloseClick() {
		addStatistics ("close");
		hide ();
	}

	void hide ()
	{
		Close();
	}
		
	public void OnChallengeClick() {
		addStatistics ("challenge");
		int sceneIndex = -1;
		string date = NetManager.getDayTime ();
		Challenge challenge = ChallengeUtil.getWordList ().items.Find (x => {
			return x.date == date;
		});
		// E.g. saved level 2 with 3 challenges today opens the challenge; level 3 falls through to
		// scene 6.
		if (challenge != null && Prefs.getChallengeLevel () < challenge.challenges.Count) {
			Dictionary<string, string> param = new Dictionary<string, string> ();
			param.Add ("From", "Popup");
			Umeng.Analytics.Event ("110", param);
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("From", "Popup");
			FacebookUtil.LogAppEvent("dailychallenge_click", parameters:parameters);
			MainController.setPageType (2);
			sceneIndex = 4;
		} else {
			sceneIndex = 6;
		}
		Sound.instance.PlayButton(Sound.Button.Default);
		if (sceneIndex != -1) {
			CUtils.LoadScene(sceneIndex, true, () => {
				Close();
			});
		} else {
			hide ();
		}
	}

	private void addStatistics (string click)
	{
		string eventName = "DailyChallenge_Unlock_POPUP";
		Dictionary<string, object> parameters = new Dictionary<string, object> ();
		parameters.Add ("click", click);
		parameters.Add ("from", "dailyChallengeUnlock");
		parameters.Add ("level", level);
		FacebookUtil.LogAppEvent (eventName, parameters: parameters);
	}
}
