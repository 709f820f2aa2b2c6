/// <summary>
/// Carries a session's result and whether the level and the country were completed.
/// </summary>
public class SessionResultInfo
{
    public SessionResult Result;
    public bool           LevelCompleted;
    public bool           CountryCompleted;
}
