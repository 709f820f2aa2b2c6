using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Sells item packs for voices or, through the platform store, for dollars, and hands out presents.
/// A pack is delivered only after its payment went through.
/// </summary>
public class Store : IStore
{
    private readonly Profile _profile;
    private readonly PurchaseBackend _backend;

    public Store(Profile profile)
    {
        _profile = profile;
        _backend = new PurchaseBackend(profile);
    }

    public event Action Locked;
    public event Action UnLocked;
    public event Action<ItemPack, PurchaseResult, Currency> Purchased;

    /// <summary>
    /// True while a dollar purchase waits for the platform store.
    /// </summary>
    public bool IsLocked { get; private set; }

    /// <summary>
    /// True until the first purchase in dollars; that purchase gets the pack's first-buy voices addon.
    /// </summary>
    public bool IsFirstBuy => !_profile.GameStatData.FirstBuy;

    public List<ItemPack> ItemPacks => _profile.PersistentData.ItemPacks;

    public void BuyInDollars(ItemPack pack)
    {
        IsLocked = true;
        Locked?.Invoke();
        _backend.BuyItem(pack, result =>
        {
            IsLocked = false;
            UnLocked?.Invoke();
            if (result == PurchaseResult.Success)
            {
                Deliver(pack, true);
            }
            Purchased?.Invoke(pack, result, Currency.Dollars);
        });
    }

    public void BuyInVoices(ItemPack pack)
    {
        // ProcessDebit refuses a debit above the balance and then changes nothing.
        if (!_profile.AccountManager.ProcessDebit(pack.Cost.Voices))
        {
            Purchased?.Invoke(pack, PurchaseResult.IncifficientFunds, Currency.Voices);
            return;
        }

        Deliver(pack, false);
        Purchased?.Invoke(pack, PurchaseResult.Success, Currency.Voices);
    }

    public void MakePresent(ItemPack pack, bool suppressPurchaseEvent = false)
    {
        Deliver(pack, false);
        if (!suppressPurchaseEvent)
        {
            Purchased?.Invoke(pack, PurchaseResult.Success, Currency.Goodwill);
        }
    }

    public bool CanBeBoughtByDollars(ItemPack pack)
    {
        return pack.Cost.IsInDollarsOnly;
    }

    public bool CanBeBoughtByVoices(ItemPack pack)
    {
        return pack.Cost.IsInVoicesOnly;
    }

    /// <summary>
    /// A candidate pack can be processed only while one of its candidates is still closed.
    /// </summary>
    public bool CanBeProcessed(ItemPack pack)
    {
        if (!pack.IsCandidateItemPack)
        {
            return true;
        }

        var candidateManager = _profile.CandidateManager;
        return pack.Candidates.Any(candidate => candidate.Name == "PremiumCandidate"
            ? candidateManager.HasClosedPremiumCandidates()
            : string.IsNullOrEmpty(candidate.DestinationCountry)
                ? candidateManager.GetCandidate(candidate.Name) == null
                : !candidateManager.CanCandidatePlayInCountry(candidate.Name, candidate.DestinationCountry));
    }

    public string LocalizedPrice(ItemPack pack)
    {
        return _backend.LocalizedPrice(pack.Name);
    }

    public bool CanPurchasesBeRestored()
    {
        return !_profile.GameStatData.IsAppPurchasesRestored && _backend.PlatformStoreAvailable;
    }

    public void RestorePurchases()
    {
        _backend.RestorePurchases();
    }

    /// <summary>
    /// Gives the pack's voices, boosts and candidates. The first buy in dollars gets the first-buy voices.
    /// </summary>
    private void Deliver(ItemPack pack, bool inDollars)
    {
        if (pack.IsVoicesItemPack)
        {
            _profile.AccountManager.ProcessPayment(inDollars && IsFirstBuy ? pack.VoicesOnFirstBuy : pack.Voices);
        }

        if (pack.IsBoostItemPack)
        {
            pack.Boosts.ForEach(boost => _profile.BoostManager.SupplyBoost(boost.Name, boost.Count));
        }

        if (pack.IsCandidateItemPack)
        {
            foreach (var candidate in pack.Candidates)
            {
                if (string.IsNullOrEmpty(candidate.DestinationCountry))
                {
                    _profile.CandidateManager.OpenNativeOrPremiumCandidate(candidate.Name);
                }
                else
                {
                    _profile.CandidateManager.OpenCandidateForCountry(candidate.Name, candidate.DestinationCountry, true);
                }
            }
        }

        if (inDollars && IsFirstBuy)
        {
            using (var saver = _profile.GetSaver())
            {
                saver.Set(ref _profile.GameStatData.FirstBuy, true);
            }
        }
    }
}
