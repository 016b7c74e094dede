// Stand-ins for the billing services the About screen sells through: PayPal's Express Checkout API caller
// and Unibill. Nothing is ever paid here: every call answers unpaid unless a test's own call says otherwise.
namespace PayPalLibrary
{
    public class PayPalAPICaller
    {
        /// <summary>Set by a test only: whether the next checkout, shipping details and payment answer as paid.</summary>
        public static bool TestPaid;
        public string ReturnMessage = string.Empty;
        public bool Sandbox;
        public string Address = string.Empty;
        string user = string.Empty;

        public void SetCredentials(string apiUsername, string apiPassword, string apiSignature) => user = apiUsername;

        public bool ExpressCheckout(string returnUrl, string cancelUrl, string item, string amount, string currency, bool commit)
        {
            ReturnMessage = TestPaid ? "https://www.paypal.com/cgi-bin/webscr?cmd=_express-checkout&token=TEST" : "Express Checkout refused: not paid";
            return TestPaid;
        }

        public bool GetShippingDetails()
        {
            Address = TestPaid ? "buyer@example.com" : string.Empty;
            return TestPaid;
        }

        public bool ConfirmPayment(string amount, string currency) => TestPaid;
    }
}

public class PurchasableItem
{
    public string Id = string.Empty;
    public string localizedPriceString = string.Empty;
}

public static class Unibiller
{
    /// <summary>A purchase is asked for and never completes: nothing is bought here.</summary>
    public static void initiatePurchase(PurchasableItem item, string developerPayload) => UnityStandIn.Runtime.Log("[billing] purchase of " + item?.Id + " not completed");
    public static void restoreTransactions() => UnityStandIn.Runtime.Log("[billing] nothing to restore");
}
