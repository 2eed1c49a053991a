/*
 * Serializable settings edited in the Unity Inspector: ad timing and amounts, store and page
 * identifiers, analytics keys, and the per-platform ad unit ids grouped in Admob.
 */
using UnityEngine;

[System.Serializable]
public class GameConfig
{
    public Admob admob;
    [Header("")]
    public int adPeriod;
    public int rewardedVideoPeriod;
    public int rewardedVideoAmount;

    public string androidPackageID;
    public string iosAppID;
    public string facebookPageID;


    public string umengAppKeyAndroid;
    public string umengAppKeyIOS;
    public string umengChannel;

    /// <summary>
    /// Hidden in the Inspector, but still serialized because the field is public.
    /// </summary>
    [HideInInspector]
    public int interstitialStartLevel;
    [HideInInspector]
    public int bannerStartLevel;
}

[System.Serializable]
public class Admob
{
    [Header("Interstitial")]
    public string androidInterstitial;
    public string iosInterstitial;

    [Header("Banner")]
    public string androidBanner;
    public string iosBanner;

    [Header("RewardedVideo")]
    public string androidRewarded;
    public string iosRewarded;
}
