/*
 * Contract for interstitial ads: close and click callbacks, plus load, show, query and destroy
 * methods.
 */
using System;

interface IAdsInterstitialHandle 
{
		Action OnInterstitialClosed
		{
				get;
				set;
		}
	
		Action OnInterstitialClicked
		{
				get;
				set;
		}
	
		bool IsInterstitialLoaded();

		void LoadInterstitial();

		bool ShowInterstitial();

		void DestoryInterstitial();
}
