/*
 * Resolves and records the player's chosen country, candidate and level in the profile's game-stat
 * data. Lookups find a CountryData record and turn it into a ChosenLevel by locating the candidate
 * stat, that candidate's stat for the country, and the level stat by id. ChooseLevel writes the
 * choice through a saver and then resolves it. LevelFinished lets other code react when a level
 * ends.
 */
using System.Linq;

public class LevelManager : ILevelManager
{
    private readonly Profile _profile;

    public event System.Action<ChosenLevel, bool> LevelFinished;

    public void NotifyLevelFinished(ChosenLevel level, bool firstLevelCompletion)
    {
        if (LevelFinished != null)
        {
            LevelFinished(level, firstLevelCompletion);
        }
    }

    public LevelManager(Profile profile)
    {
        _profile = profile;
    }

    public ChosenLevel GetLastChosenLevel()
    {
        return GetLevel(_profile.GameStatData.ChosenCountry.LastChosenCountry);
    }

    public ChosenLevel GetChosenLevelByCounty(string countyName)
    {
        // SingleOrDefault yields null when no country matches, which GetLevel passes back as null.
        // It throws if several countries match.
        var countryData = _profile.GameStatData.ChosenCountry.Countries.SingleOrDefault(country => country.CountryName == countyName);
        return GetLevel(countryData);
    }

    public ChosenLevel GetChosenLevelByCandidate(string candidateName)
    {
        var countryData = _profile.GameStatData.ChosenCountry.Countries.SingleOrDefault(country => country.LastChosenCandidateName == candidateName);
        return GetLevel(countryData);
    }

    public void SetCountryChosen(string countryName)
    {
        using(var saver = _profile.GetSaver())
        {
            var data = _profile.GameStatData.ChosenCountry;

            saver.Set(ref data.LastChosenCountryName, countryName);
        }
    }

    public ChosenLevel ChooseLevel(string countryName, string candidateName, int levelId)
    {
        using (var saver = _profile.GetSaver())
        {
            var chosenCountry = _profile.GameStatData.ChosenCountry;
            saver.Set(ref chosenCountry.LastChosenCountryName, countryName);

            // Makes sure a CountryData record exists for this country through AddIf before the
            // candidate and level id are written through LastChosenCountry.
            saver.AddIf(ref chosenCountry.Countries, country => country.CountryName == countryName, new CountryData { CountryName = countryName });
            
            saver.Set(ref chosenCountry.LastChosenCountry.LastChosenCandidateName, candidateName);
            saver.Set(ref chosenCountry.LastChosenCountry.LastChosenLevelId, levelId); 
        }

        // Resolved from the arguments rather than by reading back the saved data.
        return GetLevel(countryName, candidateName, levelId);
    }
    
    private ChosenLevel GetLevel(CountryData chosenData)
    {
        if (chosenData == null)
        {
            return null;
        }

        return GetLevel(
            chosenData.CountryName, chosenData.LastChosenCandidateName,
            chosenData.LastChosenLevelId);
    }

    private ChosenLevel GetLevel(string countryName, string candidateName, int levelId)
    {
        // Single throws when the candidate or its country stat is missing or duplicated, so unlike
        // the null-record case this path does not return null.
        var candidate = _profile.GameStatData.Candidates.Single(item => item.Name == candidateName);
        var countryStat = candidate.CountryStats.Single(country => country.Name == countryName);
        var levelSetting = countryStat.GetLevelStatById(levelId);
        return new ChosenLevel
        {
            Candidate = candidate,
            Country = countryStat,
            Level = levelSetting
        };
    }
}
