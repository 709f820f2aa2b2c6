/*
 * One play session that is started, paused and stopped, and advanced by Update in milliseconds. It
 * holds the main timer, wave, chosen level and level info; Result stays null until SetResult, and
 * each corruptioner applied by name returns its timer.
 */
using System;

public interface ISession : IDisposable
{
	ITimer MainTimer { get; }

	SessionResult? Result { get; }
	void SetResult(SessionResult result);

	void Start();

	void Stop();

	bool Pause { get; set; }

	IWave Wave { get; }
	ChosenLevel ChosenLevel { get;}

	event Action SessionStarted;

	event Action SessionPaused;

	event Action SessionStopped;

	event Action AllCellsSetup;

	event Action<string, ITimer> CorruptionerApplied;


	void Update(uint ms);

	ICikInfo CikInfo { get; }

	ITimer ApplyCorruptioner(string name);
}
