/// <summary>
/// Session controls for the combo, time multiplier, score and finishing.
/// </summary>
public interface ISessionController
{
	IComboController ComboController { get; }

	void ResetTimeMultiplier();

	void ApplyTimeMultiplier(float multiplier);

	void SetScore(int score);

	void FinishSession();
}
