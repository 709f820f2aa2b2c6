using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using Xunit;

/// <summary>
/// The outside services as the game reaches them from its rounds: rewarded video, leaderboards, analytics.
/// </summary>
public class ServicesTests
{
    /// <summary>
    /// A new player with the tutorial off, Mexico's first candidate unlocked and its first level chosen.
    /// </summary>
    static Profile NewPlayer()
    {
        TestGame.NewProfile().GameStatData.TutorialOff = true;
        ResourceManager.Instance.Profile.SaveGameStatData();
        StaticSingleton<ResourceManager>.ReleaseInstance();
        var profile = ResourceManager.Instance.Profile;

        var name = profile.PersistentData.Countries.Single(country => country.Name == "Mexico").NativeCandidates[0];
        profile.Store.BuyInVoices(profile.CandidateManager.GetCandidateOpeningItemPackForCountry(name, "Mexico"));
        var level = profile.GameStatData.Candidates.Single(candidate => candidate.Name == name)
            .CountryStats.Single(country => country.Name == "Mexico").LevelStats[0];
        profile.LevelManager.ChooseLevel("Mexico", name, level.LevelId);
        return profile;
    }

    /// <summary>
    /// Plays the chosen level to the given score and ends it, as the absolute-win boost does.
    /// </summary>
    static void PlayRound(Profile profile, int score)
    {
        profile.SessionManager.Start();
        var session = (Session)profile.SessionManager.Session;
        session.SetScore(score);
        session.FinishSession();
    }

    static int WinVotersCount(Profile profile) => profile.LevelManager.GetLastChosenLevel().Level.Level.WinVotersCount;

    [Fact]
    public void AdBonusAfterALostRoundCompletesTheLevelOnceTheVideoHasFinished()
    {
        var profile = NewPlayer();
        IAdReward reward = null;
        profile.SessionManager.LastChanceActivated += (session, lastChance) => lastChance.Cancel();
        profile.SessionManager.SessionFinished += (session, finished) => reward = finished;

        PlayRound(profile, 5);
        var level = profile.LevelManager.GetLastChosenLevel().Level;
        Assert.Equal(SessionResult.Lose, reward.SessionResult.Result);
        Assert.Equal(0, level.Score);

        reward.ConsumeAdBonus();

        Assert.True(reward.AdBonusConsumed);
        Assert.Equal(5, level.Score);
        Assert.Equal(5, profile.GameStatData.EarnedVoices.IntValue);
    }

    [Fact]
    public void WonRoundsEarnedVoicesReachTheLeaderboardOnceSignedIn()
    {
        const string earnedVoicesBoard = "YOUR_EARNED_VOICES_LEADERBOARD_ID";
        var profile = NewPlayer();
        var win = WinVotersCount(profile);
        PlayGamesPlatform.Reset();

        PlayRound(profile, win);
        Assert.Null(PlayGamesPlatform.BestScore(earnedVoicesBoard));

        profile.SocializationManager.ShowLeaderBoardProgress();
        Assert.Equal(win, PlayGamesPlatform.BestScore(earnedVoicesBoard));

        PlayRound(profile, win);
        Assert.Equal(2 * win, PlayGamesPlatform.BestScore(earnedVoicesBoard));
    }

    [Fact]
    public void LevelStartAndFinishReachAnalyticsWithTheLevelsName()
    {
        var profile = NewPlayer();
        var levelId = profile.LevelManager.GetLastChosenLevel().Level.LevelId;
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try
        {
            PlayRound(profile, WinVotersCount(profile));
        }
        finally
        {
            Console.SetOut(console);
        }

        Assert.Contains("Analytics: LevelStart levelName=Mexico, levelIndex=" + levelId, log.ToString());
        Assert.Contains("Analytics: LevelComplete levelName=Mexico, levelIndex=" + levelId, log.ToString());
    }
}
