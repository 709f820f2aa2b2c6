/*
 * Lets a voter's vote value be set and its candidate changed or restored, with a Shoot event.
 */
using System;

public interface IVoterController : IVoter
{
	event Action<IVoter> Shoot;

	void SetVoteValue(uint value);

	void ChangeCandidate(ICandidate newCandidate);

	void RestoreCandidate();
}
