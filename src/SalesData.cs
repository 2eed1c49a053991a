/*
 * Chooses which discounted ruby packs to offer from purchase history, ad removal and the sale
 * timer, and tracks a win count and the last sales-dialog time. getSalsForShop picks fixed
 * AllSalesList entries by index and tags each with a picture name; the other queries build on its
 * result. Pictures are set on the shared entries themselves, so every holder of an entry sees the
 * last choice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SalesData
{

    /// <summary>
    /// sales list for shop and main page.
    /// </summary>
    private static List<Sales> salesList = null;

    /// <summary>
    /// latest buy sales product
    /// </summary>
    private static List<Sales> salesPurchasedList = null;

    /// <summary>
    /// sales for first level user : $2.99 + $1.99
    /// </summary>
    private static Sales firstLevelSale = null;

    private static readonly System.Object lockHelper = new object();

    public class Sales
    {
        public int commodityIDIndex;
        public int currentRubyCount;
        public int originalRubyCount;
        public float originalPrice;
        public float presentPrice;
        public string picture;

        /// <summary>
        /// The argument order puts original count before current count, unlike the field order.
        /// </summary>
        public Sales(int cId, int oCount, int cCount, float oPrice, float pPrice)
        {
            this.commodityIDIndex = cId;
            this.originalRubyCount = oCount;
            this.currentRubyCount = cCount;
            this.originalPrice = oPrice;
            this.presentPrice = pPrice;
        }

        /// <summary>
        /// Returns the same instance so the call can be chained inside result.Add.
        /// </summary>
        public Sales setPicture(string pic)
        {
            this.picture = pic;
            return this;
        }

        /// <summary>
        /// 获取折扣
        /// </summary>
        public int getDiscountRate()
        {
            // Percent off, truncated: 2.99 down to 1.99 gives 1.00/2.99*100 = 33.4, so 33.
            return (int)((originalPrice - presentPrice) / originalPrice * 100);
        }
    }

    /// <summary>
    /// only 1.99 - 720
    /// </summary>
    public static Sales getFirstLevelSaleNoAds()
    {
        // Index 0 is commodity 0: 720 rubies for 1.99 instead of 360 for 2.99.
        return AllSalesList[0];
    }

    /// <summary>
    /// 有符合条件的优惠产品
    /// </summary>
    /// <returns></returns>
    public static bool hasSalsProduct()
    {
        List<Sales> list = getSalsForShop();
        return ((list != null) && list.Count > 0);
    }

    public static List<Sales> getSalsForShop()
    {
        List<Sales> result = new List<Sales>();
        // An unset timer also counts as outdated, so this branch must come before the next one to
        // catch it.
        if (!CUtils.IsBuyItem() && (Prefs.salesEndTime == 0 || !SalesTask.isOutDate()))
        {
            result.Add(AllSalesList[0].setPicture("720_s_ads"));
            result.Add(AllSalesList[1].setPicture("2920_s_ads"));
            return result;
        }
        if (!CUtils.IsBuyItem() && SalesTask.isOutDate())
        {
            result.Add(AllSalesList[1].setPicture("2920_l_ads"));
            return result;
        }

        // Buyers under 4.99 get the 1380 and 2920 packs, the commodity chosen by whether ads are
        // removed.
        if (CUtils.IsBuyItem() && CUtils.GetMaxPurchaser() < 4.99f && !CUtils.IsAdsRemoved())
        {
            result.Add(AllSalesList[3].setPicture("1380_s_ads"));
            result.Add(AllSalesList[1].setPicture("2920_s_ads"));
            return result;

        }
        if (CUtils.IsBuyItem() && CUtils.GetMaxPurchaser() < 4.99f && CUtils.IsAdsRemoved())
        {
            result.Add(AllSalesList[4].setPicture("1380_s"));
            result.Add(AllSalesList[2].setPicture("2920_s"));
            return result;
        }
        // This branch catches 4.99 up to 9.99, so the next one only applies from 9.99 up to 19.99,
        // and the last from 19.99 up to 49.99.
        if (CUtils.IsBuyItem() && CUtils.GetMaxPurchaser() >= 4.99f && CUtils.GetMaxPurchaser() < 9.99f)
        {
            result.Add(AllSalesList[2].setPicture("2920_l"));
            return result;
        }

        if (CUtils.IsBuyItem() && CUtils.GetMaxPurchaser() >= 4.99f && CUtils.GetMaxPurchaser() < 19.99f)
        {
            result.Add(AllSalesList[5].setPicture("6580_l"));
            return result;
        }
        if (CUtils.IsBuyItem() && CUtils.GetMaxPurchaser() >= 4.99f && CUtils.GetMaxPurchaser() < 49.99f)
        {
            result.Add(AllSalesList[6].setPicture("18180_l"));
            return result;
        }

        // A largest purchase of 49.99 or more matches nothing and gives an empty list.
        return result;
    }

    /// <summary>
    /// 弹窗时使用,取第一个优惠产品并换成大图
    /// </summary>
    /// <returns></returns>
    public static Sales getSalsForLoopDialog()
    {
        Sales result = null;
        List<Sales> list = SalesData.getSalsForShop();
        if (list != null && list.Count > 0)
        {
            result = list[0];
            // Commodities 0, 13 and 14 switch to a large picture; this changes the shared entry
            // until getSalsForShop sets it again.
            if (result.commodityIDIndex == 0)
            {
                result.setPicture("720_l_ads");
            }
            else if (result.commodityIDIndex == 13)
            {
                result.setPicture("1380_l_ads");
            }
            else if (result.commodityIDIndex == 14)
            {
                result.setPicture("1380_l");
            }
        }
        return result;
    }

    private static List<Sales> AllSalesList = new List<Sales>(){
    new Sales(0,360,720,2.99f,1.99f),
    new Sales(1,1820,2920,9.99f,9.99f),
    new Sales(2,1820,2920,9.99f,9.99f),
    new Sales(13,910,1380,4.99f,9.99f),
    new Sales(14,910,1380,4.99f,9.99f),
    new Sales(15,3640,6580,19.99f,19.99f),
    new Sales(16,9090,18180,49.99f,49.99f)};

    private static int continueWinCount = 0;

    /// <summary>
    /// The source tag is the challenge variant when MainController exists and is not in normal
    /// state; returns whether a dialog was shown.
    /// </summary>
    public static bool showSalesDialogForNoCoins()
    {
        if (hasSalsProduct())
        {
            if (MainController.instance != null && !MainController.isNormalState())
            {
                DialogController.instance.ShowDialog(DialogType.SalesPromotion, DialogShow.REPLACE_CURRENT, DialogFrom.No_coin_Challenge_promotion.ToString());
            }
            else
            {
                DialogController.instance.ShowDialog(DialogType.SalesPromotion, DialogShow.REPLACE_CURRENT, DialogFrom.No_coin_promotion.ToString());
            }
            return true;
        }
        return false;
    }

    public static void win()
    {
        continueWinCount++;
    }

    public static void clearContinueWinCount()
    {
        continueWinCount = 0;
    }

    public static int getContinueWinCount()
    {
        return continueWinCount;
    }

    /// <summary>
    /// 弹出SalesPromotion后保存相关信息
    /// </summary>
    public static void saveSalesDialogInfo()
    {
        // Stores the local time as ticks and restarts the win count.
        Prefs.lastSalesDialogShowTime = System.DateTime.Now.Ticks;
        clearContinueWinCount();
    }
}
