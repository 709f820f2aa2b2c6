/*
 * Runs one game session at a time and reports its life cycle to the rest of the game. Start
 * discards the previous Session, builds a new one for the last chosen level, subscribes to its
 * events and tutorial hooks, and starts it. Session events update State and are re-raised. A lost
 * session first enters LastChance, and both paths end in ProcessSessionFinish. There the reward is
 * applied through CompleteSession, which records completion and score, pays the bonus, and may
 * unlock the next country.
 */
using System;
using System.Linq;

using GooglePlayGames;
using UnityEngine;

public class SessionManager : ISessionManager 
{
    readonly Profile _profile;
    readonly SimpleContainer _iocContainer; 

    Session _session;

    #region Events
    public event Action<ISession> SessionCreated;
    public event Action<ISession> SessionStarted;
    public event Action<ISession> SessionPaused;
    public event Action<ISession> SessionStopped;

    public event Action<ISession, ILastChanceReward> LastChanceActivated;
    public event Action<ISession, IAdReward> SessionFinished;
    public event Action<ISession> AllCellsSetup;
    public event Action<CountrySetting, CandidateSetting> NewCountryOpened;
    public event Action<float, float, int, int> ComboRaised;
    #endregion

    public SessionManager(Profile profile, SimpleContainer iocContainer)
    {
        _profile = profile;
        _iocContainer = iocContainer;
        State = SessionState.NotStarted;
    }

    /// <summary>
    /// Null until the first Start, and briefly during each Start between ClearSession and
    /// CreateSession.
    /// </summary>
    public ISession Session => _session;

    public SessionState State { get; private set; }

    public void Start() 
    {
        ClearSession();
        CreateSession();
        Session.Start();
    }

    public void Restart() 
    {
        Stop();
        Start();
    }

    /// <summary>
    /// State changes only when the session raises SessionPaused; Pause throws if no session exists.
    /// </summary>
    public void Pause()
    {
        Session.Pause = true;
    }

    /// <summary>
    /// Unlike Pause, this sets State directly instead of waiting for a session event.
    /// </summary>
    public void Resume() 
    {
        Session.Pause = false;
        State = SessionState.Started;
    }

    public void Stop() 
    {
        if (Session != null)
        {
            Session.Stop();
        }
    }

    /// <summary>
    /// The selector is limited to candidates for the chosen country and preselects the chosen
    /// candidate. Events and tutorial hooks are attached before SessionCreated fires, so listeners
    /// see a fully wired session.
    /// </summary>
    void CreateSession()
    {
        var chosenLevel = _profile.LevelManager.GetLastChosenLevel();
        var selector = new CandidateSelector(_profile.CandidateManager.GetCandidatesForSession(chosenLevel.Country.Name));
        selector.ChooseCandidate(chosenLevel.Candidate.Name);

        _session = new Session(chosenLevel , selector, _iocContainer);
        SetupSessionEvents();
        SetupTutorial();

        if (SessionCreated != null)
        {
            SessionCreated(Session);
        }
    }

    void ClearSession()
    {
        if (Session == null)
        {
            return;
        }

        // Only the combo handler is removed explicitly; the other handlers are attached to the
        // session object being disposed.
        _session.ComboController.EventRaised -= HandleComboRaised;
        Session.Dispose();
        _session = null;
    }

    void SetupSessionEvents()
    {
        _session.SessionStarted += HandleSessionStarted;
        _session.SessionPaused += HandleSessionPaused;
        _session.SessionStopped += HandleSessionStopped;
        _session.SessionFinished += HandleSessionFinished;
        _session.AllCellsSetup += HandleAllCellsSetup;
        _session.ComboController.EventRaised += HandleComboRaised;
    }

    void HandleSessionStarted()
    {
        State = SessionState.Started;
        if (SessionStarted != null)
        {
            SessionStarted(Session);
        }
    }

    void HandleSessionPaused()
    {
        State = SessionState.Paused;
        if (SessionPaused != null)
        {
            SessionPaused(Session);
        }
    }

    void HandleSessionStopped()
    {
        State = SessionState.Cancelled;
        if (SessionStopped != null)
        {
            SessionStopped(Session);
        }
    }

