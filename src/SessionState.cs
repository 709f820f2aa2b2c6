/// <summary>
/// The state of the current round.
/// </summary>
public enum SessionState
{
    NotStarted,
    Started,
    Paused,
    Cancelled,
    LastChance,
    Finished
}
