using System;
using UnityEngine;
using Xunit;

// The game keeps static singletons and PlayerPrefs: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on a new install and plays as the game's menus do.
/// </summary>
public static class TestGame
{
    /// <summary>
    /// A new install: no saved data, no live objects, no game singletons.
    /// </summary>
    public static void Reset()
    {
        EngineLoop.Reset();
        PlayerPrefs.DeleteAll();
        StaticSingleton<ResourceManager>.ReleaseInstance();
        StaticSingleton<DeferredSaveEvents>.ReleaseInstance();
        StaticSingleton<GameObjectCache>.ReleaseInstance();
        StaticSingleton<ParticlePlayer>.ReleaseInstance();
    }

    public static Profile NewProfile()
    {
        Reset();
        return ResourceManager.Instance.Profile;
    }

    /// <summary>
    /// A new player past the tutorial (each stage started and completed, as TutorialUI does) who has
    /// unlocked Mexico's first candidate, Nueto, and chosen Mexico's first level.
    /// </summary>
    public static Profile NewPlayer()
    {
        var profile = NewProfile();
        foreach (TutorialStage stage in Enum.GetValues(typeof(TutorialStage)))
        {
            profile.Tutorial.StartStage(stage);
            profile.Tutorial.CompleteCurrentStage();
        }
        profile.Store.BuyInVoices(profile.CandidateManager.GetCandidateOpeningItemPackForCountry("Nueto", "Mexico"));
        profile.LevelManager.ChooseLevel("Mexico", "Nueto", 0);
        return profile;
    }

    /// <summary>
    /// The score that wins the chosen level.
    /// </summary>
    public static int WinVotersCount(Profile profile) => profile.LevelManager.GetLastChosenLevel().Level.Level.WinVotersCount;

    /// <summary>
    /// Plays the chosen level to the given score and ends it, as the absolute-win boost does.
    /// </summary>
    public static void FinishRound(Profile profile, int score)
    {
        profile.SessionManager.Start();
        var session = (ISessionController)profile.SessionManager.Session;
        session.SetScore(score);
        session.FinishSession();
    }

    /// <summary>
    /// Runs the started round in 100 ms steps while it goes on, tapping the own voters on the board if
    /// asked.
    /// </summary>
    public static void Play(ISessionManager manager, bool tapOwnVoters)
    {
        var session = manager.Session;
        for (int i = 0; i < 10000 && manager.State == SessionState.Started; i++)
        {
            session.Update(100);
            foreach (var cell in session.CikInfo.Cells)
            {
                // The cell is read at the tap, as the cell's view does: a finished round has cleared it.
                if (tapOwnVoters && cell.Content is IVoter voter && voter.Candidate == session.CikInfo.OurCandidate)
                {
                    voter.ShootOnce();
                }
            }
        }
    }

    /// <summary>
    /// Runs the engine's frame loop for the given game time, in frames of 20 ms.
    /// </summary>
    public static void RunFrames(float seconds)
    {
        for (float t = 0; t < seconds; t += 0.02f)
        {
            EngineLoop.RunFrame(0.02f);
        }
    }
}
