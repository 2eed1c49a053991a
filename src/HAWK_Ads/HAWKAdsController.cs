/*
 * Connects Unity to a Java ad adapter on Android for interstitial, rewarded video and banner ads,
 * and exposes them through three ad-handle interfaces. A static constructor creates the one
 * persistent GameObject that carries this component. On Awake, the adapter is created and sent, as
 * JSON, first the ids and then the names of this object's callback methods. The adapter reports
 * back by calling those methods with a JSON Protocol_CallBackStr whose ad_type selects the ad
 * kind. Loads wait for initialisation, are not repeated while one is pending, and are retried on
 * timers.
 */
using System;
using UnityEngine;


public class HAWKAdsController : MonoBehaviour, IAdsInterstitialHandle, IAdsRewardVideoHandle, IAdsBannerHandle
{
    /// <summary>
    /// Handle to the Java adapter. It is null until InitInterface runs, and IsLoaded checks for
    /// that.
    /// </summary>
    private AndroidJavaObject _ajc = null;

    public static HAWKAdsController instance;
    private bool upAnalytics = false;

    #region Controller

    /// <summary>
    /// Game-side callbacks, also reachable through the explicit interface properties below. Each
    /// one is invoked only when it is not null.
    /// </summary>
    public Action onRewardVideoClose;
    public Action<bool> onBannerLoadResult;
    public Action onBannerRemoved;
    public Action onRewardVideoComplete;
    public Action onInterstitialClosed;

    public Action onInterstitialClicked;
    public Action onRewardVideoClicked;
    public Action onBannerClicked;

    private float interstitialTime;
    private float videoTime;

    #endregion

    /// <summary>
    /// Runs once, before the type is first used, so reading instance creates the GameObject.
    /// DontDestroyOnLoad keeps it across scene loads, and AddComponent triggers Awake right away.
    /// </summary>
    static HAWKAdsController()
    {
        GameObject controller = new GameObject("HAWKAdsController");
        GameObject.DontDestroyOnLoad(controller);
        instance = controller.AddComponent<HAWKAdsController>();
    }

    private void Awake()
    {
        InitInterface();
    }

    /// <summary>
    /// In-flight flags. Each is set after a load request is sent and cleared by the matching
    /// success or failure callback, so repeat calls return early in between.
    /// </summary>
    private bool isLoadingInterstitial;
    private bool isLoadingRewardVideo;
    private bool isLoadingBanner;

    private Timer interstitialTimer;
    private Timer rewardVideoTimer;
    private Timer bannerTimer;
    /// <summary>
    /// Set by ShowRewardVideo. OnAdClosed runs the close callback and reloads only while this is
    /// set, then clears it.
    /// </summary>
    private bool rewardShowed;

    /// <summary>
    /// Also serves as "banner is showing". It is set on the first successful banner load and
    /// cleared by RemoveBanner and DestoryBanner.
    /// </summary>
    private bool bannerLoadSuccessed;

    /// <summary>
    /// Order matters: onCreate receives the ids first, then initInterface receives this
    /// GameObject's name and the callback method names, which the adapter uses to call back into
    /// these public methods.
    /// </summary>
    private void InitInterface()
    {
        _ajc = new AndroidJavaObject("com.hawk.hawksdk.HAWK_ADS_Adapter");
        HAWK_Ads.Protocol_ID idPro = new HAWK_Ads.Protocol_ID()
        {
            app_key = "YOUR_APP_KEY",
            banner_ad_unitid = "YOUR_BANNER_AD_UNIT_ID",
            intersitial_ad_unitid = "YOUR_INTERSTITIAL_AD_UNIT_ID",
            reward_ad_unitid = "YOUR_REWARD_AD_UNIT_ID",
            adMob_Key = "YOUR_ADMOB_APP_ID",
            testDeviceID_FaceBook = "YOUR_FACEBOOK_TEST_DEVICE_ID",
            testDeviceID_ADMob = "YOUR_ADMOB_TEST_DEVICE_ID"
        };

        _ajc.Call("onCreate", JsonUtility.ToJson(idPro));//将信息传递给java适配器（onCreate生命周期和Key信息是否全部设置可以换地方调用)

        HAWK_Ads.Protocol_CallBackStr cbPro = new HAWK_Ads.Protocol_CallBackStr()
        {
            gameObjectName = this.name,
            penetrate = "BANNER",
            onAdLoadSuccess = "OnAdLoadSuccess",
            onAdLoadFailed = "OnAdLoadFailed",
            onAdShow = "OnAdShow",
            onAdClicked = "OnAdClicked",
            onAdClosed = "OnAdClosed",
            onAdShowFinish = "OnAdShowFinish",
            onAdOpen = "OnAdOpen"
        };
        _ajc.Call("initInterface", JsonUtility.ToJson(cbPro));//将信息传递给java适配器(onCreate生命周期之后)
    }

