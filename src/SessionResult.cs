/// <summary>
/// The outcome of a round.
/// </summary>
public enum SessionResult
{
    Won,
    Lose
}
