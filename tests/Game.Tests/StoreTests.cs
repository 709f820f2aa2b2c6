/*
 * Covers buying through the profile's Store: a purchase in voices that unlocks a candidate, a
 * purchase in voices refused for lack of funds, a dollar purchase delivered only once payment is
 * accepted, and a free present of a boost pack. Results are caught through the Purchased event.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests
{
    [Fact]
    public void NewPlayerUnlocksMexicosFirstCandidateWithVoices()
    {
        var profile = TestGame.NewProfile();
        var purchases = new List<(PurchaseResult, Currency)>();
        profile.Store.Purchased += (pack, result, currency) => purchases.Add((result, currency));

        var pack = profile.CandidateManager.GetCandidateOpeningItemPackForCountry("Nueto", "Mexico");
        Assert.True(profile.Store.CanBeBoughtByVoices(pack));
        // The pack costs the whole starting balance: 1000 voices drop to 0.
        profile.Store.BuyInVoices(pack);

        Assert.True(profile.CandidateManager.CanCandidatePlayInCountry("Nueto", "Mexico"));
        Assert.Equal(0, profile.AccountManager.Voices);
        Assert.Equal(new[] { (PurchaseResult.Success, Currency.Voices) }, purchases);
    }

    [Fact]
    public void TooFewVoicesAnswersInsufficientFundsAndChangesNothing()
    {
        var profile = TestGame.NewProfile();
        // Debiting one voice leaves 999, one short of the pack's price, so the store answers
        // IncifficientFunds and debits nothing.
        profile.AccountManager.ProcessDebit(1);
        var results = new List<PurchaseResult>();
        profile.Store.Purchased += (pack, result, currency) => results.Add(result);

        profile.Store.BuyInVoices(profile.CandidateManager.GetCandidateOpeningItemPackForCountry("Nueto", "Mexico"));

        Assert.Equal(new[] { PurchaseResult.IncifficientFunds }, results);
        Assert.Equal(999, profile.AccountManager.Voices);
        Assert.False(profile.CandidateManager.CanCandidatePlayInCountry("Nueto", "Mexico"));
    }

    [Fact]
    public void DollarPackIsDeliveredOnlyOnceTheStorePays()
    {
        var profile = TestGame.NewProfile();
        var pack = profile.PersistentData.ItemPacks.Single(item => item.Name == "VoicePack_500");
        Assert.True(profile.Store.CanBeBoughtByDollars(pack));
        var results = new List<PurchaseResult>();
        profile.Store.Purchased += (item, result, currency) => results.Add(result);

        // With payments not accepted the purchase fails and the balance stays at 1000.
        profile.Store.BuyInDollars(pack);
        Assert.Equal(1000, profile.AccountManager.Voices);

        // The flag is static, so it is switched on only for this purchase and reset in finally,
        // where it cannot carry into later tests.
        StandInStore.PaymentsAccepted = true;
        try
        {
            profile.Store.BuyInDollars(pack);
        }
        finally
        {
            StandInStore.PaymentsAccepted = false;
        }

        Assert.Equal(new[] { PurchaseResult.GeneralFailure, PurchaseResult.Success }, results);
        // The first buy in dollars gets the pack's first-buy addon.
        Assert.Equal(1000 + pack.VoicesOnFirstBuy, profile.AccountManager.Voices);
        Assert.False(profile.Store.IsFirstBuy);
    }

    [Fact]
    public void PresentOfBoostPackAddsItsBoosts()
    {
        var profile = TestGame.NewProfile();
        // Each boost goes from its starting 1 to 6, so the present adds five of each and leaves
        // the voice balance untouched.
        var pack = ItemPackFactory.AllBoostsItemPack(0, 5);

        profile.Store.MakePresent(pack);

        Assert.All(profile.BoostManager.AllBoosts, boost => Assert.Equal(6, boost.Count.IntValue));
        Assert.Equal(1000, profile.AccountManager.Voices);
    }
}
