/*
 * Two stores built on AmazonStoreBase. The listener hooks AmazonIAPManager's SDK, item data,
 * purchase and purchase update events to the matching OnStoreEvent overloads. The fallback marks
 * itself purchasable and ready as soon as it is built. Each one calls Release when it is
 * finalized, unless it is already disposed.
 */
#define USE_YJSDK

using UnityEngine;

namespace Game
{
    internal class AmazonStoreListener : AmazonStoreBase
    {
        public AmazonStoreListener(string[] a) : base(a)
        {
            // Each of the five subscriptions picks the OnStoreEvent overload whose parameters
            // match that event's signature.
            AmazonIAPManager.onSdkAvailableEvent += new System.Action<bool>(OnStoreEvent);
            AmazonIAPManager.itemDataRequestFinishedEvent += new System.Action<System.Collections.Generic.List<string>, System.Collections.Generic.List<AmazonItem>>(OnStoreEvent);
            AmazonIAPManager.purchaseSuccessfulEvent += new System.Action<AmazonReceipt>(OnStoreEvent);
            AmazonIAPManager.purchaseFailedEvent += new System.Action<string>(OnStoreEvent);
            AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += new System.Action<System.Collections.Generic.List<string>, System.Collections.Generic.List<AmazonReceipt>>(OnStoreEvent);
        }

        ~AmazonStoreListener()
        {
            if (!IsDisposed)
            {
                Release();
            }
        }
    }

    internal class AmazonStoreFallback : AmazonStoreBase
    {
        public AmazonStoreFallback(string[] a) : base(a)
        {
            // This store waits on no SDK event, so nothing else would set these two flags.
            IsPurchasable = true;
            IsReady = true;
        }

        ~AmazonStoreFallback()
        {
            if (!IsDisposed)
            {
                Release();
            }
        }
    }
}
