/*
 * Drives the daily challenge through the game's own components with the network reported offline:
 * entering it from the button and popups, playing today's words on the game page, the guide
 * dialog, the win screen, the calendar and the share pictures. Tests build by hand the objects a
 * scene would hold, wire their fields, then step frames or wait through Engine and check scene
 * indices, saved prefs, the balance and lines written to Output. The constructor replaces today's
 * entry in the word list with five fixed words, and Dispose removes it and restores the list's own
 * entry, so results do not depend on the date the tests run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ChallengeTests : GameTest
{
    /// <summary>
    /// Expected start of each logged share link, which the share tests follow with the tag, "
    /// file=" and the picture's path.
    /// </summary>
    const string Url = "?pid=share&c=";
    /// <summary>
    /// Today's entry takes the first count of these words; with five, orange is the first challenge
    /// the game page loads and hunter the last, which the share picture spells.
    /// </summary>
    static readonly string[] Words = { "orange", "market", "parent", "forest", "hunter", "danger", "winter" };
    /// <summary>
    /// Today's date key from NetManager: the key entries are matched on and the prefix of the
    /// record the win saves, as in day + "_0".
    /// </summary>
    readonly string day = NetManager.getDayTime();
    /// <summary>
    /// The word list's own entry for today, or null if it has none, held so that Dispose can put it
    /// back.
    /// </summary>
    readonly Challenge shipped;

    public ChallengeTests()
    {
        // Makes the Application stub report NotReachable for internetReachability; the variable is
        // process-wide and stays set after the test.
        Environment.SetEnvironmentVariable("UNITY_OFFLINE", "1");
        // Looked up before Today(5), which removes every entry dated today.
        shipped = ChallengeUtil.getWordList().items.Find(x => x.date == day);
        Today(5);
        Make<Sound>();
    }

    public override void Dispose()
    {
        // Removes the test's entry first, so the restored shipped entry is the only one for today.
        Today(0);
        if (shipped != null) ChallengeUtil.getWordList().items.Add(shipped);
        base.Dispose();
    }

    // Today's entry with `count` challenges (none for 0), whatever date the tests run on.
    void Today(int count)
    {
        // The list is the one getWordList returns to the game code, so changes here are what the
        // page, guide and win screen read.
        var items = ChallengeUtil.getWordList().items;
        items.RemoveAll(x => x.date == day);
        // Each word gets minLetters 3, the minimum that the length tip in
        // OtherWordsShowTheLengthTipAndTheWrongColour quotes.
        if (count > 0)
            items.Add(new Challenge { date = day, challenges = Words.Take(count).Select(w => new ChallengeItem { word = w, minLetters = 3 }).ToList() });
    }

    static GameObject G(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        // SetActive(true) is a no-op on a new object, which starts active; passing false hides it
        // and, through activeInHierarchy, every child added to it.
        go.SetActive(active);
        return go;
    }

    static Text T(string name, GameObject parent = null) => G(name, parent).AddComponent<Text>();
    /// <summary>
    /// Build index of the active scene; it is 0 until a test loads another scene.
    /// </summary>
    static int Scene => SceneManager.GetActiveScene().buildIndex;
    /// <summary>
    /// Today's day number as the records manager counts it, the key under which stars and the sync
    /// mark are stored.
    /// </summary>
    static int Today0 => ChallengeRecordsManager.GetDayFromDate(DateTime.Now);
    /// <summary>
    /// A record key: the date days from now as yyyyMMdd, an underscore and the flag, the format the
    /// records list stores.
    /// </summary>
    static string Rec(int days, int flag) => DateTime.Now.AddDays(days).ToString("yyyyMMdd") + "_" + flag;
    /// <summary>
    /// Occurrences of part in text: splitting gives one piece more than there are matches, so
    /// "a,b,c" split on "," gives three pieces and a count of 2.
    /// </summary>
    static int Count(string text, string part) => text.Split(part).Length - 1;

    // 1. Enter the challenge

    [Fact]
    public void GotoChallengeIsLockedBelowTheLevelThenOpensTodayOrTheCalendar()
    {
        Make<Toast>();
        // One below the level 10 that the toast names, so the button only shows the toast, plays
        // no sound and loads nothing.
        Prefs.levelInTotal = 9;
        Make<ButtonGotoChallenge>().OnButtonClick();
        Assert.Contains("Toast: Daily Challenge will be unlocked\n after level 10", Output);
        Assert.DoesNotContain("Sound:", Output);
        Assert.Equal(0, Scene);

        Prefs.levelInTotal = 10;
        MainController.setPageType(1);
        Make<ButtonGotoChallenge>().OnButtonClick();
        Assert.Equal(4, Scene);
        Assert.False(MainController.isNormalState());
        Assert.Contains("dailychallenge_click {From=Home}", Output);
        Assert.Contains("Sound: Default", Output);

        // Level 5 equals the five challenges Today(5) set up, so the same button now loads scene 6
        // instead of 4.
        Prefs.SetChallengeLevel(5);
        Make<ButtonGotoChallenge>().OnButtonClick();
        Assert.Equal(6, Scene);
    }

    /// <summary>
    /// Cases: with five challenges, level 0 opens scene 4 and level 5 scene 6; with count 0 today
    /// has no challenges, so level 0 already loads scene 6, as level 5 of 5 does.
    /// </summary>
    [Theory]
    [InlineData(false, 0, 5, 4)]
    [InlineData(false, 5, 5, 6)]
    [InlineData(true, 2, 5, 4)]
    [InlineData(true, 0, 0, 6)]
    public void PopupsOpenTodaysChallengeAndCloseAfterTheLoad(bool coin, int level, int count, int scene)
    {
        Today(count);
        Prefs.SetChallengeLevel(level);
        MainController.setPageType(1);
        Assert.False(ChallengeCoinDialog.HasDialogShownToday());
        Dialog dialog = coin ? Make<ChallengeCoinDialog>() : Make<UnlockChallenge>();
        Engine.Frame();
        // The coin dialog marks the day as shown on its first frame, while the unlock dialog
        // leaves it unmarked.
        Assert.Equal(coin, ChallengeCoinDialog.HasDialogShownToday());
        if (coin) ((ChallengeCoinDialog)dialog).GoToDailyChallenge(); else ((UnlockChallenge)dialog).OnChallengeClick();
        Engine.Frame();
        Assert.Equal(scene, Scene);
        Assert.Equal(scene != 4, MainController.isNormalState());
        // The scene load must be logged before the dialog closes.
        Assert.True(Output.IndexOf("Scene loaded: " + scene) < Output.IndexOf("Dialog closed"));
        Assert.Equal(1, Count(Output, "DailyChallenge_Unlock_POPUP"));
        Assert.Contains("click=challenge", Output);
    }

    /// <summary>
    /// The stored day is compared with today's day number: one day back counts as not shown, today
    /// or a later day as shown.
    /// </summary>
    [Theory]
    [InlineData(-1, false)]
    [InlineData(0, true)]
    [InlineData(1, true)]
    public void CoinDialogCountsAsShownFromTheStoredDayOn(int offset, bool shown)
    {
        CPlayerPrefs.SetInt("day_challenge_coin", (int)CUtils.GetCurrentTimeInDays() + offset);
        Assert.Equal(shown, ChallengeCoinDialog.HasDialogShownToday());
    }

    // 2. Play

    // The game page as the scene holds it, in challenge mode: its Start loads today's first challenge (orange).
    static WordRegion Page()
    {
        MainController.setPageType(2);
        var main = Make<MainController>();
        // One Hint button, which the win must leave non-interactable.
        main.buttons = new[] { G("Hint").AddComponent<Button>() };
        Make<Pan>();
        var region = main.wordRegion = Make<WordRegion>();
        region.challengeDesc = T("Desc");
        region.textPreview = Make<TextPreview>();
        region.tipText = T("Tip");
        region.successText = T("Success");
        region.challengeTitle = T("Title");
        // One LineWord for each of orange's four words, as the logged "Challenge words: 0/4"
        // confirms; they are children of the region.
        for (int i = 0; i < 4; i++) G("Line" + i, region.gameObject).AddComponent<LineWord>();
        // The frame runs the components' start-up, which loads today's first challenge.
        Engine.Frame();
        return region;
    }

    [Fact]
    public void PlayFillsTheLinesAndWinsTheDay()
    {
        var region = Page();
        Assert.Contains("Challenge words: 0/4", Output);
        region.CheckAnswer("RANGE");
        Assert.True(region.ChallengeHint());
        Assert.True(region.ChallengeHint());
        Assert.Equal("RANGE*", DailyChallenge.GetChallengeProgress()[0]);
        Assert.Matches("^[a-z]{2}-*\\**$", DailyChallenge.GetChallengeProgress()[1]);
        Assert.False(region.challenge.isHintAll());

        region.CheckAnswer("ANGER");
        region.CheckAnswer("ORGAN");
        region.CheckAnswer("GROAN");
        Assert.Equal("4/4", region.challengeTitle.text);
        // With all four words found the game is complete and the Hint button disabled; a repeated
        // word then logs no "already" tip.
        Assert.True(MainController.instance.isGameComplete);
        Assert.False(MainController.instance.buttons[0].interactable);
        region.CheckAnswer("ANGER");
        Assert.DoesNotContain("already", Output);

        // The win follows after a delay: after 1.5 seconds the pan is hidden and the result saved.
        Engine.Wait(1.5f);
        Assert.False(Pan.instance.gameObject.activeSelf);
        // Six result slots; all four found words are counted in slot 3.
        Assert.Equal(new[] { "0", "0", "0", "4", "0", "0" }, Prefs.GetChallengeResultList());
        Assert.Equal(1, Prefs.getChallengeLevel());
        // Today's record is saved with flag 0 and the saved progress cleared, so a new page starts
        // without hints.
        Assert.Equal(new[] { day + "_0" }, Prefs.GetChallengeRecords());
        Assert.True(GameObject.Find("DailyChallengeWin(Clone)").activeSelf);
        Assert.Null(DailyChallenge.GetChallengeProgress());
        Assert.False(Page().challenge.isHintAll());
    }

    [Fact]
    public void AnswersGoOnTheirHintedLineOrTheNextFreeOne()
    {
        var region = Page();
        region.CheckAnswer("NEAR");
        // The lowercase repeat counts as the same word, so the found-already tip is logged once.
        region.CheckAnswer("near");
        Assert.Equal(1, Count(Output, "Tip: You've found this word already"));
        Prefs.challengeHintTotalNum = 4;
        region.ChallengeHint();
        Assert.Equal("e---**", region.challenge.lines[1].answer);
        // Once the word is all shown, the next hint moves on to the next line.
        for (int i = 0; i < 4; i++) region.ChallengeHint();
        Assert.Equal(("earn**", 2), (region.challenge.lines[1].answer, Prefs.challengeHintProgress));
        region.CheckAnswer("EARN");
        region.CheckAnswer("RAGE");
        Assert.Equal(new[] { "NEAR**", "EARN**", "RAGE**", "******" }, region.challenge.lines.Select(l => l.answer));
    }

    [Fact]
    public void EnteringTodaysChallengeSkipsItsReminder()
    {
        // Notifications enabled and the challenge reminder switched on, so only the entry on this
        // day can keep it from being scheduled.
        CUtils.setNotificationEnable(true);
        CUtils.setSettingsNotificationChallenge("{\"starttime\":0,\"endtime\":26,\"frequency\":3,\"switcher\":\"ON\"}");
        Page();
        Assert.Equal(day, Prefs.lastEnterChallengeTime);
        // Clears the recorded notifications so only what updateNotificationChallenge schedules now
        // is checked.
        AndroidJavaClass.notifications.Clear();
        LocalNotificationManager.updateNotificationChallenge();
        Assert.DoesNotContain("setupChallengeNotify", AndroidJavaClass.notifications.Keys);
    }

    /// <summary>
    /// Cases: two letters give the length tip and successText "-1"; four letters give no tip but
    /// the same "-1"; one letter gives the tip and leaves successText empty.
    /// </summary>
    [Theory]
    [InlineData("ZZ", true, "-1")]
    [InlineData("ZZZZ", false, "-1")]
    [InlineData("Z", true, "")]
    public void OtherWordsShowTheLengthTipAndTheWrongColour(string word, bool tip, string success)
    {
        var region = Page();
        region.CheckAnswer(word);
        Assert.Equal(tip, Output.Contains("Tip: Word length should be at least 3 letters."));
        Assert.Contains("Preview wrong: " + word, Output);
        Assert.Contains("fail_dailychallenge {Level=1}", Output);
        Assert.Equal(success, region.successText.text);
        // No wrong word fills any line; each stays six stars.
        Assert.All(region.challenge.lines, l => Assert.Equal("******", l.answer));
    }

    // The hint's length draw (a private step of challengeHint), by the rule for that many lengths.
    [Theory]
    [InlineData(new[] { 3 }, new[] { 100 })]
    [InlineData(new[] { 3, 5 }, new[] { 60, 40 })]
    [InlineData(new[] { 2, 3, 4, 6 }, new[] { 30, 30, 25, 15 })]
    [InlineData(new[] { 2, 3, 4, 5, 6, 7, 8 }, new[] { 20, 20, 15, 15, 10, 10, 10 })]
    public void HintLengthIsDrawnWithTheRuleWeights(int[] lengths, int[] percents)
    {
        // getChallengeNumber is private, so it is called by reflection with the list of lengths.
        var draw = typeof(DailyChallenge).GetMethod("getChallengeNumber", BindingFlags.NonPublic | BindingFlags.Instance);
        var challenge = new DailyChallenge();
        var drawn = Enumerable.Range(0, 4000).Select(_ => (int)draw.Invoke(challenge, new object[] { lengths.ToList() })).ToList();
        // Each length should come up percent times 40 times in 4000 draws, within 140: 60 percent
        // expects 2400, so 2260 to 2540 passes.
        for (int i = 0; i < lengths.Length; i++)
            Assert.InRange(drawn.Count(n => n == lengths[i]), percents[i] * 40 - 140, percents[i] * 40 + 140);
    }

    // 3. Guide dialog

    [Theory]
    [InlineData(5, "Finish 5 challenges")]
    [InlineData(0, "Finish 3 challenges")]
    public void GuideShowsTodaysCountAndLogsEachPage(int count, string text)
    {
        // With five challenges the guide shows 5; with no entry today, count 0, it shows 3.
        Today(count);
        // The guide is built inactive and switched on only once its fields and format text are
        // set, so its start-up sees them.
        var go = G("Guide", active: false);
        var pages = G("Pages", go).AddComponent<PageView>();
        pages.pages = new List<GameObject> { G("P1", pages.gameObject), G("P2", pages.gameObject) };
        var guide = go.AddComponent<ChallengeGuideDialog>();
        guide.numDesc = T("Num", go);
        guide.numDesc.text = "Finish {0} challenges";
        go.SetActive(true);
        Engine.Frame();
        Assert.Equal(text, guide.numDesc.text);
        guide.OnNextClick();
        guide.OnGotItClick();
        Engine.Frame();
        // The two pages are logged in order, display 1 then display 2, before the got-it click.
        Assert.Contains("POPUP {display=1}\n[FacebookEvent] DailyChallenge_Intro_POPUP {display=2}\n", Output);
        Assert.Contains("DailyChallenge_Intro_POPUP {click=got it}", Output);
        // Got it closes the dialog, destroying it by the next frame.
        Assert.True(guide == null);
    }

    // 4. Win screen

    ChallengeWinController Win(int level, params string[] results)
    {
        // SCORE is a private static list, so it is emptied by reflection to keep scores from an
        // earlier test out of this one.
        typeof(ChallengeWinController).GetField("SCORE", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new List<int>());
        Prefs.SetChallengeLevel(level);
        Prefs.SetChallengeResultList(results);
        // Built inactive and activated only after all fields are wired, as the guide test does.
        var go = G("Win", active: false);
        var win = go.AddComponent<ChallengeWinController>();
        go.AddComponent<Canvas>();
        win.Canvas = go;
        win.Date = T("Date", go).gameObject;
        win.ResultScore = T("Result", go).gameObject;
        win.CenterPanel = G("Center", go);
        win.DailyClear = G("Clear", go);
        win.NextBtn = G("Next", go);
        win.ScorePanel = G("ScorePanel", go);
        win.processThree = G("Three", go);
        win.processFive = G("Five", go);
        win.imageThree = win.processThree.AddComponent<Image>();
        win.imageFive = win.processFive.AddComponent<Image>();
        win.WordCounts = Enumerable.Range(0, 6).Select(i => T("Count" + i, go).gameObject).ToList();
        win.ScoreItems = Enumerable.Range(0, 6).Select(i => G("Item" + i, win.ScorePanel)).ToList();
        win.rewardTxts = win.ScoreItems.Select(i => T("Reward", i)).ToList();
        win.Stars = Enumerable.Range(0, 3).Select(i => G("Star" + i, go)).ToList();
        // Stars start at scale zero; a star counts as shown once its scale is one.
        win.Stars.ForEach(s => s.transform.localScale = Vector3.zero);
        go.SetActive(true);
        Engine.Frame();
        return win;
    }

    [Fact]
    public void WinCreditsTheRewardsCountsUpAndSavesTheStars()
    {
        // Level 3 of today's five with results 0,2,1,0,1,0: the reward of 20 is credited as the
        // screen opens, before any counting.
        var win = Win(3, "0", "2", "1", "0", "1", "0");
        Assert.Equal(20, CurrencyController.GetBalance());
        Assert.Equal("2", win.WordCounts[1].GetComponent<Text>().text);
        Assert.Equal("6", win.rewardTxts[3].text);
        // The fill starts at 0.4 and counts up to 0.6, which is level 3 of 5.
        Assert.Equal(0.4f, win.imageFive.fillAmount, 3);
        Assert.Equal(2, ChallengeRecordsManager.GetStarsForDay(Today0));
        // Today's day number is left under challenge_need_sync, and the sync is logged as
        // finished.
        Assert.Equal(Today0.ToString(), CPlayerPrefs.GetString("challenge_need_sync", ""));
        Assert.Contains("Record sync finish", Output);

        Engine.Wait(4);
        Assert.Equal("20", win.ResultScore.GetComponent<Text>().text);
        Assert.Equal(0.6f, win.imageFive.fillAmount, 3);
        // The balance is unchanged after the count-up, so the reward is credited once.
        Assert.Equal(20, CurrencyController.GetBalance());
        win.OnNextClicked();
        // Two stars are below three, so Next goes to scene 4 and leaves normal state.
        Assert.Equal(4, Scene);
        Assert.False(MainController.isNormalState());
    }

    /// <summary>
    /// Cases: out of five challenges levels 1 and 2 earn one star, 3 and 4 two, 5 three; out of
    /// three, level 2 earns two and level 3 three.
    /// </summary>
    [Theory]
    [InlineData(5, 1, 1)]
    [InlineData(5, 2, 1)]
    [InlineData(5, 3, 2)]
    [InlineData(5, 4, 2)]
    [InlineData(5, 5, 3)]
    [InlineData(3, 2, 2)]
    [InlineData(3, 3, 3)]
    public void StarsByLevelAndNextByStars(int count, int level, int stars)
    {
        Today(count);
        var win = Win(level, "1", "0", "0", "0", "0", "0");
        Engine.Wait(5);
        Assert.Equal(stars, win.Stars.Count(s => s.transform.localScale == Vector3.one));
        Assert.Equal(stars, ChallengeRecordsManager.GetStarsForDay(Today0));
        Assert.Equal(count == 5 ? win.imageFive : win.imageThree, win.imageCurrent);
        // The fill is level over count, such as 3/5 = 0.6, on the five-step image when count is 5
        // and on the three-step one otherwise.
        Assert.Equal((float)level / count, win.imageCurrent.fillAmount, 3);
        win.OnNextClicked();
        // Fewer than three stars lead back to scene 4, three to scene 6.
        Assert.Equal(stars < 3 ? 4 : 6, Scene);
    }

    /// <summary>
    /// Cases: the setting is a comma list of six rewards, one per result slot; with 1s the sum is
    /// 0+2+1+0+1+0 = 4, with 0,10,0,0,100,0 it is 2*10+1*100 = 120, and with no setting or an
    /// unparsable one it stays 20.
    /// </summary>
    [Theory]
    [InlineData(null, 20)]
    [InlineData("1,1,1,1,1,1", 4)]
    [InlineData("0,10,0,0,100,0", 120)]
    [InlineData("x,y", 20)]
    public void RewardIsEachCategorysCountTimesItsSetting(string setting, int reward)
    {
        if (setting != null) CUtils.setSettingsGlobal("{\"dailyChallengeReward\":\"" + setting + "\"}");
        Win(1, "0", "2", "1", "0", "1", "0");
        Assert.Equal(reward, CurrencyController.GetBalance());
    }

    // 5. Calendar

    CalendarScenceController Calendar(int stars)
    {
        Today(5);
        // Stars 1, 2 and 3 pass 1, 3 and 5, the levels that give those star counts out of five in
        // the win-screen cases.
        ChallengeRecordsManager.saveChallengeStarsForToday(stars < 3 ? stars * 2 - 1 : 5);
        var go = G("Calendar", active: false);
        var cal = go.AddComponent<CalendarScenceController>();
        cal.Date = T("Date", go).gameObject;
        cal.WordCalendarObj = G("Month", go);
        cal.WordCalendarObj.AddComponent<WordCalendar>();
        cal.btnChallenge = G("Challenge", go);
        cal.btnShare = G("Share", go);
        cal.ChallengeText = T("Text", cal.btnChallenge).gameObject;
        cal.shareText = T("Text", cal.btnShare).gameObject;
        cal.DisableClick = G("DisableClick", go);
        cal.Stars = Enumerable.Range(0, 3).Select(i => G("Star" + i, go)).ToList();
        cal.Stars.ForEach(s => s.transform.localScale = Vector3.zero);
        // Seven record slots, inactive until the calendar shows one per kept record.
        cal.recordList = Enumerable.Range(0, 7).Select(i => G("Slot" + i, go, false)).ToList();
        cal.challengeShareHelper = SharePan(go);
        go.SetActive(true);
        Engine.Frame();
        return cal;
    }

    ChallengeShareHelper SharePan(GameObject parent)
    {
        // Parent may be null, as in the share test, which makes the view a root object.
        var go = G("ShareView", parent, false);
        var share = go.AddComponent<ChallengeShareHelper>();
        share.captureCamera = go.AddComponent<Camera>();
        share.canvasRect = (RectTransform)go.transform;
        share.canvasRect.sizeDelta = new Vector2(1080, 1920);
        share.captureRect = (RectTransform)G("Capture", go).transform;
        share.captureRect.sizeDelta = new Vector2(900, 900);
        share.textTitle = T("Title", go);
        share.panObj = G("Pan", go);
        share.panObj.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 400);
        share.letter = T("Letter", go);
        go.SetActive(true);
        return share;
    }

    [Fact]
    public void CalendarWithThreeStarsShowsTheAwardOnceSharesAndFinishes()
    {
        Make<DialogController>();
        // Two earlier days finished with flag 1 and today's record with flag 0; three stars change
        // today's to flag 1.
        Prefs.saveChallengeRecords(new List<string> { Rec(-2, 1), Rec(-1, 1), Rec(0, 0) });
        var cal = Calendar(3);
        Assert.Equal("Finish", cal.ChallengeText.GetComponent<Text>().text);
        Assert.Equal("Share & Finish", cal.shareText.GetComponent<Text>().text);
        Assert.True(cal.btnShare.activeSelf);
        Assert.Equal(3, cal.recordList.Count(s => s.activeSelf));
        Assert.Equal(Rec(0, 1), Prefs.GetChallengeRecords()[2]);
        Assert.Contains("Dialog shown: ChallengeAward", Output);
        Assert.Contains("Sound: daily_win", Output);

        Engine.Wait(4);
        Assert.Equal(3, CalendarScenceController.GetTodayAnimedStar());
        Assert.False(cal.DisableClick.activeSelf);
        cal.Share();
        // A second Share before the frame shares nothing more: one [Share] line is logged.
        cal.Share();
        Engine.Frame();
        Assert.True(File.Exists(Path.Combine(Data, "challenge_share.png")));
        Assert.Equal(1, Count(Output, "[Share]"));
        // Returning from the pause after sharing finishes: scene 4 loads in normal state and the
        // finish popup is logged once.
        cal.OnApplicationPause(false);
        Assert.Equal(4, Scene);
        Assert.True(MainController.isNormalState());
        Assert.Equal(1, Count(Output, "popup_challengeFinish {"));

        Make<DialogController>();
        // A second calendar on the same day does not show the award again.
        Calendar(3);
        Assert.Equal(1, Count(Output, "Dialog shown: ChallengeAward"));
    }

    /// <summary>
    /// Cases: stars already animated show at once and the rest animate in; below three stars the
    /// texts say Back, the share button is hidden and the challenge button sits at x -200.
    /// </summary>
    [Theory]
    [InlineData(1, 0)]
    [InlineData(2, 1)]
    [InlineData(3, 3)]
    public void CalendarSetsAnimatedStarsAtOnceAndAnimatesTheNewOnes(int stars, int animed)
    {
        CalendarScenceController.SetTodayAnimedStar(animed);
        var cal = Calendar(stars);
        Assert.Equal(animed, cal.Stars.Count(s => s.transform.localScale == Vector3.one));
        Assert.Equal(stars < 3 ? "Back" : "Finish", cal.ChallengeText.GetComponent<Text>().text);
        Assert.Equal(stars < 3 ? "Share & Back" : "Share & Finish", cal.shareText.GetComponent<Text>().text);
        Assert.Equal(stars >= 3, cal.btnShare.activeSelf);
        Assert.Equal(stars < 3 ? -200 : 0, cal.btnChallenge.transform.localPosition.x);
        Engine.Wait(4);
        Assert.Equal(stars, cal.Stars.Count(s => s.transform.localScale == Vector3.one));
        Assert.Equal(stars, CalendarScenceController.GetTodayAnimedStar());
        cal.Challenge();
        Assert.Equal(4, Scene);
        Assert.Equal(stars == 3, MainController.isNormalState());
        Assert.Contains("popup_challengeFinish {click=finish}", Output);
    }

    /// <summary>
    /// Cases: a record seven days back or two days ahead clears every record, today's included, and
    /// then no award shows; one six days back keeps both.
    /// </summary>
    [Theory]
    [InlineData(-7, 0)]
    [InlineData(2, 0)]
    [InlineData(-6, 2)]
    public void CalendarClearsRecordsOlderThanSixDaysOrInTheFuture(int first, int kept)
    {
        Make<DialogController>();
        Prefs.saveChallengeRecords(new List<string> { Rec(first, 1), Rec(0, 0) });
        var cal = Calendar(1);
        Assert.Equal(kept, Prefs.GetChallengeRecords().Length);
        Assert.Equal(kept, cal.recordList.Count(s => s.activeSelf));
        Assert.Equal(kept > 0, Output.Contains("Dialog shown: ChallengeAward"));
    }

    // 7. Share

    [Fact]
    public void ChallengeShareLaysTheLastWordRoundThePanAndSharesAPicture()
    {
        // A root share view with no parent; its start-up lays out the last of today's five words,
        // hunter.
        var share = SharePan(null);
        Engine.Frame();
        var letters = share.panObj.GetComponentsInChildren<Text>();
        Assert.Equal("HUNTER", string.Concat(letters.Select(t => t.text)));
        // The first letter sits at the top, straight above the centre at y 200.
        Assert.Equal(0, letters[0].transform.localPosition.x, 3);
        Assert.Equal(200, letters[0].transform.localPosition.y, 3);
        // The title is the current month and year in the "y" pattern of the current culture.
        Assert.Equal(DateTime.Now.ToString("y"), share.textTitle.text);
        share.OnShare();
        Engine.Frame();
        string file = Path.Combine(Data, "challenge_share.png");
        Assert.True(File.Exists(file));
        Assert.Contains("[Share] What a challenging word game! I have finished the challenge today. Come and have a try. #", Output);
        Assert.Contains(Url + "fulfill_challenge file=" + file + "\n", Output);
    }

    /// <summary>
    /// Cases: the daily flag picks the challenge ask text and tag; otherwise OnAskFriend gives
    /// ask_level and OnShare fulfill_level with the title text; every case writes
    /// level_ask_friends.png.
    /// </summary>
    [Theory]
    [InlineData(true, false, "Come and help me complete the daily challenge! #", "ask_challenge")]
    [InlineData(false, false, "What words can you find? Come and help me! #", "ask_level")]
    [InlineData(false, true, "I have finished Chapter 2 in ", "fulfill_level")]
    public void LevelShareCopiesTheBoardAndSharesItsText(bool daily, bool chapter, string text, string tag)
    {
        var region = Page();
        region.CheckAnswer("RANGE");
        // Adds an active letter and an inactive child to the pan, to check what the copy keeps.
        var letter = T("O", Pan.instance.gameObject);
        G("Hidden", Pan.instance.gameObject, false);
        var go = G("Share", active: false);
        var share = go.AddComponent<LevelShareHelper>();
        share.captureCamera = go.AddComponent<Camera>();
        share.canvasRect = share.captureRect = (RectTransform)go.transform;
        share.wordRegion = region.gameObject;
        share.panRegion = Pan.instance.gameObject;
        share.wordPanel = G("WordPanel", go);
        share.panPanel = G("PanPanel", go);
        share.textTitle = T("Title", go);
        share.titleBGRect = (RectTransform)G("TitleBG", go).transform;
        go.SetActive(true);
        share.SetIsDailyChallenge(daily);
        share.SetTitleText("Chapter 2");
        if (chapter) share.OnShare(); else share.OnAskFriend();
        Engine.Frame();
        Assert.Contains("[Share] " + text, Output);
        Assert.Contains(Url + tag + " file=" + Path.Combine(Data, "level_ask_friends.png") + "\n", Output);
        var copy = share.wordPanel.transform.GetChild(0).gameObject;
        // The copied word region keeps its texts but loses the WordRegion and LineWord components.
        Assert.Null(copy.GetComponent<WordRegion>());
        Assert.Empty(copy.GetComponentsInChildren<LineWord>());
        Assert.Equal("RANGE", string.Concat(copy.transform.Find("Line0").GetComponentsInChildren<Text>().Select(t => t.text)));
        var pan = share.panPanel.transform.GetChild(0);
        // The copied pan has one child, the text letter and not the hidden object, and its font
        // size is 100.
        Assert.Equal(1, pan.childCount);
        Assert.Equal(100, pan.GetChild(0).GetComponent<Text>().fontSize);
    }
}
