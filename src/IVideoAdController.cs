/*
 * One video ad: check availability, Show it, and follow start, fail, skip or success events.
 */
using System;

public interface IVideoAdController
{
	event Action AdVideoStarted;
	event Action AdVideoFailed;
	event Action AdVideoSkipped;
	event Action AdVideoSucceed;

	bool VideoAvailable { get; }

	void Show();
}
