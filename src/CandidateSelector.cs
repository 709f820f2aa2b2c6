using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

/// <summary>
/// Holds the read-only list of candidates built from the settings and the player's chosen
/// candidate. SelectCandidates always puts that chosen candidate first, then adds the others.
/// </summary>
public class CandidateSelector : ICandidateSelector
{
    public CandidateSelector(IEnumerable<CandidateSetting> candidateSettings)
    {
        Candidates = (from candidate in candidateSettings select new Candidate(candidate.Name) as ICandidate).ToList().AsReadOnly();
    }

    #region ICandidateSelector implementation

    public ReadOnlyCollection<ICandidate> Candidates
    {
        get;
        private set;
    }

    public ICandidate OurCandidate
    {
        get;
        set;
    }

    public void ChooseCandidate(string name)
    {
        // Single throws if no candidate has this name or if more than one does.
        OurCandidate = Candidates.Single(candidate => candidate.Name == name);
    }

    public ReadOnlyCollection<ICandidate> SelectCandidates(int count)
    {
        // Starts with our candidate, even if none was chosen. For example, from A, B, C, D with C
        // chosen and count 3, the loop adds A and B and returns C, A, B. With count 1 it returns
        // only C.
        var result = new List<ICandidate>(Candidates.Count){OurCandidate};

        foreach (var candidate in Candidates)
        {
            if (result.Count == count)
                break;
            
            if (candidate == OurCandidate)
                continue;
            
            result.Add(candidate);
        }
        
        return result.AsReadOnly();
    }

    #endregion
}
