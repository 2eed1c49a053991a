/*
 * The OK button plays a click, runs the optional onOkClick callback, then closes.
 */
using System;
using UnityEngine;

public class OkDialog : Dialog
{

	public Action onOkClick;

	public virtual void OnOkClick ()
	{
		Sound.instance.PlayButton (Sound.Button.Default);
		if (onOkClick != null) {
			onOkClick ();
		}
		Close ();
	}
}
