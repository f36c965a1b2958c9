// Stand-in for the Amazon in-app purchase plugin: its store events, its items and receipts; nothing is paid.
using System;
using System.Collections.Generic;

/// <summary>
/// The plugin's store events; the plugin raises them, and here only a test's own call does.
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
