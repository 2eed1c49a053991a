/*
 * Rewards the continuous daily challenge with 10 rubies per stored challenge record. The dialog
 * credits them once on claim and closes a second later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeAwardDialog : Dialog

{
	public Text days;
	public Text count;
	private int rubyCount;
	private bool isClicked = false;

	protected override void Start ()
	{
		base.Start ();
		var records = Prefs.GetChallengeRecords ();
		// For example, 3 records show "Day 3" and 30 rubies.
		rubyCount = records.Length * 10;
		days.SetText ("Day " + records.Length);
		count.SetText (rubyCount + "");
	}

	public void Claim ()
	{
		if (isClicked) {
			return;
		}
		// This guard stops repeated taps from crediting the reward more than once.
		isClicked = true;
		StartCoroutine (ClaimEffect (rubyCount));
	}

	public override void Close ()
	{
		Sound.instance.PlayButton (Sound.Button.Default);
		base.Close ();
	}

	private IEnumerator ClaimEffect (int rubyCount)
	{
		CurrencyController.CreditBalance (rubyCount, "Continuous_Challenge");
		yield return new WaitForSeconds (1.0f);
		// Calls base.Close directly, so this close skips the button sound that the overridden
		// Close plays.
		base.Close ();
	}
}