    /// <summary>
    /// Asks the adapter whether an ad of the given type is ready. Returns false before the adapter
    /// exists.
    /// </summary>
    public bool IsLoaded(HAWK_Ads.ADS_Type _type)
    {
        if (null == _ajc)
            return false;

        return _ajc.Call<bool>("isLoaded", JsonUtility.ToJson(new HAWK_Ads.Protocol_CallBackStr { ad_type = _type.Value }));
    }

    /// <summary>
    /// penetrate is passed through to the adapter unchanged. Every load in this class passes an
    /// empty string.
    /// </summary>
    private void Load(HAWK_Ads.ADS_Type _type, string penetrate = "")
    {
        HAWK_Ads.Protocol_CallBackStr cbStr = new HAWK_Ads.Protocol_CallBackStr()
        {
            ad_type = _type.Value,
            penetrate = penetrate
        };

        AndroidLogE.E("加载类型 - " + _type.Value);
        _ajc.Call("LoadAd", JsonUtility.ToJson(cbStr));
    }

    /// <summary>
    /// For banners, penetrate carries a position, as in the BOTTOM call made when a banner first
    /// loads.
    /// </summary>
    private void Show(HAWK_Ads.ADS_Type _type, string penetrate = "")
    {
        HAWK_Ads.Protocol_CallBackStr cbStr = new HAWK_Ads.Protocol_CallBackStr()
        {
            ad_type = _type.Value,
            penetrate = penetrate
        };
        _ajc.Call("Show", JsonUtility.ToJson(cbStr));
    }

    private void Destroy(HAWK_Ads.ADS_Type _type)
    {
        HAWK_Ads.Protocol_CallBackStr cbStr = new HAWK_Ads.Protocol_CallBackStr()
        {
            ad_type = _type.Value
        };
        _ajc.Call("Destroy", JsonUtility.ToJson(cbStr));
    }

    /// <summary>
    /// Called from OnDestroy to release all of the adapter's ads at once.
    /// </summary>
    private void Destroy()
    {
        _ajc.Call("DestroyAll");
    }

    private string GetKeyAndID()
    {
        string ret = string.Empty;

        ret += "YOUR_APP_KEY" + "___";
        ret += "YOUR_BANNER_AD_UNIT_ID" + "___";
        ret += "YOUR_INTERSTITIAL_AD_UNIT_ID" + "___";
        ret += "YOUR_REWARD_AD_UNIT_ID" + "___";
        ret += "YOUR_EXTRA_KEY_1" + "___";
        ret += "YOUR_EXTRA_KEY_2";

        return ret;
    }

    /// <summary>
    /// Becomes true only when the adapter reports a load success with Controller_val. Every load
    /// path waits on it by rescheduling itself every 5 seconds.
    /// </summary>
    private bool initSuccessed = false;

    public void OnAdLoadSuccess(string callBackStr)
    {
        HAWK_Ads.Protocol_CallBackStr cbStr = JsonUtility.FromJson<HAWK_Ads.Protocol_CallBackStr>(callBackStr);

        switch (cbStr.ad_type)
        {
            case HAWK_Ads.ADS_Type.Controller_val: //init 初始化 成功
                initSuccessed = true;
                break;
            case HAWK_Ads.ADS_Type.Interstitial_val:
                isLoadingInterstitial = false;
                AndroidLogE.E("[TestInfo] 插页广告加载成功: HAWK_Ads");
                OnInterstitialLoadSuccessAnalytics();
                break;
            case HAWK_Ads.ADS_Type.RewardVideo_val:
                isLoadingRewardVideo = false;
                AndroidLogE.E("[TestInfo] 视频广告加载成功: HAWK_Ads");
                OnRewardVideoLoadSuccessAnalytics();
                break;
            case HAWK_Ads.ADS_Type.Banner_val:
                AndroidLogE.E("[TestInfo] banner广告加载成功:HAWK_Ads");
                // Shows the banner only on the first success. While bannerLoadSuccessed stays
                // true, later loads report a result without calling Show again.
                if (!bannerLoadSuccessed)
                {
                    Show(HAWK_Ads.ADS_Type.Banner, "BOTTOM");
                }
                bannerLoadSuccessed = true;
                isLoadingBanner = false;
                if (null != onBannerLoadResult)
                {
                    onBannerLoadResult(true);
                }
                OnBannerLoadSuccessAnalytics();
                break;
        }
    }

