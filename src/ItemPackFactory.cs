/*
 * Builds ItemPack store entries for candidate unlocks, boosts, voice packs and mixed bundles. The
 * candidate overloads narrow step by step down to the (name, destination country, cost) form,
 * which fills the pack. Premium and all-boosts packs reuse the single-candidate and combined
 * builders. ItemType is used as bit flags, so one pack can carry several kinds at once.
 */
using System.Collections.Generic;

public static class ItemPackFactory
{
    public static ItemPack UnlockCandidateSingleItemPack(CandidateSetting candidate)
    {
        return UnlockCandidateSingleItemPack(candidate, candidate.PurchaseCost);
    }

    public static ItemPack UnlockCandidateSingleItemPack(CandidateSetting candidate, Cost cost)
    {
        return UnlockCandidateSingleItemPack(candidate.Name, cost);
    }

    public static ItemPack PremiumCandidateItemPack(string candidateName, Cost cost, int voices)
    {
        ItemPack pack = UnlockCandidateSingleItemPack(candidateName, cost);

        // A zero or negative voice count leaves the pack as a plain candidate unlock without the
        // Voices flag.
        if (voices > 0)
        {
            pack.ItemType |= ItemType.Voices;
            pack.Voices = voices;
        }

        return pack;
    }

    public static ItemPack AllBoostsItemPack(float cost, int count, float benefitPercent = 0)
    {
        // All three boosts share one count, and the pack name records it: count 5 gives
        // AllBoosts_x5.
        return CombiItemPack(ItemType.Boost, $"AllBoosts_x{count}", Cost.InDollars(cost),
            new List<BoostPack>
            {
                new BoostPack
                {
                    Name = "BoostGoldTimeModerator",
                    Count = count
                },
                new BoostPack
                {
                    Name = "BoostVoteWithFamily",
                    Count = count
                },
                new BoostPack
                {
                    Name = "BoostGoldBribeCIK",
                    Count = count
                }
            }, null, 0, benefitPercent);
    }

    public static ItemPack UnlockCandidateSingleItemPack(string candidateName, Cost cost)
    {
        return UnlockCandidateSingleItemPack(candidateName, string.Empty, cost);
    }

    public static ItemPack UnlockCandidateSingleItemPack(string candidateName, string destinationCountry, Cost cost)
    {
        // The collection initializer adds to the Candidates list that the ItemPack field
        // initializer already created, so the pack holds exactly one candidate entry with the same
        // name as the pack.
        return new ItemPack
        {
            Name = candidateName,
            Cost = cost,
            ItemType = ItemType.Candidate,
            Candidates =
            {
                new CandidateItemDefinition
                {
                    Name = candidateName,
                    DestinationCountry = destinationCountry
                }
            }
        };
    }
    
    public static ItemPack BoostItemPack(BoostSetting boost, int count = 1) {
        return BoostItemPack(boost.Name, boost.PurchaseCost, count);
    }

    public static ItemPack BoostItemPack(string boostName, Cost cost, int count = 1)
    {
        return new ItemPack
        {
            Name = boostName + (count > 1 ? $"_x{count}": string.Empty),
            Cost = cost,
            ItemType = ItemType.Boost,
            Boosts =
            {
                new BoostPack
                {
                    Name = boostName,
                    Count = count
                }
            }
        };
    }

    public static ItemPack VoicesItemPack(int costInDollars, int voices, int firstBuyAddonPercent = 30) {
        // Names the pack after its voice amount, so 100 voices gives VoicesPack.100.
        return VoicesItemPack("VoicesPack." + voices, costInDollars, voices, (float)firstBuyAddonPercent);
    }
    
    public static ItemPack VoicesItemPack(string packName, float costInDollars, int voices, float benefitPercent = 0, int firstBuyAddonPercent = 30)
    {
        return new ItemPack
        {
            Name = packName,
            Cost = new Cost
            {
                Dollars = costInDollars
            },
            ItemType = ItemType.Voices,
            Voices = voices,
            VoicesFirstBuyAddonPercent = firstBuyAddonPercent,
            BenefitPercent = benefitPercent,
        };
    }
    
    public static ItemPack LastChanceVoicePack(int cost)
    {
        // Priced in voices, with Voices left at 0, so Voices and VoicesOnFirstBuy both stay 0.
        return new ItemPack
        {
            Name = "LastChanceVoicePack",
            Cost = Cost.InVoices(cost),
            ItemType = ItemType.Voices,
        };
    }
    
    /// <summary>
    /// Voices, candidates and boosts are copied only for flags set in type; unset kinds keep the
    /// ItemPack defaults of 0 and empty lists. AllBoostsItemPack, for instance, passes null
    /// candidates with only the Boost flag, so Candidates stays an empty list.
    /// </summary>
    public static ItemPack CombiItemPack(ItemType type, string packName, Cost cost, List<BoostPack> boost,
        List<CandidateItemDefinition> candidates, int voices, float benefitPercent = 0)
    {
        var pack = new ItemPack
        {
            Name = packName,
            Cost = cost,
            ItemType = type,
            BenefitPercent = benefitPercent
        };

        if ((type & ItemType.Voices) != 0)
        {
            pack.Voices = voices;
        }

        if ((type & ItemType.Candidate) != 0)
        {
            pack.Candidates = candidates;
        }

        if ((type & ItemType.Boost) != 0)
        {
            pack.Boosts = boost;
        }

        return pack;
    }
    
    
}
