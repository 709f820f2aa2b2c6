/*
 * Wraps one rewarding video ad as a bonus offer that carries the session's score, bonus voices and
 * result. The constructor creates the ad controller from the profile's ad manager and forwards its
 * started, succeeded and failed callbacks as this reward's own events. Only a successful video
 * marks the bonus consumed. After a failure ConsumeAdBonus can show the video again.
 */
using System;

public class AdReward : IAdReward, IDisposable {
    private readonly IVideoAdController _videoAdController;

    public AdReward(int score, int bonusVoices, SessionResult sessionResult, Profile profile) {
        Score = score;
        BonusVoices = bonusVoices;
        SessionResult = new SessionResultInfo {
            Result = sessionResult
        };

        _videoAdController = profile.AdManager.CreateAdVideoController(AdVideoType.RewardingVideo);
        _videoAdController.AdVideoStarted += () => AdBonusStarted?.Invoke(this);
        _videoAdController.AdVideoSucceed += AdVideoSucceeded;
        _videoAdController.AdVideoFailed += AdVideoFailed;
    }

    public event Action<IAdReward> AdBonusStarted;
    public event Action<IAdReward> AdBonusFailed;
    public event Action<IAdReward> AdBonusSucceed;
    /// <summary>
    /// Replaces the score that was given to the constructor.
    /// </summary>
    public void SetScore(int score) {
        Score = score;
    }

    public int Score { get; private set; }
    public int BonusVoices { get; private set; }
    public SessionResultInfo SessionResult { get; set; }
    public bool AdBonusConsumed { get; private set; }

    /// <summary>
    /// Does nothing once a video has succeeded, so the bonus can't be granted twice.
    /// </summary>
    public void ConsumeAdBonus() {
        if (AdBonusConsumed) { return; }
        _videoAdController.Show();
    }

    /// <summary>
    /// Drops every subscriber to this reward's events.
    /// </summary>
    public void Dispose() {
        AdBonusStarted = null;
        AdBonusFailed = null;
        AdBonusSucceed = null;
    }

    private void AdVideoSucceeded() {
        AdBonusConsumed = true;
        AdBonusSucceed?.Invoke(this);
    }

    private void AdVideoFailed() {
        AdBonusFailed?.Invoke(this);
    }
}