    /// <summary>
    /// A loss is not final yet. The last-chance reward either ends the session as won with its own
    /// score, or falls back to the original loss result.
    /// </summary>
    void HandleSessionFinished(SessionResult result)
    {
        if (result == SessionResult.Won)
        {
            ProcessSessionFinish(result);
            return;
        }

        // player has lost
        State = SessionState.LastChance;
        var stat = Session.CikInfo.Statistics;
        var chosenLevel = _profile.LevelManager.GetLastChosenLevel();
        // The starting score is the session's score when the loss happened.
        var lastChance = new LastChanceReward(_profile, stat.Score, chosenLevel);
        lastChance.OnWin += () =>
        {
            ProcessSessionFinish(SessionResult.Won, lastChance.Score);
        };
        lastChance.OnCancel += () =>
        {
            ProcessSessionFinish(result);
        };

        if (LastChanceActivated != null)
        {
            LastChanceActivated(Session, lastChance);
        }
    }

    void ProcessSessionFinish(SessionResult result)
    {
        var stat = Session.CikInfo.Statistics;
        ProcessSessionFinish(result, stat.Score);
    }

    /// <summary>
    /// A won session applies its reward at once. A lost session applies it only if the ad bonus
    /// later succeeds. SessionFinished is raised after the handler is attached, so listeners can
    /// trigger the ad.
    /// </summary>
    void ProcessSessionFinish(SessionResult result, int score)
    {
        State = SessionState.Finished;

        var chosenLevel = _profile.LevelManager.GetLastChosenLevel();
        var stat = Session.CikInfo.Statistics;
        var reward = new AdReward(score, stat.BonusVoices, result, _profile);

        Action rewardApplier = () =>
        {
            CompleteSession(chosenLevel, reward);
        };

        if (result == SessionResult.Won)
        {
            rewardApplier();
        }

        reward.AdBonusSucceed += (_)  =>
        {
            rewardApplier();
        };

        if (SessionFinished != null)
        {
            SessionFinished(Session, reward);
        }
    }

    void HandleAllCellsSetup()
    {
        if (AllCellsSetup != null)
        {
            AllCellsSetup(Session);
        }
    }

    /// <summary>
    /// Reorders the arguments: the combo controller sends (multiplier, level, maxMultiplier,
    /// maxClicks), while ComboRaised expects (multiplier, maxMultiplier, level, maxClicks).
    /// </summary>
    void HandleComboRaised(float multiplier, int level, float maxMultiplier, int maxClicks)
    {
        if (ComboRaised != null)
        {
            ComboRaised(multiplier, maxMultiplier, level, maxClicks);
        }
    }

    /// <summary>
    /// Everything in the using block shares one saver, and its disposal schedules the save.
    /// NotifyLevelFinished and the leaderboard report run only after the saver is released.
    /// </summary>
    void CompleteSession(ChosenLevel chosenLevel, IAdReward reward)
    {
        bool hasFinishedLevel = false;
        int score = reward.Score;
        int bonus = reward.BonusVoices;

        using (var saver = _profile.GetSaver())
        {
            // Set returns true only when IsCompleted changes, so country unlocking and the
            // completion flags happen the first time a level is won.
            if (reward.SessionResult.Result == SessionResult.Won && saver.Set(ref chosenLevel.Level.IsCompleted, true))
            {
                HandleLevelCompletion(chosenLevel.Candidate, chosenLevel.Country);
                hasFinishedLevel = true;

                reward.SessionResult.LevelCompleted = true;
                reward.SessionResult.CountryCompleted = chosenLevel.Country.Completed;
            }

            // Keeps the best score. For example, with a stored 120, a new 90 leaves 120 and a new
            // 150 replaces it.
            saver.SetIf(ref chosenLevel.Level.Score, score, () => score > chosenLevel.Level.Score);
            _profile.GameStatData.EarnedVoices.Value += reward.Score;
            _profile.AccountManager.ProcessPayment(bonus);

            // EarnedVoices and the payment change data outside the saver helpers, so a save is
            // forced here.
            saver.SaveNeeded();
        }

        _profile.LevelManager.NotifyLevelFinished(chosenLevel, hasFinishedLevel);
        _profile.SocializationManager.ReportEarnedVoicesProgress(_profile.GameStatData.EarnedVoices.IntValue);
    }

    void HandleLevelCompletion(CandidateStat candidate, CountryStat country)
    {
        if (!country.Completed)
        {
            return;
        }

        OpenNextClosedCountry(candidate, country);
    }

