/// <summary>
/// Boost that applies a 0.75 time multiplier to the session on every Update.
/// </summary>
public class LongTimeVoteValueCorruptioner : AbstractCorruptioner
{
    public override void Update()
    {
        SessionController.ApplyTimeMultiplier(0.75f);
    }
}
