/*
 * Defines the serializable game configuration, rooted in PersistentData: prices, boost, level,
 * country and candidate settings, store item packs, mystery boxes, ads, carousels and last-chance
 * tables. Several classes expose lazy caches, such as country level lists and name-keyed
 * dictionaries, which are computed on first read and kept afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class Cost {
    public float Dollars;
    public int Voices;

    public Cost() {}

    public Cost(float dollars, int voices) {
        Dollars = dollars;
        Voices = voices;
    }

    /// <summary>
    /// A zero-cost or mixed-currency Cost is neither dollars-only nor voices-only: (0.99, 0) is
    /// dollars-only, but (0, 0) is neither.
    /// </summary>
    public bool IsInDollarsOnly {
        get {
            return Dollars != 0 && Voices == 0;
        }
    }

    public bool IsInVoicesOnly {
        get {
            return Voices != 0 && Dollars == 0;
        }
    }

    public static Cost InDollars(float dollars)
    {
        return new Cost { Dollars = dollars };
    }

    public static Cost InVoices(int voices)
    {
        // Dollars stays 0, so the result is voices-only whenever voices is nonzero.
        return new Cost { Voices = voices };
    }
}

[Serializable]
public class BoostSetting {
    public string Name;
    public Cost PurchaseCost;
    public int LifeTimeInWaves = 4;
}

[Serializable]
public class LevelSetting
{
    /// <summary>
    /// PointCount and GetInverted on this geometry give the level's cell counts and complement.
    /// </summary>
    public GeometryInfo Geometry;
    public int WinVotersCount = 40;
    public int CandidateCount = 3;
    public int ActiveCells = 2;
    public int LevelTime = 60000;
    public int VoterLifeTime = 1500;
    public int IntervalLifeDecrement = 2000;
    public int DeltaLifeDecrement = 12;
    public int OurVoterCount = 50;
    public int AdditionalRandomVoters = 5;
    public int OurVoterDistributionIntervals = 6;
    public int MinVoterLifeTime = 1000;
    public int VoterLifeTimeDelta = 100;
}

[Serializable]
public class CountrySetting: DataContextAccessor
{
    public string Name;
    public string[] NativeCandidates;
    public int[] Levels;
    public bool IsOpenedByDefault;

    private List<LevelSetting> _levelSettings;

    public List<LevelSetting> LevelSettings {
        get {
            // Each entry in Levels is used as an index into PersistentData.Levels. The list is
            // built once, so later changes to Levels are not reflected.
            return _levelSettings ?? (_levelSettings = Levels.Select(id => PersistentData.Levels[id]).ToList());
        }
    }
}

[Serializable]
public class CandidateSetting {
    public string Name;
    /// <summary>
    /// Candidates without an explicit price default to 10 dollars.
    /// </summary>
    public Cost PurchaseCost = Cost.InDollars(10);
    public uint VoterLifeTimeAddonPercent;
    public uint OurVoterChanceAddonPercent;
    public uint VoicesAddonPercent;
    public bool IsPremium;
    public bool IsOpenedByDefault;
}

[Serializable]
public class BoostPack {
    public string Name;
    public int Count;
}

[Serializable]
public class CandidateItemDefinition {
    public string Name;
    public string DestinationCountry;
}


[Serializable]
public class ItemPack
{
    public string Name;
    public Cost Cost;
    
    /// <summary>
    /// Used as bit flags; the IsCandidateItemPack, IsBoostItemPack and IsVoicesItemPack properties
    /// each test one bit.
    /// </summary>
    public ItemType ItemType;

    /// <summary>
    /// Collection initializers in ItemPackFactory add to these pre-created lists.
    /// </summary>
    public List<BoostPack> Boosts = new List<BoostPack>();

    public List<CandidateItemDefinition> Candidates = new List<CandidateItemDefinition>();

    public int Voices;
    public int VoicesFirstBuyAddonPercent;

    public string Description;
    public bool Hidden;

    public float BenefitPercent;

    public bool IsCandidateItemPack
    {
        get { return (ItemType & ItemType.Candidate) == ItemType.Candidate; }
    }

    public bool IsBoostItemPack
    {
        get { return (ItemType & ItemType.Boost) == ItemType.Boost; }
    }

    public bool IsVoicesItemPack
    {
        get { return (ItemType & ItemType.Voices) == ItemType.Voices; }
    }

    public bool IsVoicesOnlyItemPack
    {
        get
        {
            return IsVoicesItemPack && !IsBoostItemPack && !IsCandidateItemPack;
        }
    }

    /// <summary>
    /// Counts the set bits in ItemType. Boost|Voices gives 2 and counts as combined, a single flag
    /// gives 1 and does not, and an empty ItemType gives 0, which also counts as combined.
    /// </summary>
    public bool IsCombinedItemPack
    {
        get
        {
            int combinedItemTypes = (int) ItemType;
            int numberOfSetBits = 0;
            while (combinedItemTypes != 0)
            {
                numberOfSetBits += combinedItemTypes & 1;
                combinedItemTypes >>= 1;
            }
            return numberOfSetBits != 1;
        }
    }

    public int VoicesOnFirstBuy
    {
        // Rounds the bonus up: 50 voices with a 25 percent addon gives 50 + ceil(12.5) = 63.
        get { return Voices + (int)Math.Ceiling(Voices/100f * VoicesFirstBuyAddonPercent); }
    }
}

public static class ItemPackExtensions
{
    /// <summary>
    /// Changes and returns the same pack, so it can be chained after a factory call.
    /// </summary>
    public static ItemPack Hide(this ItemPack item)
    {
        item.Hidden = true;
        return item;
    }

}



[Serializable]
public class TutorialSetting
{
    public string Name;
}


[Serializable]
public class MysteryBoxDefinition
{
    public MysteryBoxContent Content;
    
    public int Value;

    public int Weight;
    
    public string Name;

    /// <summary>
    /// AddVoice, OwnCandidate, OwnCandidateBoost and SpeedDownTimeBoost count as good; every other
    /// content does not.
    /// </summary>
    public bool IsGood => Content == MysteryBoxContent.AddVoice || Content == MysteryBoxContent.OwnCandidate || Content == MysteryBoxContent.OwnCandidateBoost || Content == MysteryBoxContent.SpeedDownTimeBoost;
}

[Serializable]
public class MysteryBoxesSettings
{
    public int WaveFrequence = 5;
    public List<MysteryBoxDefinition> Content = new List<MysteryBoxDefinition>();
}

[Serializable]
public class AdUnitData {
    public string Id;
    public bool IsBanner;
}

[Serializable]
public class CarouselItem
{
    public ItemPack Item;

    public int Weight;

    public CarouselItem(ItemPack item, int weight)
    {
        Item = item;
        Weight = weight;
    }
}

[Serializable]
public class LastChanceVoice
{
    public int Voices;
    /// <summary>
    /// In VeryLastChanceVoices, LastChance turns each weight into weight/10000*16 truncated copies
    /// and casts Voices to a LastChanceItem.
    /// </summary>
    public int Weight;

    public LastChanceVoice(int voices, int weight)
    {
        Voices = voices;
        Weight = weight;
    }
}

[Serializable]
public class PersistentData {
    public int SchemaVersion;
    public int Voices;

    public List<CountrySetting> Countries = new List<CountrySetting>();
    public List<LevelSetting> Levels = new List<LevelSetting>();
    public List<CandidateSetting> Candidates = new List<CandidateSetting>();

    public List<BoostSetting> Boosts = new List<BoostSetting>();

    public List<ItemPack> ItemPacks = new List<ItemPack>();

    /// <summary>
    /// Both offers default to an empty pack rather than null.
    /// </summary>
    public ItemPack OneTimeOfferItemPack = new ItemPack();

    public ItemPack FreeVoicesOfferItemPack = new ItemPack();

    public bool EnablePrestartOffer;

    public Dictionary<string, List<ItemPack>> RewardItemPacks = new Dictionary<string, List<ItemPack>>();

    public List<TutorialSetting> Tutorials = new List<TutorialSetting>();

    public Dictionary<string, MysteryBoxesSettings> MysteryBoxesSettings = new Dictionary<string, MysteryBoxesSettings>();

    public List<AdUnitData> AdUnits = new List<AdUnitData>();
    
    public List<CarouselItem> PostLevelCarouselItems = new List<CarouselItem>();
    public List<CarouselItem> PostCountryCarouselItems = new List<CarouselItem>();

    public List<LastChanceVoice> LastChanceVoices = new List<LastChanceVoice>();
    public List<LastChanceVoice> VeryLastChanceVoices = new List<LastChanceVoice>();

    /// <summary>
    /// Indexed by LastChance's try counter, which stops at the last entry, so the final price
    /// repeats once it is reached.
    /// </summary>
    public int[] VeryLastChancePrices = new int[0];
    /// <summary>
    /// Read by LastChance when it is constructed.
    /// </summary>
    public int VeryLastChanceSetSize = 16;

    public bool EnableOneTimeOffer = true;

    public bool UnlockAll;

    public bool EnableTutorial = true;

    public int PreStartOfferSessionCount = 5;
    public int OneTimeOfferLostSessionCount = 3;

    public int MinMysteryBoxVoices = 5;
    public int MaxMysteryBoxVoices = 10;
    
    private Dictionary<string, CountrySetting> _countriesDict;
    private Dictionary<string, CandidateSetting> _candidatesDict;
    private Dictionary<string, BoostSetting> _boostsDict;
    private Dictionary<string, TutorialSetting> _tutorialsDict;

    public Dictionary<string, CountrySetting> CountriesDict {
        get {
            // ToDictionary throws ArgumentException on duplicate names. Each dictionary is built
            // on first read and is not refreshed if its list changes.
            return _countriesDict ?? (_countriesDict = Countries.ToDictionary(value => value.Name, value => value));
        }
    }

    public Dictionary<string, CandidateSetting> CandidatesDict {
        get {
            // Backs the candidate lookups in LocalizationExtensions.GetCandidate.
            return _candidatesDict ?? (_candidatesDict = Candidates.ToDictionary(value => value.Name, value => value));
        }
    }

    public Dictionary<string, BoostSetting> BoostsDict {
        get {
            return _boostsDict ?? (_boostsDict = Boosts.ToDictionary(value => value.Name, value => value));
        }
    }
    
    public Dictionary<string, TutorialSetting> TutorialsDict
    {
        get
        {
            return _tutorialsDict ?? (_tutorialsDict = Tutorials.ToDictionary(value => value.Name, value => value));
        }
    }
}
