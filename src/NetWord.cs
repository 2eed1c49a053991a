/*
 * NetBase loader for word data; the constants below include the value NetManager passes to
 * setDataType for the challenge word instance.
 */
using UnityEngine;

public partial class NetWord : NetBase
{
    public const int DATA_TYPE_WORD = 1;
    public const int DATA_TYPE_CHALLENGE = 2;
    const string CACHE_FOLDER_NAME = "cache";
    System.Action onLoadFinished;
    bool isLoading;
    string requestUrl;

}
