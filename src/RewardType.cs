/// <summary>
/// None, RemoveAds and Currency, valued 0 to 2; None is the default.
/// </summary>
public enum RewardType 
{
	
	None,
	RemoveAds,
	Currency,
}
