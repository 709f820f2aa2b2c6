/*
 * Boost that shoots every voter of our candidate once when applied, and again on every Update.
 */
using System.Collections.Generic;
using System.Linq;

public class OurCandidatesVoterAutocollector : AbstractCorruptioner
{
    public override void ApplyCorruptionScheme()
    {
        CollectOurVoter();
    }
    
    public override void Update()
    {
        CollectOurVoter();
    }

    private void CollectOurVoter()
    {
        // Matching voters are copied to a separate list before any of them is shot.
        List<IVoterController> ourVoters = Data.Voters
            .Where(voter => voter.Candidate == CikInfo.OurCandidate).ToList();

        ourVoters.ForEach(voter =>
        {
            voter.ShootOnce();
        });
    }
}
