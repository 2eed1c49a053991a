using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// These three statics pass state from the dialog to the chapter list and outlive a test, so
    /// each test starts with no chapter clear pending, the UI enabled and no section waiting to be
    /// activated.
    /// </summary>
    public LevelTests()
    {
        WordControl.isChapterClear = false;
        WordControl.isUIEnable = true;
        WorldItem.isActiveSection = false;
    }

    /// <summary>
    /// Positions are zero-based world, section, level triples, the current one and then the
    /// unlocked one; At(0, 2, 3, 0, 2, 3) puts the player on level 0-2-3, which is also the
    /// furthest level reached.
    /// </summary>
    static void At(int world, int sub, int level, int uWorld, int uSub, int uLevel)
    {
        Prefs.unlockedWorld = uWorld;
        Prefs.unlockedSubWorld = uSub;
        Prefs.unlockedLevel = uLevel;
        Prefs.currentWorld = world;
        Prefs.currentSubWorld = sub;
        Prefs.currentLevel = level;
    }

    /// <summary>
    /// Both return a fresh triple, so Assert.Equal compares the whole position in one step.
    /// </summary>
    static int[] Current => new[] { Prefs.currentWorld, Prefs.currentSubWorld, Prefs.currentLevel };
    static int[] Unlocked => new[] { Prefs.unlockedWorld, Prefs.unlockedSubWorld, Prefs.unlockedLevel };

    // The game scene and the dialog, wired while inactive as the scene holds them, then shown.
    static ChapterClearDialog Dialog()
    {
        // The base constructor clears this variable again, so only tests that build the dialog run
        // as that platform.
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", "IPhonePlayer");
        Make<AdsController>();
        Make<Sound>();
        // Children of an inactive parent stay inactive, so the RubyFly object serves as a template
        // and does not run on its own.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var fly = new GameObject("RubyFly");
        fly.transform.SetParent(prefabs.transform);
        fly.AddComponent<RubyFly>();
        Make<MonoUtils>().rubyFly = fly;
        // The game code finds this object by its RubyBalance tag.
        new GameObject("Balance") { tag = "RubyBalance" }.transform.position = new Vector3(3, 5, 0);
        // One frame lets these objects start before the dialog exists.
        Engine.Frame();

        var root = new GameObject("ChapterClear");
        // The root stays inactive while its fields are filled, so the dialog's startup code only
        // runs once it is wired (at the SetActive(true) below).
        root.SetActive(false);
        root.AddComponent<Canvas>();
        var d = root.AddComponent<ChapterClearDialog>();
        d.dialogType = DialogType.ChapterClear;
        // Each public GameObject field gets its own child: names ending in Text, and Level, get a
        // Text, and the rest get an Image, which is what the assertions later read through
        // GetComponent.
        foreach (var f in typeof(ChapterClearDialog).GetFields().Where(f => f.FieldType == typeof(GameObject)))
        {
            var go = new GameObject(f.Name);
            go.transform.SetParent(root.transform);
            if (f.Name.EndsWith("Text") || f.Name == "Level") go.AddComponent<Text>(); else go.AddComponent<Image>();
            f.SetValue(d, go);
        }
        d.VideoButton.AddComponent<Button>();
        var bar = d.Progress.AddComponent<ProgressBar>();
        bar.ProgressParent = d.Progress;
        bar.Progress = new GameObject("Fill");
        d.giftBoxCapter = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
        d.GoldChapter = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
        // These start hidden, as in the scene; Open then expects tip to be visible after 3
        // seconds.
        foreach (var go in new[] { d.tip, d.titleGold, d.ResultPanel, d.Clear, d.VideoButton, d.GiftBox }) go.SetActive(false);
        root.SetActive(true);
        // This frame runs the dialog's startup, so right after Dialog returns the position has
        // already advanced and the event has been logged.
        Engine.Frame();
        return d;
    }

    // Gift box in and shaken, a tap opens it, the reward counts up, the buttons come in.
    static void Open(ChapterClearDialog d)
    {
        // Three seconds covers the gift box coming in and shaking; the frame after the tap handles
        // it, and 2.5 seconds covers the count-up and the buttons.
        Engine.Wait(3);
        Assert.True(d.tip.activeSelf);
        Engine.Tap();
        Engine.Frame();
        Engine.Wait(2.5f);
    }

    [Fact]
    public void LevelClearRunsTheDialogAndTheChapterButtonLoadsTheChapterList()
    {
        CPlayerPrefs.SetString("facebook_uid", "u1");
        Environment.SetEnvironmentVariable("UNITY_OFFLINE", "1");
        // 0-2-3 is the last level of chapter 0 and the furthest reached, so both positions are
        // expected to wrap to 1-0-0, and offline with a Facebook id event 92 is logged with
        // State=2.
        At(0, 2, 3, 0, 2, 3);
        var d = Dialog();
        Assert.Equal(new[] { 1, 0, 0 }, Current);
        Assert.Equal(new[] { 1, 0, 0 }, Unlocked);
        Assert.Contains("[Umeng] Event: 92 {State=2}", Output);
        Assert.Same(d.giftBoxCapter, d.GiftBox.GetComponent<Image>().overrideSprite);
        Assert.Same(d.GoldChapter, d.Gold.GetComponent<Image>().overrideSprite);
        Assert.Equal("Ruby x2", d.VideoText.GetComponent<Text>().text);

        Open(d);
        Assert.Equal("4/4", d.Level.GetComponent<Text>().text);
        Assert.False(d.GiftBox.activeSelf);
        Assert.Equal("20", d.GoldText.GetComponent<Text>().text);
        Assert.True(d.Clear.activeSelf);
        Assert.Contains("Sound: Stamp", Output);
        Assert.True(d.VideoButton.activeSelf);

        // The video doubles the shown 20 to 40, which is held in unclaimGold until Next is
        // pressed.
        d.OnVideoClicked();
        Engine.Wait(2);
        Assert.Equal("40", d.GoldText.GetComponent<Text>().text);
        Assert.Equal(40, Prefs.unclaimGold);
        Assert.False(d.VideoButton.activeSelf);

        int before = CurrencyController.GetBalance();
        // Next is pressed twice, yet the balance is expected to rise by 40 only once and
        // unclaimGold to be cleared.
        d.NextClick(false);
        d.NextClick(false);
        Assert.Equal(0, Prefs.unclaimGold);
        Engine.Wait(1);
        Assert.Equal(before + 40, CurrencyController.GetBalance());
        Assert.Contains("Ruby fly: +40 (Pass_Video)", Output);
        // The active scene is still 0 one second after Next, and scene 2 is loaded 1.5 seconds
        // later, with isChapterClear set for it to read.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Engine.Wait(1.5f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.True(WordControl.isChapterClear);
        Engine.Frame();
        // Unity's == reports a destroyed object as equal to null, so this checks that the dialog
        // was destroyed.
        Assert.True(d == null);
        Assert.Contains("Dialog closed: ChapterClear", Output);
    }

    [Theory]
    [InlineData(0, 0, 0, 0, 0, 1, false)]
    [InlineData(0, 0, 3, 0, 1, 0, false)]
    [InlineData(0, 1, 2, 0, 2, 0, false)]
    [InlineData(0, 2, 3, 1, 0, 0, true)]
    [InlineData(1, 1, 3, 2, 0, 0, true)]
    [InlineData(2, 2, 2, 3, 0, 0, true)]
    public void CheckUnlockMovesOnAndWrapsToTheNextSectionAndChapter(int w, int s, int l, int nw, int ns, int nl, bool chapterClear)
    {
        // Each row starts on the furthest level and expects both positions to move one step: 0-0-3
        // goes to 0-1-0 (next section) and 0-2-3 to 1-0-0 (next chapter). Only the chapter wraps
        // show the chapter gift box sprite.
        At(w, s, l, w, s, l);
        var d = Dialog();
        Assert.Equal(new[] { nw, ns, nl }, Current);
        Assert.Equal(new[] { nw, ns, nl }, Unlocked);
        Assert.Equal(chapterClear, d.GiftBox.GetComponent<Image>().overrideSprite == d.giftBoxCapter);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void OnlyTheFurthestLevelMovesTheUnlockedPositionAndPosts(bool furthest)
    {
        CPlayerPrefs.SetString("facebook_uid", "u1");
        Environment.SetEnvironmentVariable("UNITY_OFFLINE", "1");
        // In the second case the unlocked position 1-1-2 lies ahead, so the current position still
        // moves to 0-1-2 but the unlocked one stays, no event 92 is logged and GiftImage stays
        // hidden.
        if (furthest) At(0, 1, 1, 0, 1, 1); else At(0, 1, 1, 1, 1, 2);
        var d = Dialog();
        Assert.Equal(new[] { 0, 1, 2 }, Current);
        Assert.Equal(furthest ? new[] { 0, 1, 2 } : new[] { 1, 1, 2 }, Unlocked);
        Assert.Equal(furthest, Output.Contains("[Umeng] Event: 92 {State=2}"));
        Assert.Equal(furthest, d.GiftImage.activeSelf);
    }

    [Theory]
    [InlineData(1, 2, false, "OFF", true)]
    [InlineData(0, 2, false, "OFF", false)]
    [InlineData(1, 3, false, "OFF", false)]
    [InlineData(1, 2, true, "OFF", false)]
    [InlineData(1, 2, true, null, false)]
    [InlineData(1, 2, true, "on", true)]
    public void VideoButtonNeedsTheSwitchALevelAndForBuyersON(int appear, int videoLevel, bool buyer, string payUser, bool shown)
    {
        // The rows expect the button only with appearOrNot 1 and videoRewardLevel 2 (3 hides it
        // here). After one 0.99 purchase, videoRewardPayUser must be "on"; "OFF" and null hide it.
        // Event 116 is logged exactly when the button shows.
        At(0, 0, 0, 0, 0, 0);
        CUtils.setSettingsPassedVideo("{\"appearOrNot\": " + appear + "}");
        CUtils.setSettingsUserPath(Newtonsoft.Json.JsonConvert.SerializeObject(new { videoRewardLevel = videoLevel, videoRewardPayUser = payUser }));
        if (buyer) CUtils.AddPurchase(0.99f, false);
        var d = Dialog();
        Open(d);
        Assert.Equal(shown, d.VideoButton.activeSelf);
        Assert.Equal(shown, Output.Contains("[Umeng] Event: 116"));
    }

    [Theory]
    [InlineData(2f, 10)]
    [InlineData(1.5f, 8)]
    [InlineData(1.3f, 7)]
    [InlineData(1.2f, 6)]
    public void VideoRewardMultipliesTheGoldRoundedIntoUnclaimGold(float multiple, int gold)
    {
        At(0, 0, 0, 0, 0, 0);
        // InvariantCulture keeps a dot as the decimal point in the JSON whatever the machine's
        // culture is. With the base reward of 5, 2 gives 10, 1.5 gives 7.5 expected as 8, 1.3
        // gives 6.5 expected as 7, and 1.2 gives 6.
        CUtils.setSettingsPassedVideo("{\"multipleOfExtraRubyReward\": " + multiple.ToString(System.Globalization.CultureInfo.InvariantCulture) + "}");
        var d = Dialog();
        Open(d);
        Assert.Equal("5", d.GoldText.GetComponent<Text>().text);
        d.HandleRewardBasedVideoRewarded();
        Assert.Equal(gold, Prefs.unclaimGold);
        // After 1.5 seconds the shown gold has counted up to the new unclaimGold amount.
        Engine.Wait(1.5f);
        Assert.Equal(gold.ToString(), d.GoldText.GetComponent<Text>().text);
    }

    [Theory]
    [InlineData(0, 0, 0, "next", 4, false, false)]
    [InlineData(0, 0, 0, "share", 4, false, false)]
    [InlineData(2, 2, 2, "next", 1, false, false)]
    [InlineData(0, 0, 0, "chapter", 2, false, true)]
    [InlineData(0, 2, 3, "chapter", 2, true, false)]
    [InlineData(2, 2, 2, "chapter", 2, true, false)]
    public void NextLoadsScene4Or1WhenAllClearAndTheChapterButton2(int w, int s, int l, string tap, int scene, bool chapterFlag, bool sectionFlag)
    {
        // Next from 0-0-0 and share load scene 4, and Next after the last level 2-2-2 loads scene
        // 1. The chapter button loads scene 2 and sets isChapterClear when the level ended a
        // chapter, and isActiveSection otherwise.
        At(w, s, l, w, s, l);
        var d = Dialog();
        Open(d);
        int before = CurrencyController.GetBalance();
        // The reward is read for the position given to At, that is the section just cleared, even
        // though the dialog has already advanced the current position.
        int reward = Bravivio.Utils.getSubSection(w, s, l).reward;
        if (tap == "share")
        {
            // The game page under the dialog, with its level share helper.
            var page = Make<MainController>();
            var share = page.levelShareHelper = page.gameObject.AddComponent<LevelShareHelper>();
            share.captureCamera = page.gameObject.AddComponent<Camera>();
            share.canvasRect = share.captureRect = (RectTransform)page.transform;
            share.wordRegion = new GameObject("Region");
            share.panRegion = new GameObject("Pan");
            share.wordPanel = new GameObject("WordPanel");
            share.panPanel = new GameObject("PanPanel");
            share.textTitle = page.gameObject.AddComponent<Text>();
            share.textTitle.text = "Chapter 1";
            d.OnShareClick();
            Engine.Frame();
            Assert.Contains("[Share] I have finished Chapter 1 in ", Output);
            // While the engine is paused the balance is still unchanged; the reward only arrives
            // during the three-second wait after unpausing.
            Engine.Pause(true);
            Assert.Equal(before, CurrencyController.GetBalance());
            Engine.Pause(false);
        }
        else d.NextClick(tap == "next");
        Engine.Wait(3);
        Assert.Equal(before + reward, CurrencyController.GetBalance());
        Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(chapterFlag, WordControl.isChapterClear);
        Assert.Equal(sectionFlag, WorldItem.isActiveSection);
    }

    // The chapter list scene: the WordItem prefab in pool "UI", the chapter prefab, the snap scroll.
    static WordControl ChapterList(out RectTransform content)
    {
        Make<Sound>();
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject Child(string name, GameObject parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            return go;
        }
        var word = Child("WordItem", prefabs);
        Child("Name", word).AddComponent<Text>();
        word.AddComponent<WorldItem>().activeMark = Child("Mark", word);
        // WordItem is registered in the pool named "UI", which the chapter items draw their
        // section entries from.
        PathologicalGames.PoolManager.Pools["UI"].Add(word);
        var chapter = Child("Chapter", prefabs);
        var item = chapter.AddComponent<ChapterItem>();
        item.bg = Child("Bg", chapter).AddComponent<Image>();
        item.list = Child("List", chapter).transform;
        item.iv_clear = Child("Stamp", chapter).AddComponent<Image>();
        item.iv_clear.gameObject.SetActive(false);
        item.wordName = Child("Title", chapter).AddComponent<Text>();
        item.content = (RectTransform)Child("Content", chapter).transform;
        // Four background sprites, 420 to 1260 high in steps of 280; the tests expect the
        // three-section first chapter to use the 700 one.
        item.itemBGList = new[] { 420, 700, 980, 1260 }.Select(h => Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 640, h), Vector2.zero)).ToArray();

        var scroll = new GameObject("Scroll");
        ((RectTransform)scroll.transform).sizeDelta = new Vector2(640, 1000);
        content = (RectTransform)Child("ScrollContent", scroll).transform;
        var snap = scroll.AddComponent<SnapScrollRect>();
        snap.content = content;
        var words = Child("Words", content.gameObject);
        // Words is kept inactive until WordControl's fields are set, then activated and given one
        // frame to lay out the list.
        words.SetActive(false);
        var control = words.AddComponent<WordControl>();
        control.wordPrefabs = chapter;
        control.snapScroll = snap;
        control.scrollContent = content;
        words.SetActive(true);
        Engine.Frame();
        return control;
    }

    /// <summary>
    /// Item reads the chapter item at child index i of the list's own object.
    /// </summary>
    static ChapterItem Item(WordControl c, int i) => c.transform.GetChild(i).GetComponent<ChapterItem>();

    [Fact]
    public void ChapterListAfterAChapterClearStampsItScrollsOnAndActivatesTheNextSection()
    {
        // After a chapter clear with the position at 1-0-0, the list is built at scroll 0 with the
        // UI disabled, and the flag is consumed at once.
        At(1, 0, 0, 1, 0, 0);
        WordControl.isChapterClear = true;
        var c = ChapterList(out var content);
        Assert.Equal(4, c.transform.childCount);
        Assert.Equal(new[] { "Meadow", "Forest", "Savanna" }, Enumerable.Range(0, 3).Select(i => Item(c, i).wordName.text));
        Assert.Equal(new[] { "Sprout", "Clover", "Daisy" }, Enumerable.Range(0, 3).Select(i => Item(c, 0).list.GetChild(i).Find("Name").GetComponent<Text>().text));
        Assert.Equal(700f, Item(c, 0).bg.rectTransform.sizeDelta.y);
        Assert.Equal(420f, ((RectTransform)Item(c, 0).list).sizeDelta.y);
        Assert.Equal(420f, Item(c, 1).content.sizeDelta.y);
        Assert.Equal(1970f, content.sizeDelta.y);
        Assert.Equal(0f, content.localPosition.y);
        Assert.False(WordControl.isUIEnable);
        Assert.False(WordControl.isChapterClear);

        // After 1.5 seconds the first chapter's stamp is at full scale with the stamp sound.
        // Another 2.5 seconds scrolls by 700, the first chapter's background height, and activates
        // Fern, the first section of chapter 1.
        Engine.Wait(1.5f);
        Assert.Equal(Vector3.one, Item(c, 0).iv_clear.transform.localScale);
        Assert.Contains("Sound: Stamp", Output);
        Engine.Wait(2.5f);
        Assert.Equal(700f, content.localPosition.y);
        var fern = Item(c, 1).list.GetChild(0).GetComponent<WorldItem>();
        Assert.True(fern.activeMark.activeSelf);
        Assert.Contains("Section active: Fern", Output);
        Assert.True(WordControl.isUIEnable);
        Assert.False(WorldItem.isActiveSection);
    }

    [Fact]
    public void ChapterListAfterTheLastChapterClearGivesBackTheUI()
    {
        // With the unlocked position already past the last chapter (3-0-0), the UI is still
        // disabled at first and is expected back within 2 seconds.
        At(2, 2, 0, 3, 0, 0);
        WordControl.isChapterClear = true;
        ChapterList(out _);
        Assert.False(WordControl.isUIEnable);
        Engine.Wait(2f);
        Assert.True(WordControl.isUIEnable);
    }

    [Fact]
    public void ChapterListStampsChaptersBeforeTheUnlockedOneAndOpensItsPage()
    {
        // Without a chapter clear, the chapters before the unlocked world 2 are stamped and the
        // list opens at 970. The section at the unlocked position is not marked, and the UI stays
        // enabled.
        At(2, 1, 0, 2, 1, 0);
        var c = ChapterList(out var content);
        Assert.Equal(new[] { true, true, false }, Enumerable.Range(0, 3).Select(i => Item(c, i).iv_clear.gameObject.activeSelf));
        Assert.Equal(970f, content.localPosition.y);
        Assert.False(Item(c, 2).list.GetChild(1).GetComponent<WorldItem>().activeMark.activeSelf);
        Assert.True(WordControl.isUIEnable);
    }

    static void ExtraWords(bool debug)
    {
        // Clearing the cached list makes the next lookup reload it under the new debug flag; the
        // finally below resets it to a non-debug list for later tests.
        typeof(ExtraWordUtil).GetField("extraWordList", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        DebugUtil.isDebugBuild = debug;
    }

    [Theory]
    [InlineData(false, "about", true)]
    [InlineData(false, "young", true)]
    [InlineData(false, "ant", true)]
    [InlineData(false, "yo", false)]
    [InlineData(false, "zebra", false)]
    [InlineData(false, "u", false)]
    [InlineData(true, "u", true)]
    [InlineData(true, "young", true)]
    [InlineData(true, "about", true)]
    public void ExtraWordIsFoundByBinarySearchAndDebugBuildsAddU(bool debug, string word, bool found)
    {
        try
        {
            // A normal build finds about, young and ant but not yo, zebra or u; a debug build also
            // finds u. The list's Contains and isExtraWord must agree on each word.
            ExtraWords(debug);
            Assert.Equal(found, ExtraWordUtil.getExtraWordList().Contains(word));
            Assert.Equal(found, ExtraWordUtil.isExtraWord(word));
        }
        finally { ExtraWords(false); }
    }

    [Theory]
    [InlineData(0f, 3f, 300f)]
    [InlineData(5f, 2f, 120f)]
    [InlineData(5f, 5f, 300f)]
    [InlineData(5f, 9f, 300f)]
    [InlineData(5f, -1f, 0f)]
    public void ExtraProgressScalesTheAwakeWidthClampedAndWaitsForATarget(float target, float current, float width)
    {
        var bar = new GameObject("Bar");
        ((RectTransform)bar.transform).sizeDelta = new Vector2(300, 24);
        var p = bar.AddComponent<ExtraProgress>();
        // Width is 300 × current / target, clamped to 0–300: 2 of 5 gives 120, 5 and 9 of 5 give
        // 300, -1 gives 0. A target of 0 leaves the full 300.
        p.target = target;
        p.current = current;
        Assert.Equal(width, ((RectTransform)bar.transform).sizeDelta.x);
    }
}
