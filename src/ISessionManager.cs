/*
 * Owns the current session and its state; Start, Restart, Pause, Resume and Stop drive it. Events
 * relay creation, start, pause, stop, cell setup, last chance, finish with its ad reward, newly
 * opened countries and combos.
 */
using System;

public interface ISessionManager
{
	event Action<ISession> SessionCreated;

	event Action<ISession> SessionStarted;

	event Action<ISession> SessionPaused;

	event Action<ISession> SessionStopped;

	event Action<ISession, ILastChanceReward> LastChanceActivated;
	
	event Action<ISession, IAdReward> SessionFinished;

	event Action<ISession> AllCellsSetup;

	event Action<CountrySetting, CandidateSetting> NewCountryOpened;

	event Action<float, float, int, int> ComboRaised; 

	ISession Session { get; }
	SessionState State { get; }

	void Start();
	
	void Restart();

	void Pause();

	void Resume();

	void Stop();
}
