/*
 * Remembers the last chosen country, and for each country its last chosen level id and candidate
 * name. LastChosenCountry is null when LastChosenCountryName matches no entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class CountryData
{
    public string CountryName = string.Empty;
    public int LastChosenLevelId;
    public string LastChosenCandidateName = string.Empty;
}

[Serializable]
public class ChosenCountryData
{
    public string LastChosenCountryName = string.Empty;
    public List<CountryData> Countries = new List<CountryData>();

    public CountryData LastChosenCountry => Countries.SingleOrDefault(country => country.CountryName == LastChosenCountryName);
}
