/// <summary>
/// Boost at priority 0 that reassigns every voter to our candidate when applied.
/// </summary>
public class OwnerVoteValueCorruptioner : AbstractCorruptioner
{
    public OwnerVoteValueCorruptioner()
    {
        Priority = 0;
        VoterFix = (voter) => { voter.ChangeCandidate(CikInfo.OurCandidate); };
    }

    public override void ApplyCorruptionScheme()
    {
        Data.Voters.ForEach(VoterFix);
    }
}