    /// <summary>
    /// Each failure clears its in-flight flag, so the retry scheduled 10 seconds later is not
    /// blocked. Here penetrate carries the error code. The banner retry goes through ShowBanner.
    /// </summary>
    public void OnAdLoadFailed(string callBackStr)
    {
        HAWK_Ads.Protocol_CallBackStr cbStr = JsonUtility.FromJson<HAWK_Ads.Protocol_CallBackStr>(callBackStr);  //“上报结果集”
        switch (cbStr.ad_type)
        {
            case HAWK_Ads.ADS_Type.Controller_val:    //initSDK  Failed
                initSuccessed = false;
                break;
            case HAWK_Ads.ADS_Type.Interstitial_val:
                AndroidLogE.E("[TestInfo] 插页广告加载失败: ErrorCode: " + cbStr.penetrate);
                isLoadingInterstitial = false;
                Timer.Schedule(this, 10f, () => { LoadInterstitial(); });
                OnInterstitialLoadFailedAnalytics(cbStr.penetrate);
                break;
            case HAWK_Ads.ADS_Type.RewardVideo_val:
                AndroidLogE.E("[TestInfo] 视频广告加载失败: ErrorCode: " + cbStr.penetrate);
                isLoadingRewardVideo = false;
                Timer.Schedule(this, 10f, () => { LoadRewardedVideo(); });
                OnRewardVideoLoadFailedAnalytics(cbStr.penetrate);
                break;
            case HAWK_Ads.ADS_Type.Banner_val:
                AndroidLogE.E("[TestInfo] banner广告加载失败:" + cbStr.penetrate);
                isLoadingBanner = false;
                if (null != onBannerLoadResult)
                {
                    onBannerLoadResult(false);
                }
                Timer.Schedule(this, 10f, () => { ShowBanner(); });
                break;
        }
    }

    public void OnAdShow(string callBackStr)
    {

    }

    /// <summary>
    /// Forwards a click to the game callback for that ad type.
    /// </summary>
    public void OnAdClicked(string callBackStr)
    {
        HAWK_Ads.Protocol_CallBackStr cbStr = JsonUtility.FromJson<HAWK_Ads.Protocol_CallBackStr>(callBackStr);  //“上报结果集”
        switch (cbStr.ad_type)
        {
            case HAWK_Ads.ADS_Type.Interstitial_val:
                if (null != onInterstitialClicked)
                {
                    onInterstitialClicked();
                }
                break;
            case HAWK_Ads.ADS_Type.RewardVideo_val:
                if (null != onRewardVideoClicked)
                {
                    onRewardVideoClicked();
                }
                break;
            case HAWK_Ads.ADS_Type.Banner_val:
                if (null != onBannerClicked)
                {
                    onBannerClicked();
                }
                break;
        }
    }

    /// <summary>
    /// An interstitial close always starts a fresh load. A rewarded close counts only while
    /// rewardShowed is set, so a second close report for the same show runs the close callback
    /// once.
    /// </summary>
    public void OnAdClosed(string callBackStr)
    {
        HAWK_Ads.Protocol_CallBackStr cbStr = JsonUtility.FromJson<HAWK_Ads.Protocol_CallBackStr>(callBackStr);
        switch (cbStr.ad_type)
        {
            case HAWK_Ads.ADS_Type.Interstitial_val:
                if (null != onInterstitialClosed)
                {
                    onInterstitialClosed();
                }
                LoadInterstitial();
                break;
            case HAWK_Ads.ADS_Type.RewardVideo_val:
                AndroidLogE.E("获取到关闭结果");
                if (rewardShowed)
                {
                    rewardShowed = false;
                    if (null != onRewardVideoClose)
                    {
                        AndroidLogE.E("开始调用关闭回调");
                        onRewardVideoClose();
                        AndroidLogE.E("结束调用关闭回调");
                    }
                    LoadRewardedVideo();
                    AndroidLogE.E("[TestInfo] 视频广告关闭回调");

                }
                AndroidLogE.E("已执行关闭结果");
                break;
            case HAWK_Ads.ADS_Type.Banner_val:

                break;
        }
    }

