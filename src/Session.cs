/*
 * Runs one level's game session: it builds cells, fills them with voters and mystery boxes each
 * time the wave appears, scores shots, and decides win or loss. Two timer services drive it
 * through Update: the main level timer and a session service that runs the wave and corruptioner
 * timers, with the latter additionally sped or slowed by the combo multiplier. Corruptioners,
 * which are applied boosts, receive shared SessionData and this session as controller, are kept
 * sorted by priority, apply their schemes on the next Update, and are removed when their
 * wave-based timer expires. The session finishes when the main timer expires, the last wave is
 * about to disappear, or the score reaches the win count.
 */
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

public class Session : ISession, ISessionController, ICikInfo, IDisposable
{
  bool running = false;
  readonly LevelSetting _levelSettings;
  readonly IBoostManager _boostManager;
  readonly SessionData _sessionData = new SessionData();
  readonly ITimerService _mainTimerService = new TimerService();
  readonly ITimerService _sessionTimerService = new TimerService();
  readonly Statistics _statistics = new Statistics();
  /// <summary>
  /// Reset to 1 at every Update before corruptioners run, so multipliers applied through
  /// ApplyTimeMultiplier last for that one frame only.
  /// </summary>
  float _updateMultiplier = 1f;

  readonly List<AbstractCorruptioner> _corruptioners = new List<AbstractCorruptioner>();

  bool _paused;
  /// <summary>
  /// Counts our candidate's voters still on the board in the current wave; any left when the wave
  /// clears counts as a miss for the combo.
  /// </summary>
  int _ourVoterLeft = 0;
  /// <summary>
  /// Queued actions run at the start of the next unpaused Update, then are cleared.
  /// </summary>
  readonly List<Action> _deferredActions = new List<Action>();
  readonly IComboController _comboController;
  /// <summary>
  /// Built lazily on the first mystery box activation.
  /// </summary>
  Dictionary<MysteryBoxContent, Action<int>> _mysteryBoxHandlers;

  public Session(ChosenLevel level, ICandidateSelector candidateSelector, ISimpleContainer iocContainer)
  {
    // Settings are processed first because LevelDuration, the main timer, the cell count and the
    // combo controller all derive from them.
    _levelSettings = ProcessLevelSettings(level.Level.Level);
    _boostManager = iocContainer.GetInstance<IBoostManager>();
    _comboController = new ComboController(_levelSettings);
    Level = level.Level.LevelId;
    CellsCount = _levelSettings.Geometry.PointCount;
    ChosenLevel = level;

    LevelDuration = (uint) _levelSettings.LevelTime;

    CreateMainTimer();
    CreateCells();

    // Candidates must be set before the Wave is built, since the wave receives this session as
    // CikInfo.
    Candidates = candidateSelector.SelectCandidates(_levelSettings.CandidateCount);
    OurCandidate = candidateSelector.OurCandidate;

    Wave = new Wave(level, _sessionTimerService, CikInfo, iocContainer);

    SetupWave();
  }

  public ITimer MainTimer { get; private set; }

  public void SetResult(SessionResult result)
  {
    Result = result;
  }

  public SessionResult? Result { get; private set; }

  public IWave Wave { get; private set; }

  public ChosenLevel ChosenLevel { get; private set; }

  public event Action SessionStarted;
  public event Action SessionPaused;
  public event Action SessionStopped;
  public event Action<SessionResult> SessionFinished;
  public event Action AllCellsSetup;
  public event Action<string, ITimer> CorruptionerApplied;

  public ICikInfo CikInfo
  {
    get { return this; }
  }

  public uint LevelDuration { get; private set; }

  public uint CurrentLevelTime
  {
    get { return MainTimer.Time; }
  }

  public ICandidate OurCandidate { get; set; }
  public ReadOnlyCollection<ICandidate> Candidates { get; set; }

  public IStatistics Statistics
  {
    get { return _statistics; }
  }

  public int Level { get; set; }
  public int CellsCount { get; set; }
  public IComboController ComboController { get { return _comboController; } }

  public int ActiveCellsCount { get { return _sessionData.ActiveCells.Count; } }
  /// <summary>
  /// Builds a new read-only list on each access.
  /// </summary>
  public ReadOnlyCollection<ICell> Cells { get { return _sessionData.Cells.Cast<ICell>().ToList().AsReadOnly(); } }

