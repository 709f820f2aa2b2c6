/// <summary>
/// Tutorial steps. TutorialStat parses its Name into this enum, so the member names equal the names
/// in GameDefaults.Tutorials.
/// </summary>
public enum TutorialStage
{
    ChooseTheCountry,
    UnlockTheCandidate,
    ChooseTheCandidate,
    ChooseTheLevel,
    PressFirstCandidateInGame,
    PressFirstBoostInGame,
    PressFirstMysteryBoxInGame,
    ChooseTheUnlockedCountry
}