    /// <summary>
    /// onRewardVideoComplete is raised when the adapter reports the video finished, independently
    /// of rewardShowed and of the close handling.
    /// </summary>
    public void OnAdShowFinish(string callBackStr)
    {
        HAWK_Ads.Protocol_CallBackStr cbStr = JsonUtility.FromJson<HAWK_Ads.Protocol_CallBackStr>(callBackStr);
        switch (cbStr.ad_type)
        {
            case HAWK_Ads.ADS_Type.Interstitial_val:
                break;
            case HAWK_Ads.ADS_Type.RewardVideo_val:
                if (null != onRewardVideoComplete)
                {
                    onRewardVideoComplete();
                }
                AndroidLogE.E("[TestInfo] 视频广告奖励回调");
                break;
            case HAWK_Ads.ADS_Type.Banner_val:
                break;
        }
    }

    public void OnAdOpen(string callBackStr)
    {

    }

    #region Click & Impression

    /// <summary>
    /// Checks run in order. A pending load returns; no network retries in 10 s; init not done
    /// retries in 5 s. Only a request that is actually sent sets isLoadingInterstitial. Example:
    /// called offline, it logs and reschedules itself every 10 seconds until the device is
    /// reachable.
    /// </summary>
    public void LoadInterstitial()
    {
        if (isLoadingInterstitial)
        {
            AndroidLogE.E("[TestInfo] 插页广告不加载:正在进行广告加载，不能重复发起请求");
            return;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            AndroidLogE.E("[TestInfo] 插页广告不加载:无网络");
            Timer.Schedule(this, 10f, () => { LoadInterstitial(); });
            return;
        }

        if (initSuccessed)
        {
            // Records, in real seconds since startup, when the request was sent.
            interstitialTime = Time.realtimeSinceStartup;
            Load(HAWK_Ads.ADS_Type.Interstitial, "");
        }
        else
        {
            Timer.Schedule(this, 5f, () => { LoadInterstitial(); });
            return;
        }

        isLoadingInterstitial = true;
    }

    /// <summary>
    /// Same checks as LoadInterstitial. In addition, when the adapter already holds a loaded video,
    /// it sends nothing and leaves isLoadingRewardVideo false.
    /// </summary>
    public void LoadRewardedVideo()
    {
        if (isLoadingRewardVideo)
        {
            AndroidLogE.E("[TestInfo] 视频广告不加载：正在加载视频广告");
            return;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            AndroidLogE.E("[TestInfo] 视频广告不加载：无网络");
            Timer.Schedule(this, 10f, () => { LoadRewardedVideo(); });
            return;
        }

        if (initSuccessed)
        {
            if (IsLoaded(HAWK_Ads.ADS_Type.RewardVideo))
                return;

            Load(HAWK_Ads.ADS_Type.RewardVideo, "");
        }
        else
        {
            Timer.Schedule(this, 5f, () => { LoadRewardedVideo(); });
            return;
        }

        isLoadingRewardVideo = true;
    }

    /// <summary>
    /// Returns false and starts no load when no video is ready, so the caller learns whether the ad
    /// was shown.
    /// </summary>
    public bool ShowRewardVideo()
    {
        if (IsLoaded(HAWK_Ads.ADS_Type.RewardVideo))
        {
            rewardShowed = true;
            Show(HAWK_Ads.ADS_Type.RewardVideo, "");
            AndroidLogE.E("[TestInfo] 视频广告显示:HAWK_Ads");
            return true;
        }
        else
            return false;
    }

