/*
 * Disposable timer with time, lifetime, running and reusable flags, and tick, expiry and stop
 * events.
 */
using System;

public interface ITimer : IDisposable
{
	event Action<uint> Expired;
	event Action Stopped;
	event Action<uint, uint> Tick;

	uint Time { get; }
	uint LifeTime { get; }

	bool Running { get; set; }
	bool Reusable { get; set; }
}
