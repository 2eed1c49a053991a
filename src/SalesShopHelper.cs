/*
 * Fills the shop's sales area and runs its countdown. initSales is called with the shop's origin
 * and asks SalesData for shop sales. Two or more sales show the first two side by side, exactly
 * one shows the large layout, and a null or empty list leaves both layouts untouched. In each
 * shown case the buy buttons inside the sale views are hidden and a separate price object gets the
 * localized price. Start handles only the countdown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SalesShopHelper : MonoBehaviour
{
    public GameObject promoteSalesBig;
    public GameObject salesObject;

    public PromoteSales pSales1;
    public PromoteSales pSales2;
    public Text timeObject;
    public GameObject countDownObject;
    public GameObject PriceSale1;
    public GameObject PriceSale2;
    public GameObject PriceSale3;
    SalesTask salesTask;
    // Use this for initialization
    void Start()
    {
        startCountDown();
    }
    public void initSales(string from)
    {
        List<SalesData.Sales> _list = SalesData.getSalsForShop();
        if (_list != null && _list.Count > 0)
        {
            // With three or more sales, only the first two are displayed.
            if (_list.Count > 1)
            {
                promoteSalesBig.SetActive(false);
                salesObject.SetActive(true);

                pSales1.setFrom(from);
                pSales1.setBuyButtonActive(false);
                pSales2.setFrom(from);
                pSales2.setBuyButtonActive(false);
                pSales1.refresh(_list[0]);
                pSales2.refresh(_list[1]);

                PriceSale1.SetText(CurrencyConverter.getLocalizedPrice(Purchaser.instance.iapItems[_list[0].commodityIDIndex].productID));
                PriceSale2.SetText(CurrencyConverter.getLocalizedPrice(Purchaser.instance.iapItems[_list[1].commodityIDIndex].productID));
                return;
            }
            else
            {
                var sData = _list[0];
                promoteSalesBig.SetActive(true);
                salesObject.SetActive(false);
                // Repointing pSales1 at the large layout's component means any later use of
                // pSales1 refers to the large view, not the small one.
                pSales1 = promoteSalesBig.GetComponent<PromoteSales>();
                pSales1.setFrom(from);
                pSales1.setBuyButtonActive(false);
                pSales1.refresh(sData);
                PriceSale3.SetText(CurrencyConverter.getLocalizedPrice(Purchaser.instance.iapItems[sData.commodityIDIndex].productID));
            }        
        }
    }
    private void startCountDown()
    {
        // A zero end time, or IsBuyItem returning true, hides the countdown. If the sale is
        // already out of date, the countdown object is left as it is and no timer starts.
        if (Prefs.salesEndTime == 0|| CUtils.IsBuyItem() )
        {
            countDownObject.SetActive(false);
            return;
        }
        if (!SalesTask.isOutDate())
        {
            salesTask = gameObject.AddComponent<SalesTask>();
            salesTask.timerCallBack += refreshtTime;
        }
    }

    private void refreshtTime(string time)
    {
        timeObject.text = time;
    }
}
