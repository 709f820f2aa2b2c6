/*
 * Drives the outside services from played rounds: an ad bonus taken after a lost round credits
 * that round's score; the ad backend supports both video types; earned voices reach the
 * leaderboard once the player is signed in; and level start and completion are logged to analytics
 * with the country as the level name.
 */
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
    [Fact]
    public void AdBonusAfterALostRoundCompletesTheLevelOnceTheVideoHasFinished()
    {
        var profile = TestGame.NewPlayer();
        IAdReward reward = null;
        profile.SessionManager.LastChanceActivated += (session, lastChance) => lastChance.Cancel();
        profile.SessionManager.SessionFinished += (session, finished) => reward = finished;

        // A score of 5 is below the win count, so with last chance cancelled the round is lost and
        // the level keeps a score of 0.
        TestGame.FinishRound(profile, 5);
        var level = profile.LevelManager.GetLastChosenLevel().Level;
        Assert.Equal(SessionResult.Lose, reward.SessionResult.Result);
        Assert.Equal(0, level.Score);

        // Trace: the bonus credits the lost round's 5 both as the level score and as earned
        // voices.
        reward.ConsumeAdBonus();

        Assert.True(reward.AdBonusConsumed);
        Assert.Equal(5, level.Score);
        Assert.Equal(5, profile.GameStatData.EarnedVoices.IntValue);
    }

    [Fact]
    public void MoPubBackendHasAnAdUnitForEachVideoType()
    {
        var backend = new MoPubBackend();

        Assert.True(backend.IsAdTypeSupported(AdVideoType.RewardingVideo));
        Assert.True(backend.IsAdTypeSupported(AdVideoType.Video));
    }

    [Fact]
    public void WonRoundsEarnedVoicesReachTheLeaderboardOnceSignedIn()
    {
        const string earnedVoicesBoard = "YOUR_EARNED_VOICES_LEADERBOARD_ID";
        var profile = TestGame.NewPlayer();
        var win = TestGame.WinVotersCount(profile);
        // Clears the platform's leaderboard state so no earlier test's score counts here.
        PlayGamesPlatform.Reset();

        TestGame.FinishRound(profile, win);
        // Winning alone posts nothing while the player is not signed in.
        Assert.Null(PlayGamesPlatform.BestScore(earnedVoicesBoard));

        profile.SocializationManager.ShowLeaderBoardProgress();
        // After this call the board holds the first win's earned voices.
        Assert.Equal(win, PlayGamesPlatform.BestScore(earnedVoicesBoard));

        TestGame.FinishRound(profile, win);
        // Later wins post the running total, so two wins give 2 * win as the best score.
        Assert.Equal(2 * win, PlayGamesPlatform.BestScore(earnedVoicesBoard));
    }

    [Fact]
    public void LevelStartAndFinishReachAnalyticsWithTheLevelsName()
    {
        var profile = TestGame.NewPlayer();
        var levelId = profile.LevelManager.GetLastChosenLevel().Level.LevelId;
        var log = new StringWriter();
        var console = Console.Out;
        // Analytics lines go to Console.Out, so it is swapped for a writer and restored in finally
        // even if the round throws.
        Console.SetOut(log);
        try
        {
            TestGame.FinishRound(profile, TestGame.WinVotersCount(profile));
        }
        finally
        {
            Console.SetOut(console);
        }

        // The level name is the country, Mexico, and the index is the chosen level's id.
        Assert.Contains("Analytics: LevelStart levelName=Mexico, levelIndex=" + levelId, log.ToString());
        Assert.Contains("Analytics: LevelComplete levelName=Mexico, levelIndex=" + levelId, log.ToString());
    }
}
