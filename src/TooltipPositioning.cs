/// <summary>
/// Where a tooltip is placed relative to its target.
/// </summary>
public enum TooltipPositioning
{
    Vertical,
    Horizontal
}
