/// <summary>
/// Stores the chosen Skin as an integer under one CPlayerPrefs key, and reads back Classic until a
/// skin is set.
/// </summary>
public static class BaseSkin
{
    const string KEY = "skin";

    public static Skin GetTargetSkin()
    {
        return (Skin)CPlayerPrefs.GetInt(KEY, (int)Skin.Classic);
    }

    public static void ChangeTheme(Skin skin)
    {
        CPlayerPrefs.SetInt(KEY, (int)skin);
    }
}
