/*
 * Score and completion for one level, with its settings read from PersistentData.Levels via
 * LevelId.
 */
using System;

[Serializable]
public class LevelStat : DataContextAccessor
{
    public int LevelId;
    public int Score;
    public bool IsCompleted;

    public LevelSetting Level => PersistentData.Levels[LevelId];
}
