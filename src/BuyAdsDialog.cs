/*
 * Pop-up offering to remove ads. Showing it clears the flag that lets it appear again and restarts
 * the inserted-ad timing counters. Both buttons send the same two analytics events, one to Umeng
 * and one to Facebook, differing only in the "go" or "close" value; "go" then swaps this dialog
 * for the shop.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class BuyAdsDialog : Dialog
{
	protected override void Start ()
	{
		base.Start ();
	}

	public override void Show ()
	{
		base.Show ();
		Prefs.canShowBuyAdsDialog = false;
		// int.Parse throws if the timestamp string is not a plain integer.
		Prefs.startInsertAdsTime = int.Parse (NetManager.GetTimeStamp (true));
		Prefs.showInsertAdsTimes = 0;
	}

	public void OnGoClick ()
	{
		Dictionary<string, string> data = new Dictionary<string, string> ();
		// The "newSecondPromote" source applies only when nothing has been bought and the total
		// level equals the configured promote level. For example, level 12 with a setting of 12
		// gives "newSecondPromote"; level 13 gives "loopPromote".
		if (CUtils.IsBuyItem () == false && Prefs.levelInTotal == CombineDataUtils.getSettingsUserPath ().newSecondPromoteLevel) {
			data.Add ("from", "newSecondPromote");
		} else {
			data.Add ("from", "loopPromote");
		}
		data.Add ("level", StatisticsUtil.getCurrentLevel ());
		data.Add ("noads_sell_click", "go");
		Umeng.Analytics.Event ("28", data);

		// The same payload is rebuilt with object values for the Facebook event.
		Dictionary<string, object> data2 = new Dictionary<string, object> ();
		if (CUtils.IsBuyItem () == false && Prefs.levelInTotal == CombineDataUtils.getSettingsUserPath ().newSecondPromoteLevel) {
			data2.Add ("from", "newSecondPromote");
		} else {
			data2.Add ("from", "loopPromote");

		}
		data2.Add ("level", StatisticsUtil.getCurrentLevel ());
		data2.Add ("noads_sell_click", "go");
		FacebookUtil.LogAppEvent ("noads_sell", null, data2);
		// REPLACE_CURRENT shows the shop in this dialog's place instead of stacking it on top.
		DialogController.instance.ShowDialog (DialogType.Shop, DialogShow.REPLACE_CURRENT, from);
	}

	public override void Close ()
	{
		base.Close ();
	}

	public void OnCloseClick ()
	{
		// Closing first is harmless here, because the logged fields do not read any dialog state.
		Close ();
		Dictionary<string, string> data = new Dictionary<string, string> ();
		if (CUtils.IsBuyItem () == false && Prefs.levelInTotal == CombineDataUtils.getSettingsUserPath ().newSecondPromoteLevel) {
			data.Add ("from", "newSecondPromote");
		} else {
			data.Add ("from", "loopPromote");
		}
		data.Add ("level", StatisticsUtil.getCurrentLevel ());
		data.Add ("noads_sell_click", "close");
		Umeng.Analytics.Event ("28", data);

		Dictionary<string, object> data2 = new Dictionary<string, object> ();
		if (CUtils.IsBuyItem () == false && Prefs.levelInTotal == CombineDataUtils.getSettingsUserPath ().newSecondPromoteLevel) {
			data2.Add ("from", "newSecondPromote");
		} else {
			data2.Add ("from", "loopPromote");

		}
		data2.Add ("level", StatisticsUtil.getCurrentLevel ());
		data2.Add ("noads_sell_click", "close");
		FacebookUtil.LogAppEvent ("noads_sell", null, data2);
	}
}
