/*
 * Accumulates session scoring: shot counts, score, bonus voices, per-candidate appearance counts
 * and summed mystery box values per content type.
 */
using System.Collections.Generic;

public class Statistics : IStatistics
{
  public Statistics()
  {
    MysteryBoxesStatistics = new Dictionary<MysteryBoxContent, int>();
    CandidateAppereanceCounter = new Dictionary<ICandidate, uint>();
  }

  public int PositiveShoots { get; set; }
  public int NegativeShoots { get; set; }

  public int Score { get; set; }
  public int BonusVoices { get; set; }

  public Dictionary<MysteryBoxContent, int> MysteryBoxesStatistics { get; private set; }
  public Dictionary<ICandidate, uint> CandidateAppereanceCounter { get; private set; }

  /// <summary>
  /// Starts a candidate at 1 on first sight and increments afterwards.
  /// </summary>
  public void UpdateCandidateCounter(ICandidate candidate)
  {
    if (CandidateAppereanceCounter.ContainsKey(candidate))
    {
      ++CandidateAppereanceCounter[candidate];
    }
    else
    {
      CandidateAppereanceCounter.Add(candidate, 1);
    }
  }

  /// <summary>
  /// Sums values rather than counting boxes: AddVoice boxes worth 2 and 3 give 5.
  /// </summary>
  public void UpdateMysteryBoxCounter(MysteryBoxContent type, int value)
  {
    if (MysteryBoxesStatistics.ContainsKey(type))
    {
      MysteryBoxesStatistics[type] += value;
    }
    else
    {
      MysteryBoxesStatistics.Add(type, value);
    }
  }
}
