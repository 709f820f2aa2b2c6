/*
 * Per-country progress made up of LevelStat entries; the country's settings are resolved by Name
 * through PersistentData.CountriesDict.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class CountryStat : DataContextAccessor
{
    public string Name;
    public List<LevelStat> LevelStats = new List<LevelStat>();

    /// <summary>
    /// All returns true for an empty list, so a country with no levels counts as completed.
    /// </summary>
    public bool Completed => LevelStats.All(levelStat => levelStat.IsCompleted);

    /// <summary>
    /// Null once every level is completed.
    /// </summary>
    public LevelStat FirstIncompleted => LevelStats.FirstOrDefault(levelStat => !levelStat.IsCompleted);

    public CountrySetting Country => PersistentData.CountriesDict[Name];

    /// <summary>
    /// Single throws if no level, or more than one, has this id.
    /// </summary>
    public LevelStat GetLevelStatById(int id)
    {
        return LevelStats.Single(stat => stat.LevelId == id);
    }
}
