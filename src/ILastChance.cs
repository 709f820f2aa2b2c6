/*
 * Trigger may return an item or null; price, content count and per-item values go with it.
 */
using System;

public interface ILastChance
{
	event Action<LastChanceItem, int> Triggered;

	int NextInstantWinPosition { get; }

	int ContentCount { get; }

	int Price { get; }

	bool WasFirstLastChanceWin { get; }


	LastChanceItem? Trigger();

	void ResetPrice();

	int GetValue(LastChanceItem item);
}
