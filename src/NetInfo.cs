/// <summary>
/// Minimal reply shape read by NetBase, taking only the code and msg fields from the server JSON.
/// </summary>
public class NetInfo
{
    public string code;
    public string msg;
}