    /// <summary>
    /// Unlocks the country after the current one in PersistentData order. For example, with three
    /// countries, finishing index 1 opens index 2, while finishing index 2 does nothing.
    /// </summary>
    void OpenNextClosedCountry(CandidateStat candidate, CountryStat country)
    {
        // check if current country is not last in countries list
        var currentCountryIdx = _profile.PersistentData.Countries.IndexOf(country.Country);

        if (currentCountryIdx == _profile.PersistentData.Countries.Count - 1)
        {
            return;
        }

        var nextCountry = _profile.PersistentData.Countries[currentCountryIdx + 1];

        if (_profile.GameStatData.OpenedCountries.Contains(nextCountry.Name))
        {
            return;
        }

        // Opens only the next country's native candidates that are marked open by default.
        foreach (var nativeCandidateName in nextCountry.NativeCandidates)
        {
            var candidateData = _profile.PersistentData.Candidates.Find(cand => cand.IsOpenedByDefault && cand.Name == nativeCandidateName);
            if (candidateData != null)
            {
                _profile.CandidateManager.OpenCandidateForCountry(nativeCandidateName, nextCountry.Name, false);
            }
        }

        // Called from inside CompleteSession's saver scope, so this GameStatData change goes out
        // with that save.
        _profile.GameStatData.OpenedCountries.Add(nextCountry.Name);
        _profile.LevelManager.SetCountryChosen(nextCountry.Name);

        if (NewCountryOpened != null)
        {
            NewCountryOpened(nextCountry, candidate.Candidate);
        }
    }

    void SetupTutorial()
    {
        // Read once when the session is created, so the mystery-box tutorial can appear only in a
        // session that began after the boost stage was already completed.
        bool mysteryBoxTutorUnlocked = _profile.Tutorial.IsStageCompleted(TutorialStage.PressFirstBoostInGame);

        // Offers at most one tutorial stage per callback, in order: candidate first, then the
        // boost stage on wave 4, then the mystery box on wave 5.
        Session.AllCellsSetup += () =>
        {
            if (!_profile.Tutorial.IsStageCompleted(TutorialStage.PressFirstCandidateInGame))
            {
                ViewManager.View<TutorialUI>().TryStartTutor(TutorialStage.PressFirstCandidateInGame);
            }
            else if (!_profile.Tutorial.IsStageCompleted(TutorialStage.PressFirstBoostInGame))
            {
                if (Session.Wave.CurrentWaveId == 4)
                {
                    ViewManager.View<TutorialUI>().TryStartTutor(TutorialStage.PressFirstBoostInGame);
                }
            }
            else if (!_profile.Tutorial.IsStageCompleted(TutorialStage.PressFirstMysteryBoxInGame) &&
                mysteryBoxTutorUnlocked && Session.Wave.CurrentWaveId == 5)
            {
                ViewManager.View<TutorialUI>().TryStartTutor(TutorialStage.PressFirstMysteryBoxInGame);
            }
        };
         
        if (!_profile.Tutorial.IsStageCompleted(TutorialStage.PressFirstCandidateInGame) || 
            !_profile.Tutorial.IsStageCompleted(TutorialStage.PressFirstBoostInGame))
    {
        // Until both early stages are completed, waves 0 and 4 get exactly one of our voters and
        // one random alien voter. Waves 0, 4 and 10 get a minimum capacity of 2, and the
        // mystery-box start wave is moved to int.MaxValue.
        Session.Wave.WaveContentGoingToGenerate += (generator) =>
        {
            generator.SetMinimalWaveCapacity(0, 2);
            generator.SetMinimalWaveCapacity(4, 2);
            generator.SetMinimalWaveCapacity(10, 2);

            generator.ResetVoters(0);
            generator.AddOurVoterToWave(0);
            generator.AddRandomAlienVoterToWave(0);

            generator.ResetVoters(4);
            generator.AddOurVoterToWave(4);
            generator.AddRandomAlienVoterToWave(4);

            generator.SetStartWaveForMysteryBox(int.MaxValue);
        };
    }

    if (!_profile.Tutorial.IsStageCompleted(TutorialStage.PressFirstMysteryBoxInGame) && mysteryBoxTutorUnlocked)
    {
        // Places a mystery box on wave 5 to match the wave-5 check in the AllCellsSetup handler
        // above.
        Session.Wave.WaveContentGoingToGenerate += (generator) =>
        {
            generator.SetStartWaveForMysteryBox(5);
            generator.AddMysteryBox(5, MysteryBoxContent.AddVoice, 5, "VoicePack_500");
        };
    }
}
}
