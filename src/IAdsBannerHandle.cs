/*
 * Contract for banner ads: callbacks for load result, removal and click, plus methods to load,
 * show, hide, reshow, query and destroy.
 */
using System;

interface IAdsBannerHandle
{
		Action<bool> OnBannerLoadResult 
		{
				get;
				set;
		}
	
		Action OnBannerRemoved
		{
				get;
				set;
		}
	
		Action OnBannerClicked 
		{
				get;
				set;
		}

		bool IsBannerLoaded();

		void LoadAndShowBanner();

		void HideBanner();

		void ReshowBanner();

		bool IsBannerShowing();

		void DestoryBanner();
}
