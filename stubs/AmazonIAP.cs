// Stand-in for the Amazon in-app purchase plugin: its store events, its items and receipts, and a billing that answers unpaid.
using System;
using System.Collections.Generic;

/// <summary>
/// The plugin's store events; the plugin raises them, and here only billing (unpaid) or a test's own call does.
/// </summary>
public static class AmazonIAPManager
{
    /// <summary>Whether the store plugin is present on this device; the stand-in is.</summary>
    public static bool isPresent = true;

    public static Action<bool> onSdkAvailableEvent;
    public static Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
    public static Action<AmazonReceipt> purchaseSuccessfulEvent;
    public static Action<string> purchaseFailedEvent;
    public static Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;

    /// <summary>Billing answers unpaid: every purchase request fails, naming the item.</summary>
    public static void RequestPurchase(string a_itemId) => purchaseFailedEvent?.Invoke(a_itemId);
}

/// <summary>An item the store offers.</summary>
public class AmazonItem
{
}

/// <summary>The proof that an item was bought.</summary>
public class AmazonReceipt
{
    public string sku;
}
