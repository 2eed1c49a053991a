// Stand-in for Unity IAP (UnityEngine.Purchasing): the purchase data holders.
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id { get; }
        public ProductDefinition(string id) => this.id = id;
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; }
        public ProductMetadata(decimal localizedPrice, string isoCurrencyCode) { this.localizedPrice = localizedPrice; this.isoCurrencyCode = isoCurrencyCode; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>
        /// Product is built directly here, whereas in Unity IAP its constructor is not public.
        /// </summary>
        public Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product purchasedProduct) => this.purchasedProduct = purchasedProduct;
    }
}
