/*
 * Shows a rewarded-video button whose panel is visible only while an ad is ready and the user
 * qualifies, rechecked every 45 frames along with internet reachability. A cooldown callback sets
 * the progress fill, the icon sprite and whether a tap may start an ad. A tap during cooldown pops
 * up a tip with the minutes left. A tap after cooldown shows the ad, counts the view, and blocks
 * repeat taps until the ad rewards, closes or two seconds pass.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class RewardedButton : MonoBehaviour, IPairSprite
{
    public GameObject Button;
    public GameObject ButtonProgress;
    
    public GameObject Tips;
    public GameObject TipsText;
    public GameObject Panel;
    public GameObject Des;

    private Image buttonImage;
    private const string ACTION_NAME = "rewarded_video";

    private bool isEventAttached = false;

    /// <summary>
    /// Seconds left in the cooldown, as given by the most recent time callback, and used for the
    /// tip text.
    /// </summary>
    private int secondsLeft;
    private Tweener tweener;
    private bool isShowingAd = false;

    public Sprite spriteVideoEnable;
    public Sprite spriteVideoDisable;
    public Image VideoImage;
    private CombineDataInfo.UserPath userPath;
    /// <summary>
    /// Starts true, so taps are allowed until the first cooldown callback arrives.
    /// </summary>
    private bool canClick = true;

    void Start()
    {
        userPath = CombineDataUtils.getSettingsUserPath();
        
        // Only this first check skips internet reachability; Update adds it on later checks.
        Panel.SetActive(needShowRewardButton(userPath));
        buttonImage = ButtonProgress.GetComponent<Image>();
        VideoCountManager.Instance.addOnTimePassedListener(OnTimePassed);
        AdsController.instance.OnAdRewarded += HandleRewardBasedVideoRewarded;
        AdsController.instance.OnAdClosed += HandleRewardBasedVideoClose;
    }

    public void HandleRewardBasedVideoRewarded()
    {
        isShowingAd = false;
    }

    public void HandleRewardBasedVideoClose()
    {
        isShowingAd = false;
    }

    void Update()
    {
        if (Time.frameCount % 45 == 0)
        {
            Panel.SetActive(Application.internetReachability != NetworkReachability.NotReachable && needShowRewardButton(userPath));
        }
    }

    /// <summary>
    /// Exact 0 and 1 are special cases, and values between them set the fill to 1 - percent. For
    /// example, percent 0.25 gives fill 0.75 and the disabled icon.
    /// </summary>
    private void OnTimePassed(float percent, int leftTime)
    {
        secondsLeft = leftTime;
        if (percent == 0)
        {
            canClick = false;
            buttonImage.fillAmount = 1;
            VideoImage.sprite = spriteVideoDisable;
        }
        if (percent == 1)
        {
            canClick = true;
            buttonImage.fillAmount = 0;
            VideoImage.sprite = spriteVideoEnable;
        }
        if(percent > 0 && percent < 1)
        {
            canClick = false;
            buttonImage.fillAmount = (1 - percent);
            VideoImage.sprite = spriteVideoDisable;
        }
    }

    public void OnClick()
    {
        if (!canClick)
        {
            // Minutes are rounded up, so 90 seconds shows as 2min and 1 second as 1min.
            TipsText.GetComponent<Text>().text = "You can watch video after " + Math.Ceiling(secondsLeft / 60f) + "min";
            Tips.active = false;
            // Killing the previous tween lets repeated taps restart the tip instead of stacking
            // tweens.
            if (tweener != null)
            {
                tweener.Kill();
            }
            tweener = Tips.GetComponent<Transform>()
                        .DOScale(Vector3.one, 1)
                        .OnStart(() =>
                            Tips.active = true)
                        .OnComplete(() =>
                            Tips.active = false)
                        .SetDelay(0.05f);
            return;
        }
        // Blocks double taps while an ad is opening; the reward handler, the close handler or the
        // 2-second callback clears this flag.
        if (isShowingAd)
        {
            return;
        }
        string gameMode = string.Empty;
        string gameLevel = string.Empty;
        if (MainController.instance != null)
        {
            // Challenge levels are reported as the stored challenge level plus one. With no
            // MainController instance, mode and level stay empty.
            if (!MainController.isNormalState())
            {
                gameMode = "Challenge";
                gameLevel = Prefs.getChallengeLevel() + 1 + string.Empty;
            }
            else
            {
                gameMode = "Level";
                gameLevel = StatisticsUtil.currentLevel + string.Empty;
            }
        }
        bool isShow = AdsController.instance.ShowRewardBasedVideo(gameMode, gameLevel);
        if (isShow)
        {
            isShowingAd = true;
            Timer.Schedule(this, 2f, () =>
            {
                isShowingAd = false;
            });
        }
        if (isShow)
        {
            VideoCountManager.Instance.AddWatchCount();
        }
        
        Sound.instance.PlayButton(Sound.Button.Default);
    }
    void OnDestroy()
    {
        // Removal is skipped when no VideoCountManager instance exists, and exceptions while
        // unsubscribing from the ad events are ignored.
        if (VideoCountManager.instance != null)
        {
            VideoCountManager.Instance.removeOnTimePassedListener(OnTimePassed);
        }
        try
        {
            AdsController.instance.OnAdRewarded -= HandleRewardBasedVideoRewarded;
            AdsController.instance.OnAdClosed -= HandleRewardBasedVideoClose;
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Requires a ready ad and a total level at least videoRewardLevel. Users for whom IsBuyItem is
    /// true also need videoRewardPayUser to equal "ON" in any letter case; a null value hides the
    /// button for them.
    /// </summary>
    private bool needShowRewardButton(CombineDataInfo.UserPath userPath)
    {
        AndroidLogE.E("isRewardBaseedVideoReady: " + AdsController.instance.isRewardBaseedVideoReady());
        AndroidLogE.E("levelInTotal - videoRewardLevel: " + Prefs.levelInTotal + " - " + userPath.videoRewardLevel);
        AndroidLogE.E("levelInTotal - videoRewardLevel: " + Prefs.levelInTotal + " - " + userPath.videoRewardLevel);
        AndroidLogE.E("IsBuyItem(): " + CUtils.IsBuyItem());
        AndroidLogE.E("videoRewardPayUser: " + userPath.videoRewardPayUser);
        if (AdsController.instance.isRewardBaseedVideoReady() && Prefs.levelInTotal >= userPath.videoRewardLevel)
        {
            if (CUtils.IsBuyItem())
            {
                if (userPath.videoRewardPayUser != null && userPath.videoRewardPayUser.ToUpper().Equals("ON"))
                {
                    return true;
                }
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// For IPairSprite, the "normal" sprite is the enabled-video icon and the "on" sprite is the
    /// disabled-video icon.
    /// </summary>
    public Sprite GetSpriteNormal()
    {
        return spriteVideoEnable;
    }

    public void SetSpriteNormal(Sprite sprite)
    {
        spriteVideoEnable = sprite;
    }

    public Sprite GetSpriteOn()
    {
        return spriteVideoDisable;
    }

    public void SetSpriteOn(Sprite sprite)
    {
        spriteVideoDisable = sprite;
    }

    /// <summary>
    /// Reapplies the icon for the current clickable state, for example after the sprites were
    /// swapped through the setters.
    /// </summary>
    public void RefreshState()
    {
        if (canClick)
            VideoImage.sprite = spriteVideoEnable;
        else
            VideoImage.sprite = spriteVideoDisable;
    }
}
