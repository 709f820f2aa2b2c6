/*
 * Root of the player's saved game state: settings flags, counters, voices, chosen country, opened
 * countries, and the candidate, boost and tutorial stats. Voices and EarnedVoices are SafeNumbers
 * paired with plain int copies. SetToUnsafe copies them, and every boost's count, into those ints,
 * and LoadFromUnsafe writes the ints back, so the two calls must mirror each other.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class OneTimeOfferData
{
    public bool Active;
    /// <summary>
    /// Defaults to true, so a new profile starts with no unseen one-time offer.
    /// </summary>
    public bool Shown = true;
}

[Serializable]
public class GameStatData : IUnsafeDataHolder
{
    public int SchemaVersion;
    public bool IsSoundsAllowed = true;
    public bool IsMusicAllowed = true;
    public bool FirstBuy;
    public bool TutorialOff;
    public bool IsAppPurchasesRestored;
    public int SessionCount;
    public int LosesCount;
    public bool AppIsRated;
    public bool WasFirstLastChanceWin;
    public string RateOnCountryOpen = string.Empty;
    /// <summary>
    /// A fresh profile starts with a single InstantWin item.
    /// </summary>
    public List<LastChanceItem> LastChanceContent = new List<LastChanceItem> { LastChanceItem.InstantWin };
    public int VoicesUnsafe;
    public SafeNumber Voices = 0;
    public int EarnedVoicesUnsafe;
    public SafeNumber EarnedVoices = 0;
    public ChosenCountryData ChosenCountry = new ChosenCountryData();
    public List<string> OpenedCountries = new List<string>();
    public List<CandidateStat> Candidates = new List<CandidateStat>();
    public List<BoostStat> Boosts = new List<BoostStat>();
    public List<TutorialStat> Tutorials = new List<TutorialStat>();
    public OneTimeOfferData OneTimeOfferData = new OneTimeOfferData();

    /// <summary>
    /// Marks purchases as already restored for a new profile, on top of the field defaults.
    /// </summary>
    public GameStatData()
    {
        IsAppPurchasesRestored = true;
    }

    /// <summary>
    /// Boost counts are mirrored as well, so the voices and the boosts reach their unsafe fields
    /// together.
    /// </summary>
    public void SetToUnsafe()
    {
        VoicesUnsafe = Voices.IntValue;
        EarnedVoicesUnsafe = EarnedVoices.IntValue;
        Boosts.ForEach(boost => boost.SetToUnsafe());
    }

    /// <summary>
    /// Zeroes only the int copies; the SafeNumber values keep their values.
    /// </summary>
    public void ClearUnsafe()
    {
        VoicesUnsafe = 0;
        EarnedVoicesUnsafe = 0;
        Boosts.ForEach(boost => boost.ClearUnsafe());
    }

    /// <summary>
    /// Inverse of SetToUnsafe: it overwrites the SafeNumber values with whatever the int copies
    /// hold.
    /// </summary>
    public void LoadFromUnsafe()
    {
        Voices.Value = VoicesUnsafe;
        EarnedVoices.Value = EarnedVoicesUnsafe;
        Boosts.ForEach(boost => boost.LoadFromUnsafe());
    }
}
