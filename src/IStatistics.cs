/*
 * Session counters: positive and negative shoots, score, bonus voices, mystery boxes by content
 * and candidate appearances.
 */
using System.Collections.Generic;

public interface IStatistics
{
	int PositiveShoots { get; }
	int NegativeShoots { get; }
	int Score { get; }
	int BonusVoices { get; }

	Dictionary<MysteryBoxContent, int> MysteryBoxesStatistics { get; }
	Dictionary<ICandidate, uint> CandidateAppereanceCounter { get; }
}
