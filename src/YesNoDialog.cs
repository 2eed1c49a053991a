/*
 * Two-button dialog: each button runs its optional callback, plays the default click sound, then
 * closes; subclasses may override either handler.
 */
using UnityEngine;
using Umeng;
using System;
using Cross;

public class YesNoDialog : Dialog {

	public Action onYesClick;
	public Action onNoClick;

	public virtual void OnYesClick() {
		if (onYesClick != null) {
			onYesClick();
		}
		Sound.instance.PlayButton(Sound.Button.Default);
		Close();
	}

	public virtual void OnNoClick() {
		if (onNoClick != null) {
			onNoClick();
		}
		Sound.instance.PlayButton(Sound.Button.Default);
		Close();
	}
}
