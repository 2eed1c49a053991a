/*
 * Buys configured IAPItem entries by index. The item table comes from the inspector or, when that
 * is empty, from the iap_items text resource. BuyProduct calls Store.Buy and waits for its
 * boolean. On false it posts an unpaid record and reports false. On true it credits rubies,
 * records the purchase through CUtils, posts a success record with a Facebook parameter set and a
 * PurchaseEventArgs priced in USD, then reports true.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Purchasing;

[Serializable]
public class IAPItem
{
    public string productID;
    public string statisticsFBID;
    public float price;
    public int rubies;
    public bool removeAds;
}

public class Purchaser : MonoBehaviour
{
    public static Purchaser instance;

    public IAPItem[] iapItems;

    public event Action<bool> onPurchaseResult;

    [Serializable]
    class IAPItemList
    {
        public IAPItem[] items;
    }

    void Awake()
    {
        instance = this;
        if (iapItems == null || iapItems.Length == 0)
        {
            TextAsset data = Resources.Load<TextAsset>("iap_items");
            // The JSON must have a top-level items array that matches IAPItemList.
            if (data != null) iapItems = JsonUtility.FromJson<IAPItemList>(data.text).items;
        }
    }

    public void BuyProduct(int index, string from)
    {
        IAPItem item = iapItems[index];
        // Both posts share this Unix-seconds timestamp, taken before the store call.
        long timeStamps = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("price", item.price.ToString(CultureInfo.InvariantCulture));
        param.Add("from", from ?? string.Empty);

        if (!Store.Buy(item.productID))
        {
            Debug.Log("[Store] purchase failed: " + item.productID + " unpaid");
            param.Add("status", "unpaid");
            PurchasePostManager.postPurhaseData(timeStamps, item.productID, param, from);
            if (onPurchaseResult != null) onPurchaseResult(false);
            return;
        }

        Debug.Log("Purchase succeeded: " + item.productID);
        CurrencyController.CreditBalance(item.rubies, "Purchase_" + item.statisticsFBID);
        CUtils.AddPurchase(item.price, item.removeAds);
        param.Add("status", "success");
        Dictionary<string, object> paramFB = new Dictionary<string, object>();
        paramFB.Add("goods", item.statisticsFBID);
        paramFB.Add("from", from);
        PurchaseEventArgs args = new PurchaseEventArgs(new Product(new ProductDefinition(item.productID), new ProductMetadata((decimal)item.price, "USD")));
        PurchasePostManager.postPurhaseSuccessData(timeStamps, item.productID, param, from, paramFB, args);
        if (onPurchaseResult != null) onPurchaseResult(true);
    }

    public void RestorePurchases()
    {
        Store.Restore();
    }
}
