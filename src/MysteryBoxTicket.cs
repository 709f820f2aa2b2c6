/// <summary>
/// A place for a mystery box in a wave; the default ticket has no preferred box.
/// </summary>
public struct MysteryBoxTicket
{
    public MysteryBoxDefinition PreferredBoxDef;
}
