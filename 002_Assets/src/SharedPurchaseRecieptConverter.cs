using Jalberel.Shared.Models.Shared;
using UnityEngine.Purchasing.Security;

/// <summary>
/// Turns a receipt that Unity IAP has validated into the shared receipt sent to the server with
/// an AddGoldRequest. Only the fields every store's receipt carries are copied.
/// </summary>
public static class SharedPurchaseRecieptConverter
{
    public static ISharedPurchaseReceipt ConvertToShared(IPurchaseReceipt receipt)
    {
        return new SharedGooglePlayReceipt
        {
            ProductId = receipt.productID,
            PurchaseDate = receipt.purchaseDate,
            TransactionId = receipt.transactionID
        };
    }
}
