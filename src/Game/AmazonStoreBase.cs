using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// The in-app store for the given item ids: whether purchases can be made, whether the store has
    /// answered, the items it offers and the items owned, kept from the store's events.
    /// </summary>
    internal abstract class AmazonStoreBase
    {
        internal readonly string[] ItemIds;
        internal readonly HashSet<string> Owned = new HashSet<string>();
        internal List<AmazonItem> Items;
        internal string FailedPurchase;
        internal bool IsPurchasable;
        internal bool IsReady;
        internal bool IsDisposed;

        internal AmazonStoreBase(string[] a_itemIds)
        {
            ItemIds = a_itemIds;
        }

        /// <summary>
        /// Detaches the store events the listener attached and marks the store disposed.
        /// </summary>
        internal void Release()
        {
            AmazonIAPManager.onSdkAvailableEvent -= OnStoreEvent;
            AmazonIAPManager.itemDataRequestFinishedEvent -= OnStoreEvent;
            AmazonIAPManager.purchaseSuccessfulEvent -= OnStoreEvent;
            AmazonIAPManager.purchaseFailedEvent -= OnStoreEvent;
            AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent -= OnStoreEvent;
            IsDisposed = true;
        }

        /// <summary>
        /// The store has answered; purchases can be made when the store says so.
        /// </summary>
        internal void OnStoreEvent(bool a_isAvailable)
        {
            IsPurchasable = a_isAvailable;
            IsReady = true;
        }

        /// <summary>
        /// The items the store offers.
        /// </summary>
        internal void OnStoreEvent(List<string> a_itemIds, List<AmazonItem> a_items)
        {
            Items = a_items;
        }

        /// <summary>
        /// A purchase went through: its item is owned.
        /// </summary>
        internal void OnStoreEvent(AmazonReceipt a_receipt)
        {
            Owned.Add(a_receipt.sku);
        }

        /// <summary>
        /// A purchase failed: the item stays as it was.
        /// </summary>
        internal void OnStoreEvent(string a_itemId)
        {
            FailedPurchase = a_itemId;
        }

        /// <summary>
        /// The purchases the store knows of: their items are owned.
        /// </summary>
        internal void OnStoreEvent(List<string> a_itemIds, List<AmazonReceipt> a_receipts)
        {
            foreach (AmazonReceipt receipt in a_receipts)
            {
                OnStoreEvent(receipt);
            }
        }
    }
}