  public void Dispose()
  {
    // Listeners are cleared only after cleanup, and the wave is disposed and session timers
    // cleared last.
    CleanUpSession();
    SessionStarted = null;
    SessionPaused = null;
    SessionStopped = null;
    SessionFinished = null;
    AllCellsSetup = null;
    CorruptionerApplied = null;
    Wave.Dispose();
    _sessionTimerService.Clear();
  }

  void CreateMainTimer()
  {
    MainTimer = _mainTimerService.CreateTimer(LevelDuration);
  }

  void CreateCells()
  {
    for (var i = 0; i != CellsCount; ++i)
    {
      var cell = new Cell( string.Format("Cell_{0}", i) );
      // Voters are dropped from the shared voter list when their content leaves a cell, whether
      // shot or cleared.
      cell.ContentDisapeared += voter =>
      {
        if (voter is IVoterController)
        {
          _sessionData.Voters.Remove((IVoterController)voter);
        }
      };
      _sessionData.Cells.Add(cell);
    }
  }

  void SetupWave()
  {
    Wave.WaveAppeared += SetCells;
    Wave.WaveGoingToDisappear += ClearCells;
    Wave.WaveGoingToDisappear += () =>
    {
      // Finishes on the last wave's disappearance; earlier waves only clear their cells.
      if (Wave.WavesLeft == 0)
      {
        FinishSession();
      }
    };

    MainTimer.Expired += time =>
    {
      FinishSession();
    };
  }

  ICellController GetNotActiveCell()
  {
    // Picks uniformly at random among cells without content and returns null when all are
    // occupied.
    var freeCells = _sessionData.Cells.Where(cell => !cell.HasContent).ToList();
    if (freeCells.Count == 0)
    {
      return null;
    }
    var index = UnityEngine.Random.Range(0, freeCells.Count);
    return freeCells[index];
  }

  void SetCells()
  {
    foreach (var voter in Wave.CurrentWaveVoters)
    {
      var victimCell = GetNotActiveCell();

      _sessionData.Voters.Add(voter);
      // Each voter captures the cell it was placed in, so its shot resets that cell.
      voter.Shoot += victimVoter => VoterShoot(victimCell, victimVoter);

      victimCell.SetContent(voter);

      if (voter.Candidate == OurCandidate)
      {
        ++_ourVoterLeft;
      }
    }

    foreach (var mysteryBox in Wave.CurrentWaveMisteryBoxes)
    {
      var victimCell = GetNotActiveCell();
      if (victimCell == null)
      {
        // Boxes that find no free cell are skipped for this wave.
        break;
      }
      mysteryBox.Applied += () => MysteryBoxActivated(victimCell, mysteryBox);

      victimCell.SetContent(mysteryBox);
    }

    UpdateCandidateStatisticsAndCorruption();

    if (AllCellsSetup != null)
    {
      AllCellsSetup();
    }
  }

  void UpdateCandidateStatisticsAndCorruption()
  {
    // Runs over every voter in the shared list, applying each corruptioner's VoterFix to it and
    // counting the voter's candidate once per wave setup.
    foreach (var voter in _sessionData.Voters)
    {
      foreach (var corruptioner in _corruptioners.Where(item => item.VoterFix != null))
      {
        corruptioner.VoterFix(voter);
      }

      _statistics.UpdateCandidateCounter(voter.Candidate);
    }
  }

  void ClearCells()
  {
    // ActiveCells is a snapshot, so resetting cells while iterating does not alter the collection
    // being walked.
    foreach (var cell in _sessionData.ActiveCells)
    {
      cell.ResetContent();
    }

    if (_ourVoterLeft > 0)
    {
      _comboController.HandleMissClick();
    }
    _ourVoterLeft = 0;
  }

  void OurCandidateShoot(int value)
  {
    ++_statistics.PositiveShoots;
    _statistics.Score += value;
    _comboController.HandleSuccessfulClick(value);

    // A successful shot can end the session immediately when the score reaches WinVotersCount.
    if (IsWinningCondition())
    {
      FinishSession();
    }
  }

  void EnemyCandidateShoot(int value)
  {
    ++_statistics.NegativeShoots;
    // Score is floored at zero: a score of 3 hit by an enemy value of 5 becomes 0.
    _statistics.Score = Math.Max(0, _statistics.Score - value);
  }

