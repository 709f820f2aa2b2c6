/*
 * Reports two leaderboard values, earned voices and presidentship count, through Unity's Social
 * API backed by Play Games. Reports made before the user is authenticated are stored as pending
 * values, keeping only the latest of each. The stored values are sent later, when
 * ShowLeaderBoardProgress finds the user active. Initialization starts authentication from the
 * constructor and again from ShowLeaderBoardProgress; failures are only logged.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SocializationManager : ISocializationManager
{
    readonly Profile _profile;

    const string EarnedVoicesLbId = "YOUR_EARNED_VOICES_LEADERBOARD_ID";
    const string PresidentshipCountLbId = "YOUR_PRESIDENTSHIP_COUNT_LEADERBOARD_ID";

    /// <summary>
    /// Null means nothing is waiting; a new report overwrites the previous pending value.
    /// </summary>
    int? _pendingPresidentshipCount;
    int? _pendingEarnedVoicesCount;

    public SocializationManager(Profile profile)
    {
        _profile = profile;

        Initialize(); 
        // Skips the initial reports for a profile with no earned voices. Authentication may still
        // be running, so these usually become pending.
        if (profile.GameStatData.EarnedVoices.IntValue != 0)
        {
            ReportEarnedVoicesProgress(profile.GameStatData.EarnedVoices.IntValue);
            ReportPresidentshipCountProgress(profile.CandidateManager.OverallPresidents());
        }
    }

    public bool IsActive => Social.Active != null && Social.localUser.authenticated;

    public void ReportEarnedVoicesProgress(int score)
    {
        if (!IsActive)
        {
            _pendingEarnedVoicesCount = score;
            return;
        }

        ReportProgress(score, EarnedVoicesLbId);
        _pendingEarnedVoicesCount = null;
    }

    /// <summary>
    /// Retries authentication. The pending reports and the leaderboard UI run only if the user is
    /// already authenticated at this moment.
    /// </summary>
    public void ShowLeaderBoardProgress()
    {
        Initialize();
        if (!IsActive)
        {
            return;
        }

        if (_pendingPresidentshipCount != null)
        {
            ReportPresidentshipCountProgress(_pendingPresidentshipCount.Value);
        }

        if (_pendingEarnedVoicesCount != null)
        {
            ReportEarnedVoicesProgress(_pendingEarnedVoicesCount.Value);
        }

        Social.ShowLeaderboardUI();
    }

    public void ReportPresidentshipCountProgress(int count)
    {
        // A zero count is neither reported nor stored as pending.
        if (count == 0)
        {
            return;
        }

        if (!IsActive)
        {
            _pendingPresidentshipCount = count;
            return;
        }

        ReportProgress(count, PresidentshipCountLbId);
        _pendingPresidentshipCount = null;
    }

    void ReportProgress(int score, string leaderboardId)
    {
        if (!IsActive)
        {
            return;
        }

        Social.ReportScore(score, leaderboardId, success => 
        {
            if(!success)
            {
                Debug.LogError("Score reporting failed");
            }
        });
    }

    /// <summary>
    /// Authentication is asynchronous, so IsActive can remain false right after this returns.
    /// </summary>
    void Initialize()
    {
        if (IsActive)
        {
            return;
        }

        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(AuthenticationCompleted);
    }

    void AuthenticationCompleted(bool success)
    {
        if (!success)
        {
            Debug.Log("Authentication failed");
        }
    }
}
