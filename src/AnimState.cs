/// <summary>
/// Lists three animation states: idle, focus and rewarded.
/// </summary>
public enum AnimState
{
    idle,
    focus,
    rewarded
}
