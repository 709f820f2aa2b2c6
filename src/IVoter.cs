/*
 * Voter tied to a candidate, with name, lifetime and vote value; candidate and value changes raise
 * events.
 */
using System;

public interface IVoter
{
	event Action<IVoter, ICandidate> CandidateChanged;
	event Action<uint> VoteValueChanged;

	ICandidate Candidate { get; }

	string Name { get; }
	uint Lifetime { get; }
	uint VoteValue { get; }

	void ShootOnce();
}
