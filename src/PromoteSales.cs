/*
 * Shows one sales offer's picture and buys it when the button is pressed. refresh must run before
 * OnBuyClick, which reads the stored offer's commodityIDIndex; setFrom supplies the source tag
 * passed along to the purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class PromoteSales : MonoBehaviour {

    public Image salesIcon;
    public GameObject buyButton;

    private SalesData.Sales sales;
    private string from;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void refresh(SalesData.Sales sales)
    {
        this.sales = sales;
        // The sprite path is Sales/ followed by the offer's picture name.
        salesIcon.sprite = Resources.Load<Sprite>("Sales/" + sales.picture);
    }

    public void setFrom(string from)
    {
        this.from = from;
    }

    public void OnBuyClick()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        CurrencyBallance.instance.setCurrentShopItem(null);
        ShopDialog.isUserAction = true;
        Purchaser.instance.BuyProduct(sales.commodityIDIndex, from);
    }

    public void onCountDownClick()
    {

    }

    public void setBuyButtonActive(bool isActive)
    {
    }

}
