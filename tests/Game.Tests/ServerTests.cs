/*
 * Runs the game's server as a child process shared by a test class, and checks how the game's
 * network managers download, cache, post and read back data through it. GameServerFixture reads
 * the process's stdout, learns its address and points http_proxy at it; Requests returns the
 * request lines logged since its previous call. ServerTests resets static game caches before and
 * after each test and drains the request log in its constructor, so each test sees only its own
 * traffic. Tests then start a manager, run a few engine frames and assert on prefs, cache files
 * under Data, Output and the logged requests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using Bravivio;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// The server stand-in as a child process on a free loopback port, the game's HTTP sent to it.
public sealed class GameServerFixture : IDisposable
{
    readonly Process process;
    /// <summary>
    /// Every stdout line of the server, appended on the reader thread and read under lock.
    /// </summary>
    readonly List<string> lines = new List<string>();
    /// <summary>
    /// Set once the server prints its listening address; the constructor blocks on it.
    /// </summary>
    readonly ManualResetEventSlim listening = new ManualResetEventSlim();
    /// <summary>
    /// UseProxy = false sends the fixture's own mark requests straight to the server, without
    /// reading proxy settings.
    /// </summary>
    readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });
    string url;
    /// <summary>
    /// seen is the index of the first log line not yet returned by Requests; marks numbers the mark
    /// requests.
    /// </summary>
    int seen, marks;

    public GameServerFixture()
    {
        // The server's dll path comes from assembly metadata keyed GameServer; First throws if no
        // such entry exists.
        string dll = typeof(GameServerFixture).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "GameServer").Value;
        var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
        // Port 0 lets the operating system pick a free port; the real address is read from the
        // server's output. Separate arguments keep a path with spaces whole.
        foreach (string arg in new[] { dll, "--urls", "http://127.0.0.1:0" }) info.ArgumentList.Add(arg);
        process = new Process { StartInfo = info };
        process.OutputDataReceived += (_, e) =>
        {
            // A null line ends the stream.
            if (e.Data == null) return;
            int at = e.Data.IndexOf("Now listening on: ");
            // 18 is the length of "Now listening on: ", so the rest of the line is the address.
            if (at >= 0) { url = e.Data.Substring(at + 18).Trim(); listening.Set(); }
            lock (lines) lines.Add(e.Data);
        };
        process.Start();
        process.BeginOutputReadLine();
        // The class setup fails if no address appears within 30 s.
        if (!listening.Wait(TimeSpan.FromSeconds(30))) throw new Exception("server stand-in did not start");
        Environment.SetEnvironmentVariable("http_proxy", url);
    }

    public string Url => url;

    /// The request lines the server logged since the last call.
    public List<string> Requests()
    {
        // Each call requests a new path such as /mark3; the server logs it like any other request,
        // so its line closes this call's window.
        string mark = "mark" + ++marks;
        client.GetAsync(url + "/" + mark).Wait();
        // Polls up to 500 times, 10 ms apart (about 5 s), because the log line reaches the reader
        // thread after the response.
        for (int i = 0; i < 500; i++, Thread.Sleep(10))
            lock (lines)
            {
                int end = lines.FindIndex(seen, l => l.StartsWith("GET " + mark + " "));
                if (end < 0) continue;
                // Only GET and POST lines between seen and the mark are kept; earlier marks
                // already lie before seen.
                var result = lines.GetRange(seen, end - seen).Where(l => l.StartsWith("GET ") || l.StartsWith("POST ")).ToList();
                seen = end + 1;
                return result;
            }
        throw new Exception("server log lost");
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("http_proxy", null);
        // Kill(true) ends the whole process tree, and the exit is awaited before the handle is
        // released.
        process.Kill(true);
        process.WaitForExit();
        process.Dispose();
    }
}

public class ServerTests : GameTest, IClassFixture<GameServerFixture>
{
    readonly GameServerFixture server;

    public ServerTests(GameServerFixture server)
    {
        this.server = server;
        // Each test gets a new instance: statics are reset, and Requests drains whatever earlier
        // tests left in the log.
        Fresh();
        server.Requests();
    }

    public override void Dispose()
    {
        base.Dispose();
        // Statics are reset again after the base cleanup, so whatever runs next starts fresh.
        Fresh();
    }

    static void Fresh()
    {
        // Clears the in-memory word lists so the next getWordList reloads them, which lets the
        // download test see whether the cache file was written.
        ForgetWordLists();
        MessageManager.inboxTip = MessageManager.settingTip = false;
        CombineDataUtils.notice = null;
    }

    static string Uid()
    {
        // A random id such as t1a2b3c4d, stored as facebook_uid, which the sync, rank and friend
        // requests send.
        string uid = "t" + Guid.NewGuid().ToString("N").Substring(0, 8);
        CPlayerPrefs.SetString("facebook_uid", uid);
        return uid;
    }

    static void SetUnlocked(int world, int sub, int level)
    {
        Prefs.unlockedWorld = world;
        Prefs.unlockedSubWorld = sub;
        Prefs.unlockedLevel = level;
    }

    /// <summary>
    /// Runs NetManager.loadData with a progress callback that records "n/total" and a done
    /// callback, then three frames; the returned list shows how far loading got.
    /// </summary>
    List<string> Start(out NetManager net)
    {
        var progress = new List<string>();
        net = Make<NetManager>();
        net.loadData(() => progress.Add("done"), (n, total) => progress.Add(n + "/" + total));
        Engine.Frames(3);
        return progress;
    }

    [Fact]
    public void DownloadAtStartCachesNewerDataAndFinishesAfterSixSteps()
    {
        NetManager net;
        // Six steps are reported and then done; both lists come back at version 2 from the server.
        Assert.Equal(new[] { "1/6", "2/6", "3/6", "4/6", "5/6", "6/6", "done" }, Start(out net));
        Assert.Equal("2", Utils.getWordList().version);
        Assert.Equal("2", ChallengeUtil.getWordList().version);
        // After memory is cleared the lists still read version 2, so they were written to the
        // cache, as leveldata.json shows.
        Fresh();
        Assert.Equal("2", Utils.getWordList().version);
        Assert.Equal("2", ChallengeUtil.getWordList().version);
        // Today's entry, found by NetManager.getDayTime, holds the server's challenge word.
        Assert.Equal("parrot", ChallengeUtil.getWordList().items.Find(x => x.date == NetManager.getDayTime()).challenges[0].word);
        Assert.Contains("\"version\":\"2\"", File.ReadAllText(Path.Combine(Data, "leveldata.json")));
        var requests = server.Requests();
        Assert.Contains("GET leveldata_v3 200", requests);
        Assert.Contains("GET challengedata_v2 200", requests);

        // A second start gets an up-to-date reply and keeps version 2.
        Start(out net);
        Assert.Contains("GET leveldata_v3 200 up to date", server.Requests());
        Assert.Equal("2", Utils.getWordList().version);
    }

    [Fact]
    public void OfflineStartFinishesOnShippedData()
    {
        Environment.SetEnvironmentVariable("UNITY_OFFLINE", "1");
        NetManager net;
        // Offline the loader still reports all seven entries (six steps and done), keeps the
        // shipped version 1 and sends no request.
        Assert.Equal(7, Start(out net).Count);
        Assert.Equal("1", Utils.getWordList().version);
        Assert.Equal("1", ChallengeUtil.getWordList().version);
        Assert.Empty(server.Requests());
    }

    /// <summary>
    /// saveWord returns a code. At challenge level 0 with no progress it stores the reply and
    /// returns 200, giving version 2. At level 1, or with progress stored for today, it returns 0
    /// and the shipped version 1 stays.
    /// </summary>
    [Theory]
    [InlineData(0, false, "200", "2")]
    [InlineData(1, false, "0", "1")]
    [InlineData(0, true, "0", "1")]
    public void ChallengeListKeptWhileTodaysChallengeHasProgress(int level, bool progress, string code, string version)
    {
        Prefs.SetChallengeLevel(level);
        if (progress) CryptoPlayerPrefsX.SetStringArray("challenge_progress_" + NetManager.getDayTime(), new[] { "1" });
        string reply = "{\"code\":\"200\",\"data\":{\"version\":\"2\",\"items\":[{\"date\":\"" + NetManager.getDayTime() + "\",\"challenges\":[{\"word\":\"planet\",\"minLetters\":3}]}]}}";
        Assert.Equal(code, ChallengeUtil.saveWord(reply));
        Assert.Equal(version, ChallengeUtil.getWordList().version);
    }

    [Fact]
    public void SettingsFromServerAreStoredAndTheNoticeRaisedOnce()
    {
        var combine = Make<NetCombineData>();
        combine.loadData(null);
        Engine.Frames(2);
        // Values come from the server's settings reply, e.g. timeInterval 600 against the default
        // 1800 seen in the next test.
        Assert.Equal(600, CombineDataUtils.getSettingsGlobal().timeInterval);
        Assert.Equal(3f, CombineDataUtils.getSettingsPassedVideo().multipleOfExtraRubyReward);
        Assert.Equal(10, CombineDataUtils.getSettingNotifycationChallenge().starttime);
        Assert.Equal(48, CombineDataUtils.getSettingNotifycationImportant().frequency);
        Assert.Equal(3, CombineDataUtils.getSettingsUserPath().dailyChallengeLevel);
        // The new notice raises both the inbox and settings tips; the load also caches the sales
        // list and cancels the scheduled normal notifications.
        Assert.True(MessageManager.inboxTip && MessageManager.settingTip);
        Assert.Equal(101, CombineDataUtils.notice.id);
        Assert.Contains("2920", File.ReadAllText(Path.Combine(Data, "sales.json")));
        Assert.Contains("[Notification] cancelAllNormalNotify", Output);

        // A second load with the same notice raises no tip.
        MessageManager.inboxTip = MessageManager.settingTip = false;
        combine.loadData(null);
        Engine.Frames(2);
        Assert.False(MessageManager.inboxTip || MessageManager.settingTip);
    }

    [Fact]
    public void SaveDataLeavesAbsentSectionsAndGettersFallBackToDefaults()
    {
        // Before any save the getters return defaults.
        Assert.Equal(1800, CombineDataUtils.getSettingsGlobal().timeInterval);
        Assert.Equal(24, CombineDataUtils.getSettingNotifycationNormal().frequency);
        // A reply without data is rejected with -1.
        Assert.Equal("-1", CombineDataUtils.saveData("{\"code\":\"200\"}"));
        // Each save changes only the sections it contains, userPath then global; normal
        // notifications keep the default 24 and no tip is raised.
        Assert.Equal("200", CombineDataUtils.saveData("{\"code\":\"200\",\"data\":{\"settings\":{\"userPath\":{\"dailyChallengeLevel\":7}}}}"));
        Assert.Equal("200", CombineDataUtils.saveData("{\"code\":\"200\",\"data\":{\"settings\":{\"global\":{\"videoTimes\":9}}}}"));
        Assert.Equal(7, CombineDataUtils.getSettingsUserPath().dailyChallengeLevel);
        Assert.Equal(9, CombineDataUtils.getSettingsGlobal().videoTimes);
        Assert.Equal(24, CombineDataUtils.getSettingNotifycationNormal().frequency);
        Assert.False(MessageManager.inboxTip);
    }

    [Fact]
    public void CloudProgressIsSentAndALaterLoadMovesThePositions()
    {
        string uid = Uid();
        var sync = Make<NetDataSync>();
        // Unlocked world 0, sub-world 2, level 1 is sent as levelNo=9, together with the balance,
        // extra claims and extra words.
        SetUnlocked(0, 2, 1);
        Prefs.extraClaimNum = 4;
        Prefs.SetGlobalExtraWords(new[] { "tan", "ant" });
        CurrencyController.CreditBalance(150, "test");
        bool posted = false;
        NetDataSync.post(sync, () => posted = true);
        Engine.Frames(2);
        Assert.True(posted);
        Assert.StartsWith("POST saveuserdata 200 userId=" + uid + "&levelNo=9&goldCoins=150&extraHits=4&extraWords=tan,ant&token=", server.Requests().Single());

        // With local progress cleared, loading pulls the server copy back: current and unlocked
        // positions both become 0, 2, 1, and levelInTotal becomes 9.
        SetUnlocked(0, 0, 0);
        Prefs.extraClaimNum = 0;
        Prefs.SetGlobalExtraWords(new string[0]);
        sync.loadData(() => { });
        Engine.Frames(2);
        Assert.False(sync.localIsNew);
        Assert.Equal(new[] { 0, 2, 1, 0, 2, 1 }, new[] { Prefs.currentWorld, Prefs.currentSubWorld, Prefs.currentLevel,
            Prefs.unlockedWorld, Prefs.unlockedSubWorld, Prefs.unlockedLevel });
        Assert.Equal(9, Prefs.levelInTotal);
        Assert.Equal(4, Prefs.extraClaimNum);
        Assert.Equal(new[] { "tan", "ant" }, Prefs.GetGlobalExtraWords());

        // A second load, with local data now matching what was fetched, sets localIsNew.
        sync.loadData(() => { });
        Engine.Frames(2);
        Assert.True(sync.localIsNew);
    }

    [Fact]
    public void WithoutUidCloudProgressSendsNothing()
    {
        // Without facebook_uid, loadData still calls back, post does not, and no request reaches
        // the server.
        var sync = Make<NetDataSync>();
        bool loaded = false, posted = false;
        sync.loadData(() => loaded = true);
        NetDataSync.post(sync, () => posted = true);
        Engine.Frames(2);
        Assert.True(loaded);
        Assert.False(posted);
        Assert.Empty(server.Requests());
    }

    static T Item<T>(string name, Transform parent) where T : MessageUIItem
    {
        // The item is made by name and placed under the parent, then its content field gets a Text
        // through reflection.
        var item = Make<T>(name);
        item.transform.SetParent(parent);
        typeof(T).GetField("content").SetValue(item, new GameObject("Text").AddComponent<Text>());
        return item;
    }

    [Fact]
    public void InboxStoresMessagesPostsTheirIdsAndPaysTheGifts()
    {
        // Combine data is loaded as well, so the notice joins the messages.
        Make<NetMessage>().loadData(null);
        Make<NetCombineData>().loadData(null);
        Engine.Frames(2);
        // Message ids are stored, none remain unposted, and one messagereaded POST lists 1,2,3
        // with an empty userId because no uid is set.
        Assert.Equal(new[] { 1, 2, 3 }, MessageManager.getMessages().Select(m => m.id));
        Assert.Equal("", CPlayerPrefs.GetString("messages_unpost_id", "x"));
        Assert.Contains(server.Requests(), l => l.StartsWith("POST messagereaded 200") && l.EndsWith("&userId=&messageId=1,2,3"));

        // Templates sit under an inactive parent so they do not run as live items.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var inbox = new GameObject("Inbox");
        inbox.SetActive(false);
        var controller = inbox.AddComponent<InboxController>();
        controller.content = inbox.transform;
        controller.rubbyItem = Item<MessageUIItemRubby>("Rubby", prefabs.transform).gameObject;
        controller.inviteItem = Item<MessageUIItemInviteReward>("Invite", prefabs.transform).gameObject;
        controller.noticeItem = Item<MessageUIItemNotice>("Notice", prefabs.transform).gameObject;
        inbox.SetActive(true);
        Engine.Frame();
        // Three messages plus the notice make four items.
        Assert.Equal(4, inbox.transform.childCount);
        // Child 1 is clicked twice, one frame apart: each click pays its gift and removes its
        // item, so the next message moves into slot 1; the two gifts total 160 rubies and message
        // 3 remains.
        for (int i = 0; i < 2; i++, Engine.Frame()) inbox.transform.GetChild(1).GetComponent<MessageUIItem>().OnClick();
        Assert.Equal(160, CurrencyController.GetBalance());
        Assert.Equal(new[] { 3 }, MessageManager.getMessages().Select(m => m.id));

        Prefs.levelInTotal = 5;
        // The notice at child 0 opens a survey address that carries the device id, levelInTotal 5
        // and challenge 0.
        inbox.transform.GetChild(0).GetComponent<MessageUIItem>().OnClick();
        Assert.Contains("OpenURL: http://www.game-server.example/survey?deviceId=" + SystemInfo.deviceUniqueIdentifier + "&level=5&challenge=0", Output);
    }

    [Fact]
    public void MessagesWithIdsNotYetPostedAreLeftOut()
    {
        // Id 2 is stored as read but not yet posted: it is left out of the list and posted first,
        // giving 2,1,3, after which the stored ids are cleared.
        CPlayerPrefs.SetString("messages_unpost_id", "2");
        Make<NetMessage>().loadData(null);
        Engine.Frames(2);
        Assert.Equal(new[] { 1, 3 }, MessageManager.getMessages().Select(m => m.id));
        Assert.EndsWith("messageId=2,1,3", server.Requests().Last());
        Assert.Equal("", CPlayerPrefs.GetString("messages_unpost_id", "x"));
    }

    static Transform Child(string name, Transform parent, Type component = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        if (component != null) go.AddComponent(component);
        return go.transform;
    }

    [Fact]
    public void FriendPicturesGoOnTheSectionsAndBesideTheLevelsOfTheirFriends()
    {
        Uid();
        // Static flags set by other tests are reset before the map is built.
        WordControl.isChapterClear = WorldItem.isActiveSection = false;
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var chapter = Child("Chapter", prefabs.transform).gameObject.AddComponent<ChapterItem>();
        chapter.list = Child("List", chapter.transform);
        chapter.bg = Child("Bg", chapter.transform, typeof(Image)).GetComponent<Image>();
        chapter.iv_clear = Child("Clear", chapter.transform, typeof(Image)).GetComponent<Image>();
        chapter.wordName = Child("Name", chapter.transform, typeof(Text)).GetComponent<Text>();
        chapter.content = chapter.GetComponent<RectTransform>();
        var sprite = Sprite.Create(new Texture2D(10, 100), new Rect(0, 0, 10, 100), Vector2.zero);
        chapter.itemBGList = new[] { sprite, sprite, sprite, sprite };
        var section = Child("WordItem", prefabs.transform).gameObject.AddComponent<WorldItem>();
        Child("Name", section.transform, typeof(Text));
        section.friendLevel = Child("Level", section.transform, typeof(Text)).GetComponent<Text>();
        section.friendPhoto = Child("Photo", section.transform, typeof(Image)).gameObject.AddComponent<Photo>();
        // The section template is added to the SpawnPool named UIPool.
        Make<PathologicalGames.SpawnPool>("UIPool").Add(section.gameObject);

        var map = new GameObject("Map");
        map.SetActive(false);
        var control = map.AddComponent<WordControl>();
        control.wordPrefabs = chapter.gameObject;
        control.snapScroll = Make<SnapScrollRect>("Scroll");
        control.scrollContent = Child("Content", control.snapScroll.transform).GetComponent<RectTransform>();
        map.SetActive(true);
        Engine.Frames(3);
        // Chapter index picks a child of the map; section index picks a child of that chapter's
        // list.
        string Level(int chapterIndex, int sectionIndex) =>
            map.transform.GetChild(chapterIndex).GetComponent<ChapterItem>().list.GetChild(sectionIndex).GetComponent<WorldItem>().friendLevel.text;
        // Friends' levels land on the first two sections of the first two chapters, in ascending
        // order.
        Assert.Equal(new[] { "3", "7", "12", "18" }, new[] { Level(0, 0), Level(0, 1), Level(1, 0), Level(1, 1) });
        Assert.Contains("Photo loaded: http://www.game-server.example/avatar/fb_1004.png", Output);

        var nodes = new GameObject("Nodes").transform;
        // Twenty level nodes at x = 1 to 20, so a node's x equals its level number.
        for (int i = 1; i <= 20; i++) Child("L" + i, nodes).position = new Vector3(i, 0, 0);
        var avatar = Child("Avatar", prefabs.transform, typeof(Image)).gameObject.AddComponent<FriendAvatar>();
        var avatars = new GameObject("Avatars");
        avatars.SetActive(false);
        var place = avatars.AddComponent<FriendAvatars>();
        place.friendAvatarPrefab = avatar.gameObject;
        place.levelsTransform = nodes;
        avatars.SetActive(true);
        Engine.Frames(2);
        // Avatars sit on the node of each friend's level, highest first: 18, 12, 7, 3; the second,
        // at level 12, belongs to user fb_1001.
        Assert.Equal(new[] { 18f, 12f, 7f, 3f }, Enumerable.Range(0, 4).Select(i => avatars.transform.GetChild(i).position.x));
        Assert.Equal("http://www.game-server.example/avatar/fb_1001.png", avatars.transform.GetChild(1).GetComponent<FriendAvatar>().url);
        Assert.NotNull(CGameState.friendAvatars[0]);
    }

    [Fact]
    public void FriendRankKeepsTheListWithMeAndAnswersNoneWithoutUid()
    {
        var rank = Make<FriendRankManager>();
        bool called = false;
        // Without a uid the callback runs at once and the getters give empty answers: 0 items,
        // null, -1 and an empty percent.
        rank.loadData(() => called = true);
        Assert.True(called);
        Assert.Equal(new object[] { 0, null, -1, "" }, new object[] { rank.getItemCount(), rank.getFriendRankItem(0), rank.getMeRankNum(), rank.getTopPecent() });
        Assert.Empty(server.Requests());

        string uid = Uid();
        rank.loadData(null);
        Engine.Frames(2);
        // me is a 1-based rank, so the player is at index me - 1; an index equal to count returns
        // null.
        int count = rank.getItemCount(), me = rank.getMeRankNum();
        Assert.True(rank.isDataLoadSuccess() && count >= 5);
        Assert.Equal("fb_1004", rank.getFriendRankItem(0).userId);
        Assert.Equal(uid, rank.getFriendRankItem(me - 1).userId);
        Assert.Null(rank.getFriendRankItem(count));
        // The percent truncates me × 100 / count; rank 2 of 5 gives 40%.
        Assert.Equal((int)(me * 100f / count) + "%", rank.getTopPecent());
    }

    [Fact]
    public void PushDataIsStoredAndNotificationsRescheduledOnlyAfterAMinute()
    {
        Make<NetNotification>().loadData(null);
        Engine.Frames(2);
        Assert.Contains("Your daily puzzle is waiting!", CUtils.getNotificationMsg());
        // converTime places an hour:minute string on the given day; text that is not a time
        // throws.
        Assert.Equal(new DateTime(2026, 12, 13, 20, 30, 0), NetNotification.converTime("20:30", new DateTime(2026, 12, 13, 8, 0, 0)));
        Assert.ThrowsAny<Exception>(() => NetNotification.converTime("late", DateTime.Now));

        // Rescheduling is skipped when the last update was under a minute ago; two minutes later
        // it runs and cancels the normal notifications.
        NetNotification.notifyTime = DateTime.Now;
        NetNotification.updateNotificationWithTime();
        Assert.DoesNotContain("cancelAllNormalNotify", Output);
        NetNotification.notifyTime = DateTime.Now.AddMinutes(-2);
        NetNotification.updateNotificationWithTime();
        Assert.Contains("[Notification] cancelAllNormalNotify", Output);
    }

    [Fact]
    public void PushDataFailureKeepsTheStoredMessage()
    {
        CUtils.setNotificationMsg("{\"code\":200,\"data\":[]}");
        Environment.SetEnvironmentVariable("UNITY_OFFLINE", "1");
        bool done = false;
        // Offline the load calls back at once and leaves the stored message unchanged.
        Make<NetNotification>().loadData(() => done = true);
        Assert.True(done);
        Assert.Equal("{\"code\":200,\"data\":[]}", CUtils.getNotificationMsg());
    }

    [Fact]
    public void SalesDataIsSavedToTheCache()
    {
        Make<NetSales>().loadData(null);
        Engine.Frames(2);
        // After the file is deleted, a 500 reply returns its code and a non-JSON reply returns -1;
        // neither writes the file.
        Assert.Contains("\"name\":\"720\"", File.ReadAllText(Path.Combine(Data, "sales.json")));
        File.Delete(Path.Combine(Data, "sales.json"));
        Assert.Equal("500", SalesUtil.saveData("{\"code\":\"500\",\"data\":[]}"));
        Assert.Equal("-1", SalesUtil.saveData("not json"));
        Assert.False(File.Exists(Path.Combine(Data, "sales.json")));
    }

    [Fact]
    public void PurchaseReportsArePostedAndAValidatedOneReadsTheCount()
    {
        var shop = Make<Purchaser>();
        // The first purchase is not paid, so the success count stays 0 and an unpaid report is
        // posted; Store.PayNext lets the next purchase succeed.
        shop.BuyProduct(3, "Shop");
        Engine.Frames(2);
        Assert.Equal(0, Prefs.purchaseSuccessNumber);
        Store.PayNext();
        shop.BuyProduct(3, "Shop");
        Engine.Frames(3);
        // In order: the unpaid report, the success report with device id and timestamp, then an
        // iapnum read that sets purchaseSuccessNumber to 1; product 3 is ruby120 at 0.99 and
        // credits 120 rubies.
        var requests = server.Requests();
        Assert.EndsWith("&goods=ruby120&price=0.99&from=Shop&status=unpaid", requests[0]);
        Assert.EndsWith("&goods=ruby120&price=0.99&from=Shop&status=success", requests[1]);
        Assert.StartsWith("POST iapreport 200 deviceType=1&deviceId=" + SystemInfo.deviceUniqueIdentifier + "&timestamp=", requests[1]);
        Assert.Equal("GET iapnum 200", requests[2]);
        Assert.Equal(1, Prefs.purchaseSuccessNumber);
        Assert.Equal(120, CurrencyController.GetBalance());
        Assert.Contains("[FacebookEvent] fb_mobile_purchase 0.99 USD {goods=ruby_120, from=Shop, status=1}", Output);
    }

    [Fact]
    public void AFailedReportIsTriedThreeTimesThenTheNextIsSent()
    {
        Make<Purchaser>();
        // The first report, with empty goods, is answered 400 and sent three times in all; then
        // the second, gems, goes out, for four requests.
        PurchasePostManager.postPurhaseData(1, "", new Dictionary<string, string>(), "Home");
        PurchasePostManager.postPurhaseData(2, "gems", new Dictionary<string, string>(), "Home");
        Engine.Frames(6);
        var requests = server.Requests();
        // timestamp=1 picks out the first report's three attempts.
        Assert.Equal(3, requests.Count(l => l.StartsWith("POST iapreport 400") && l.Contains("timestamp=1&")));
        Assert.EndsWith("timestamp=2&version=1.0&levelId=HomePage&goods=gems", requests.Last());
        Assert.Equal(4, requests.Count);
    }
}
