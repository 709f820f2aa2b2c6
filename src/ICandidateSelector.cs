/*
 * Holds the candidate list and our candidate, and selects a given count.
 */
using System.Collections.ObjectModel;

public interface ICandidateSelector
{
	ReadOnlyCollection<ICandidate> Candidates { get; }

	ICandidate OurCandidate { get; set; }

	ReadOnlyCollection<ICandidate> SelectCandidates(int count);
}
