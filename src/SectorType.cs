/// <summary>
/// The roulette's sectors, in wheel order. Cast to and from LastChanceItem, so the order must match it.
/// </summary>
public enum SectorType
{
    Voices1,
    Voices2,
    Voices3,
    Voices5,
    Voices8,
    VoicesWin
}
