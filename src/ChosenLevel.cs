/*
 * Bundles a chosen level with its country and candidate records, and finds where a level's id sits
 * in a country's level id list.
 */
using System;

public class ChosenLevel
{
    public LevelStat Level;
    public CountryStat Country;
    public CandidateStat Candidate;
}


public static class ChosenLevelExtensions
{


    public static int RealLevelIdx(this CountrySetting country, LevelStat level)
    {
        // Returns -1 when the country does not list the level's id.
        return Array.IndexOf(country.Levels, level.LevelId);
    }

    public static int RealLevelIdx(this ChosenLevel level)
    {
        return level.Country.Country.RealLevelIdx(level.Level);
    }
}
