// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security): there are no store keys
// here, so the validator refuses every receipt.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException() : base("The receipt could not be validated: no store keys in this build.")
        {
        }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; set; }
        public DateTime purchaseDate { get; set; }
        public string transactionID { get; set; }
        public int purchaseState { get; set; }
        public string purchaseToken { get; set; }
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; set; }
        public DateTime purchaseDate { get; set; }
        public string transactionID { get; set; }
        public string originalTransactionIdentifier { get; set; }
        public DateTime subscriptionExpirationDate { get; set; }
        public DateTime cancellationDate { get; set; }
        public int quantity { get; set; }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        /// <summary>
        /// Throws for any receipt; Unity's validator checks the receipt against the constructor's
        /// keys, ignored here, and throws only when the check fails.
        /// </summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            throw new IAPSecurityException();
        }
    }
}
