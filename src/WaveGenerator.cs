/*
 * Builds the waves of one level. The constructor scales level settings by the candidate's
 * percentage addons and sets our voter count with a random extra. GenerateEmptyWaves splits the
 * scaled level time into waves whose lifetime shrinks in steps. The IWaveGeneratorController
 * members then let outside code place voters, boxes and capacities by wave index. GenerateWaves
 * spreads our voters over intervals, fills the remaining voter slots with other candidates, drops
 * one mystery box ticket per group of waves, and finally creates the MysteryBoxGenerator that
 * GenerateMysteryBox uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Random = UnityEngine.Random;

public class WaveGenerator : IWaveGeneratorController
{
	public readonly List<WaveInfo> Waves = new List<WaveInfo>();
	private readonly ICikInfo _cikInfo;
	private readonly LevelSetting _level;
	private readonly string _countryName;
	private readonly float _levelTime;
	private readonly float _waveLifeTimeCoefficient;
	private readonly IContentFactory _contentFactory;
	private readonly int _wavesPerMysteryBox;
	private readonly PersistentData _data;
	private int _mysteryBoxStartWave;
	private MysteryBoxGenerator _mysteryBoxGenerator;

	public WaveGenerator(ICikInfo cikInfo, ChosenLevel level, IContentFactory contentFactory, PersistentData data)
	{
		_cikInfo = cikInfo;
		_level = Session.ProcessLevelSettings(level.Level.Level);
		_countryName = level.Country.Name;
		_contentFactory = contentFactory;
		_data = data;
		// Group size for mystery boxes: GenerateMisteryBoxes places one box per this many waves.
		_wavesPerMysteryBox = data.MysteryBoxesSettings[_countryName].WaveFrequence;
		var candidateSetting = level.Candidate.Candidate;
		// The lifetime addon becomes a factor, so 20 percent gives 1.2; it scales the level time
		// here and each wave lifetime in GenerateEmptyWaves.
		_waveLifeTimeCoefficient = 1f + (float)candidateSetting.VoterLifeTimeAddonPercent / 100;
		_levelTime = _level.LevelTime * _waveLifeTimeCoefficient;

		var percentAddon = 1f + (float)candidateSetting.OurVoterChanceAddonPercent / 100;
		// Base count and random pool are both scaled by the chance addon and floored, then 0 to
		// the scaled pool inclusive is added; e.g. base 10, pool 4 and 25 percent give 12 plus 0
		// to 5.
		OurVoterCount = (int)Math.Floor(_level.OurVoterCount * percentAddon);
		var additionalVoterCount = (int)Math.Floor(_level.AdditionalRandomVoters * percentAddon);
		var randomAdditionalVoterCount = Random.Range(0, additionalVoterCount + 1);
		OurVoterCount += randomAdditionalVoterCount;
	}

	#region IWaveGeneratorController

	public int WaveCount { get { return Waves.Count; } }
	public int OurVoterCount { get; set; }

	public bool IsWaveFull(int waveIdx)
	{
		return Waves[waveIdx].IsFull;
	}

	public bool IsWaveFullOfVoters(int waveIdx)
	{
		return Waves[waveIdx].IsFullOfVoters;
	}

	public void ResetVoters(int waveIdx)
	{
		Waves[waveIdx].Voters.Clear();
	}

	/// <summary>
	/// Clears tickets from every wave before the index, where GenerateMisteryBoxes will start its
	/// groups; the Count bound lets an index past the end clear them all.
	/// </summary>
	public void SetStartWaveForMysteryBox(int waveIdx)
	{
		_mysteryBoxStartWave = waveIdx;
		for (var i = 0; i < waveIdx && i < Waves.Count; i++)
		{
			Waves[i].MisteryBoxes.Clear();
		}
	}

	public void AddMysteryBox(int waveIdx, MysteryBoxContent content, int value, string name)
	{
		var definition = new MysteryBoxDefinition { Content = content, Value = value, Name = name };
		var ticket = new MysteryBoxTicket { PreferredBoxDef = definition };
		
		// An existing first ticket is replaced rather than a second added; otherwise, if voters
		// and boxes already fill the wave, its first voter is dropped to make room.
		if (Waves[waveIdx].MisteryBoxes.Count != 0)
		{
			Waves[waveIdx].MisteryBoxes[0] = ticket;
			return;
		}

		if (Waves[waveIdx].IsFull)
		{
			Waves[waveIdx].Voters.RemoveAt(0);
		}

		Waves[waveIdx].AddMisteryBox(ticket);
	}

	public void SetMinimalWaveCapacity(int waveIdx, int capacity)
	{
		Waves[waveIdx].SetMinimalWaveCapacity(capacity);
	}

	public void AddVoterToWave(int waveIdx, ICandidate candidate)
	{
		// The request is ignored once the wave's voter capacity is reached; the voter's lifetime
		// is the wave's lifetime.
		if (IsWaveFullOfVoters(waveIdx))
		{
			return;
		}

		Waves[waveIdx].AddVoter(_contentFactory.CreateVoterController(candidate, Waves[waveIdx].LifeTime));
	}

	public void AddOurVoterToWave(int waveIdx)
	{
		AddVoterToWave(waveIdx, _cikInfo.OurCandidate);
	}

	public void AddRandomAlienVoterToWave(int waveIdx)
	{
		AddRandomVoterToWave(waveIdx, GetAlienCandidates());
	}

	public void AddRandomVoterToWave(int waveIdx, IList<ICandidate> candidates)
	{
		// Integer Random.Range excludes the upper bound, so every list index can be picked.
		var randomIndex = Random.Range(0, candidates.Count);
		AddVoterToWave(waveIdx, candidates[randomIndex]);
	}

	#endregion

	public void GenerateEmptyWaves()
	{
		// Lays waves end to end until the next would pass the scaled level time, and each time the
		// lifetime spent since the last step reaches IntervalLifeDecrement, the base lifetime
		// drops by DeltaLifeDecrement. E.g. lifetime 3000, factor 1, interval 6000, delta 500 and
		// level time 10000 give waves of 3000, 3000 and 2500, after which another 2500 would reach
		// 11000.
		float waveWorkTime = 0;
		float waveLifeTime = _level.VoterLifeTime;
		var waveLifeTimeWithCoeffs = _level.VoterLifeTime * _waveLifeTimeCoefficient;
		float waveLifeTimeFromDecrement = 0;
		while (true)
		{
			if (waveLifeTimeFromDecrement >= _level.IntervalLifeDecrement)
			{
				waveLifeTime -= _level.DeltaLifeDecrement;
				waveLifeTimeWithCoeffs = waveLifeTime * _waveLifeTimeCoefficient;
				waveLifeTimeFromDecrement = 0;
				// Throws once the shrinking lifetime reaches zero, since work time could then
				// never pass the level time and the loop would not end.
				if (waveLifeTimeWithCoeffs <= 0)
				{
					throw new Exception();
				}
			}

			if (waveWorkTime + waveLifeTimeWithCoeffs > _levelTime)
			{
				break;
			}

			// Full capacity is the geometry's point count, voter capacity is drawn from the active
			// cells, and the lifetime is cut to a whole uint.
			var wave = new WaveInfo(_level.Geometry.PointCount, _level.ActiveCells)
				{ LifeTime = (uint)waveLifeTimeWithCoeffs };
			Waves.Add(wave);
			waveWorkTime += waveLifeTimeWithCoeffs;
			waveLifeTimeFromDecrement += waveLifeTimeWithCoeffs;
		}
	}

	public void GenerateWaves()
	{
		// Our voters go first, before the random fill can use up voter capacity.
		DistributeOurVoters();

		var aliens = GetAlienCandidates();
		// Each wave with room is filled with candidates other than ours until its voter capacity
		// is reached, or until voters and boxes together fill it.
		var validWaves = Waves.Where(wave => (!wave.IsFull && !wave.IsFullOfVoters));
		foreach (var wave in validWaves)
		{
			while (!wave.IsFull && !wave.IsFullOfVoters)
			{
				var randomIndex = UnityEngine.Random.Range(0, aliens.Count);
				wave.AddVoter(_contentFactory.CreateVoterController(aliens[randomIndex], wave.LifeTime));
			}
		}

		// Boxes come last, so they only go into waves that voters and earlier tickets left room
		// in.
		GenerateMisteryBoxes();
	}

	public IMysteryBox GenerateMysteryBox(MysteryBoxTicket ticket)
	{
		return _mysteryBoxGenerator.GenerateMysteryBox(ticket);
	}

	private void GenerateMisteryBoxes()
	{
		// Walks groups of _wavesPerMysteryBox waves from the start index and adds one ticket to a
		// random non-full wave of each; e.g. 10 waves in groups of 4 give groups 0-3, 4-7 and 8-9,
		// so up to three boxes.
		for (var i = _mysteryBoxStartWave; i < Waves.Count; )
		{
			var upperBound = Math.Min(i + _wavesPerMysteryBox, Waves.Count);
			var slice = Waves.GetRange(i, upperBound - i).Where(wave => !wave.IsFull).ToList();
			GenerateMisteryBoxesInSlice(slice);
			i = upperBound;
		}

		// The total counts every ticket, including those from AddMysteryBox, and this generator
		// must exist before Wave turns tickets into boxes.
		_mysteryBoxGenerator = new MysteryBoxGenerator(_countryName, _data, Waves.Sum(wave => wave.MisteryBoxes.Count));
	}

	private void GenerateMisteryBoxesInSlice(List<WaveInfo> waves)
	{
		if (!waves.Any())
		{
			return;
		}
		var boxWave = Random.Range(0, waves.Count);
		// Group tickets are default values, while AddMysteryBox tickets carry a preferred
		// definition.
		waves[boxWave].AddMisteryBox(default(MysteryBoxTicket));
	}

	private IList<ICandidate> GetAlienCandidates()
	{
		// Others are told apart from our candidate by name.
		Func<ICandidate, bool> alienPred = candidate => candidate.Name != _cikInfo.OurCandidate.Name;
		return _cikInfo.Candidates.Where(alienPred).ToList();
	}

	/// <summary>
	/// Returns a random wave with room among indexes min to max exclusive, or null when none has
	/// room; since validWaves is already filtered, the loop returns on its first pass.
	/// </summary>
	private WaveInfo GetRandomValidWave(int min, int max)
	{
		var length = max - min;
		var validWaves = Waves.GetRange(min, length).Where(wave => (!wave.IsFull && !wave.IsFullOfVoters)).ToList();
		if (!validWaves.Any())
		{
			return null;
		}

		min = 0;
		max = validWaves.Count;
		while (true)
		{
			var index = Random.Range(min, max);
			var wave = validWaves[index];
			if (!wave.IsFull && !wave.IsFullOfVoters)
			{
				return wave;
			}
		}
	}

	private void DistributeOurVoters()
	{
		// Waves and our voters are split into equal parts, the last part taking the remainder, and
		// each part's voters go into random waves of that part; e.g. 11 waves, 7 voters and 3
		// intervals give parts of 3, 3 and 5 waves with 2, 2 and 3 voters.
		float intervals = _level.OurVoterDistributionIntervals;
		var ourVotersInInterval = (int)(OurVoterCount / intervals);
		var wavesInInterval = (int)(WaveCount / intervals);
		var currentOurVoters = OurVoterCount;
		var currentWavesCount = WaveCount;
		for (var i = 0; i != (int)intervals; i++)
		{
			var notLastInterval = (i != (int)intervals - 1);
			var wavesInCurrentInterval = notLastInterval ? wavesInInterval : currentWavesCount;
			var ourVotersInCurrentInterval = notLastInterval ? ourVotersInInterval : currentOurVoters;

			currentWavesCount -= wavesInCurrentInterval;
			currentOurVoters -= ourVotersInCurrentInterval;

			// Starts use the regular part size, so the last part begins right after the others and
			// runs to the end.
			var minWaveIndex = wavesInInterval * i;
			var maxWaveIndex = minWaveIndex + wavesInCurrentInterval;

			for (; ourVotersInCurrentInterval != 0; ourVotersInCurrentInterval--)
			{
				var wave = GetRandomValidWave(minWaveIndex, maxWaveIndex);
				if (wave == null)
				{
					// If a part has no wave with room, its leftover voters are dropped, not moved
					// to another part.
					break;
				}
				wave.AddVoter(_contentFactory.CreateVoterController(_cikInfo.OurCandidate, wave.LifeTime));
			}
		}
	}
}
