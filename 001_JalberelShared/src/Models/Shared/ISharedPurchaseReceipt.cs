/*
 * Minimal receipt contract: product id, purchase date and transaction id.
 */
using System;

namespace Jalberel.Shared.Models.Shared
{
    public interface ISharedPurchaseReceipt
    {
        string ProductId { get; set; }
        DateTime PurchaseDate { get; set; }
        string TransactionId { get; set; }
    }
}
