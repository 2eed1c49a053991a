// Stand-in for the Unity IAP store: every purchase fails as unpaid unless a test calls SetPaid.
namespace UnityEngine.Purchasing
{
    public static class Store
    {
        static bool paid;
        static int payNext;

        public static void SetPaid(bool value) { paid = value; }

        public static void PayNext() { payNext++; }

        public static bool Buy(string productId)
        {
            if (payNext > 0)
            {
                payNext--;
                return true;
            }
            return paid;
        }

        public static void Restore()
        {
            Debug.Log("[Store] restore purchases: nothing to restore");
        }
    }
}
