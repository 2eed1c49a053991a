// Stand-in for the Unity IAP store: every purchase fails as unpaid unless a test's own call pays for the next one.
namespace UnityEngine.Purchasing
{
    public static class Store
    {
        static int payNext;

        internal static void PayNext() { payNext++; }

        public static bool Buy(string productId)
        {
            if (payNext > 0)
            {
                payNext--;
                return true;
            }
            return false;
        }

        public static void Restore()
        {
            Debug.Log("[Store] restore purchases: nothing to restore");
        }
    }
}
