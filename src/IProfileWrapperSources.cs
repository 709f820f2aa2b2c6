/// <summary>
/// Bundles the persistent settings with the game stats so that stat objects reach both through
/// DataContextAccessor's pass-through properties.
/// </summary>
public class DataContext
{
    public PersistentData PersistentData { get; set; }
    public GameStatData GameStatData { get; set; }
}

public class DataContextAccessor
{
    public DataContext DataContext { get; set; }

    public PersistentData PersistentData
    {
        get { return DataContext.PersistentData; }
    }

    public GameStatData GameStatData
    {
        get { return DataContext.GameStatData; }
    }
}
