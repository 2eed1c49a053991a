/*
 * Main shop that lists ruby packs with localized prices, toggles no-ads items and hosts the sales
 * area. Start subscribes to purchase results, hides restore off iPhone and logs the open with its
 * origin. It then sizes and zero-scales the score items, picks product indices for the price
 * labels, and has SalesShopHelper fill the sales. A successful purchase closes the shop. Close
 * unsubscribes and, for a no-coins origin, may lead into a challenge or sales prompt.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ZKWCryptoPlayerPrefs;

public class ShopDialog : Dialog
{
    public GameObject restore;
    public GameObject[] shopItems;
    public GameObject[] noAdsItems;

    /// <summary>
    /// Shared across dialogs: purchase paths here, in SalesDialog and in SalesPromotionDialog set
    /// it to true just before buying.
    /// </summary>
    public static bool isUserAction;

    public GameObject rubyObject;

    public List<GameObject> ScoreItems;

    public GameObject ScorePanel;

    public GameObject[] PriceItems;

    public SalesShopHelper salesShopHelper;

    private List<int> ipaIndexForList;

    protected override void Start()
    {
        base.Start();

        Purchaser.instance.onPurchaseResult += this.onPurchaseResult;

        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            restore.SetActive(false);
        }

        Dictionary<string, string> eventObject = new Dictionary<string, string>();
        eventObject.Add("From", from);
        Umeng.Analytics.Event("15", eventObject);

        //facebook
        Dictionary<string, object> properties = new Dictionary<string, object>();
        properties.Add("From", from);
        FacebookUtil.LogAppEvent("shop", null, properties);
        //facebook

        setAds();

        // 重新 Score 購物欄位高度 - Refer to SC - Editor RectTransform.rect fetch real height / width (In Canvas rather than Units)
        Rect rect = this.ScorePanel.GetComponent<RectTransform>().rect;
        for (int i = 0; i < ScoreItems.Count; ++i)
        {
            RectTransform tr = ScoreItems[i].GetComponent<RectTransform>();
            // Each item gets a sixth of the panel height in canvas units, so a 600-high panel
            // gives 100 per row. A zero scale keeps the items invisible until something scales
            // them up.
            tr.sizeDelta = new Vector2(tr.sizeDelta.x, rect.height / 6);

            // 重設 Score 購物車 Item 得一位做動畫
            Transform tf = ScoreItems[i].GetComponent<Transform>();
            tf.localScale = Vector3.zero;
        }


        //初始化ipaindex,送金币的索引

        if (!CUtils.IsAdsRemoved())
        {
            // Both lists share their first two entries. With ads removed the last four point at
            // items 9 to 12, so position 2 shows and buys item 9 instead of 5. Labels and
            // OnBuyProduct read through this list, so neither may pass more than six positions.
            ipaIndexForList= new List<int>() { 3, 4, 5, 6, 7, 8 };
        }
        else
        {
            ipaIndexForList = new List<int>() { 3, 4, 9, 10, 11, 12 };
        }

        for (int i=0;i<PriceItems.Length;i++)
        {
            PriceItems[i].SetText(
                CurrencyConverter.getLocalizedPrice(
                    Purchaser.instance.iapItems[ipaIndexForList[i]].productID));
        }

        if (salesShopHelper!=null)
        {
            salesShopHelper.initSales(from);
        }

    }

    private void onPurchaseResult(bool success)
    {
        if(success)
        {
            Close();
        }
    }

    void setAds()
    {
        if (!CUtils.IsAdsRemoved())
        {
            if (noAdsItems != null)
            {
                for (int i = 0; i < noAdsItems.Length; ++i)
                {
                    noAdsItems[i].SetActive(true);
                }
            }
        }
        else
        {
            if (noAdsItems != null)
            {
                for (int i = 0; i < noAdsItems.Length; ++i)
                {
                    noAdsItems[i].SetActive(false);
                }
            }
        }
    }

    public override void Close()
    {
        base.Close();

        Purchaser.instance.onPurchaseResult -= this.onPurchaseResult;

        if (DialogFrom.NoCoins.ToString().Equals(from) || DialogFrom.NoCoins_Challenge.ToString().Equals(from))
        {
            //  这个while循环很诡异，是为了把表达式放到while里面写才这么写的，
            // 正常写法是表达式直接放到 if ()里面得判断
            while (true)
            {
                // 获得这d一个挑战单
                string date = NetManager.getDayTime();
                Challenge todayChallenge = ChallengeUtil.getWordList().items.Find((x) => { return x.date == date; });

                // This branch needs the NoCoins origin, levelInTotal at least dailyChallengeLevel,
                // no guide shown yet today, a challenge for the server day, and challenge progress
                // below that challenge's count. Showing the guide stores the time and skips the
                // sales check.
                if (DialogFrom.NoCoins.ToString().Equals(from)
                && Prefs.levelInTotal > CombineDataUtils.getSettingsUserPath().dailyChallengeLevel - 1)
                {
                    if (new DateTime(Prefs.lastDailyChallengeGuideShowTime).Date != DateTime.Today 
                    && todayChallenge != null
                        && Prefs.getChallengeLevel() < todayChallenge.challenges.Count)
                    {
                        DialogController.instance.ShowDialog(
                        DialogType.ChallengeCoin, DialogShow.REPLACE_CURRENT,
                        string.Empty);

                        Prefs.lastDailyChallengeGuideShowTime = DateTime.Now.Ticks;
                        break;
                    }
                }

                //来自预购后的【没金币了】
                if (new DateTime(Prefs.lastSalesDialogShowTime).Date != DateTime.Today && SalesData.showSalesDialogForNoCoins())
                {
                    SalesData.saveSalesDialogInfo();
                    break;
                }

                break;

            }
        }

    }

    public void OnBuyProduct(int index)
    {
        // Indices past shopItems still buy, but do not set the current shop item.
        if (index<shopItems.Length)
        {
            CurrencyBallance.instance.setCurrentShopItem(shopItems[index]);
        }
        ShopDialog.isUserAction = true;

        Sound.instance.PlayButton(Sound.Button.Default);
        Purchaser.instance.BuyProduct(ipaIndexForList[index], from);
    }

    public void onRestore()
    {
        Purchaser.instance.RestorePurchases();
    }
}
