/*
 * Banner sizes numbered 1 to 5; TABLET_BANNER is marked Obsolete.
 */
using System;

public enum IronSourceBannerSize
{
		BANNER = 1,
		LARGE_BANNER,
		RECTANGLE_BANNER,
		[Obsolete]
		TABLET_BANNER,
		SMART_BANNER
}
