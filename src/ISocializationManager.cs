/// <summary>
/// Reports earned voices and presidentship counts to leaderboards and shows progress.
/// </summary>
public interface ISocializationManager
{
	bool IsActive { get; }

	void ReportEarnedVoicesProgress(int score);

	void ReportPresidentshipCountProgress(int count);

	void ShowLeaderBoardProgress();
}
