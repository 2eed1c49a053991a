/*
 * Presents a looping ruby pack promotion, with one wording for players who ran out of rubies and
 * another for a general sale. Start subscribes to purchase results and loads the sale from
 * SalesData.getSalsForLoopDialog. It then fills the title, bonus text, picture and localized
 * price, and caches level and pack for analytics. Each click logs a promotion_page event and then
 * buys the sale's product, opens the shop with an origin derived from this dialog's origin, or
 * closes. Close unsubscribes before closing the base dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SalesPromotionDialog : Dialog
{
    private string level;
    private string pack;
    private bool shortOfRuby;
    private SalesData.Sales sales;

    public Text textTitle;
    public Text textDesc;

    public Image image;
    public Text textPrice;

    protected override void Start()
    {
        base.Start();

        Purchaser.instance.onPurchaseResult += this.onPurchaseResult;

        level = StatisticsUtil.getCurrentLevel();
        sales = SalesData.getSalsForLoopDialog();
        // The two no-coin origins select the short-of-rubies wording and a smaller title font. Any
        // other origin, including an empty one, gets the general sale wording.
        if (from == DialogFrom.No_coin_Challenge_promotion.ToString() || from == DialogFrom.No_coin_promotion.ToString())
        {
            shortOfRuby = true;
        }
        else
        {
            shortOfRuby = false;
        }

        string title;
        string description;

        if (shortOfRuby)
        {
            title = "Rubies are not enough ?";
            description = "Buy this best value pack now to get <color=#06b523ff>{0} more</color> rubies.";
            textTitle.fontSize = 45;
        }
        else
        {
            title = "Pack On Sale";
            description = "Buy this pack now to get <color=#06b523ff>{0} more</color> rubies.";
            textTitle.fontSize = 50;
        }
        textTitle.text = title;
        // The bonus is the difference of the two ruby counts: a pack with 1200 current and 1000
        // original rubies shows "200 more".
        textDesc.text = string.Format(description, sales.currentRubyCount - sales.originalRubyCount);

        // The sprite is looked up by the sale's picture name under a Sales folder in Resources.
        image.sprite = Resources.Load<Sprite>("Sales/" + sales.picture);

        textPrice.SetText(CurrencyConverter.getLocalizedPrice(Purchaser.instance.iapItems[sales.commodityIDIndex].productID));

        // Caching the pack ID here ties every reported event to the same product whose price is
        // displayed.
        pack = Purchaser.instance.iapItems[sales.commodityIDIndex].statisticsFBID;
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
        Purchaser.instance.onPurchaseResult -= this.onPurchaseResult;
        base.Close();
    }

    public void OnCloseClick()
    {
        ReportEvent("close");
        Close();
    }

    public void OnPurchaseClick()
    {
        ReportEvent("buy");
        Sound.instance.PlayButton(Sound.Button.Default);
        CurrencyBallance.instance.setCurrentShopItem(null);
        ShopDialog.isUserAction = true;

        Purchaser.instance.BuyProduct(sales.commodityIDIndex, from);
    }

    public void GoToShop()
    {
        ReportEvent("shop");

        // Each no-coin origin maps to its matching shop origin, and anything else reaches the shop
        // as PromotionLoopShop.
        string showFrom;
        if (from == DialogFrom.No_coin_Challenge_promotion.ToString())
        {
            showFrom = DialogFrom.No_coin_Challenge_promotionShop.ToString();
        }
        else if (from == DialogFrom.No_coin_promotion.ToString())
        {
            showFrom = DialogFrom.No_coin_promotionShop.ToString();
        }
        else
        {
            showFrom = DialogFrom.PromotionLoopShop.ToString();
        }

        DialogController.instance.ShowDialog(
        DialogType.Shop, DialogShow.REPLACE_CURRENT,
        showFrom);
    }

    private void ReportEvent(string click)
    {
        Dictionary<string, object> properties = new Dictionary<string, object>();
        properties.Add("click", click);
        properties.Add("from", from);
        properties.Add("level", level);
        properties.Add("pack", pack);
        FacebookUtil.LogAppEvent("promotion_page", null, properties);
    }

    /// <summary>
    /// Fetches the dialog instance registered for this origin, sets its shortOfRuby field, and
    /// shows it in place of the current dialog.
    /// </summary>
    public static void ShowDialog(string from, bool shortOfRuby)
    {
        SalesPromotionDialog dlg = (SalesPromotionDialog)DialogController.instance.GetDialog(DialogType.SalesPromotion, from);
        dlg.shortOfRuby = shortOfRuby;

        DialogController.instance.ShowDialog(
            dlg,
            DialogShow.REPLACE_CURRENT);
    }
}
