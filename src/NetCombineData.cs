/*
 * Downloads the combined settings payload, asking with platform 1 on Android and 2 otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NetCombineData : NetBase
{	
	public void loadData(Action onLoadFinished) {		
 		this.onLoadFinished = onLoadFinished;
        //data url
        string url = NetManager.SERVER + "combinedata?platform=" + (Application.platform == RuntimePlatform.Android ? 1 : 2);
        loadData(url);
    }

    /// <summary>
    /// Also runs on failure: only success stores the payload, but notifications refresh, the
    /// callback fires and both analytics services log the error code.
    /// </summary>
    protected override void finishLoad (int result, string errorCode, string content = "")
    {
        if (result == NetCombineData.SUCCESS) {
			CombineDataUtils.saveData(content);
        }

        NetNotification.updateNotification();
        if (onLoadFinished != null) {
            onLoadFinished ();
        }

       Dictionary<string, string> customData = new Dictionary<string, string>();
        customData.Add("State", errorCode);
        Umeng.Analytics.Event("121", customData);

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("State", errorCode);
        FacebookUtil.LogAppEvent("clouddata_download", parameters:parameters);
    }
}
