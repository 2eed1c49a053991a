/// <summary>
/// Holds one shared static string, pageFrom, which starts as "0".
/// </summary>
public static class WorldController
{
    public static string pageFrom = "0";
}
