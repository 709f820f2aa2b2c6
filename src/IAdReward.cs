/*
 * Disposable ad bonus for a finished session, holding score, bonus voices and result, with start,
 * failure and success events and a consumed flag.
 */
using System;

public interface IAdReward : IDisposable
{
	event Action<IAdReward> AdBonusStarted;
	event Action<IAdReward> AdBonusFailed;
	event Action<IAdReward> AdBonusSucceed;

	void SetScore(int score);
	int Score { get; }
	int BonusVoices { get; }
	SessionResultInfo SessionResult { get; }

	bool AdBonusConsumed { get; }
	void ConsumeAdBonus();
}
