using System;

namespace Jalberel.Shared.Models.Shared
{
    /// <summary>
    /// A Google Play purchase receipt, as the server checks it.
    /// </summary>
    public class SharedGooglePlayReceipt : ISharedPurchaseReceipt
    {
        public string ProductId { get; set; }
        public DateTime PurchaseDate { get; set; }
        public string TransactionId { get; set; }
        public string PurchaseToken;
        public GooglePurchaseState PurchaseState;
        public string PackageName;
    }
}
