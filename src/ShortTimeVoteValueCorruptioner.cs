/// <summary>
/// Boost that applies a 1.25 time multiplier to the session on every Update.
/// </summary>
public class ShortTimeVoteValueCorruptioner : AbstractCorruptioner
{
    public override void Update()
    {
        SessionController.ApplyTimeMultiplier(1.25f);
    }
}
