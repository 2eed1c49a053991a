/*
 * Contract for rewarded video ads: close, completion and click callbacks, plus load, show, query
 * and destroy methods.
 */
using System;

interface IAdsRewardVideoHandle
{
		Action OnRewardVideoClose
		{
				get;
				set;
		}
	
		Action OnRewardVideoComplete
		{
				get;
				set;
		}
	
		Action OnRewardVideoClicked
		{
				get;
				set;
		}
	
		bool IsRewardVideoLoaded();

		void LoadRewardedVideo();

		bool ShowRewardVideo();

		void DestoryRewardVideo();
}
