using System;
using UnityEngine;

public class IronSourceController : MonoBehaviour,IAdsInterstitialHandle,IAdsRewardVideoHandle
{
	public static IronSourceController instance;

	void Awake(){
		instance = this;
		// SDK callbacks arrive through this component, so it must exist before Start subscribes to
		// the events.
		gameObject.AddComponent<IronSourceEvents>();
	}

	void Start () {

		#region Reward Video

		/************* RewardedVideo AdUnit Callbacks *************/
		
		//Invoked when the RewardedVideo ad view is about to be closed.
		//Your activity will now regain its focus.
		IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
		
		//Invoked when the user completed the video and should be rewarded. 
		//@param - placement - placement object which contains the reward data
		IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
		
		#endregion

		#region Interstitial 

		/************* Interstitial AdUnit Callbacks *************/
		//Invoked when Interstitial Ad is ready to be shown after load function was called
		IronSourceEvents.onInterstitialAdReadyEvent += ()=>{
			Debug.Log("IronSrc ads interstitial loaded");
		};

		//Invoked when Interstitial Ad Load failed
		IronSourceEvents.onInterstitialAdLoadFailedEvent += (IronSourceError error)=>{
			Debug.LogError("IronSrc ads interstitial fail:"+error.getDescription());
			// 加载失败，各国家加载差异
			loadInterstitial();
		};

		//Invoked when Interstitial ad closed and user goes back to the application screen.
		IronSourceEvents.onInterstitialAdClosedEvent += ()=>{
			Debug.Log("IronSrc ads interstitial closed");
			// The next ad is requested and music resumed before the caller's handler runs.
			loadInterstitial(); // 自动加载下一个广告
			Music.instance.resume();
			if(onInterstitialClosed != null)
				onInterstitialClosed();
		};

		//Invoked when Interstitial ad was shown.
		IronSourceEvents.onInterstitialAdShowSucceededEvent += ()=>{
			Debug.Log("IronSrc ads interstitial showed");
		};

		//Invoked when Interstitial ad failed to show.
		IronSourceEvents.onInterstitialAdShowFailedEvent += (IronSourceError error)=>{
			Debug.LogError("IronSrc ads interstitial show failed:"+error.getDescription());
			Music.instance.resume();
		};

		#endregion
	}
	
	public void showInterstitial(){
		if(isInterstitialReady()){
			// Music pauses only when an ad is ready to show; the close and show-failure callbacks resume it.
			Music.instance.pause();
			IronSource.Agent.showInterstitial();
		}
	}

	public bool isInterstitialReady(){
		return IronSource.Agent.isInterstitialReady();
	}

	public void loadInterstitial(){
		IronSource.Agent.loadInterstitial();
	}

	public bool isRewardVideoReady(){
		return IronSource.Agent.isRewardedVideoAvailable();
	}

	/// <summary>
	/// Single-handler slots: the interface setters assign rather than add, so a new handler
	/// replaces the previous one.
	/// </summary>
	public System.Action onRewardVideoClose;
	public System.Action onRewardVideoComplete;
	public System.Action onInterstitialClosed;

	public void showRewardVideo(){
		if(isRewardVideoReady()){
			Music.instance.pause();
			IronSource.Agent.showRewardedVideo();
		}
	}

	/************* RewardedVideo AdUnit Callback Functions *************/

	//Invoked when the user completed the video and should be rewarded. 
	public void RewardedVideoAdRewardedEvent (IronSourcePlacement arg){
		if(onRewardVideoComplete!=null){
			onRewardVideoComplete();
		}
	}

	//Invoked when the RewardedVideo ad view is about to be closed.
	//Your activity will now regain its focus.
	public void RewardedVideoAdClosedEvent () {
		// The caller's close handler runs while music is still paused.
		if(onRewardVideoClose != null){
			onRewardVideoClose();
		}
		Music.instance.resume();
	}
	
	#region Interface
	Action IAdsInterstitialHandle.OnInterstitialClosed {
		get {
			return onInterstitialClosed;
		}
		set {
			onInterstitialClosed = value;
		}
	}
	
	/// <summary>
	/// Not supported: both get and set throw, so callers must not use this property.
	/// </summary>
	Action IAdsInterstitialHandle.OnInterstitialClicked {
		get {
			throw new NotImplementedException("没有此回调");
		}
		set {
			throw new NotImplementedException("没有此回调");
		}
	}
	
	Action IAdsRewardVideoHandle.OnRewardVideoClose {
		get {
			return onRewardVideoClose;
		}
		set {
			onRewardVideoClose=value;
		}
	}
	
	Action IAdsRewardVideoHandle.OnRewardVideoComplete {
		get {
			return onRewardVideoComplete;
		}
		set {
			onRewardVideoComplete = value;
		}
	}
	
	Action IAdsRewardVideoHandle.OnRewardVideoClicked {
		get {
			throw new NotImplementedException("没有此回调");
		}
		set {
			throw new NotImplementedException("没有此回调");
		}
	}

	bool IAdsInterstitialHandle.IsInterstitialLoaded() {
		return isInterstitialReady();
	}
	
	bool IAdsRewardVideoHandle.IsRewardVideoLoaded() {
		return isRewardVideoReady();
	}
	
	void IAdsInterstitialHandle.LoadInterstitial() {
		loadInterstitial();
	}
	
	/// <summary>
	/// sdk 默认自动加载
	/// </summary>
	void IAdsRewardVideoHandle.LoadRewardedVideo() {}
	
	/// <summary>
	/// Returns whether the ad was ready when the show was requested, not confirmation that it was
	/// shown.
	/// </summary>
	bool IAdsInterstitialHandle.ShowInterstitial() {
		bool ready = isInterstitialReady();
		showInterstitial();
		return ready;
	}
	
	bool IAdsRewardVideoHandle.ShowRewardVideo() {
		bool ready = isRewardVideoReady();
		showRewardVideo();
		return ready;
	}
	
	void IAdsInterstitialHandle.DestoryInterstitial() {}
	
	void IAdsRewardVideoHandle.DestoryRewardVideo() {}
	#endregion
}
