/*
 * Wave sequence of a session, run by Start and Stop. Events mark a wave appearing, ticking and
 * about to disappear, and let a listener shape generation first; counts, current content and
 * timings describe progress.
 */
using System;
using System.Collections.Generic;

public interface IWave : IDisposable
{
	event Action WaveAppeared;
	event Action WaveGoingToDisappear;
	event Action WaveTicked;

	event Action<IWaveGeneratorController> WaveContentGoingToGenerate;

	int CurrentWaveId { get; }

	int WaveCount { get; }

	int WavesLeft { get; }

	int OurVotersLeft { get; }

	uint GetTimeToNextWaves(int count);

	List<IVoterController> CurrentWaveVoters { get; }

	List<IMysteryBox> CurrentWaveMisteryBoxes { get; }

	int CurrentWaveLifetime { get; }

	int TimeToNextWave { get; }

	void Start();

	void Stop();
}
