/*
 * Decides whether discounted offers may be shown, based on purchase history.
 */
using UnityEngine;

public class SalesControl
{
    public SalesControl() { }

    /// <summary>
    /// 提供销售的标准：
    /// 1.未购买过的玩家可享受优惠;
    /// 2.最高消费小于9.99的玩家可继续享受优惠;
    /// </summary>
    /// <returns></returns>
    public static bool IsSalesEnable()
    {
        // A largest purchase of 4.99 passes; 9.99 does not.
        if (!CUtils.IsBuyItem() || (CUtils.IsBuyItem() && CUtils.GetMaxPurchaser() < MAX_PURCHASER))
        {
            return true;
        }
        return false;
    }

    private static float MAX_PURCHASER = 9.99f;
}
