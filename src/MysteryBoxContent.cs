/// <summary>
/// What a mystery box does to the round.
/// </summary>
public enum MysteryBoxContent
{
    AddVoice,
    DecVoice,
    OwnCandidate,
    OwnCandidateBoost,
    EnemyCandidate,
    EnemyCandidateBoost,
    SpeedUpTimeBoost,
    SpeedDownTimeBoost
}
