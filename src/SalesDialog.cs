/*
 * Shows one timed sale offer with a localized price and a countdown, and lets the player buy it,
 * open the shop, or close. Start subscribes to purchase results, caches the current level and
 * takes the sale from SalesData.getFirstLevelSaleNoAds before starting the countdown. That sale's
 * commodity index drives the price, the purchase and the analytics pack field. A successful
 * purchase closes the dialog, and Close removes the purchase handler.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SalesDialog : Dialog
{
    public GameObject price;
    public Text timeText;
    public Text titleText;
    public Sprite timeBg2;
    public Image countDownBg;
    public Image countDownBg1;
    public Image salesImg;

    private SalesTask salesTask;
    private SalesData.Sales sale;
    private string level;

    protected override void Start()
    {
        base.Start();
        Purchaser.instance.onPurchaseResult += this.onPurchaseResult;
        level = StatisticsUtil.getCurrentLevel();

        sale = SalesData.getFirstLevelSaleNoAds();
        price.SetText(CurrencyConverter.getLocalizedPrice(Purchaser.instance.iapItems[sale.commodityIDIndex].productID));

        startCountDown();
    }
    private void startCountDown()
    {
        // The test means levelInTotal is at least newThirdPromoteLevel. With a threshold of 30,
        // level 30 already gets the alternate countdown background, white timer text and the new
        // title.
        if (Prefs.levelInTotal > CombineDataUtils.getSettingsUserPath().newThirdPromoteLevel - 1)
        {
            countDownBg.enabled = true;
            countDownBg1.enabled = false;
            timeText.color = Color.white;
            titleText.text = "Special Offer";
        }

        // The added SalesTask reports formatted time strings through timerCallBack, and
        // refreshtTime writes each one into the timer text.
        salesTask = gameObject.AddComponent<SalesTask>();
        salesTask.timerCallBack += refreshtTime;
    }

    private void refreshtTime(string time)
    {
        timeText.text = time;
    }

    private void onPurchaseResult(bool success)
    {
        if (success)
        {
            Close();
        }
    }

    public override void Close()
    {
        base.Close();
        Purchaser.instance.onPurchaseResult -= this.onPurchaseResult;
    }

    public void OnCloseClick()
    {
        ReportEvent("close");
        hide();
    }

    public void OnBuyClick()
    {
        ReportEvent("buy");
        Sound.instance.PlayButton(Sound.Button.Default);
        CurrencyBallance.instance.setCurrentShopItem(null);
        ShopDialog.isUserAction = true;

        Purchaser.instance.BuyProduct(sale.commodityIDIndex, from);
    }
    /// <summary>
    /// Only a Promotion7Buy origin is passed on to the shop as Promotion7. Every other origin,
    /// including an empty one, is passed on as Promotion52.
    /// </summary>
    public void OnGotoShopClick()
    {
        ReportEvent("shop");
        //这里弹出商店，记录promotion页面from=>shop，clicked=shoppage
        DialogController.instance.ShowDialog(DialogType.Shop, DialogShow.REPLACE_CURRENT,from==DialogFrom.Promotion7Buy.ToString()? DialogFrom.Promotion7.ToString() : DialogFrom.Promotion52.ToString());

    }

    private void hide()
    {
        Close();
    }

    private void ReportEvent(string click)
    {
        //统计clicked选项点击ui，from从哪来，level在哪个level点击的，pack当前活动包的类型
        Dictionary<string, object> properties = new Dictionary<string, object>();
        properties.Add("click", click);
        properties.Add("from", from);
        properties.Add("level", level);
        // The pack field is read from the sale's IAP item each time an event is reported.
        properties.Add("pack", Purchaser.instance.iapItems[sale.commodityIDIndex].statisticsFBID);
        FacebookUtil.LogAppEvent("promotion_page", null, properties);
    }
}
