/*
 * Saved progress for one candidate. It holds a CountryStat for each country and resolves its
 * settings by Name through PersistentData.CandidatesDict.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class CandidateStat : DataContextAccessor
{
    public string Name;
    public List<CountryStat> CountryStats = new List<CountryStat>();
    public bool HasAnyCompletedCountry => CountryStats.Any(countryStat => countryStat.Completed);

    public CandidateSetting Candidate => PersistentData.CandidatesDict[Name];

    /// <summary>
    /// Returns null when no country has this name, and SingleOrDefault throws if two entries share
    /// it.
    /// </summary>
    public CountryStat GetCountry(string countryName)
    {
        return CountryStats.SingleOrDefault(country => country.Name == countryName);
    }
}
