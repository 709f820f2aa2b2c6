/*
 * Builds localization keys for candidates, countries, boosts and tutorials from their names.
 * Candidate and country settings are looked up through the shared resource manager's profile.
 * Premium candidates get a key without a country segment, while the others are keyed under their
 * native country.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class LocalizationExtensions
{
    public static string GetNativeCountry(this string candidateName)
    {
        // Single throws unless exactly one country lists the candidate as native.
        return StaticSingleton<ResourceManager>.Instance.Profile.PersistentData.Countries
            .Single(country => country.NativeCandidates.Contains(candidateName)).Name;

    }

    public static CandidateSetting GetCandidate(string candidateName)
    {
        // The dictionary indexer throws KeyNotFoundException for an unknown name.
        return StaticSingleton<ResourceManager>.Instance.Profile.PersistentData.CandidatesDict[candidateName];
    }

    public static string ConvertBoostName(string name)
    {
        // Maps some internal boost names to the segment used in keys; any other name passes
        // through unchanged. The dictionary is rebuilt on every call.
        Dictionary<string, string> dictionary =
            new Dictionary<string, string>()
            {
                {"Boost146Percent", "146"},
                {"BoostVoteWithFamily", "FamilyVotes"},
                {"BoostGoldBribeCIK", "AllAreFriends"},
                {"BoostGoldTimeModerator", "Inhibitor"}
            };

        return dictionary.ContainsKey(name) ? dictionary[name] : name;
    }
    /// <summary>
    /// The premium check runs first, so a non-premium name must also appear in exactly one
    /// country's native list.
    /// </summary>
    public static string AsCandidateName(this string name)
    {
        if (GetCandidate(name).IsPremium)
        {
            return $"Candidate.{name}.Name";
        }
        else
        {
            // Non-premium names gain their native country, as in Candidate.<country>.<name>.Name.
            return $"Candidate.{GetNativeCountry(name)}.{name}.Name";
        }
    }

    public static string AsCandidateName(this CandidateStat stat)
    {
        return stat.Name.AsCandidateName();
    }

    public static string AsCandidateDescription(this string name)
    {
        if (GetCandidate(name).IsPremium)
        {
            return $"Candidate.{name}.Description";
        }
        else
        {
            return $"Candidate.{GetNativeCountry(name)}.{name}.Description";
        }
    }

    public static string AsCandidateDescription(this CandidateStat stat)
    {
        return stat.Name.AsCandidateDescription();
    }

    public static string AsCountryName(this string str)
    {
        return $"Country.{str}.Name";
    }

    public static string AsCountryDescription(this string str)
    {
        return $"Country.{str}.Description";
    }

    public static string AsBoostName(this string str)
    {
        // For example, BoostVoteWithFamily becomes Boosts.FamilyVotes.Name.
        return $"Boosts.{ConvertBoostName(str)}.Name";
    }

    public static string AsBoostName(this BoostStat stat)
    {
        return stat.Name.AsBoostName();
    }

    public static string AsBoostDescription(this BoostStat stat)
    {
        return stat.Name.AsBoostDescription();
    }

    public static string AsBoostDescription(this string str)
    {
        return $"Boosts.{ConvertBoostName(str)}.Description";
    }

    public static string AsTutorialName(this TutorialStat stat)
    {
        return $"Tutorial.{stat.Name}";
    }

    public static string AsTutorialDescription(this TutorialStat stat)
    {
        return $"Tutorial.{stat.Name}";
    }

}
