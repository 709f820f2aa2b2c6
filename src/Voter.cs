/*
 * Holds a voter's candidate, name, lifetime and vote value. It raises events when the candidate or
 * vote value changes and when shot. One earlier candidate is kept so a change can be undone once.
 */
using System;

public class Voter : IVoterController, IVoter {
    
    #region Properties

    public ICandidate Candidate { get; set; }
    public String Name { get; set; }
    public UInt32 Lifetime { get; set; }
    public UInt32 VoteValue { get; set; }

    #endregion

    #region Fields

    private ICandidate _lastCandidate;

    #endregion

    #region Events

    public event Action<IVoter, ICandidate> CandidateChanged;
    public event Action<UInt32> VoteValueChanged;
    public event Action<IVoter> Shoot;

    #endregion

    #region Constructors

    /// <summary>
    /// candidate must not be null; its name is copied and the vote value starts at 1.
    /// </summary>
    public Voter(ICandidate candidate, UInt32 lifetime) {
        this.Candidate = candidate;
        this.Name = candidate.Name;
        this.Lifetime = lifetime;
        this.VoteValue = 1;
    }

    #endregion
    
    #region Methods

    public void ShootOnce() {
        if (this.Shoot != null) {
            this.Shoot(this);
        }
    }

    /// <summary>
    /// Raises VoteValueChanged only on a real change: 1 to 3 raises with 3, while 3 to 3 stays
    /// silent.
    /// </summary>
    public void SetVoteValue(UInt32 value) {
        var changedValue = this.VoteValue != value;
        this.VoteValue = value;
        if (changedValue && this.VoteValueChanged != null) {
            this.VoteValueChanged(this.VoteValue);
        }
    }

    /// <summary>
    /// Raises even when newCandidate equals the current one; only the single previous candidate is
    /// kept.
    /// </summary>
    public void ChangeCandidate(ICandidate newCandidate) {
        this._lastCandidate = this.Candidate;
        this.Candidate = newCandidate;

        if (this.CandidateChanged != null) {
            this.CandidateChanged(this, newCandidate);
        }
    }

    /// <summary>
    /// One-step undo: after A to B to C, a restore returns to B and clears the saved candidate, so
    /// a second restore does nothing.
    /// </summary>
    public void RestoreCandidate() {
        if (this._lastCandidate == null) {
            return;
        }

        this.Candidate = this._lastCandidate;
        this._lastCandidate = null;

        if (this.CandidateChanged != null) {
            this.CandidateChanged(this, this.Candidate);
        }
    }

    #endregion

}
