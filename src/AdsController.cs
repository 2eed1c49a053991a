/*
 * Wraps the platform's ad adapter behind one interstitial handle and one rewarded-video handle.
 * Awake picks the handles and Start preloads them, so Awake has to run before any show call. The
 * show methods first check that an ad is loaded and report whether one was shown. The adapter's
 * completion and close callbacks come back through HandleRewarded and HandleClosed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives the ads through the bridge of the platform: the HAWK adapter on Android, IronSource
/// elsewhere, and turns its callbacks into OnAdRewarded/OnAdClosed.
/// </summary>
public class AdsController : MonoBehaviour
{
    private static AdsController _instance;
    public static AdsController instance { get { return Singleton.Get(ref _instance); } }

    /// <summary>
    /// Whether a finished rewarded video credits the config's rubies and shows the RewardedVideo
    /// dialog; screens that reward the video themselves turn it off.
    /// </summary>
    public static bool showRewardedVideoDialog = true;

    public event Action OnAdRewarded;
    public event Action OnAdClosed;

    private IAdsInterstitialHandle interstitial;
    private IAdsRewardVideoHandle rewardVideo;
    private string videoPlace;

    void Awake()
    {
        _instance = this;
        if (Application.platform == RuntimePlatform.Android)
        {
            interstitial = HAWKAdsController.instance;
            rewardVideo = HAWKAdsController.instance;
        }
        else
        {
            // Reuses an existing IronSourceController when there is one, otherwise adds one to
            // this object; the same component then serves as both handles.
            IronSourceController ironSource = IronSourceController.instance != null
                ? IronSourceController.instance : gameObject.AddComponent<IronSourceController>();
            interstitial = ironSource;
            rewardVideo = ironSource;
        }
        // Plain assignment, not +=, so these handlers replace whatever callback the adapter held
        // before.
        rewardVideo.OnRewardVideoComplete = HandleRewarded;
        rewardVideo.OnRewardVideoClose = HandleClosed;
    }

    void Start()
    {
        interstitial.LoadInterstitial();
        rewardVideo.LoadRewardedVideo();
    }

    public bool isRewardBaseedVideoReady()
    {
        return rewardVideo.IsRewardVideoLoaded();
    }

    public bool ShowRewardBasedVideo(string place, string level)
    {
        if (!isRewardBaseedVideoReady())
        {
            Debug.Log("Rewarded video not ready");
            return false;
        }
        // Kept for HandleRewarded, which passes it to the RewardedVideo dialog as its from value.
        videoPlace = place;
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("place", place);
        parameters.Add("level", level);
        FacebookUtil.LogAppEvent("rewarded_video", null, parameters);
        rewardVideo.ShowRewardVideo();
        return true;
    }

    public bool ShowInterstitial()
    {
        // A missing interstitial starts a fresh load and reports false, so a later call may find
        // it ready.
        if (!interstitial.IsInterstitialLoaded())
        {
            interstitial.LoadInterstitial();
            return false;
        }
        interstitial.ShowInterstitial();
        return true;
    }

    private void HandleRewarded()
    {
        Debug.Log("Rewarded video: reward");
        // Subscribers hear of the reward before the flag is checked, so they run even when the
        // built-in credit and dialog are off.
        if (OnAdRewarded != null) OnAdRewarded();
        if (!showRewardedVideoDialog) return;
        CurrencyController.CreditBalance(ConfigController.Config.rewardedVideoAmount, "Rewarded_Video");
        // The dialog shows only when a controller is alive and has a prefab for it; the rubies are
        // credited either way.
        if (DialogController.live != null && DialogController.live.HasPrefab(DialogType.RewardedVideo))
        {
            DialogController.live.ShowDialog(DialogType.RewardedVideo, DialogShow.OVER_CURRENT, videoPlace);
        }
    }

    private void HandleClosed()
    {
        Debug.Log("Rewarded video: closed");
        if (OnAdClosed != null) OnAdClosed();
    }
}
