/*
 * Connects the game's item packs to Unity IAP. The constructor registers every dollar-priced pack
 * as a product and starts asynchronous initialization. OnInitialized then stores the controller
 * and caches localized prices. BuyItem records a one-shot callback per item name before starting a
 * purchase. The store listener methods resolve that callback with the result. If a purchase
 * arrives with no pending callback, the pack is granted directly through the profile's Store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fabric.Crashlytics;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class PurchaseBackend : IStoreListener
{
    IStoreController _storeController;
    IExtensionProvider _storeExtensionProvider;

    readonly Profile _profile;

    /// <summary>
    /// Holds at most one pending callback per item name; a second BuyItem for the same item
    /// replaces the first.
    /// </summary>
    Dictionary<string, Action<PurchaseResult>> _callbacks = new Dictionary<string, Action<PurchaseResult>>();
    /// <summary>
    /// Filled only in OnInitialized; before then, LocalizedPrice falls back to the pack's dollar
    /// cost.
    /// </summary>
    Dictionary<string, string> _priceCache = new Dictionary<string, string>();

    public PurchaseBackend(Profile profile)
    {
        _profile = profile;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (var itemPack in profile.PersistentData.ItemPacks.Where(itemPack => itemPack.Cost.IsInDollarsOnly))
        {
            // The table is rebuilt on every loop pass. Its indexer throws KeyNotFoundException if
            // a dollar-priced pack has no entry.
            var productLocalizedNames = GetSpecificItemNameConv();
            string iosCode = productLocalizedNames[itemPack.Name];
            // The same lowercased store ID is registered for both app stores under the pack's
            // name, which stays the product ID used everywhere else.
            iosCode = iosCode.ToLower();
            var ids = new IDs
            {
                {iosCode, AppleAppStore.Name},
                {iosCode, GooglePlay.Name}
            };
            // Candidate packs are non-consumable, so they can be restored; every other pack is
            // consumable.
            builder.AddProduct(itemPack.Name, itemPack.IsCandidateItemPack ? ProductType.NonConsumable : ProductType.Consumable, ids);
        }

        // Completion arrives later through OnInitialized or OnInitializeFailed, so IsInitialized
        // stays false until then.
        UnityPurchasing.Initialize(this, builder);
    }

    public bool IsInitialized { get; private set; }

    /// <summary>
    /// Maps pack names to platform store product IDs and returns a new dictionary on each call.
    /// </summary>
    public static Dictionary<string, string> GetSpecificItemNameConv()
    {
        var result = new Dictionary<string, string>();
        result.Add("Plutin", "com.NorrevanGames.VoteBlitz.President.Arcade.Putin");
        result.Add("Kim", "com.NorrevanGames.VoteBlitz.President.Arcade.Kim");
        result.Add("Dump", "com.NorrevanGames.VoteBlitz.President.Arcade.Trump");
        result.Add("VoicePack_500", "com.NorrevanGames.VoteBlitz.Idle.Votes.Pack500");
        result.Add("VoicePack_2500", "com.NorrevanGames.VoteBlitz.Idle.Votes.Pack2500");
        result.Add("VoicePack_10000", "com.NorrevanGames.VoteBlitz.Idle.Votes.Pack10000");
        result.Add("VoicePack_50000", "com.NorrevanGames.VoteBlitz.Idle.Votes.Pack40000");
        result.Add("AllBoosts_x5", "com.NorrevanGames.VoteBlitz.Clicker.Boost.Pack5");
        result.Add("AllBoosts_x15", "com.NorrevanGames.VoteBlitz.Clicker.Boost.Pack15");
        result.Add("AllBoosts_x30", "com.NorrevanGames.VoteBlitz.Clicker.Boost.Pack30");
        result.Add("AllBoosts_x100", "com.NorrevanGames.VoteBlitz.Clicker.Boost.Pack100");
        result.Add("MegaPack", "com.NorrevanGames.VoteBlitz.Clicker.Boost.Pack250");
        result.Add("StartPack", "com.NorrevanGames.VoteBlitz.Dictator.StarterPack");
        return result;
    }

    public bool PlatformStoreAvailable => IsInitialized;

    public void BuyItem(ItemPack item, Action<PurchaseResult> cb)
    {
        if (!IsInitialized)
        {
            cb(PurchaseResult.NotInitialized);
            return;
        }

        // The callback is stored before the availability check, so even an immediate failure goes
        // through ExecuteCallback and clears the entry.
        _callbacks[item.Name] = cb;
        var product = _storeController.products.WithID(item.Name);
        if (!product.availableToPurchase)
        {
            ExecuteCallback(item.Name, PurchaseResult.GeneralFailure);
        }
        else
        {
            _storeController.InitiatePurchase(product);
        }
    }

    #region IStoreListener methods

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        IsInitialized = false;
        Crashlytics.Log("Purchase backend initialization failed: " + error);
    }

    /// <summary>
    /// A missing callback means the purchase was not started by BuyItem in this run, such as a
    /// pending or restored transaction. The pack is then granted directly. Single throws unless
    /// exactly one pack has that name. Returning Complete tells the store the purchase needs no
    /// further processing.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        var itemName = e.purchasedProduct.definition.id;

        if (!ExecuteCallback(itemName, PurchaseResult.Success))
        {
            var item = _profile.PersistentData.ItemPacks.Single(itemPack => itemPack.Name == itemName);
            _profile.Store.MakePresent(item, true);
        }

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        string str = string.Format("Purchase of {0} failed: {1}", i.definition.id, p);
        Crashlytics.Log(str);
        ExecuteCallback(i.definition.id, PurchaseResult.GeneralFailure);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _storeController = controller;
        _storeExtensionProvider = extensions;
        IsInitialized = true;

        // ToDictionary throws on duplicate product IDs. The indexer below throws if a registered
        // pack is missing from the store's product list.
        var availableItems = _storeController.products.all.ToDictionary(prod => prod.definition.id, prod => prod);
        foreach (var itemPack in _profile.PersistentData.ItemPacks.Where(itemPack => itemPack.Cost.IsInDollarsOnly))
        {
            _priceCache[itemPack.Name] = availableItems[itemPack.Name].metadata.localizedPriceString;
        }

        // Refreshes an already open market screen so it shows the new prices.
        if (ViewManager.IsInitialized<MarketUI>())
        {
            ViewManager.View<MarketUI>().RefreshContent();
        }
    }

    /// <summary>
    /// Before initialization, or for packs not sold for dollars, the price is a dollar sign
    /// followed by the default string form of Cost.Dollars.
    /// </summary>
    public string LocalizedPrice(string itemName)
    {
        if (_priceCache.ContainsKey(itemName))
        {
            return _priceCache[itemName];
        }

        var item = _profile.PersistentData.ItemPacks.Single(itemData => itemData.Name == itemName);
        return "$" + item.Cost.Dollars;
    }

    #endregion

    /// <summary>
    /// Runs the callback once and removes it. The return value tells ProcessPurchase whether a
    /// BuyItem call was waiting.
    /// </summary>
    private bool ExecuteCallback(string itemName, PurchaseResult result)
    {
        if (_callbacks.ContainsKey(itemName))
        {
            _callbacks[itemName](result);
            _callbacks.Remove(itemName);
            return true;
        }
        return false;
    }


    /// <summary>
    /// Does nothing until initialization has supplied extensions. Only the Apple extension is used,
    /// and on success the restored flag is saved through a profile saver.
    /// </summary>
    public void RestorePurchases()
    {
        if (_storeExtensionProvider == null)
        {
            return;
        }

        var apple = _storeExtensionProvider.GetExtension<IAppleExtensions>();
        if (apple != null)
        {
            apple.RestoreTransactions(result => 
                {
                    if (result)
                    {
                        using (var s = _profile.GetSaver())
                        {
                            // Disposing the saver at the end of the using block schedules the
                            // deferred save of GameStatData.
                            s.Save(ref _profile.GameStatData.IsAppPurchasesRestored, true);
                        }
                    }
                    else
                    {
                        Crashlytics.Log("Cannot restore purchases");
                    }
                });
        }
    }
}