  void VoterShoot(ICellController cell, IVoter voter)
  {
    // VoteValue is truncated to an int score.
    var score = (int)voter.VoteValue;
    if (voter.Candidate == OurCandidate)
    {
      OurCandidateShoot(score);
      --_ourVoterLeft;
    }
    else
    {
      EnemyCandidateShoot(score);

      // Shooting an enemy voter also breaks the combo.
      _comboController.HandleMissClick();
    }
    cell.ResetContent();
  }

  void InitMysteryBoxHandlers()
  {
    if (_mysteryBoxHandlers != null)
    {
      return;
    }

    _mysteryBoxHandlers = new Dictionary<MysteryBoxContent, Action<int>>()
    {
      {
        MysteryBoxContent.AddVoice,
        value => { _statistics.BonusVoices += value; }
      },
      {
        MysteryBoxContent.DecVoice,
        value => { _statistics.BonusVoices -= value; }
      },
      {
        MysteryBoxContent.OwnCandidate,
        OurCandidateShoot
      },
      {
        MysteryBoxContent.EnemyCandidate,
        EnemyCandidateShoot
      },
      {
        MysteryBoxContent.SpeedUpTimeBoost,
        waves => ApplyCorruptionerDirectly("SpeedUpBoost", waves)
      },
      {
        MysteryBoxContent.SpeedDownTimeBoost,
        waves => ApplyCorruptionerDirectly("SpeedDownBoost", waves)
      },
      {
        MysteryBoxContent.OwnCandidateBoost,
        waves => ApplyCorruptionerDirectly("OwnCandidateBoost", waves)
      },
      {
        MysteryBoxContent.EnemyCandidateBoost,
        waves => ApplyCorruptionerDirectly("EnemyCandidateBoost", waves)
      }
    };
  }

  void MysteryBoxActivated(ICellController cell, IMysteryBox mysteryBox)
  {
    InitMysteryBoxHandlers();

    var content = mysteryBox.Definition.Content;
    var value = mysteryBox.Definition.Value;
    // The indexer throws for any content not among the eight handled kinds; OwnCandidate boxes go
    // through OurCandidateShoot, so they count as positive shots and can win the level.
    _mysteryBoxHandlers[content](value);

    // Adds the box value, not a count of boxes, to the per-type statistics.
    _statistics.UpdateMysteryBoxCounter(content, value);

    cell.ResetContent();
  }

  public void ResetTimeMultiplier()
  {
    _updateMultiplier = 1f;
  }

  public void ApplyTimeMultiplier(float multiplier)
  {
    // Multipliers compound: 0.5 then 2 within one frame gives 1.
    _updateMultiplier *= multiplier;
  }

  public void SetScore(int score)
  {
    _statistics.Score = score;
  }

  public void FinishSession()
  {
    CleanUpSession();
    if (SessionFinished != null)
    {
      var winning = IsWinningCondition();
      Result = winning
        ? SessionResult.Won
        : SessionResult.Lose;
      SessionFinished(Result.Value);
    }
  }

  public void Update(uint ms)
  {
    if (_paused)
    {
      return;
    }

    // Runs deferred corruption schemes before timers advance, so a corruptioner applied during the
    // previous frame takes effect here.
    _deferredActions.ForEach(action => action());
    _deferredActions.Clear();

    ResetTimeMultiplier();
    _corruptioners.ForEach(corruptioner => corruptioner.Update());
    // With 16 ms, a multiplier of 0.5 and a combo multiplier of 2, session timers advance 16 ms
    // while the main timer advances 8; casts truncate.
    _sessionTimerService.Update((uint)(ms * _updateMultiplier * _comboController.TimeMultiplier));
    _mainTimerService.Update((uint)(ms * _updateMultiplier));
  }

  public void Start()
  {
    // A paused running session resumes without restarting the wave or raising SessionStarted
    // again.
    if (running && _paused)
    {
      _paused = false;
      return;
    }

    if (running)
    {
      return;
    }

    running = true;
    Wave.Start();
    MainTimer.Running = true;

    if (SessionStarted != null)
    {
      SessionStarted();
    }
  }

