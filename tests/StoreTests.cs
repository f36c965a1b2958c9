/*
 * Tests the store that the game root creates against the static events of the Amazon IAP manager.
 * The store starts not ready. It becomes ready and purchasable when the SDK reports it is
 * available, keeps the item list it is handed, and adds owned SKUs from single purchases and from
 * purchase-update replies. After Release it is disposed and ignores any later event. A last test
 * plays the loading screen's three tween groups and checks the order they restart in.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Game;

public class StoreTests
{
    [Fact]
    public void TheStoreKeepsWhatTheStoreEventsSay()
    {
        using (GameRun run = new GameRun("InstantTennisMenuGameMode"))
        {
            AmazonStoreBase store = run.Root.store;
            Assert.IsType<AmazonStoreListener>(store);
            Assert.False(store.IsReady);
            // Calling the event directly, without a null check, would throw if the store had not
            // subscribed to it.
            AmazonIAPManager.onSdkAvailableEvent(true);
            Assert.True(store.IsReady && store.IsPurchasable);
            List<AmazonItem> items = new List<AmazonItem> { new AmazonItem() };
            AmazonIAPManager.itemDataRequestFinishedEvent(new List<string>(), items);
            // The store keeps the list it was handed, the same reference and not a copy.
            Assert.Same(items, store.Items);
            AmazonIAPManager.purchaseSuccessfulEvent(new AmazonReceipt { sku = "court" });
            AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent(new List<string>(), new List<AmazonReceipt> { new AmazonReceipt { sku = "racket" } });
            // Owned merges the SKU from a live purchase with the SKU from a restored receipt.
            Assert.True(store.Owned.SetEquals(new[] { "court", "racket" }));
        }
    }

    [Fact]
    public void AReleasedStoreHearsNoMoreEvents()
    {
        using (GameRun run = new GameRun("InstantTennisMenuGameMode"))
        {
            AmazonStoreBase store = run.Root.store;
            store.Release();
            Assert.True(store.IsDisposed);
            // The null-conditional call is used because after Release the event may have no
            // listeners left.
            AmazonIAPManager.onSdkAvailableEvent?.Invoke(true);
            AmazonIAPManager.purchaseSuccessfulEvent?.Invoke(new AmazonReceipt { sku = "court" });
            Assert.False(store.IsReady);
            Assert.Empty(store.Owned);
        }
    }

    [Fact]
    public void LoadingTweensReplayLeftMiddleRightInTurn()
    {
        using (GameRun run = new GameRun("InstantTennisMenuGameMode"))
        {
            LoadingTweenSynchronizer loading = new GameObject("Loading").AddComponent<LoadingTweenSynchronizer>();
            UITweener[] tweens = { loading.gameObject.AddComponent<TweenAlpha>(), loading.gameObject.AddComponent<TweenAlpha>(), loading.gameObject.AddComponent<TweenAlpha>() };
            loading.leftGroupTweener = new[] { tweens[0] };
            loading.middleGroupTweener = new[] { tweens[1] };
            loading.rightGroupTweener = new[] { tweens[2] };
            // Each time a group restarts, its letter is added here.
            string order = "";
            for (int frame = 0; frame < 200; frame++)
            {
                run.Frames(1);
                for (int i = 0; i < 3; i++)
                {
                    // A group that is playing forward from factor zero has just been restarted.
                    // The test then stops it at factor 1 so that the synchronizer sees it as
                    // finished and moves on.
                    if (tweens[i].isPlaying && tweens[i].direction == 1 && tweens[i].tweenFactor == 0f)
                    {
                        order += "LMR"[i];
                        tweens[i].isPlaying = false;
                        tweens[i].tweenFactor = 1f;
                    }
                }
            }
            // Over 200 frames the groups restart left, middle, right, and then left again.
            Assert.Equal("LMRL", order);
        }
    }
}
