/// <summary>
/// Boost that sets a vote value of 2 on every voter of our candidate, both when applied and again
/// in GoAway; other voters are left untouched.
/// </summary>
public class TripleVoteValueCorruptioner : AbstractCorruptioner
{
    private const uint VoteValue = 2;

    public TripleVoteValueCorruptioner()
    {
        VoterFix = (voter) =>
        {
            if (voter.Candidate == CikInfo.OurCandidate)
            {
                voter.SetVoteValue(VoteValue);
            }
        };
    }

    public override void ApplyCorruptionScheme()
    {
        Data.Voters.ForEach(VoterFix);
    }

    public override void GoAway()
    {
        Data.Voters.ForEach(VoterFix);
    }
}
