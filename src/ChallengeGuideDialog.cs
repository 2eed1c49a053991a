/*
 * Paged introduction to the daily challenge. It fills the description with today's challenge
 * count, using 3 when no entry matches the date, and logs every page shown plus the button used to
 * leave.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class ChallengeGuideDialog : PageViewDialog
{
	public Text numDesc;
	protected override void Start ()
	{
		base.Start ();
		var date = NetManager.getDayTime ();
		var item = ChallengeUtil.getWordList ().items.Find ((x) => x.date == date);
		var challengeCount = 3;
		if (item != null) {
			challengeCount = item.challenges.Count;
		}
		// numDesc.text acts as a format template. Its {0} placeholder is replaced once at Start.
		numDesc.text = string.Format (numDesc.text, challengeCount);

		pageView.OnPageChanged += OnPageChanged;
		// Called by hand so the first page is logged as display "1".
		OnPageChanged (0);
	}

	public void OnGotItClick ()
	{
		hide ();
		addStatistics ("click", "got it");

	}

	public void OnCloseClick ()
	{
		hide ();
		addStatistics ("click", "close");

	}

	private void hide ()
	{
		Close ();
	}

	private void addStatistics (string pKey, string from)
	{
		var name = "DailyChallenge_Intro_POPUP";
		Dictionary<string,object> data = new Dictionary<string,object> ();
		data.Add (pKey, from);
		FacebookUtil.LogAppEvent (name, null, data);
	}

	public void OnPageChanged (int pageIndex)
	{
		base.OnPageChanged (pageIndex);
		// The page index is zero-based but is logged one-based.
		addStatistics ("display", (pageIndex + 1) + "");
	}
}
