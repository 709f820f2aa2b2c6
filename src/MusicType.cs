/// <summary>
/// Kinds of background music.
/// </summary>
public enum MusicType
{
    Menu,
    Session,
    LastChance
}
