/*
 * Exercises the shop, sales and promotion dialogs and the offer rules behind them. Each UI test
 * builds the dialog prefabs with Scene, opens one through DialogController with Show, then drives
 * clicks and frames and checks widget state, the captured Output log, the currency balance and
 * Prefs. Earlier purchases are simulated with Bought, which records prices through
 * CUtils.AddPurchase. Buys made without Store.PayNext are expected to log an unpaid failure and
 * leave the dialog open. Countdown tests set Prefs.salesEndTime relative to Now and read the text
 * that SalesTask passes to its timer callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopSalesTests : GameTest
{
    /// <summary>
    /// Parents the new object under parent, so hierarchy lookups such as transform.Find and
    /// GetComponentsInChildren reach it.
    /// </summary>
    static GameObject Go(string name, GameObject parent)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent.transform);
        return g;
    }

    static T Add<T>(string name, GameObject parent) where T : Component => Go(name, parent).AddComponent<T>();

    /// <summary>
    /// Gives the offer its salesIcon child, because tests identify which offer was picked by
    /// reading salesIcon.sprite.name.
    /// </summary>
    static PromoteSales Offer(string name, GameObject parent)
    {
        var p = Add<PromoteSales>(name, parent);
        p.salesIcon = Add<Image>("Icon", p.gameObject);
        return p;
    }

    // The scene: purchaser, dialog controller and the dialog prefabs, wired as the Inspector holds them.
    static void Scene()
    {
        new GameObject("Store").AddComponent<Purchaser>();
        var root = new GameObject("Prefabs");
        // An inactive root keeps the prefab components from waking while they sit in the scene;
        // each child stays activeSelf, so the dialogs the controller creates from them come up
        // active.
        root.SetActive(false);

        var shop = Add<ShopDialog>("Shop", root);
        var s = shop.gameObject;
        shop.restore = Go("Restore", s);
        shop.ScorePanel = Go("ScorePanel", s);
        // The panel is 1200 high and holds two rows; after the shop opens, the first test expects
        // each row to be 200 high with zero scale.
        shop.ScorePanel.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 1200);
        shop.ScoreItems = new List<GameObject> { Go("Row0", shop.ScorePanel), Go("Row1", shop.ScorePanel) };
        shop.noAdsItems = new[] { Go("NoAds", s) };
        shop.shopItems = new[] { Go("Slot0", s) };
        // Six price texts, one per shop slot; slot i is later expected to show the i-th price from
        // $0.99 up to $49.99.
        shop.PriceItems = Enumerable.Range(0, 6).Select(i => Add<Text>("Price" + i, s).gameObject).ToArray();
        // The sales area has two layouts: the Big offer alone, or the pair container with Offer1
        // and Offer2. The countdown text sits under countDownObject so it can be hidden as a unit.
        var h = shop.salesShopHelper = Add<SalesShopHelper>("SalesArea", s);
        var big = Offer("Big", h.gameObject);
        h.promoteSalesBig = big.gameObject;
        h.salesObject = Go("Pair", h.gameObject);
        h.pSales1 = Offer("Offer1", h.salesObject);
        h.pSales2 = Offer("Offer2", h.salesObject);
        h.countDownObject = Go("CountDown", h.gameObject);
        h.timeObject = Add<Text>("Time", h.countDownObject);
        h.PriceSale1 = Add<Text>("SalePrice1", h.salesObject).gameObject;
        h.PriceSale2 = Add<Text>("SalePrice2", h.salesObject).gameObject;
        // SalePrice3 sits on the Big offer and the other two sit on the pair, so hiding either
        // layout also hides its prices.
        h.PriceSale3 = Add<Text>("SalePrice3", big.gameObject).gameObject;

        var promo = Add<SalesPromotionDialog>("SalesPromotion", root);
        promo.textTitle = Add<Text>("Title", promo.gameObject);
        promo.textDesc = Add<Text>("Desc", promo.gameObject);
        promo.image = Add<Image>("Image", promo.gameObject);
        promo.textPrice = Add<Text>("Price", promo.gameObject);

        var sales = Add<SalesDialog>("Sales", root);
        sales.price = Add<Text>("Price", sales.gameObject).gameObject;
        sales.timeText = Add<Text>("Time", sales.gameObject);
        sales.titleText = Add<Text>("Title", sales.gameObject);
        // Preset so the sales test can see the dialog replace it with its own title.
        sales.titleText.text = "Limited Offer";
        sales.countDownBg = Add<Image>("Bg", sales.gameObject);
        // Starts disabled so the test can see the dialog enable it.
        sales.countDownBg.enabled = false;
        sales.countDownBg1 = Add<Image>("Bg1", sales.gameObject);

        Add<BuyAdsDialog>("BuyAds", root);
        Add<ChallengeCoinDialog>("ChallengeCoin", root);
        // The order here is shop, promotion, sales, buy-ads, challenge-coin. The last two are
        // found by name because no reference to them was kept.
        Make<DialogController>("Dialogs").baseDialogs = new[] { s, promo.gameObject, sales.gameObject, root.transform.Find("BuyAds").gameObject, root.transform.Find("ChallengeCoin").gameObject };
    }

    /// <summary>
    /// Replaces whatever is showing and tags the dialog with its origin, then waits two frames
    /// before reading current. The cast throws if a different dialog type ends up current.
    /// </summary>
    static T Show<T>(DialogType type, string from) where T : Dialog
    {
        DialogController.instance.ShowDialog(type, DialogShow.REPLACE_CURRENT, from);
        Engine.Frames(2);
        return (T)DialogController.instance.current;
    }

    static string Txt(GameObject g) => g.GetComponent<Text>().text;

    /// <summary>
    /// Whole seconds since 1970 on the local clock; tests compare this against Prefs.salesEndTime.
    /// </summary>
    static long Now => (long)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;

    /// <summary>
    /// Takes comma-separated prices parsed with the invariant culture, and only the last one
    /// carries the ads-removed flag. For example, "0.99,2.99" with true records 0.99 without the
    /// flag and 2.99 with it. An empty string records nothing because empty entries are dropped.
    /// </summary>
    static void Bought(string prices, bool adsRemoved = false)
    {
        var ps = prices.Split(',', StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < ps.Length; i++) CUtils.AddPurchase(float.Parse(ps[i], System.Globalization.CultureInfo.InvariantCulture), adsRemoved && i == ps.Length - 1);
    }

    // Today's challenge, added to the word list when the shipped data has none for today.
    static Challenge Today()
    {
        var words = ChallengeUtil.getWordList();
        var today = words.items.Find(x => x.date == NetManager.getDayTime());
        // The new entry borrows the first entry's challenges, so the word list must hold at least
        // one entry.
        if (today == null) words.items.Add(today = new Challenge { date = NetManager.getDayTime(), challenges = words.items[0].challenges });
        return today;
    }

    [Fact]
    public void ShopShowsPricesAndOffersAndStaysOpenWhenUnpaid()
    {
        Scene();
        // Level 5 keeps the ChallengeCoin offer out of the way, so closing the shop leads to
        // SalesPromotion.
        Prefs.levelInTotal = 5;
        var shop = Show<ShopDialog>(DialogType.Shop, "NoCoins");
        Assert.Contains("[Umeng] Event: 15 {From=NoCoins}", Output);
        Assert.Contains("[FacebookEvent] shop {From=NoCoins}", Output);
        Assert.False(shop.restore.activeSelf);
        Assert.All(shop.ScoreItems, r =>
        {
            Assert.Equal(200, r.GetComponent<RectTransform>().sizeDelta.y);
            Assert.Equal(Vector3.zero, r.transform.localScale);
        });
        Assert.True(shop.noAdsItems[0].activeSelf);
        Assert.Equal("$0.99 $2.99 $4.99 $9.99 $19.99 $49.99", string.Join(" ", shop.PriceItems.Select(Txt)));
        var h = shop.salesShopHelper;
        Assert.True(h.salesObject.activeSelf);
        Assert.False(h.promoteSalesBig.activeSelf);
        Assert.Equal("$1.99 $9.99", Txt(h.PriceSale1) + " " + Txt(h.PriceSale2));
        Assert.Equal("720_s_ads", h.pSales1.salesIcon.sprite.name);

        // Slot 2 while ads still show buys the no-ads variant. With no PayNext, that buy fails as
        // unpaid and the shop stays current.
        shop.OnBuyProduct(2);
        shop.onRestore();
        Engine.Frames(2);
        Assert.Contains("[Store] purchase failed: ruby910_noads unpaid", Output);
        Assert.Contains("[Store] restore purchases", Output);
        Assert.True(shop != null && DialogController.instance.current == shop);
        Assert.False(CUtils.IsBuyItem());

        shop.Close();
        Engine.Frame();
        // Destroyed Unity objects compare equal to null, which is how these tests detect that a
        // dialog closed.
        Assert.True(shop == null);
        Assert.IsType<SalesPromotionDialog>(DialogController.instance.current);
    }

    [Theory]
    [InlineData(false, "Android", 2, "ruby910_noads")]
    [InlineData(false, "Android", 5, "ruby9090_noads")]
    [InlineData(true, "Android", 2, "ruby910")]
    [InlineData(true, "IPhonePlayer", 5, "ruby9090")]
    [InlineData(true, "IPhonePlayer", 0, "ruby120")]
    public void ShopSlotsBuyTheNoAdsItemsOnlyWhileAdsShow(bool adsRemoved, string platform, int slot, string product)
    {
        // Sets the platform for the run; the restore button is expected only on IPhonePlayer.
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", platform);
        Scene();
        // With ads removed, one flagged 0.99 purchase is recorded; otherwise the empty string
        // records nothing.
        Bought(adsRemoved ? "0.99" : "", adsRemoved);
        var shop = Show<ShopDialog>(DialogType.Shop, "Home");
        Assert.Equal(!adsRemoved, shop.noAdsItems[0].activeSelf);
        Assert.Equal(platform == "IPhonePlayer", shop.restore.activeSelf);
        Assert.Equal(new[] { "$0.99", "$2.99", "$4.99", "$9.99", "$19.99", "$49.99" }[slot], Txt(shop.PriceItems[slot]));
        shop.OnBuyProduct(slot);
        // While ads show, slots 2 and 5 buy their _noads products. Once ads are removed, the same
        // slots buy the plain products.
        Assert.Contains("purchase failed: " + product + " unpaid", Output);
    }

    [Theory]
    [InlineData(DialogType.Shop)]
    [InlineData(DialogType.Sales)]
    [InlineData(DialogType.SalesPromotion)]
    public void PaidPurchaseCreditsAndClosesTheDialog(DialogType type)
    {
        Scene();
        var dialog = Show<Dialog>(type, "Home");
        int before = CurrencyController.GetBalance();
        // Makes the next purchase succeed, so the dialog credits the balance and closes.
        Store.PayNext();
        if (dialog is ShopDialog shop) shop.OnBuyProduct(0);
        else if (dialog is SalesDialog sales) sales.OnBuyClick();
        else ((SalesPromotionDialog)dialog).OnPurchaseClick();
        Engine.Frame();
        Assert.True(dialog == null);
        // Shop slot 0 credits 120. The sales and promotion packs credit 720 and also remove ads,
        // which the next assertion checks.
        Assert.Equal(before + (type == DialogType.Shop ? 120 : 720), CurrencyController.GetBalance());
        Assert.True(CUtils.IsBuyItem());
        Assert.Equal(type != DialogType.Shop, CUtils.IsAdsRemoved());
    }

    // Closing the shop after visits: ChallengeCoin (NoCoins, from level 10, today's challenge unfinished)
    // or SalesPromotion (an offer exists), each at most once a day.
    [Theory]
    [InlineData(12, "NoCoins", "", "ChallengeCoin SalesPromotion -")]
    [InlineData(5, "NoCoins", "", "SalesPromotion - -")]
    [InlineData(12, "NoCoins_Challenge", "", "SalesPromotion - -")]
    [InlineData(12, "NoCoins", "49.99", "ChallengeCoin - -")]
    [InlineData(12, "Home", "", "- - -")]
    public void ClosingAfterNoCoinsOffersChallengeOrSalesOnceADay(int level, string from, string bought, string offered)
    {
        Scene();
        Prefs.levelInTotal = level;
        // A 49.99 purchase leaves no sales offer (see the last row of
        // OffersFollowThePurchaseHistory), so SalesPromotion cannot appear in that row.
        Bought(bought);
        Today();
        var seen = new List<string>();
        // Three open-and-close rounds. Each round records the dialog that became current after the
        // shop closed, or "-" if none did. For example, "ChallengeCoin SalesPromotion -" means
        // round one offered the challenge, round two the sale, and round three nothing.
        for (int i = 0; i < 3; i++)
        {
            Show<ShopDialog>(DialogType.Shop, from).Close();
            Engine.Frames(2);
            var next = DialogController.instance.current;
            seen.Add(next == null ? "-" : next.dialogType.ToString());
            // Closes the offered dialog so the next round starts with nothing current.
            if (next != null) next.Close();
            Engine.Frame();
        }
        Assert.Equal(offered, string.Join(" ", seen));
    }

    [Fact]
    public void ChallengeCoinIsNotOfferedWhenTodaysChallengeIsDone()
    {
        Scene();
        Prefs.levelInTotal = 12;
        // Marks every challenge of today as done, which rules the ChallengeCoin offer out.
        Prefs.SetChallengeLevel(Today().challenges.Count);
        Show<ShopDialog>(DialogType.Shop, "NoCoins").Close();
        Engine.Frame();
        Assert.IsType<SalesPromotionDialog>(DialogController.instance.current);
    }

    [Fact]
    public void ShopSalesAreaCountsDownAndPromoteSalesBuys()
    {
        Scene();
        Make<SalesTask>("Window");
        Engine.Frame();
        // The first SalesTask frame opens a 48-hour window of 172800 seconds; the range allows two
        // seconds of clock slack.
        Assert.InRange(Prefs.salesEndTime - Now, 172798, 172800);
        var shop = Show<ShopDialog>(DialogType.Shop, "Home");
        var h = shop.salesShopHelper;
        Assert.True(h.countDownObject.activeSelf);
        Assert.StartsWith("End In 47:59:5", h.timeObject.text);
        // Blanks the text and waits a second to show that the helper rewrites it on each tick
        // instead of only once.
        h.timeObject.text = "";
        Engine.Wait(1.05f);
        Assert.StartsWith("End In 47:59:5", h.timeObject.text);

        h.pSales2.OnBuyClick();
        Engine.Frame();
        Assert.Contains("purchase failed: ruby2920_sale_noads unpaid", Output);
        Assert.True(shop != null);

        shop.Close();
        Engine.Frame();
        // After a 4.99 purchase the shop switches to the Big layout with no countdown, and the
        // purchase no longer uses the _noads product.
        Bought("4.99");
        shop = Show<ShopDialog>(DialogType.Shop, "Home");
        h = shop.salesShopHelper;
        Assert.True(h.promoteSalesBig.activeSelf);
        Assert.False(h.salesObject.activeSelf);
        Assert.False(h.countDownObject.activeSelf);
        Assert.Equal("2920_l", h.pSales1.salesIcon.sprite.name);
        Assert.Equal("$9.99", Txt(h.PriceSale3));
        h.pSales1.OnBuyClick();
        Assert.Contains("purchase failed: ruby2920_sale unpaid", Output);
    }

    // Offers as "index:picture"; window: 0 none, -1 run out, 1 open.
    [Theory]
    [InlineData("", false, 0, "0:720_s_ads 1:2920_s_ads", "0:720_l_ads", true)]
    [InlineData("", false, 1, "0:720_s_ads 1:2920_s_ads", "0:720_l_ads", true)]
    [InlineData("", false, -1, "1:2920_l_ads", "1:2920_l_ads", true)]
    [InlineData("0.99", false, -1, "13:1380_s_ads 1:2920_s_ads", "13:1380_l_ads", true)]
    [InlineData("0.99,2.99", true, 0, "14:1380_s 2:2920_s", "14:1380_l", true)]
    [InlineData("4.99", false, 0, "2:2920_l", "2:2920_l", true)]
    [InlineData("0.99,9.99", false, 0, "15:6580_l", "15:6580_l", false)]
    [InlineData("19.99", true, 0, "16:18180_l", "16:18180_l", false)]
    [InlineData("49.99", false, 0, "", null, false)]
    public void OffersFollowThePurchaseHistory(string bought, bool adsRemoved, int window, string shop, string loop, bool enabled)
    {
        Bought(bought, adsRemoved);
        // The window value is in hours: -1 puts the end an hour in the past, 1 an hour ahead, and
        // 0 leaves the end time untouched. For example, after a 0.99 purchase with an expired
        // window, the shop offers are 13 and 1.
        if (window != 0) Prefs.salesEndTime = Now + window * 3600;
        Assert.Equal(shop, string.Join(" ", SalesData.getSalsForShop().Select(x => x.commodityIDIndex + ":" + x.picture)));
        var l = SalesData.getSalsForLoopDialog();
        Assert.Equal(loop, l == null ? null : l.commodityIDIndex + ":" + l.picture);
        Assert.Equal(enabled, SalesControl.IsSalesEnable());
        // Expected to report an offer exactly when the shop list is not empty.
        Assert.Equal(shop != "", SalesData.hasSalsProduct());
    }

    [Theory]
    [InlineData(3662, "End In 1:01:01")]
    [InlineData(90062, "End In 25:01:01")]
    [InlineData(61, "End In 0:01:00")]
    [InlineData(-5, "End In 47:59:59")]
    public void CountdownShowsHoursMinutesSeconds(int ahead, string shown)
    {
        while (DateTime.Now.Millisecond > 500) Thread.Sleep(20);
        // The loop before this line waits for the first half of a second, so Now and the first
        // tick fall in the same second. For example, 3662 seconds ahead shows 1:01:01, one second
        // less. The -5 row expects an expired window to restart at 47:59:59.
        Prefs.salesEndTime = Now + ahead;
        var go = new GameObject("Window");
        // SalesTask is added to an inactive object so the callback is subscribed before the
        // component wakes on SetActive(true) and reports its first time.
        go.SetActive(false);
        var times = new List<string>();
        go.AddComponent<SalesTask>().timerCallBack += times.Add;
        go.SetActive(true);
        Engine.Frame();
        Assert.Equal(new[] { shown }, times);
    }

    [Fact]
    public void CountdownEndsAtZeroAndStops()
    {
        while (DateTime.Now.Millisecond > 500) Thread.Sleep(20);
        // Two seconds ahead: the expected callbacks are 0:00:01 and then 0:00:00, with no further
        // ticks during the remaining wait, and getSalesTime stays at zero.
        Prefs.salesEndTime = Now + 2;
        var task = Make<SalesTask>();
        var times = new List<string>();
        task.timerCallBack += times.Add;
        Engine.Frame();
        Thread.Sleep(1600);
        Engine.Wait(3);
        Assert.Equal(new[] { "End In 0:00:01", "End In 0:00:00" }, times);
        Assert.Equal("0:00:00", task.getSalesTime());
    }

    [Fact]
    public void SalesDialogsShowTheirOfferAndGoToTheShop()
    {
        Scene();
        Prefs.levelInTotal = 35;
        var sales = Show<SalesDialog>(DialogType.Sales, "Promotion7Buy");
        Assert.Equal("$1.99", Txt(sales.price));
        Assert.Equal("Special Offer", sales.titleText.text);
        Assert.True(sales.countDownBg.enabled);
        Assert.False(sales.countDownBg1.enabled);
        Assert.Equal(Color.white, sales.timeText.color);
        // A fresh window counts down from 47:59:59 in white, on the first background rather than
        // the second.
        Assert.Equal("End In 47:59:59", sales.timeText.text);
        sales.OnBuyClick();
        Engine.Frame();
        Assert.Contains("promotion_page {click=buy, from=Promotion7Buy, level=1, pack=sale_720_noads}", Output);
        Assert.Contains("purchase failed: ruby720_sale_noads unpaid", Output);
        Assert.True(sales != null);
        // Going to the shop closes the sales dialog. The shop's origin drops the "Buy" suffix, so
        // Promotion7Buy becomes Promotion7.
        sales.OnGotoShopClick();
        Engine.Frame();
        Assert.True(sales == null);
        Assert.Contains("[Umeng] Event: 15 {From=Promotion7}", Output);

        // The second argument selects the loop variant, titled "Pack On Sale"; the loop dialog's
        // shop origin is PromotionLoopShop.
        SalesPromotionDialog.ShowDialog("PromotionLoop", true);
        Engine.Frames(2);
        var promo = (SalesPromotionDialog)DialogController.instance.current;
        Assert.Equal("Pack On Sale", promo.textTitle.text);
        Assert.Equal(50, promo.textTitle.fontSize);
        Assert.Equal("Buy this pack now to get <color=#06b523ff>360 more</color> rubies.", promo.textDesc.text);
        Assert.Equal("720_l_ads", promo.image.sprite.name);
        Assert.Equal("$1.99", promo.textPrice.text);
        promo.OnPurchaseClick();
        Engine.Frame();
        Assert.True(promo != null);
        promo.GoToShop();
        Engine.Frame();
        Assert.True(promo == null);
        Assert.Contains("promotion_page {click=shop, from=PromotionLoop, level=1, pack=sale_720_noads}", Output);
        Assert.Contains("[Umeng] Event: 15 {From=PromotionLoopShop}", Output);
    }

    [Theory]
    [InlineData(DialogType.Sales, "Promotion52Buy", 30, "Special Offer", "Promotion52")]
    [InlineData(DialogType.SalesPromotion, "No_coin_promotion", 1, "Rubies are not enough ?", "No_coin_promotionShop")]
    [InlineData(DialogType.SalesPromotion, "No_coin_Challenge_promotion", 1, "Rubies are not enough ?", "No_coin_Challenge_promotionShop")]
    [InlineData(DialogType.SalesPromotion, "Home", 1, "Pack On Sale", "PromotionLoopShop")]
    public void SalesDialogsMapTheirFromToTheShop(DialogType type, string from, int level, string title, string shopFrom)
    {
        Scene();
        Prefs.levelInTotal = level;
        Bought("0.99");
        if (type == DialogType.Sales)
        {
            var d = Show<SalesDialog>(type, from);
            Assert.Equal(title, d.titleText.text);
            d.OnGotoShopClick();
        }
        else
        {
            // True only for the loop row. After a 0.99 purchase every promotion row shows the 1380
            // pack at $4.99, described as "470 more".
            SalesPromotionDialog.ShowDialog(from, title == "Pack On Sale");
            Engine.Frames(2);
            var d = (SalesPromotionDialog)DialogController.instance.current;
            Assert.Equal(title, d.textTitle.text);
            Assert.Contains("470 more", d.textDesc.text);
            Assert.Equal("1380_l_ads", d.image.sprite.name);
            Assert.Equal("$4.99", d.textPrice.text);
            d.GoToShop();
        }
        Engine.Frame();
        Assert.Contains($"[Umeng] Event: 15 {{From={shopFrom}}}", Output);
    }

    [Fact]
    public void BuyAdsDialogResetsInterstitialCountAndOpensShop()
    {
        Scene();
        Prefs.levelInTotal = 20;
        Prefs.showInsertAdsTimes = 3;
        // Just showing this dialog is expected to clear the interstitial count, stamp a UTC start
        // time and turn the dialog off for later.
        var dialog = Show<BuyAdsDialog>(DialogType.BuyAds, "NoAdsSell");
        Assert.False(Prefs.canShowBuyAdsDialog);
        Assert.Equal(0, Prefs.showInsertAdsTimes);
        Assert.InRange(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - Prefs.startInsertAdsTime, -1, 2);
        dialog.OnGoClick();
        Engine.Frames(2);
        // Level 20 with nothing bought is logged as newSecondPromote. The next theory shows that
        // level 21, or any earlier purchase, gives loopPromote.
        Assert.Contains("[Umeng] Event: 28 {from=newSecondPromote, level=1, noads_sell_click=go}", Output);
        Assert.Contains("[FacebookEvent] noads_sell {from=newSecondPromote, level=1, noads_sell_click=go}", Output);
        Assert.True(dialog == null);
        Assert.IsType<ShopDialog>(DialogController.instance.current);
        Assert.Contains("[Umeng] Event: 15 {From=NoAdsSell}", Output);
    }

    [Theory]
    [InlineData(20, "", "newSecondPromote")]
    [InlineData(21, "", "loopPromote")]
    [InlineData(20, "0.99", "loopPromote")]
    public void BuyAdsCloseLogsPromoteKindAndCloses(int level, string bought, string kind)
    {
        Scene();
        Prefs.levelInTotal = level;
        Bought(bought);
        var dialog = Show<BuyAdsDialog>(DialogType.BuyAds, "NoAdsLoop");
        dialog.OnCloseClick();
        Engine.Frame();
        Assert.True(dialog == null);
        Assert.Null(DialogController.instance.current);
        Assert.Contains($"noads_sell {{from={kind}, level=1, noads_sell_click=close}}", Output);
    }
}
