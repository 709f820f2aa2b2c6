/*
 * Sketches a fluent builder for level definitions in which each configuration call returns the
 * same instance, so the calls chain. A private sorted map holds rows, columns, skipped cells and
 * country by level id. Test shows the intended chain for one 3x3 level.
 */
using System;
using System.Collections.Generic;

public class LevelBuilder
{
    
    private int _currentLevelId = -1;

    /// <summary>
    /// SortedList keeps the entries ordered by level id.
    /// </summary>
    private SortedList<int, LevelInfo> _levels = new SortedList<int, LevelInfo>();

    class LevelInfo
    {
        public int Rows;
        public int Columns;
        public int[] SkipCells;
        public string Country;
    }

    public LevelBuilder Config(Action<LevelSetting> level)
    {
        return this;
    }
    public LevelBuilder Size(int rows, int columns)
    {
        return this;
    }

    public LevelBuilder SkipCells(params int[] ignore)
    {
        return this;
    }

    public LevelBuilder NewLevel(int id)
    {
        return this;
    }

    public LevelBuilder Country(string name)
    {
        return this;
    }

    public List<LevelSetting> Build()
    {
        return null;
    }

    public void Test()
    {
        var mexicoLevels = 
        new LevelBuilder()
            .Country("Mexico")
                .NewLevel(0).Size(3, 3).SkipCells(1, 2, 3).Config(level => level.ActiveCells = 13)
            .Build();
    }


}
