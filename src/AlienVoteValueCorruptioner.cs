/*
 * Boost at priority 0 that gives every voter a random candidate other than ours, drawn separately
 * for each voter.
 */
using System;
using System.Linq;
using UnityEngine;

public class AlienVoteValueCorruptioner : AbstractCorruptioner
{
    public AlienVoteValueCorruptioner()
    {
        Priority = 0;
        VoterFix = (voter) =>
        {
            ICandidate ours = CikInfo.OurCandidate;
            var candidatesForAlien = CikInfo.Candidates.Where(cand => cand != ours).ToList();

            // The upper bound of Range is exclusive, so the index stays inside the list.
            int alienNumber = UnityEngine.Random.Range(0, candidatesForAlien.Count);

            voter.ChangeCandidate(candidatesForAlien[alienNumber]);
        };
    }

    public override void ApplyCorruptionScheme()
    {
        Data.Voters.ForEach(VoterFix);
    }
}
