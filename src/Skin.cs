/// <summary>
/// Three skins, Classic, Ancient and Cosy, valued 0 to 2.
/// </summary>
public enum Skin 
{
	Classic,
	Ancient,
	Cosy,
}
