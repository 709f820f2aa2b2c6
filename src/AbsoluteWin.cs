/// <summary>
/// Boost that sets the session score to 146 and then finishes the session.
/// </summary>
public class AbsoluteWin : AbstractCorruptioner
{
    public override void ApplyCorruptionScheme()
    {
        SessionController.SetScore(146);
        SessionController.FinishSession();
    }
}
