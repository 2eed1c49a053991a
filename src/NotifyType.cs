/// <summary>
/// None plus four normal and two important kinds, valued 0 to 6.
/// </summary>
public enum NotifyType
{
	None,
	Normal_1,
	Normal_2,
	Normal_3,
	Normal_4,
	Important_1,
	Important_2,
}
