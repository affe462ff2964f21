// Stand-in for Unity IAP (UnityEngine.Purchasing): the store answers every purchase unpaid.
// Only a test sets StoreController.Paid; then a purchase completes and its Product goes to
// Purchaser.InApp, as the purchase-complete event (IAPButton.onPurchaseComplete) would.
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id { get; private set; }

        public ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }

        public Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public static class StoreController
    {
        // 결제 승인 여부: 테스트만 켠다 (시작, 설정, 명령으로는 켜지지 않음)
        public static bool Paid { get; set; }

        public static void InitiatePurchase(string productId)
        {
            Product product = new Product(new ProductDefinition(productId));

            if (!Paid)
            {
                Debug.Log("Purchase failed: " + productId + " (PaymentDeclined)");
                return;
            }

            Debug.Log("Purchase complete: " + productId);
            global::Purchaser purchaser = global::Purchaser.Instance;
            if (purchaser != null)
                purchaser.InApp(product);
        }
    }
}
