/*
 * Tests the game's social-login buttons, ad adapters, rewarded-video button, local notifications
 * and Android logging through Unity objects built in code, then checks the Output log text, stored
 * prefs and the ruby balance. Time moves only through Engine.Frame, Frames and Wait, so a test
 * advances it until the expected callbacks have run. Environment variables steer the engine:
 * FB_USER_ID gives the user id a login returns, UNITY_OFFLINE cuts the network, UNITY_PLATFORM
 * picks the platform, and http_proxy sends HTTP to the GameServerFixture process shared by the
 * class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// IClassFixture makes xUnit create one GameServerFixture before the first test of this class and
/// hand that same instance to every test's constructor.
/// </summary>
public class LoginAdsNotificationTests : GameTest, IClassFixture<GameServerFixture>
{
    readonly GameServerFixture server;

    public LoginAdsNotificationTests(GameServerFixture server) { this.server = server; }

    public override void Dispose()
    {
        // The fixture sets http_proxy once for the class, so clearing it after each test means a
        // later test reaches the server only when it sets the variable again, as
        // Login_PostsProgressOnlyWhenLocalIsNewer does.
        Environment.SetEnvironmentVariable("http_proxy", null);
        base.Dispose();
    }

    /// <summary>
    /// Escaping makes brackets, braces and dots in log text match literally; Regex.Matches counts
    /// non-overlapping hits, so Count("aaa", "aa") is 1.
    /// </summary>
    static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    // A login button wired as the home scene holds it: inactive while its fields are set.
    static T FbButton<T>() where T : MyButton
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.AddComponent<Image>();
        var b = go.AddComponent<T>();
        var wires = new Dictionary<string, object>
        {
            ["award"] = Child(go, "Award"), ["inviteRewardTip"] = Child(go, "Tip"),
            ["awardTxt"] = Child(go, "Txt").AddComponent<Text>(), ["homeController"] = Make<HomeController>()
        };
        // GetField returns null when the button type has no public field of that name and ?. then
        // skips it, so one dictionary serves ButtonFbHome, ButtonFBRank and ButtonFacebookPage.
        foreach (var w in wires) typeof(T).GetField(w.Key)?.SetValue(b, w.Value);
        go.SetActive(true);
        // One frame passes so the button's frame-driven start-up runs before the caller clicks it.
        Engine.Frame();
        return b;
    }

    [Fact]
    public void Login_FromHomeLinksSyncsRewardsOnceAndLogsOut()
    {
        // With FB_USER_ID set the login succeeds as user 12345; with UNITY_OFFLINE the data
        // download reports State=2 instead of an HTTP status, as asserted below.
        Environment.SetEnvironmentVariable("FB_USER_ID", "12345");
        Environment.SetEnvironmentVariable("UNITY_OFFLINE", "1");
        var home = FbButton<ButtonFbHome>();
        // Before linking, the home button shows its 60-ruby award.
        Assert.True(home.award.activeSelf);
        Assert.Equal("60", home.awardTxt.text);
        home.OnButtonClick();
        Engine.Frames(5);
        Assert.Equal("12345", CPlayerPrefs.GetString("facebook_uid", ""));
        foreach (var s in new[] { "[FacebookEvent] facebook_Login {from=home, result=success}", "Dialog shown: Loading",
            "userdata_download {State=2}", "Dialog closed: Loading", "Dialog shown: FbSuccess" })
            Assert.Contains(s, Output);
        // The 60 rubies are credited on linking; after that the award hides and the invite tip
        // shows.
        Assert.Equal(60, CurrencyController.GetBalance());
        Assert.False(home.award.activeSelf);
        Assert.True(home.inviteRewardTip.activeSelf);
        // Once linked, the same button opens the friend invite dialog instead of logging in, so
        // that dialog is the last line of Output.
        home.OnButtonClick();
        Engine.Frame();
        Assert.EndsWith("Dialog shown: FriendInvite", Output.Trim());

        // Linked: the rank button hides its image; its first click logs out, the second does nothing.
        var rank = FbButton<ButtonFBRank>();
        Assert.False(rank.GetComponent<Image>().enabled);
        rank.OnButtonClick();
        rank.OnButtonClick();
        Engine.Frame();
        // Two clicks with no frame between them still give a single disconnect event.
        Assert.Equal(1, Count(Output, "facebook_disconnect {from=setting, result=success}"));
        // Logout stores an empty string for facebook_uid, so the default "x" is not returned, and
        // the home button's invite tip hides.
        Assert.Equal("", CPlayerPrefs.GetString("facebook_uid", "x"));
        Assert.False(home.inviteRewardTip.activeSelf);

        // The page button logs in again: synced before, so no second 60 rubies.
        var page = FbButton<ButtonFacebookPage>();
        // Two quick clicks yield one login with from=setting; the second success dialog comes from
        // this login and the first from the home login.
        page.OnButtonClick();
        page.OnButtonClick();
        Engine.Frames(5);
        Assert.Equal(1, Count(Output, "facebook_Login {from=setting, result=success}"));
        Assert.Equal(2, Count(Output, "Dialog shown: FbSuccess"));
        Assert.Equal(60, CurrencyController.GetBalance());
    }

    [Theory]
    [InlineData("home", "home")]
    [InlineData("rank", "rank")]
    [InlineData("page", "setting")]
    public void Login_CancelledShowsFailDialogAndFailedEvent(string button, string from)
    {
        // Each row names a button type and the from value its events carry; the page button
        // reports from=setting.
        MyButton b = button == "home" ? FbButton<ButtonFbHome>() : button == "rank" ? FbButton<ButtonFBRank>() : FbButton<ButtonFacebookPage>();
        // This test sets no FB_USER_ID, so the login fails: the fail dialog shows, no loading
        // dialog opens, nothing is bound and no rubies are credited.
        b.OnButtonClick();
        Engine.Frames(3);
        Assert.Contains("Dialog shown: FbFail", Output);
        Assert.Contains("facebook_Login {from=" + from + ", result=failed}", Output);
        Assert.DoesNotContain("Dialog shown: Loading", Output);
        Assert.False(FBLoginManager.isBindFB());
        Assert.Equal(0, CurrencyController.GetBalance());
    }

    [Fact]
    public void Login_PostsProgressOnlyWhenLocalIsNewer()
    {
        // A fresh user id means the server starts with nothing stored for this user.
        string user = "u" + Guid.NewGuid().ToString("N");
        Environment.SetEnvironmentVariable("http_proxy", server.Url);
        Environment.SetEnvironmentVariable("FB_USER_ID", user);
        Engine.Reset();
        // Queuing today's challenge record makes the login post it; the server's log line reports
        // one day stored for this user.
        ChallengeRecordsManager.AddTodayToNeedSync();
        var home = FbButton<ButtonFbHome>();
        home.OnButtonClick();
        Engine.Frames(10);
        // First login: the download succeeds and, with nothing newer locally, no upload is made.
        Assert.Contains("userdata_download {State=200}", Output);
        Assert.DoesNotContain("userdata_upload", Output);
        Assert.Contains(server.Requests(), r => r.StartsWith("POST challengerecord 200 1 days stored userId=" + user));

        // The server now holds level 1 (posted as the game posts); the local progress moves on.
        NetDataSync.post(home);
        Engine.Frames(5);
        Assert.Contains("userdata_upload {State=200}", Output);
        // Logging out and raising unlockedLevel to 3 makes local progress newer than level 1 on
        // the server, so the next login uploads again (two uploads in all) while the 60-ruby
        // reward is not paid a second time.
        home.GetComponent<FBLoginManager>().FBLogout();
        Prefs.unlockedLevel = 3;
        home.OnButtonClick();
        Engine.Frames(10);
        Assert.Equal(2, Count(Output, "userdata_upload {State=200}"));
        Assert.Equal(2, Count(Output, "Dialog shown: FbSuccess"));
        Assert.Equal(60, CurrencyController.GetBalance());
    }

    // The adapter object as HAWKAdsController's static constructor makes it; that runs once a run
    // and Engine.Reset destroys what it made, so a later test makes it again the same way.
    static HAWKAdsController Hawk()
    {
        if (HAWKAdsController.instance == null)
        {
            var go = new GameObject("HAWKAdsController");
            UnityEngine.Object.DontDestroyOnLoad(go);
            HAWKAdsController.instance = go.AddComponent<HAWKAdsController>();
        }
        return HAWKAdsController.instance;
    }

    /// <summary>
    /// Log prefixes written each time an adapter starts a rewarded-video or interstitial load;
    /// tests count them to see how many loads happened.
    /// </summary>
    const string Video = "[Ads] load rewardvideo", Inter = "[Ads] load interstitial";

    // The game's IAds*Handle interfaces are internal: their members are reached by reflection.
    static object Via(object o, string iface, string member, params object[] args) =>
        typeof(AdsController).Assembly.GetType(iface).GetMethod(member).Invoke(o, args);

    [Fact]
    public void HawkAds_RewardVideoAndInterstitialThroughAdsController()
    {
        var hawk = Hawk();
        // Creating the adapter logs its creation and its registration as the ads interface.
        Assert.Contains("[Ads] onCreate YOUR_APP_KEY", Output);
        Assert.Contains("[Ads] initInterface HAWKAdsController", Output);
        var ads = Make<AdsController>();
        int rewarded = 0, closed = 0, interClosed = 0;
        ads.OnAdRewarded += () => rewarded++;
        ads.OnAdClosed += () => closed++;
        hawk.onInterstitialClosed = () => interClosed++;
        // No video has loaded yet, so the first show returns false; the first load starts about
        // five seconds in, so after 5.2 s one is ready.
        Assert.False(ads.ShowRewardBasedVideo("Level", "1"));
        Engine.Wait(5.2f);
        Assert.True(ads.isRewardBaseedVideoReady());
        Assert.True(ads.ShowRewardBasedVideo("Level", "1"));
        Engine.Frames(4);
        // One reward and one close; a load count of 2 means a new load started after the close.
        Assert.Equal((1, 1), (rewarded, closed));
        Assert.Equal(2, Count(Output, Video));
        // A repeated close answer runs nothing again.
        hawk.OnAdClosed("{\"ad_type\":1}");
        Assert.Equal(1, closed);

        // An interstitial is already loaded and shows at once; its close runs onInterstitialClosed
        // and starts the next load, making two.
        Assert.True(ads.ShowInterstitial());
        Engine.Frames(4);
        Assert.Equal(1, interClosed);
        Assert.Equal(2, Count(Output, Inter));
    }

    [Fact]
    public void HawkAds_LoadRetriesDropsAndFailures()
    {
        var ads = Hawk();
        // A load request logs only after about five seconds: nothing after one frame, one load
        // after 5.1 s.
        ads.LoadRewardedVideo();
        Engine.Frame();
        Assert.DoesNotContain(Video, Output);
        Engine.Wait(5.1f);
        Assert.Equal(1, Count(Output, Video));

        // Offline: retried after 10 s.
        Environment.SetEnvironmentVariable("UNITY_OFFLINE", "1");
        // Offline, the interstitial load is refused with a logged message and scheduled again; the
        // network is restored before the wait, so the retry goes out: none at 9.8 s, one at 10.1
        // s.
        ads.LoadInterstitial();
        Assert.Contains("插页广告不加载:无网络", Output);
        Environment.SetEnvironmentVariable("UNITY_OFFLINE", null);
        Engine.Wait(9.8f);
        Assert.DoesNotContain(Inter, Output);
        Engine.Wait(0.3f);
        Assert.Equal(1, Count(Output, Inter));

        // A load under way drops another; success and failure both clear the flag.
        ads.LoadInterstitial();
        ads.LoadInterstitial();
        Assert.Contains("正在进行广告加载，不能重复发起请求", Output);
        // The second call is dropped, so only one load is added, making two.
        Assert.Equal(2, Count(Output, Inter));
        // After a frame the flag is clear again, so the next call starts the third load.
        Engine.Frame();
        ads.LoadInterstitial();
        // The failure answer carries its error code in penetrate and logs it; it clears the flag,
        // so the next call loads at once (fourth), and it schedules a retry that fires after 10 s
        // (fifth).
        ads.OnAdLoadFailed("{\"ad_type\":0,\"penetrate\":\"3\"}");
        Assert.Contains("插页广告加载失败: ErrorCode: 3", Output);
        ads.LoadInterstitial();
        Assert.Equal(4, Count(Output, Inter));
        Engine.Wait(10.1f);
        Assert.Equal(5, Count(Output, Inter));
    }

    [Fact]
    public void HawkAds_BannerShownOnFirstLoadOnly()
    {
        var hawk = Hawk();
        const string B = "IAdsBannerHandle";
        var results = new List<bool>();
        int removed = 0;
        // Each load result is appended in order, so the list shows every true or false the banner
        // reported.
        Via(hawk, B, "set_OnBannerLoadResult", (Action<bool>)results.Add);
        Via(hawk, B, "set_OnBannerRemoved", (Action)(() => removed++));
        Engine.Frame();
        Via(hawk, B, "LoadAndShowBanner");
        Engine.Frame();
        Assert.True((bool)Via(hawk, B, "IsBannerShowing"));
        // A second LoadAndShowBanner and a repeated success answer while the banner shows neither
        // load nor show again; the success still reports true, giving two trues.
        Via(hawk, B, "LoadAndShowBanner");
        hawk.OnAdLoadSuccess("{\"ad_type\":2}");
        Assert.Equal(1, Count(Output, "[Ads] load banner"));
        Assert.Equal(1, Count(Output, "[Ads] show banner BOTTOM"));
        Assert.Equal(new[] { true, true }, results);

        // Hiding pauses the banner and reshowing resumes it, and it still counts as showing;
        // RemoveBanner stops it and runs OnBannerRemoved once.
        Via(hawk, B, "HideBanner");
        Via(hawk, B, "ReshowBanner");
        Assert.Contains("[Ads] pause", Output);
        Assert.Contains("[Ads] resume", Output);
        Assert.True(hawk.IsBannerShowing());
        hawk.RemoveBanner();
        Assert.False(hawk.IsBannerShowing());
        Assert.Equal(1, removed);

        // A failed load reports false and loads again after 10 s, shown as a first load.
        hawk.OnAdLoadFailed("{\"ad_type\":2,\"penetrate\":\"7\"}");
        Assert.False(results.Last());
        Engine.Wait(10.1f);
        Assert.Equal(2, Count(Output, "[Ads] show banner BOTTOM"));

        // Destroyed through the interface, it loads and shows again.
        Via(hawk, B, "DestoryBanner");
        Assert.False(hawk.IsBannerShowing());
        Via(hawk, B, "LoadAndShowBanner");
        Engine.Frame();
        Assert.Equal(3, Count(Output, "[Ads] show banner BOTTOM"));
    }

    [Fact]
    public void IronSource_ShowsWithMusicPausedAndCallsBack()
    {
        // On this platform the AdsController object carries an IronSourceController, taken below
        // to set the interstitial close callback.
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", "IPhonePlayer");
        var ads = Make<AdsController>();
        var iron = ads.GetComponent<IronSourceController>();
        int interClosed = 0, rewarded = 0, closed = 0;
        iron.onInterstitialClosed = () => interClosed++;
        ads.OnAdRewarded += () => rewarded++;
        ads.OnAdClosed += () => closed++;
        // Two frames let the interstitial load, as the log confirms.
        Engine.Frames(2);
        Assert.Contains("IronSrc ads interstitial loaded", Output);
        // Showing pauses the music at once; the close comes a few frames later, runs the callback,
        // resumes the music and starts the second load.
        Assert.True(ads.ShowInterstitial());
        Assert.Equal((1, 0), (Count(Output, "Music paused"), Count(Output, "Music resumed")));
        Engine.Frames(3);
        Assert.Equal((1, 1), (interClosed, Count(Output, "Music resumed")));
        Assert.Equal(2, Count(Output, "[IronSource] loadInterstitial"));

        // The rewarded video pauses the music again, so there are two pauses and one resume until
        // it closes.
        Assert.True(ads.ShowRewardBasedVideo("Level", "3"));
        Assert.Equal((2, 1), (Count(Output, "Music paused"), Count(Output, "Music resumed")));
        Engine.Frames(3);
        Assert.Equal((1, 1), (rewarded, closed));
        // The close runs while the music is still paused.
        Assert.EndsWith("Rewarded video: closed\nMusic resumed", Output.Replace("\r", "").Trim());
    }

    /// <summary>
    /// Builds a RewardedButton whose panel, progress image, video image and tip objects are wired
    /// while it is inactive, after the ads adapter and controller exist; waiting 5.5 s lets the
    /// first rewarded video load, as in the ads tests.
    /// </summary>
    RewardedButton VideoButton()
    {
        Hawk();
        Make<AdsController>();
        var go = new GameObject("Video");
        go.SetActive(false);
        var b = go.AddComponent<RewardedButton>();
        b.Panel = Child(go, "Panel");
        b.ButtonProgress = Child(go, "Progress");
        b.ButtonProgress.AddComponent<Image>();
        b.VideoImage = Child(go, "VideoImage").AddComponent<Image>();
        b.Tips = Child(go, "Tips");
        b.TipsText = Child(b.Tips, "TipsText");
        b.TipsText.AddComponent<Text>();
        go.SetActive(true);
        Engine.Wait(5.5f);
        return b;
    }

    /// <summary>
    /// The panel shows from level 5. Level 4 stays hidden. A buyer is hidden when
    /// videoRewardPayUser is OFF and shown when it is "on", so lower case still counts. Going
    /// offline hides it.
    /// </summary>
    [Theory]
    [InlineData(5, false, "OFF", false, true)]
    [InlineData(4, false, "OFF", false, false)]
    [InlineData(5, true, "OFF", false, false)]
    [InlineData(5, true, "on", false, true)]
    [InlineData(5, false, "OFF", true, false)]
    public void RewardedButton_PanelShowsForLevelBuyerAndNetwork(int level, bool buyer, string payUser, bool offline, bool shown)
    {
        // The user-path settings give the panel's level threshold and whether paying users see it;
        // a stored purchase_count marks the player as a buyer.
        CUtils.setSettingsUserPath("{\"videoRewardLevel\":5,\"videoRewardPayUser\":\"" + payUser + "\"}");
        Prefs.levelInTotal = level;
        if (buyer) CPlayerPrefs.SetInt("purchase_count", 1);
        var b = VideoButton();
        // The network is cut only after the button is built, so the 45 frames show the panel
        // reacting while it runs.
        Environment.SetEnvironmentVariable("UNITY_OFFLINE", offline ? "1" : null);
        Engine.Frames(45);
        Assert.Equal(shown, b.Panel.activeSelf);
    }

    [Fact]
    public void RewardedButton_WatchesThenCooldown()
    {
        // Global settings allow two videos per round and a 120 s cooldown; level 9 is past the
        // panel's threshold.
        CUtils.setSettingsGlobal("{\"videoTimes\":2,\"timeInterval\":120}");
        Prefs.levelInTotal = 9;
        var b = VideoButton();
        var passed = new List<(float, int)>();
        // Records each (float, int) pair the manager reports: the first is (0, 120), and after the
        // cooldown (1, 120).
        VideoCountManager.OnTimePassed listener = (p, s) => passed.Add((p, s));
        VideoCountManager.Instance.addOnTimePassedListener(listener);
        for (int i = 1; i <= 2; i++)
        {
            b.OnClick();
            // Each watch finishes within 2.1 s, adding one show and one close per pass.
            Engine.Wait(2.1f);
            Assert.Equal(i, Count(Output, "[Ads] show rewardvideo"));
            Assert.Equal(i, Count(Output, "Rewarded video: closed"));
        }
        // Two watches credit 20 rubies, the continuity count reaches 2 and the progress image is
        // nearly full.
        Assert.Equal(20, CurrencyController.GetBalance());
        Assert.Equal((0f, 120), passed[0]);
        Assert.Equal(2, Prefs.watchVideoContinuityCount);
        Assert.True(b.ButtonProgress.GetComponent<Image>().fillAmount > 0.9f);
        // A third click during the cooldown shows the tip with two minutes left and plays no
        // video.
        b.OnClick();
        Engine.Frames(3);
        Assert.Equal("You can watch video after 2min", b.TipsText.GetComponent<Text>().text);
        Assert.True(b.Tips.activeSelf);
        Assert.Equal(2, Count(Output, "[Ads] show rewardvideo"));

        // After the 120 s interval the listener sees full progress, the count and fill return to
        // 0, and the next click plays a third video.
        Engine.Wait(120);
        Assert.Equal((1f, 120), passed.Last());
        Assert.Equal(0, Prefs.watchVideoContinuityCount);
        Assert.Equal(0f, b.ButtonProgress.GetComponent<Image>().fillAmount);
        b.OnClick();
        Engine.Frames(4);
        Assert.Equal(3, Count(Output, "[Ads] show rewardvideo"));
        // Removing the listener keeps it off the shared VideoCountManager.Instance for later
        // tests.
        VideoCountManager.Instance.removeOnTimePassedListener(listener);
    }

    [Fact]
    public void RewardedVideo_RewardAndCloseReachTheLevelClearDialog()
    {
        // Same setup as VideoButton: adapter, controller and a 5.5 s wait so a rewarded video is
        // ready.
        Hawk();
        Make<AdsController>();
        Engine.Wait(5.5f);
        var go = new GameObject("ChapterClearDialog");
        go.SetActive(false);
        var d = go.AddComponent<ChapterClearDialog>();
        d.VideoButton = Child(go, "Video");
        d.NextButton = Child(go, "Next");
        d.ShareButton = Child(go, "Share");
        // The chained assignment runs right to left, so one child object fills four fields.
        d.ChapterButton = d.Gold = d.GoldAchor = d.GoldVideo = Child(go, "Chapter");
        d.GoldText = Child(go, "GoldText");
        d.GoldText.AddComponent<Text>();
        // The click logs rewarded_video with place=Double; the reward handler's line comes right
        // after the reward, then the close handler runs and hides the video button, and no rubies
        // are credited in this setup.
        d.OnVideoClicked();
        Engine.Frames(4);
        Assert.Contains("rewarded_video {place=Double, level=", Output);
        Assert.Contains("Rewarded video: reward\n==============HandleRewardBasedVideoRewarded", Output.Replace("\r", ""));
        Assert.Contains("==============HandleRewardBasedVideoClose", Output);
        Assert.False(d.VideoButton.activeSelf);
        Assert.Equal(0, CurrencyController.GetBalance());
    }

    /// <summary>
    /// The reminder follows unlocked sub-world, level and rubies: sub-world 1, level 0 and 0 rubies
    /// picks Normal_3 with Important_1, and 100 rubies moves the important one to Important_2. A
    /// switcher of OFF, or disabled notifications, schedules none.
    /// </summary>
    [Theory]
    [InlineData(true, "ON", 0, 0, 0, NotifyType.Normal_1, NotifyType.Important_1)]
    [InlineData(true, "ON", 1, 2, 100, NotifyType.Normal_2, NotifyType.Important_2)]
    [InlineData(true, "ON", 1, 0, 0, NotifyType.Normal_3, NotifyType.Important_1)]
    [InlineData(true, "ON", 1, 0, 100, NotifyType.Normal_4, NotifyType.Important_2)]
    [InlineData(true, "OFF", 0, 0, 0, NotifyType.None, NotifyType.None)]
    [InlineData(false, "ON", 0, 0, 0, NotifyType.None, NotifyType.None)]
    public void Notifications_ChooseTheReminder(bool enabled, string switcher, int subWorld, int level, int rubies, NotifyType normal, NotifyType important)
    {
        CUtils.setNotificationEnable(enabled);
        // The window runs from hour 0 to 24; FREQ becomes 2 for normal and 5 for important, so
        // each scheduled call's first argument is 2 × 3600000 = 7200000 ms or 5 × 3600000 =
        // 18000000 ms.
        string setting = "{\"starttime\":0,\"endtime\":24,\"frequency\":FREQ,\"switcher\":\"" + switcher + "\"}";
        CUtils.setSettingsNotificationNormal(setting.Replace("FREQ", "2"));
        CUtils.setSettingsNotificationImportant(setting.Replace("FREQ", "5"));
        Prefs.unlockedSubWorld = subWorld;
        Prefs.unlockedLevel = level;
        CurrencyController.CreditBalance(rubies, "test");
        CryptoPlayerPrefsX.SetStringArray(WordRegion.LEVEL_PROGRESS + "0_0_0", new[] { "111", "000", "0000" });
        // The recorded calls are cleared so the dictionary holds only those made below.
        AndroidJavaClass.notifications.Clear();

        Assert.Equal(normal, LocalNotificationManager.updateNotificationNormal());
        Assert.Equal(important, LocalNotificationManager.updateNotificationImportant());
        var n = AndroidJavaClass.notifications;
        Assert.Equal(new[] { normal, important }.Count(t => t != NotifyType.None), n.Count);
        // The key ends in the enum name's last character: Normal_2 gives setupNormalNotify2.
        if (normal != NotifyType.None) Assert.Equal(2 * 3600000L, (long)n["setupNormalNotify" + normal.ToString()[^1]][0]);
        if (important != NotifyType.None) Assert.Equal(5 * 3600000L, (long)n["setupImportantNotify" + important.ToString()[^1]][0]);
        if (normal == NotifyType.Normal_1)
        {
            var a = n["setupNormalNotify1"];
            Assert.Equal("sat", a[1]);
            // Sorting the characters accepts the letters in any order.
            Assert.Equal("afst", string.Concat(((string)a[2]).OrderBy(c => c)));
        }
        // For Normal_2 the arguments after the delay are 2 and 3, with unlocked level 2.
        if (normal == NotifyType.Normal_2) Assert.Equal(new object[] { 2, 3 }, n["setupNormalNotify2"].Skip(1));
    }

    // The challenge window's hours count from now: a reminder 3 hours on, one at the later start, none past the end.
    [Theory]
    [InlineData(true, "ON,ON", 14, 0, 26, 3)]
    [InlineData(true, "OFF,ON", 7, 5, 30, 5)]
    [InlineData(true, "OFF,OFF", 0, 0, 2, 0)]
    [InlineData(false, "ON,ON", 0, 0, 26, 0)]
    public void Notifications_RegularWeekAndChallengeReminder(bool enabled, string switchers, int regular, int start, int end, int hours)
    {
        // The hour is read first, so start and end are offsets from it; at 10 o'clock the second
        // row sets 15 to 40.
        int now = DateTime.Now.Hour;
        CUtils.setNotificationEnable(enabled);
        // Regular reminders at timeX 12 and timeY 20: both switchers on give 14 scheduled calls,
        // one on gives 7, and disabled notifications give 0.
        CUtils.setSettingsNotificationRegular("{\"timeX\":12,\"timeY\":20,\"switchers\":\"" + switchers + "\"}");
        CUtils.setSettingsNotificationChallenge("{\"starttime\":" + (now + start) + ",\"endtime\":" + (now + end) + ",\"frequency\":3,\"switcher\":\"ON\"}");
        AndroidJavaClass.notifications.Clear();

        LocalNotificationManager.updateNotificationRegular();
        LocalNotificationManager.updateNotificationChallenge();
        var n = AndroidJavaClass.notifications;
        Assert.Equal(regular, n.Keys.Count(k => k.StartsWith("setupRegularNotify@")));
        Assert.Equal(hours > 0 ? 1 : 0, n.Keys.Count(k => k == "setupChallengeNotify"));
        // For the first row, frequency 3 gives 3 × 3600000 = 10800000 ms.
        if (hours > 0) Assert.Equal(hours * 3600000L, (long)n["setupChallengeNotify"][0]);
    }

    [Fact]
    public void Notifications_EventsAndEnterLevelFromTheHelper()
    {
        // The helper's event list is JSON; each entry is logged as a notification event, and
        // afterwards the list reads empty.
        AndroidJavaClass.notificationEvents = "[{\"type\":\"normal_1\",\"result\":\"click\"},{\"type\":\"important_2\",\"result\":\"show\"}]";
        LocalNotificationManager.LogNotifyEvent();
        Assert.Contains("[FacebookEvent] notification {type=normal_1, result=click}", Output);
        Assert.Contains("[FacebookEvent] notification {type=important_2, result=show}", Output);
        Assert.Empty(LocalNotificationManager.getNotifyEvent());
        // Malformed JSON yields an empty list rather than an exception.
        AndroidJavaClass.notificationEvents = "[{";
        Assert.Empty(LocalNotificationManager.getNotifyEvent());

        // ShouldEnterLevel answers true once and false after, so reading the flag also clears it.
        AndroidJavaClass.shouldEnterLevel = true;
        Assert.True(LocalNotificationManager.ShouldEnterLevel());
        Assert.False(LocalNotificationManager.ShouldEnterLevel());
    }

    [Theory]
    [InlineData("Android", "E/Unity_SystemToast: first\nE/Unity_SystemToast: second\n")]
    [InlineData("IPhonePlayer", "")]
    public void AndroidLog_WritesOnAndroidOnly(string platform, string printed)
    {
        // Only on Android does each call print a line with the E/Unity_SystemToast prefix;
        // carriage returns are stripped so the comparison holds on any line ending.
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", platform);
        AndroidLogE.E("first");
        AndroidLogE.E("second");
        Assert.Equal(printed, Output.Replace("\r", ""));
    }
}
