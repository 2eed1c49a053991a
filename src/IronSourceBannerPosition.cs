/// <summary>
/// TOP is 1 and BOTTOM follows as 2, so no member is zero.
/// </summary>
public enum IronSourceBannerPosition
{
		TOP = 1,
		BOTTOM
}
