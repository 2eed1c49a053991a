using UnityEngine;

public class NetWord : NetBase
{
    public const int DATA_TYPE_WORD = 1;
    public const int DATA_TYPE_CHALLENGE = 2;
    const string CACHE_FOLDER_NAME = "cache";
    System.Action onLoadFinished;
    bool isLoading;
    int dataType;
    string requestUrl;

    public void loadData(System.Action onLoadFinished)
    {
        if (isLoading)
        {
            return;
        }
        isLoading = true;
        if (dataType == DATA_TYPE_WORD)
        {
            requestUrl = NetManager.SERVER + "getwordlist";
        }
        else
        {
            requestUrl = NetManager.SERVER + "getchallengewordlist";
        }
        this.onLoadFinished = onLoadFinished;
        base.loadData(requestUrl);
    }

    public void setDataType(int type)
    {
        dataType = type;
    }

    protected override void finishLoad(int result, string errorCode, string content = "")
    {
        if(string.IsNullOrEmpty(content))
        {
            string data = getDataFromLcoal(dataType);
            if (!string.IsNullOrEmpty(data))
            {           
                content = data;
            }
        }
        
        if (dataType == DATA_TYPE_WORD)
        {//关卡   
            if(WordUtil.saveWord(content) == "200")
            {
                if(onLoadFinished != null)
                {
                    onLoadFinished();
                }
            }
        }
        else
        {//挑战模式
            if (ChallengeUtil.saveWord(content) == "200")
            {                
                if (onLoadFinished != null)
                {
                    onLoadFinished();
                }
            }
            else
            {
                DailyChallenge.ForceUpdateData();
            }
        }
        isLoading = false;
    }

    string getDataFromLcoal (int type)
    {
        if(type == DATA_TYPE_WORD)
        {
            return StoreageUtil.readStringData(WordUtil.SAVE_NAME);
        }
        else
        {
            return StoreageUtil.readStringData("challenge");
        }
    }
}
