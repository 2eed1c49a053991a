using System;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// Base of the tests: one data folder for the run, emptied before each test, and a fresh engine.
public abstract class GameTest : IDisposable
{
    protected static readonly string Data = Path.Combine(Path.GetTempPath(), "gametests-" + Environment.ProcessId);
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        if (Directory.Exists(Data)) Directory.Delete(Data, true);
        Directory.CreateDirectory(Data);
        Environment.SetEnvironmentVariable("UNITY_DATA", Data);
        Environment.SetEnvironmentVariable("UNITY_OFFLINE", null);
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
        Environment.SetEnvironmentVariable("FB_USER_ID", null);
        Engine.Reset();
        // The game's static state that outlives a scene: the page type, the config (as the first scene sets it), the
        // rewarded video's dialog switch, the cached word lists, and purchase reports a former test left queued (the
        // engine no longer runs them).
        MainController.setPageType(1);
        ConfigController.Config = new GameConfig { rewardedVideoAmount = 10 };
        AdsController.showRewardedVideoDialog = true;
        ForgetWordLists();
        var reports = typeof(PurchasePostManager);
        ((System.Collections.IList)reports.GetField("datas", Hidden).GetValue(null)).Clear();
        reports.GetField("isRunning", Hidden).SetValue(null, false);
        Console.SetOut(output);
    }

    /// The cached level and challenge lists load again, from the cache in the data folder or the shipped data.
    protected static void ForgetWordLists()
    {
        typeof(Bravivio.Utils).GetField("wordList", Hidden).SetValue(null, null);
        typeof(ChallengeUtil).GetField("wordList", Hidden).SetValue(null, null);
    }

    const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Static;

    /// What the game and the stand-ins printed so far.
    protected string Output => output.ToString();

    protected static T Make<T>(string name = null) where T : Component
    {
        return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    }

    public virtual void Dispose()
    {
        Console.SetOut(console);
        Engine.Reset();
    }
}
