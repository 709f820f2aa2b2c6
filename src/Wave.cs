/*
 * Runs a level's waves one after another on timers. The constructor has a WaveGenerator lay out
 * empty waves, and Start first lets WaveContentGoingToGenerate listeners shape them, then fills
 * them with voters and mystery box tickets. Each wave is taken off the front of the list, its
 * boxes are built, WaveAppeared fires, and a timer for its lifetime starts. On expiry
 * WaveGoingToDisappear fires and the next wave begins, until the list is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Wave : IWave
{
	private readonly ITimerService _timerService;
	private readonly List<WaveInfo> _waves;
	private readonly ICikInfo _cikInfo;
	private readonly WaveGenerator _waveGenerator;

	private ITimer _waveTimer;
	private WaveInfo _currentWave;

	public Wave(ChosenLevel level, ITimerService timerService, ICikInfo cikInfo, ISimpleContainer iocContainer)
	{
		_timerService = timerService;
		_cikInfo = cikInfo;
		var factory = iocContainer.GetInstance<IContentFactory>();
		var persistentData = iocContainer.GetInstance<PersistentData>();
		_waveGenerator = new WaveGenerator(_cikInfo, level, factory, persistentData);
		_waveGenerator.GenerateEmptyWaves();
		// This is the generator's own list, so removing started waves here also shrinks
		// WaveGenerator.Waves.
		_waves = _waveGenerator.Waves;
		// WaveCount keeps the initial count, while WavesLeft shrinks as waves start.
		WaveCount = _waves.Count;
	}

	#region IWave Members

	public event Action WaveAppeared;
	public event Action WaveGoingToDisappear;
	public event Action WaveTicked;
	public event Action<IWaveGeneratorController> WaveContentGoingToGenerate;

	public bool Started { get; private set; }
	public int WaveCount { get; private set; }
	public int WavesLeft { get { return _waves.Count; } }
	public int OurVotersLeft { get { return GetOurVotersLeft(); } }
	public List<IVoterController> CurrentWaveVoters { get; private set; }
	public List<IMysteryBox> CurrentWaveMisteryBoxes { get; private set; }
	public int CurrentWaveId { get; private set; }

	public void Dispose()
	{
		WaveAppeared = null;
		WaveGoingToDisappear = null;
		WaveTicked = null;
		WaveContentGoingToGenerate = null;
	}

	public void Start()
	{
		if (WaveContentGoingToGenerate != null)
		{
			// Listeners get the generator before GenerateWaves, so voters, boxes and capacities
			// they set are in place before the random filling.
			WaveContentGoingToGenerate(_waveGenerator);
		}
		_waveGenerator.GenerateWaves();
		Started = true;
		StartWave();
	}

	public void Stop()
	{
		Started = false;
		_waveTimer.Dispose();
	}

	public uint GetTimeToNextWaves(int count)
	{
		// Adds the lifetimes of the next count queued waves to what is left of the current one;
		// e.g. LifeTime 5000, timer Time 2000 and two queued waves of 4000 with count 2 give 3000
		// + 8000 = 11000.
		count = Math.Min(count, WavesLeft);
		// After the last wave there is no current wave and no time left.
		var result = _currentWave == null ? 0 : _currentWave.LifeTime - _waveTimer.Time;
		for (int i = 0; i < count; i++)
		{
			result += _waves[i].LifeTime;
		}
		return result;
	}

	public int CurrentWaveLifetime { get { return _currentWave == null ? 0 : (int)_currentWave.LifeTime; } }

	/// <summary>
	/// With count 0 this is only what remains of the current wave.
	/// </summary>
	public int TimeToNextWave { get { return (int)GetTimeToNextWaves(0); } }

	#endregion

	private int GetOurVotersLeft()
	{
		// Only queued waves are counted, matched by candidate name; voters of the current wave
		// have already left _waves.
		return _waves.SelectMany(wave => wave.Voters).Count(voter => voter.Candidate.Name == _cikInfo.OurCandidate.Name);
	}

	private void StartWave()
	{
		// Cleared first so that, once the queue is empty, the current-wave properties read null
		// and CurrentWaveLifetime reads 0.
		_currentWave = null;
		CurrentWaveVoters = null;
		CurrentWaveMisteryBoxes = null;

		if (WavesLeft == 0)
		{
			return;
		}

		_currentWave = _waves[0];
		// Taken from the front, so WavesLeft drops by one for each wave started.
		_waves.RemoveAt(0);
		CurrentWaveVoters = _currentWave.Voters;

		// Tickets become boxes only when their wave starts; the generator's box generator exists
		// only after GenerateWaves, which Start runs first.
		CurrentWaveMisteryBoxes =
			_currentWave.MisteryBoxes.Select(_waveGenerator.GenerateMysteryBox).ToList();

		if (WaveAppeared != null)
		{
			WaveAppeared();
		}

		// Expiry chains to the next wave, so waves run back to back; each Tick is forwarded as
		// WaveTicked.
		_waveTimer = _timerService.CreateTimer(_currentWave.LifeTime);
		_waveTimer.Tick += (time, lifeTime) =>
			{
				if (WaveTicked != null)
				{
					WaveTicked();
				}
			};
		_waveTimer.Expired += (time) => StartNewWave();
		_waveTimer.Running = true;
	}

	private void StartNewWave()
	{
		if (WaveGoingToDisappear != null)
		{
			WaveGoingToDisappear();
		}
		// Advances even when no wave follows, so after the last wave it equals WaveCount.
		CurrentWaveId++;
		StartWave();
	}
}
