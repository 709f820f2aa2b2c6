/// <summary>
/// What a last chance gives. The number after "_x" is the item's value (LastChance.GetValue). Saved as
/// numbers and cast to and from SectorType, so the order must match SectorType.
/// </summary>
public enum LastChanceItem
{
    Voices_x1,
    Voices_x2,
    Voices_x3,
    Voices_x5,
    Voices_x8,
    InstantWin
}