    public bool ShowInterstitial()
    {
        if (IsLoaded(HAWK_Ads.ADS_Type.Interstitial))
        {
            Show(HAWK_Ads.ADS_Type.Interstitial, "");
            AndroidLogE.E("[TestInfo] 插页广告显示:HAWK_Ads");
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Only requests a banner load; the banner is displayed in OnAdLoadSuccess. It returns early
    /// while a banner is marked as showing, so a repeat call does not reload it.
    /// </summary>
    public void ShowBanner()
    {
        if (isLoadingBanner)
        {
            AndroidLogE.E("[TestInfo] banner广告不加载:正在加载banner广告");
            return;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            AndroidLogE.E("[TestInfo] banner广告不加载:无网络");
            Timer.Schedule(this, 10f, () => { ShowBanner(); });
            return;
        }

        if (IsBannerShowing())
            return;

        if (initSuccessed)
        {
            Load(HAWK_Ads.ADS_Type.Banner, "");
        }
        else
        {
            Timer.Schedule(this, 5f, () => { ShowBanner(); });
            return;
        }

        isLoadingBanner = true;
    }

    /// <summary>
    /// Sends pause to the adapter but leaves bannerLoadSuccessed as it is, so IsBannerShowing keeps
    /// its value until ReshowBanner sends resume.
    /// </summary>
    public void HideBanner()
    {
        AndroidLogE.E("pause - true");
        _ajc.Call("pause");
    }

    public void ReshowBanner()
    {
        AndroidLogE.E("pause - false");
        _ajc.Call("resume");
    }

    public bool IsBannerShowing()
    {
        return bannerLoadSuccessed;
    }

    /// <summary>
    /// Clears the showing flag before destroying the banner, so a later ShowBanner can load again,
    /// then notifies onBannerRemoved.
    /// </summary>
    public void RemoveBanner()
    {
        bannerLoadSuccessed = false;
        Destroy(HAWK_Ads.ADS_Type.Banner);
        if (null != onBannerRemoved)
        {
            onBannerRemoved();
        }
    }

    /// <summary>
    /// Unity calls this when the object is destroyed; it releases every ad held by the adapter.
    /// </summary>
    public void OnDestroy()
    {
        Destroy();
    }

    #endregion

    #region Analytics

    private void OnBannerLoadSuccessAnalytics()
    {
        if (!upAnalytics)
            return;
    }

    private void OnRewardVideoLoadSuccessAnalytics()
    {
        if (!upAnalytics)
            return;
    }

    private void OnRewardVideoLoadFailedAnalytics(string code)
    {
        if (!upAnalytics)
            return;
    }

    private void OnInterstitialLoadSuccessAnalytics()
    {
        if (!upAnalytics)
            return;
    }

    private void OnInterstitialLoadFailedAnalytics(string code)
    {
        if (!upAnalytics)
            return;
    }

    #endregion

    #region impletition

    /// <summary>
    /// Each explicit interface member maps straight onto the public fields and methods above, so
    /// setting a callback through either path changes the same delegate.
    /// </summary>
    System.Action IAdsInterstitialHandle.OnInterstitialClosed
    {
        get
        {
            return onInterstitialClosed;
        }

        set
        {
            onInterstitialClosed = value;
        }
    }

    System.Action IAdsInterstitialHandle.OnInterstitialClicked
    {
        get
        {
            return onInterstitialClicked;
        }

        set
        {
            onInterstitialClicked = value;
        }
    }

    Action IAdsRewardVideoHandle.OnRewardVideoClose
    {
        get
        {
            return onRewardVideoClose;
        }

        set
        {
            onRewardVideoClose = value;
        }
    }

    Action IAdsRewardVideoHandle.OnRewardVideoComplete
    {
        get
        {
            return onRewardVideoComplete;
        }

        set
        {
            onRewardVideoComplete = value;
        }
    }

    Action IAdsRewardVideoHandle.OnRewardVideoClicked
    {
        get
        {
            return onRewardVideoClicked;
        }

        set
        {
            onRewardVideoClicked = value;
        }
    }

    Action<bool> IAdsBannerHandle.OnBannerLoadResult
    {
        get
        {
            return onBannerLoadResult;
        }

        set
        {
            onBannerLoadResult = value;
        }
    }

    Action IAdsBannerHandle.OnBannerRemoved
    {
        get
        {
            return onBannerRemoved;
        }

        set
        {
            onBannerRemoved = value;
        }
    }

    Action IAdsBannerHandle.OnBannerClicked
    {
        get
        {
            return onBannerClicked;
        }

        set
        {
            onBannerClicked = value;
        }
    }


    bool IAdsInterstitialHandle.IsInterstitialLoaded()
    {
        return IsLoaded(HAWK_Ads.ADS_Type.Interstitial);
    }

    bool IAdsRewardVideoHandle.IsRewardVideoLoaded()
    {
        return IsLoaded(HAWK_Ads.ADS_Type.RewardVideo);
    }

    bool IAdsBannerHandle.IsBannerLoaded()
    {
        return IsLoaded(HAWK_Ads.ADS_Type.Banner);
    }

    void IAdsInterstitialHandle.LoadInterstitial()
    {
        LoadInterstitial();
    }

    void IAdsRewardVideoHandle.LoadRewardedVideo()
    {
        LoadRewardedVideo();
    }

    bool IAdsInterstitialHandle.ShowInterstitial()
    {
        return ShowInterstitial();
    }

    bool IAdsRewardVideoHandle.ShowRewardVideo()
    {
        return ShowRewardVideo();
    }

    void IAdsBannerHandle.LoadAndShowBanner()
    {
        ShowBanner();
    }

    void IAdsBannerHandle.HideBanner()
    {
        HideBanner();
    }

    void IAdsBannerHandle.ReshowBanner()
    {
        ReshowBanner();
    }

    bool IAdsBannerHandle.IsBannerShowing()
    {
        return IsBannerShowing();
    }

    /// <summary>
    /// Destroying an interstitial or video leaves its in-flight flag unchanged.
    /// </summary>
    void IAdsInterstitialHandle.DestoryInterstitial()
    {
        Destroy(HAWK_Ads.ADS_Type.Interstitial);
    }

    void IAdsRewardVideoHandle.DestoryRewardVideo()
    {
        Destroy(HAWK_Ads.ADS_Type.RewardVideo);
    }

    /// <summary>
    /// Like RemoveBanner, this clears bannerLoadSuccessed, but it does not raise onBannerRemoved.
    /// </summary>
    void IAdsBannerHandle.DestoryBanner()
    {
        bannerLoadSuccessed = false;
        Destroy(HAWK_Ads.ADS_Type.Banner);
    }

    #endregion
}

namespace HAWK_Ads
{
    /// <summary>
    /// 广告接口 - 结果集
    /// </summary>
    [SerializeField]//这些参数不能更改，要保持和java端一致
    public class Protocol_CallBackStr
    {
        //回调方法名
        public string gameObjectName;

        //(插页:透传参数，加载失败返回ErrorCode)
        public string penetrate;

        /// <summary>
        /// Compared with the ADS_Type *_val constants in every callback switch. The value 0 means
        /// interstitial.
        /// </summary>
        public int ad_type;

        /// <summary>
        /// Names of this controller's methods handed to the adapter. They are filled in only by
        /// InitInterface.
        /// </summary>
        public string onAdLoadSuccess;
        public string onAdLoadFailed;
        public string onAdShow;
        public string onAdShowFinish;
        public string onAdClicked;
        public string onAdOpen;
        public string onAdClosed;
    }

    /// <summary>
    /// 广告接口 - ID
    /// </summary>
    [SerializeField]
    public class Protocol_ID
    {
        /// <summary>
        /// These field names become the JSON keys sent to the adapter's onCreate.
        /// </summary>
        public string app_key;

        //banner
        public string banner_ad_unitid;
        //插页
        public string intersitial_ad_unitid;
        //视频
        public string reward_ad_unitid;

        //测试ID
        public string testDeviceID_FaceBook;
        public string testDeviceID_ADMob;
        //ADMob - 机密参数
        public string adMob_Key;
    }

    /// <summary>
    /// Enum-like wrapper. The private constructor makes the four static instances its only values,
    /// and Value carries the int sent to the adapter. The const *_val copies let switch cases match
    /// the ints that come back.
    /// </summary>
    public class ADS_Type
    {
        public const int Controller_val = -1;
        public const int Interstitial_val = 0;
        public const int RewardVideo_val = 1;
        public const int Banner_val = 2;

        private ADS_Type(int val)
        {
            Value = val;
        }

        public int Value { get; private set; }
        public static readonly ADS_Type Controller = new ADS_Type(Controller_val);
        public static readonly ADS_Type Interstitial = new ADS_Type(Interstitial_val);
        public static readonly ADS_Type RewardVideo = new ADS_Type(RewardVideo_val);
        public static readonly ADS_Type Banner = new ADS_Type(Banner_val);
    }
}
