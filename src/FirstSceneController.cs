/*
 * Sets global startup settings on Awake. Each frame, it sends the Android activity to the
 * background when Escape is pressed, no dialog is showing and canDestroy is set.
 */
using UnityEngine;

using DG.Tweening;

public class FirstSceneController : MonoBehaviour {
	public static FirstSceneController instance;

	public bool canDestroy = true;

	void Awake () {
		instance = this;
		Application.targetFrameRate = 60;
		CPlayerPrefs.useRijndael (true);
		
		// Store signed version of application.
		CUtils.SetAndroidVersion ("1.0.0");
		CUtils.SetIOSVersion ("1.0");
		CUtils.SetWindowsPhoneVersion ("1.0.0.0");		
	}

	void Update () {
		// On Android the back button arrives as Escape.
		if (Input.GetKeyDown(KeyCode.Escape) && !DialogController.instance.IsDialogShowing() && canDestroy) {		
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call<bool>("moveTaskToBack", true);
		}	
	}
}
