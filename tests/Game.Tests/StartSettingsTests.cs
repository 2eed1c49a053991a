/*
 * Tests start-up, settings and small screen helpers, each built from only the components it needs.
 * Prefab makes inactive dialog templates, Dialogs registers them on a DialogController, and Child
 * hangs parts under a component. Each test then drives frames, key presses, waits and clicks, and
 * checks object state, Prefs, files and the captured Output log. Dispose switches CPlayerPrefs
 * encryption back off and clears CommentDialog's static flags, since static fields would otherwise
 * carry into the next test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using Xunit;

public class StartSettingsTests : GameTest
{
    /// <summary>
    /// Counts the occurrences of s in the log. Escaping makes characters such as "[" match
    /// literally.
    /// </summary>
    int Count(string s) => Regex.Matches(Output, Regex.Escape(s)).Count;

    /// <summary>
    /// Templates stay inactive so their scripts never run; only the copies that DialogController
    /// shows come alive.
    /// </summary>
    static T Prefab<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    static DialogController Dialogs(params Component[] prefabs)
    {
        var dc = Make<DialogController>("Dialogs");
        dc.baseDialogs = prefabs.Select(p => p.gameObject).ToArray();
        return dc;
    }

    /// <summary>
    /// Active by default; guides pass false so their content starts hidden.
    /// </summary>
    static GameObject Child(Component parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    public override void Dispose()
    {
        base.Dispose();
        CPlayerPrefs.useRijndael(false);
        CommentDialog.isNeedShow = CommentDialog.isCommentShow = false;
    }

    [Fact]
    public void StartStoresVersionsEncryptedAndEscapeSendsTheTaskBack()
    {
        // Reset so the assertion proves FirstSceneController sets 60.
        Application.targetFrameRate = -1;
        Make<FirstSceneController>("Game");
        Dialogs();
        Assert.Equal(60, Application.targetFrameRate);
        // Read through CPlayerPrefs the versions come back plain, while the raw PlayerPrefs value
        // differs, which shows they are stored encrypted.
        Assert.Equal(new[] { "1.0.0", "1.0", "1.0.0.0" }, new[] { "android_version", "ios_version", "wp_version" }.Select(k => CPlayerPrefs.GetString(k)));
        Assert.NotEqual("1.0.0", PlayerPrefs.GetString("android_version"));
        Engine.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.Contains("[Android] moveTaskToBack", Output);
    }

    [Theory]
    [InlineData(false, true, true)]
    [InlineData(true, true, false)]
    [InlineData(false, false, false)]
    public void EscapeSendsTheTaskBackOnlyWithNoDialogAndCanDestroy(bool dialog, bool canDestroy, bool back)
    {
        // Escape is expected to send the task back only when canDestroy is set and no dialog is
        // showing.
        Make<FirstSceneController>("Game").canDestroy = canDestroy;
        var dc = Dialogs();
        if (dialog) dc.ShowDialog(DialogType.Pause);
        Engine.Frame();
        Engine.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.Equal(back, Output.Contains("moveTaskToBack"));
    }

    [Fact]
    public void OneDonotDestroyOnLoadLivesAcrossScenesAndStartsAnalyticsOnce()
    {
        // The object stays inactive until ConfigController holds its config, so DonotDestroyOnLoad
        // wakes with it in place. The key is padded with spaces, and the log is expected to show
        // it trimmed.
        var first = new GameObject("DonotDestroyOnLoad");
        first.SetActive(false);
        first.AddComponent<ConfigController>().config = new GameConfig { umengAppKeyAndroid = " key-a ", umengChannel = "GooglePlay" };
        first.AddComponent<DonotDestroyOnLoad>();
        first.SetActive(true);
        Engine.Frame();
        SceneManager.LoadScene(1);
        // A second DonotDestroyOnLoad in the new scene is expected to destroy itself, leaving the
        // first as the instance; analytics must start only once.
        var second = Make<DonotDestroyOnLoad>("DonotDestroyOnLoad");
        Engine.Frames(2);
        Assert.True(first != null);
        Assert.True(second == null);
        Assert.Same(first.GetComponent<DonotDestroyOnLoad>(), DonotDestroyOnLoad.instance);
        Assert.Equal(1, Count("[Umeng] Start"));
        Assert.Contains("[Umeng] Start key-a GooglePlay", Output);
    }

    [Fact]
    public void SettingsFollowsTheInboxTipAndOpensEachPart()
    {
        Make<Sound>();
        var prefab = Prefab<SettingsDialog>("Settings");
        prefab.inboxDot = Child(prefab, "Dot");
        var howTo = Prefab<PageViewDialog>("HowtoPlay");
        howTo.nextButton = Child(howTo, "Next");
        Child(howTo, "Pages").AddComponent<PageView>().pages = new List<GameObject> { Child(howTo, "P1"), Child(howTo, "P2") };
        var dc = Dialogs(prefab, howTo, Prefab<Dialog>("Inbox"), Prefab<Dialog>("AboutUs"));
        SettingsDialog Open()
        {
            dc.ShowDialog(DialogType.Settings, DialogShow.REPLACE_CURRENT);
            Engine.Frame();
            return (SettingsDialog)dc.current;
        }
        // The inbox tip drives the dot. Opening the inbox clears the tip, so the next settings
        // dialog shows no dot.
        MessageManager.inboxTip = true;
        var s = Open();
        Assert.True(s.inboxDot.activeSelf);
        s.OnContactUsClick();
        Assert.Contains("OpenURL: mailto:", Output);
        s.OnHowToPlayClick();
        Assert.Equal(DialogType.HowtoPlay, dc.current.dialogType);
        Engine.Frame();
        var shown = (PageViewDialog)dc.current;
        // With two pages, stepping to the last page hides the next button.
        shown.OnNextClick();
        Assert.False(shown.nextButton.activeSelf);
        Open().onInbox();
        Assert.False(MessageManager.inboxTip);
        Assert.Equal(DialogType.Inbox, dc.current.dialogType);
        s = Open();
        Assert.False(s.inboxDot.activeSelf);
        s.onAboutUs();
        Assert.Equal(DialogType.AboutUs, dc.current.dialogType);
        // Three of these clicks log event 13, and the log must show the inbox click before the
        // about click.
        Assert.Equal(3, Count("[Umeng] Event: 13"));
        Assert.Matches("inbox[\\s\\S]*about", Output);
    }

    [Fact]
    public void ShareWritesTheImageOnceAndSharesItWithTextAndLink()
    {
        Make<Sound>();
        var s = Make<SettingsDialog>();
        string file = Application.persistentDataPath + "/setting_share.jpg";
        s.OnShareClick();
        // FF D8 is the JPEG start marker, so the first share wrote a real image.
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(file).Take(2));
        // Overwrites the file to show that the second share reuses an existing file rather than
        // rewriting it.
        File.WriteAllBytes(file, new byte[] { 1 });
        s.OnShareClick();
        Assert.Equal(new byte[] { 1 }, File.ReadAllBytes(file));
        Assert.Equal(2, Count("[Share] I found a cool free word puzzle game"));
        Assert.Contains("?pid=share&c=setting file=" + file, Output);
        Assert.Equal(2, Count("[Umeng] Event: 103 {From=0}"));
    }

    [Fact]
    public void ThemeChecksTheCurrentSkinAndChangesItBehindAFade()
    {
        Make<Sound>();
        var cover = Make<ScreenFader>().cover = Make<CanvasGroup>();
        var item = Prefab<ThemeItem>("Item");
        item.gameObject.AddComponent<Image>();
        item.checkedMark = Child(item, "Check");
        var theme = Prefab<ThemeDialog>("Theme");
        theme.content = Child(theme, "Content").GetComponent<RectTransform>();
        theme.item = item.gameObject;
        theme.scrollRect = theme.gameObject.AddComponent<ScrollRect>();
        var sprites = new[] { "classic", "ancient", "cosy", "soon" }.Select(Resources.Load<Sprite>).ToArray();
        theme.itemSprites = sprites;
        // The current skin is Ancient, so only the second item should show its check mark.
        BaseSkin.ChangeTheme(Skin.Ancient);
        var dc = Dialogs(theme);
        dc.ShowDialog(DialogType.Theme);
        Engine.Frame();
        var items = dc.current.GetComponentsInChildren<ThemeItem>();
        Assert.Equal(sprites, items.Select(i => i.GetComponent<Image>().sprite));
        Assert.Equal(new[] { false, true, false, false }, items.Select(i => i.checkedMark.activeSelf));
        // Clicking the fourth item is expected to log no theme click.
        items[3].OnClick();
        Assert.DoesNotContain("Theme_List_click", Output);
        items[2].OnClick();
        Assert.Equal(new[] { false, false, true, false }, items.Select(i => i.checkedMark.activeSelf));
        // The target skin stays Ancient until the fade has run; after one second it is Cosy, the
        // theme dialog is gone and the cover is faded back and hidden.
        Assert.Equal(Skin.Ancient, BaseSkin.GetTargetSkin());
        Engine.Wait(1);
        Assert.Equal(Skin.Cosy, BaseSkin.GetTargetSkin());
        Assert.False(dc.IsDialogShowing());
        Assert.Equal(0, cover.alpha);
        Assert.False(cover.gameObject.activeSelf);
        Assert.Matches("Theme=Cosy, From=Ancient[\\s\\S]*fade out[\\s\\S]*closed: Theme[\\s\\S]*fade in", Output);
    }

    [Fact]
    public void PlainDialogsCallBackWhileOpenThenPlayTheSoundAndClose()
    {
        Make<Sound>();
        var dc = Dialogs(Prefab<OkDialog>("Ok"), Prefab<YesNoDialog>("YesNo"), Prefab<QuitGameDialog>("QuitGame"));
        var calls = new List<string>();
        T Open<T>(DialogType type) where T : Dialog
        {
            dc.ShowDialog(type);
            Engine.Frame();
            return (T)dc.current;
        }
        // Each click must play the default sound and leave no dialog showing. Meanwhile the
        // callbacks record that the dialog was still showing when they ran, so callbacks run
        // before the close.
        void Click(Action click)
        {
            int sounds = Count("Sound: Default");
            click();
            Assert.True(Count("Sound: Default") > sounds);
            Assert.False(dc.IsDialogShowing());
        }
        var ok = Open<OkDialog>(DialogType.Ok);
        ok.onOkClick = () => calls.Add("ok " + dc.IsDialogShowing());
        Click(ok.OnOkClick);
        var yes = Open<YesNoDialog>(DialogType.YesNo);
        yes.onYesClick = () => calls.Add("yes " + dc.IsDialogShowing());
        Click(yes.OnYesClick);
        var no = Open<YesNoDialog>(DialogType.YesNo);
        no.onNoClick = () => calls.Add("no " + dc.IsDialogShowing());
        Click(no.OnNoClick);
        Assert.Equal(new[] { "ok True", "yes True", "no True" }, calls);
        Click(Open<QuitGameDialog>(DialogType.QuitGame).OnNoClick);
        Assert.DoesNotContain("Application.Quit", Output);
        Click(Open<QuitGameDialog>(DialogType.QuitGame).OnYesClick);
        Assert.Contains("Application.Quit", Output);
    }

    [Fact]
    public void UseTimerCountsToTheCapThenAsksForTheComment()
    {
        Make<Sound>();
        Dialogs(Prefab<CommentDialog>("Comment"));
        // Starting at 13, one minute raises the use time to 14, the cap. The next minute shows the
        // comment dialog without going past 14.
        Prefs.useTime = 13;
        Make<TimerTask>();
        Engine.Wait(61);
        Assert.Equal(14, Prefs.useTime);
        Assert.False(CommentDialog.isCommentShow);
        Engine.Wait(60);
        Assert.Contains("Dialog shown: Comment", Output);
        Assert.True(CommentDialog.isCommentShow);
        Assert.Equal(14, Prefs.useTime);
    }

    [Theory]
    [InlineData(false, 14)]
    [InlineData(true, 1)]
    public void UseTimeStopsAtFourteenOrOneInADebugBuild(bool debug, int cap)
    {
        // The flag is static, so it is restored in finally even when an assertion fails.
        bool was = DebugUtil.isDebugBuild;
        DebugUtil.isDebugBuild = debug;
        try
        {
            Make<TimerTask>();
            Engine.Wait(59);
            Assert.Equal(0, Prefs.useTime);
            // Waits two minutes past the cap to show the count stops there. In a debug build:
            // still 0 at 59 s, then 1 after 180 more seconds.
            Engine.Wait(60 * cap + 120);
            Assert.Equal(cap, Prefs.useTime);
        }
        finally { DebugUtil.isDebugBuild = was; }
    }

    [Theory]
    [InlineData(true, false, true)]
    [InlineData(false, false, false)]
    [InlineData(true, true, false)]
    public void CommentIsAskedOnlyWhileWantedAndNotShowing(bool wanted, bool showing, bool asked)
    {
        // Already at the cap, the comment is asked for only when wanted and not already showing.
        Prefs.useTime = 14;
        Prefs.isShowComment = wanted;
        CommentDialog.isCommentShow = showing;
        CommentDialog.isNeedShow = false;
        Make<TimerTask>();
        Engine.Wait(61);
        Assert.Equal(asked, CommentDialog.isNeedShow);
    }

    [Fact]
    public void GuidesShowAndFinishByType()
    {
        var gc = Make<GuideController>();
        Guide Make(Guide.Type type)
        {
            var g = Make<Guide>(type + "Guide");
            g.type = type;
            g.content = Child(g, "Content", false);
            return g;
        }
        var hint = Make(Guide.Type.Hint);
        Assert.False(gc.IsShowing(Guide.Type.Hint));
        gc.Show(Guide.Type.Hint);
        Assert.True(gc.IsShowing(Guide.Type.Hint));
        var shuffle = Make(Guide.Type.Shuffle);
        gc.Show(Guide.Type.Shuffle);
        Assert.True(gc.IsShowing(Guide.Type.Shuffle));
        // Done hides that guide and keeps later Show calls for its type from showing it again,
        // while the other guide is unaffected.
        gc.Done(Guide.Type.Hint);
        Assert.False(hint.content.activeSelf);
        gc.Show(Guide.Type.Hint);
        Assert.False(gc.IsShowing(Guide.Type.Hint));
        Assert.True(shuffle.content.activeSelf);
    }

    [Fact]
    public void ScreenHelpersCopyClampFollowTiltAndShowTheDay()
    {
        var main = Make<Camera>("Main");
        main.orthographicSize = 5;
        var copy = Make<CopyCamera>();
        copy.gameObject.AddComponent<Camera>();
        copy.target = main;
        copy.copySize = true;
        var limit = Make<LimitPosition>();
        limit.minXAndY = new Vector2(-2, -1);
        limit.maxXAndY = new Vector2(2, 1);
        // LimitPosition is expected to clamp x and y into its bounds and keep z: (5, -3, 4)
        // becomes (2, -1, 4).
        limit.transform.position = new Vector3(5, -3, 4);
        var target = new GameObject("Target");
        var follow = Make<FollowTarget2D>();
        follow.transform.position = new Vector3(0, 0, -10);
        follow.target = target.transform;
        var day = Make<Text>("Day");
        day.gameObject.AddComponent<CalendaDayTxt>();
        Engine.Frame();
        main.orthographicSize = 7.5f;
        target.transform.position = new Vector3(3, 2, 0);
        Engine.Frame();
        Assert.Equal(7.5f, copy.GetComponent<Camera>().orthographicSize);
        Assert.Equal(new Vector3(2, -1, 4), limit.transform.position);
        Assert.Equal(new Vector3(3, 9.5f, -10), follow.transform.position);
        Assert.Equal(DateTime.Now.Day.ToString(), day.text);

        var star = Prefab<RandomRotate>("Star");
        var pool = Make<SpawnPool>("FlyPool");
        pool.Add(star.gameObject);
        for (int i = 0; i < 30; i++)
        {
            float z = pool.Spawn("Star").localEulerAngles.z;
            // Folds the angle into -180..180. Every spawn must land on a whole degree between -10
            // and 9.
            z = z > 180 ? z - 360 : z;
            Assert.InRange(z, -10.01f, 9.01f);
            Assert.True(Math.Abs(z - Math.Round(z)) < 0.01);
        }
    }

    /// <summary>
    /// Builds a UI camera with the given virtual resolution and a Cover with four bars, then
    /// activates the cover so its first layout runs on the next frame.
    /// </summary>
    Cover MakeCover(float size, float virtualWidth = 1080, float virtualHeight = 1920)
    {
        var cam = Make<Camera>("UICam");
        cam.orthographicSize = size;
        var ui = cam.gameObject.AddComponent<UICamera>();
        ui.virtualWidth = virtualWidth;
        ui.virtualHeight = virtualHeight;
        var cover = Prefab<Cover>("Cover");
        RectTransform Bar(string n) => Child(cover, n).GetComponent<RectTransform>();
        (cover.left, cover.right, cover.above, cover.below) = (Bar("Left"), Bar("Right"), Bar("Above"), Bar("Below"));
        cover.gameObject.SetActive(true);
        Engine.Frame();
        return cover;
    }

    [Fact]
    public void CoverIsRedoneOnScreenSizeChangeAndSceneLoad()
    {
        // Size 4.8 at 1080 by 1920 leaves no gap, so no bars show. Shrinking the size to 2 opens
        // gaps on every side.
        var cover = MakeCover(4.8f);
        UnityEngine.Object.DontDestroyOnLoad(cover.gameObject);
        Assert.False(cover.left.gameObject.activeSelf || cover.above.gameObject.activeSelf);
        Camera.main.orthographicSize = 2;
        Engine.Frame();
        Assert.True(cover.left.gameObject.activeSelf && cover.right.gameObject.activeSelf && cover.below.gameObject.activeSelf);
        Assert.Equal(new Vector2(800, 100), cover.left.sizeDelta);
        Assert.Equal(new Vector2(100, 560), cover.above.sizeDelta);
        // A bar as wide as the gap keeps to the next gap.
        Camera.main.orthographicSize = 1.9f;
        Engine.Frame();
        Camera.main.orthographicSize = 2;
        Engine.Frame();
        Assert.Equal(new Vector2(100, 560), cover.above.sizeDelta);
        // Loading a scene redoes the layout for the camera there: no bars, and the above bar is
        // now 400 high.
        SceneManager.LoadScene(1);
        Engine.Frame();
        Assert.False(cover.left.gameObject.activeSelf || cover.above.gameObject.activeSelf);
        Assert.Equal(new Vector2(100, 400), cover.above.sizeDelta);
    }

    [Fact]
    public void CoverDestroyedIsNoLongerRedone()
    {
        var cover = MakeCover(4.8f);
        // After destruction, a later camera change must not touch the bars.
        UnityEngine.Object.Destroy(cover.gameObject);
        Engine.Frame();
        Camera.main.orthographicSize = 2;
        Engine.Frame();
        Assert.False(cover.left.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(1080, 1920, 4.8f, false, false)]
    [InlineData(1200, 1920, 4.8f, true, false)]
    [InlineData(1080, 2000, 4.8f, false, true)]
    [InlineData(1080, 1920, 4f, true, true)]
    public void CoverShowsBarsOnlyWhereThereIsAGap(float vw, float vh, float size, bool sides, bool ends)
    {
        // A wider virtual width gives side bars, a taller height gives end bars, and a smaller
        // camera size gives both.
        var cover = MakeCover(size, vw, vh);
        Assert.Equal(new[] { sides, sides, ends, ends }, new[] { cover.left, cover.right, cover.above, cover.below }.Select(b => b.gameObject.activeSelf));
    }

    [Theory]
    [InlineData(0.5f, 150)]
    [InlineData(0.05f, 22)]
    [InlineData(0f, 0)]
    [InlineData(1f, 300)]
    public void ProgressBarHasAMinimumWidthForASmallShare(float share, float width)
    {
        var bar = Prefab<ProgressBar>("Bar");
        bar.ProgressParent = Child(bar, "Parent");
        bar.ProgressParent.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 30);
        bar.Progress = Child(bar, "Fill");
        // The parent is 300 wide, so a share of 0.5 gives 150 and 1 gives 300. A share of 0.05
        // would give 15 but shows 22, a minimum width, while 0 stays 0.
        bar.setProgress(share);
        bar.gameObject.SetActive(true);
        Engine.Frame();
        Assert.Equal(new Vector2(width, 30), bar.Progress.GetComponent<RectTransform>().sizeDelta);
    }

    [Theory]
    [InlineData(false, 2)]
    [InlineData(true, 0)]
    public void GotoSceneKeyLoadsItsSceneUnlessADialogShows(bool dialog, int scene)
    {
        var dc = Dialogs();
        var go = Make<GotoScene>();
        (go.sceneIndex, go.useKeyCode, go.keyCode) = (2, true, KeyCode.Return);
        if (dialog) dc.ShowDialog(DialogType.Pause);
        Engine.Frame();
        Engine.PressKey(KeyCode.Return);
        Engine.Frame();
        Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
    }

    [Theory]
    [InlineData("challenge", "{\"version\":\"cached\"}", "cached")]
    [InlineData("challenge", "not json", "1")]
    [InlineData("challenge", null, "1")]
    [InlineData("nothing", null, null)]
    public void StoredDataReadsTheCacheBeforeTheResource(string path, string cache, string version)
    {
        // A cache file in the data folder is read first. Invalid or absent JSON falls back to the
        // resource, whose version is "1". A path with neither loads null, which the
        // null-conditional turns into a null version.
        if (cache != null) File.WriteAllText(Path.Combine(Data, path + ".json"), cache);
        Assert.Equal(version, StoreageUtil<ChallengeWords>.loadData(path)?.version);
    }
}
