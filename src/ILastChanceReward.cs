/*
 * Disposable last-chance round: items are drawn and applied toward ScoreToWin, and it ends in a
 * win or a cancel.
 */
using System;

public interface ILastChanceReward : IDisposable
{
	event Action OnWin;
	event Action OnCancel;

	int Score { get; }
	int ScoreToWin { get; }
	bool Won { get; }

	LastChanceItem GetItem();

	void ApplyItem(LastChanceItem item);

	void Cancel();
}
