// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security): only what the game's
// scripts call. The validator holds no key, decodes nothing and refuses every receipt.
using System;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }

        DateTime purchaseDate { get; }

        string transactionID { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message)
            : base(message)
        {
        }
    }

    public class InvalidReceiptDataException : IAPSecurityException
    {
        public InvalidReceiptDataException(string message)
            : base(message)
        {
        }
    }

    public class CrossPlatformValidator
    {
        /// <summary>The tangle data is accepted and not read.</summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        /// <summary>Always throws: no receipt is ever accepted.</summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            throw new InvalidReceiptDataException("Receipt refused: this build does not validate store receipts.");
        }
    }
}
