/*
 * Returns the matching IAP item's price as "$" with two decimals, so 0.99 gives "$0.99", or an
 * empty string when no item matches.
 */
using System.Globalization;

public static class CurrencyConverter
{
    public static string getLocalizedPrice(string productId)
    {
        if (Purchaser.instance != null && Purchaser.instance.iapItems != null)
        {
            foreach (IAPItem item in Purchaser.instance.iapItems)
            {
                if (item.productID == productId) return "$" + item.price.ToString("0.00", CultureInfo.InvariantCulture);
            }
        }
        return string.Empty;
    }
}