  public void Stop()
  {
    CleanUpSession();

    if (SessionStopped != null)
    {
      SessionStopped();
    }
  }

  public bool Pause
  {
    get { return _paused; }
    set
    {
      // Pausing has no effect unless the session is running; SessionPaused fires only when
      // entering pause, not when resuming.
      if (running)
      {
        if (_paused == value)
        {
          return;
        }
        _paused = value;
        if (_paused)
        {
          if (SessionPaused != null)
          {
            SessionPaused();
          }
        }
      }
    }
  }

  public ITimer ApplyCorruptioner(string name)
  {
    // Returns null without consuming anything when the boost is not available; otherwise one boost
    // is consumed and lasts its LifeTimeInWaves.
    var boost = _boostManager.GetAvailableBoost(name);
    if (boost == null)
    {
      return null;
    }
    var waveLifetime = boost.Boost.LifeTimeInWaves;
    _boostManager.ConsumeBoost(name);

    return ApplyCorruptionerDirectly(name, waveLifetime);
  }

  void CleanUpSession()
  {
    running = false;
    MainTimer.Dispose();
    Wave.Stop();
    ClearCells();
    // Corruptioner timers are disposed here, so their Expired removal handlers are not relied on
    // during cleanup.
    _corruptioners.ForEach(corruptioner => corruptioner.Timer.Dispose());
    _corruptioners.Clear();
  }

  ITimer ApplyCorruptionerDirectly(string name, int waveCount)
  {
    var corruptioner = CorruptionerFactory.Create(name);
    corruptioner.CikInfo = CikInfo;
    corruptioner.Settings = _levelSettings;
    corruptioner.Data = _sessionData;
    corruptioner.SessionController = this;

    _corruptioners.Add(corruptioner);
    // Kept in ascending Priority order, which is the order in which schemes and per-voter fixes
    // run.
    _corruptioners.Sort((lhs, rhs) => lhs.Priority.CompareTo(rhs.Priority));

    _deferredActions.Add(() =>
    {
      // Re-applies the schemes of all current corruptioners, not only the new one.
      _corruptioners.ForEach(item => item.ApplyCorruptionScheme());
    });

    // The lifetime spans the time to the given number of upcoming waves and runs on the session
    // timer service, so combo speed also shortens or lengthens it.
    var time = Wave.GetTimeToNextWaves(waveCount);
    var timer = _sessionTimerService.CreateTimer(time);
    timer.Expired += _ => _corruptioners.Remove(corruptioner);
    timer.Running = true;
    corruptioner.Timer = timer;

    if (CorruptionerApplied != null)
    {
      CorruptionerApplied(name, timer);
    }

    return timer;
  }

  bool IsWinningCondition()
  {
    return Statistics.Score >= _levelSettings.WinVotersCount;
  }

  public static float GetMaxMultiplier(LevelSetting level)
  {
    // 1f forces floating-point division: a lifetime of 3000 over a minimum of 1000 gives 3.
    return 1f * level.VoterLifeTime / level.MinVoterLifeTime;
  }

  public static LevelSetting ProcessLevelSettings(LevelSetting level)
  {
    // Copies only these fields; the rest are set below or left at their defaults.
    var settings = new LevelSetting
    {
      Geometry = level.Geometry,
      WinVotersCount = level.WinVotersCount,
      CandidateCount = level.CandidateCount,
      ActiveCells = level.ActiveCells,
      DeltaLifeDecrement = level.DeltaLifeDecrement,
      VoterLifeTime = level.VoterLifeTime,
      MinVoterLifeTime = level.MinVoterLifeTime,
      VoterLifeTimeDelta = level.VoterLifeTimeDelta
    };

    settings.IntervalLifeDecrement = int.MaxValue;
    // GetMaxMultiplier reads the copied lifetime fields, so the copy must exist first; a LevelTime
    // of 60000 with multiplier 3 becomes 180000, truncated to int.
    settings.LevelTime = (int) (level.LevelTime * GetMaxMultiplier(settings));
    settings.OurVoterDistributionIntervals = (int) (level.OurVoterDistributionIntervals * GetMaxMultiplier(settings));
    settings.AdditionalRandomVoters = 0;
    settings.OurVoterCount = (int)(level.OurVoterCount * GetMaxMultiplier(settings));

    return settings;
  }
}
