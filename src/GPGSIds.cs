/// <summary>
/// Holds the two leaderboard identifiers, for earned voices and presidentship count.
/// </summary>
public static class GPGSIds
{
	public const string leaderboard_earned_voices = "LEADERBOARD_EARNED_VOICES_ID";
	public const string leaderboard_presidentship_count = "LEADERBOARD_PRESIDENTSHIP_COUNT_ID";
}
