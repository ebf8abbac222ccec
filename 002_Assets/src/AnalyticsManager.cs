/*
 * Static pass-throughs that send progression, resource, error and purchase events to
 * GameAnalytics, fixing some arguments so callers supply only what varies.
 */
using GameAnalyticsSDK;
using UnityEngine;

public static class AnalyticsManager
{
    public static void SendProgressionEvent(GAProgressionStatus status, string context, string name)
    {
        GameAnalytics.NewProgressionEvent(status, context, name);
    }

    public static void SendResourceEvent(GAResourceFlowType flowType, int resourceAmmount, string changeSource)
    {
        // Every resource event is reported as currency "Gold" with item type "PremiumResource";
        // only flow direction, amount and source vary.
        GameAnalytics.NewResourceEvent(flowType, "Gold", resourceAmmount, "PremiumResource", changeSource);
    }

    public static void SendErrorEvent(GAErrorSeverity errorType, string message)
    {
        GameAnalytics.NewErrorEvent(errorType, message);
    }

    public static void SendBusinessEvent(
        string currency,
        int amount,
        string itemType,
        string itemId,
        string cartType,
        string receipt,
        string signature)
    {
        // Purchases are reported through the Google Play variant, which takes the store receipt
        // and signature.
        GameAnalytics.NewBusinessEventGooglePlay(currency, amount, itemType, itemId, cartType, receipt, signature);
    }
}
