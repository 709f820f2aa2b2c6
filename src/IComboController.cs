/*
 * Successful and missed clicks drive a time multiplier and a combo level, reported through
 * EventRaised.
 */
using System;

public interface IComboController
{
	event Action<float, int, float, int> EventRaised;

	float TimeMultiplier { get; }

	int ComboLevel { get; }


	void HandleSuccessfulClick(int value = 1);

	void HandleMissClick();
}
