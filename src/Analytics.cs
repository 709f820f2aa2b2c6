/*
 * Sends level, ad, unlock, boost, purchase and last-chance events through Unity's AnalyticsEvent
 * API, and builds each event's data dictionary with small static helpers. LevelStarted records
 * which levels were not yet completed, and LevelFinished reads that set to flag a first-time
 * completion. LevelFinished also subscribes to the reward's AdBonusSucceed, so a later rewarded ad
 * is reported with the level it belongs to. Intermediate ads are reported as not rewarded, shop
 * and bonus ads as rewarded, and every ad event uses the same network value.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

public class Analytics : IAnalytics
{
    /// <summary>
    /// Every ad event is reported with this single network value.
    /// </summary>
    private const AdvertisingNetwork AdNetwork = (AdvertisingNetwork)59;

    /// <summary>
    /// Holds the ids of levels started while not yet completed. An id leaves the set on its first
    /// won finish, so only that win reports firstTimeComplete as true.
    /// </summary>
    private readonly HashSet<int> _levelsFirstTimes = new HashSet<int>();

    public void LevelStarted(ChosenLevel level)
    {
        // Starting a level that is already completed adds nothing, so its wins report false.
        if (!level.Level.IsCompleted)
        {
            _levelsFirstTimes.Add(level.Level.LevelId);
        }

        AnalyticsEvent.LevelStart(
            level.Country.Name,
            level.Level.LevelId,
            CandidateToEventData(level.Candidate));
    }

    public void LevelFinished(ISession session, IAdReward reward)
    {
        var countryName = session.ChosenLevel.Country.Name;
        var levelId = session.ChosenLevel.Level.LevelId;
        var eventData = CandidateToEventData(session.ChosenLevel.Candidate);
        if (reward.SessionResult.Result == SessionResult.Won)
        {
            var first = false;
            // A lost level keeps its entry, so a later win of the same level still counts as the
            // first completion.
            if (_levelsFirstTimes.Contains(levelId))
            {
                first = true;
                _levelsFirstTimes.Remove(levelId);
            }

            eventData["firstTimeComplete"] = first;
            AnalyticsEvent.LevelComplete(countryName, levelId, eventData);
        }
        else
        {
            AnalyticsEvent.LevelFail(countryName, levelId, eventData);
        }

        // Each call adds a new handler, and the handler captures the session so the ad bonus is
        // reported later with this level's id.
        reward.AdBonusSucceed += (adReward) => RewardAdBonusSucceed(adReward, session.ChosenLevel);
    }

    public void IntermediateAdVideoCompleted(int levelId)
    {
        AnalyticsEvent.AdComplete(false, AdNetwork, null, AdEventData("intermediate", levelId));
    }

    public void IntermediateAdVideoSkipped(int levelId)
    {
        AnalyticsEvent.AdSkip(false, AdNetwork, null, AdEventData("intermediate", levelId));
    }

    public void ShopAdVideoCompleted()
    {
        RewardingAdVideoCompleted("shop");
    }

    public void CountryUnlocked(string countryName, string candidateName)
    {
        var data = new Dictionary<string, object>
        {
            ["country"] = countryName,
            ["candidate"] = candidateName,
        };
        AnalyticsEvent.Custom("countryUnlocked", data);
    }

    public void CandidateUnlocked(string candidateName)
    {
        var data = new Dictionary<string, object>
        {
            ["candidate"] = candidateName
        };
        AnalyticsEvent.Custom("candidateUnlocked", data);
    }

    public void BoostConsumed(string boostName, ChosenLevel level)
    {
        var data = ChosenLevelToEventData(level);
        data["boost"] = boostName;
        AnalyticsEvent.Custom("boostConsumed", data);
    }

    public void StoreItemBought(string itemName, Cost cost, Currency currency)
    {
        var data = new Dictionary<string, object>
        {
            ["item"] = itemName
        };
        // Only the amount in the chosen currency is sent: Dollars when paying in dollars, Voices
        // for any other currency.
        data["cost"] = currency == Currency.Dollars ? cost.Dollars : cost.Voices;
        data["currency"] = System.Enum.GetName(typeof(Currency), currency);
        AnalyticsEvent.Custom("purchased", data);
    }

    public void UseLastChance(int tryNumber)
    {
        var data = new Dictionary<string, object>
        {
            ["tryNumber"] = tryNumber
        };
        AnalyticsEvent.Custom("lastChance", data);
    }

    private static Dictionary<string, object> CandidateToEventData(CandidateStat candidate)
    {
        return new Dictionary<string, object>
        {
            ["candidate"] = candidate.Candidate.Name,
        };
    }

    private static Dictionary<string, object> ChosenLevelToEventData(ChosenLevel level)
    {
        var data = CandidateToEventData(level.Candidate);
        data["country"] = level.Country.Name;
        data["levelId"] = level.Level.LevelId;
        return data;
    }

    /// <summary>
    /// levelId is added only when a level is given, so shop ads carry just the reason.
    /// </summary>
    private static Dictionary<string, object> AdEventData(string reason, int? level = null)
    {
        var data = new Dictionary<string, object>
        {
            ["reason"] = reason
        };

        if (level != null)
        {
            data["levelId"] = level.Value;
        }

        return data;
    }

    private void RewardAdBonusSucceed(IAdReward reward, ChosenLevel level)
    {
        // The reason is x2 for a won session and x1 for any other result.
        var reason = reward.SessionResult.Result == SessionResult.Won ? "x2" : "x1";
        RewardingAdVideoCompleted(reason, level.Level.LevelId);
    }

    private void RewardingAdVideoCompleted(string reason, int? level = null)
    {
        AnalyticsEvent.AdComplete(true, AdNetwork, null, AdEventData(reason, level));
    }
}
