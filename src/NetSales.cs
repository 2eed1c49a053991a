/*
 * Fetches the discounts list, saves the raw response through SalesUtil only when the load
 * succeeds, and always invokes the stored callback.
 */
using UnityEngine;
using System;

public class NetSales : NetBase
{

    public void loadData(Action onLoadFinished)
    {
        this.onLoadFinished = onLoadFinished;
        string url = NetManager.SERVER + "discounts";
        loadData(url);
    }

    protected override void finishLoad(int result, string errorCode , string content = "")
    {
        if (result == SUCCESS)
        {
            SalesUtil.saveData(content);
        }
        if (onLoadFinished != null)
        {
            onLoadFinished();
        }
    }
}
