// Stand-in for the IronSource SDK: an agent whose interstitial and rewarded video load, show and close, with events on later frames.
using System;
using UnityEngine;
using DG.Tweening.Core;

public class IronSourceError
{
    readonly string description;
    public IronSourceError(string description) => this.description = description;
    public string getDescription() => description;
}

public class IronSourcePlacement { }

public interface IronSourceIAgent
{
    void loadInterstitial();
    bool isInterstitialReady();
    void showInterstitial();
    bool isRewardedVideoAvailable();
    void showRewardedVideo();
}

public static class IronSource
{
    public static IronSourceIAgent Agent { get; } = new IronSourceEvents.Agent();
}

public class IronSourceEvents : MonoBehaviour
{
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action onInterstitialAdReadyEvent;
    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static event Action onInterstitialAdClosedEvent;
    public static event Action onInterstitialAdShowSucceededEvent;
    public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;

    static bool Alive(Delegate h) => !(h.Target is UnityEngine.Object o) || o != null;

    static void Raise(Func<Action> ev, int frames)
    {
        DOTweenComponent.Later(() => { var d = ev(); if (d != null) foreach (Action h in d.GetInvocationList()) if (Alive(h)) h(); }, frames);
    }

    static void Raise<T>(Func<Action<T>> ev, T arg, int frames)
    {
        DOTweenComponent.Later(() => { var d = ev(); if (d != null) foreach (Action<T> h in d.GetInvocationList()) if (Alive(h)) h(arg); }, frames);
    }

    internal class Agent : IronSourceIAgent
    {
        class State { public bool loading, ready, videoShowing; }
        static State S => DOTweenComponent.State<State>();

        /// <summary>
        /// Every load succeeds here: ready is set a frame later, the ready event is raised, and
        /// onInterstitialAdLoadFailedEvent is never raised, whereas the real SDK fetches ads over
        /// the network and can fail.
        /// </summary>
        public void loadInterstitial()
        {
            if (S.loading || S.ready) return;
            S.loading = true;
            Debug.Log("[IronSource] loadInterstitial");
            DOTweenComponent.Later(() => { S.loading = false; S.ready = true; });
            Raise(() => onInterstitialAdReadyEvent, 1);
        }

        public bool isInterstitialReady() => S.ready;

        public void showInterstitial()
        {
            if (!S.ready)
            {
                Raise(() => onInterstitialAdShowFailedEvent, new IronSourceError("Show Fail - No ads to show"), 1);
                return;
            }
            S.ready = false;
            Debug.Log("[IronSource] showInterstitial");
            Raise(() => onInterstitialAdShowSucceededEvent, 1);
            Raise(() => onInterstitialAdClosedEvent, 2);
        }

        /// <summary>
        /// A rewarded video counts as available whenever none is showing, with no load step, unlike
        /// the real SDK.
        /// </summary>
        public bool isRewardedVideoAvailable() => !S.videoShowing;

        public void showRewardedVideo()
        {
            if (S.videoShowing) return;
            S.videoShowing = true;
            Debug.Log("[IronSource] showRewardedVideo");
            Raise(() => onRewardedVideoAdRewardedEvent, new IronSourcePlacement(), 1);
            DOTweenComponent.Later(() => S.videoShowing = false, 2);
            Raise(() => onRewardedVideoAdClosedEvent, 2);
        }
    }
}
