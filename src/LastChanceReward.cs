/*
 * Tracks a score against the chosen level's win threshold and applies last-chance items to close
 * the gap. OnWin fires from ApplyItem only when the new score reaches the threshold. Cancel only
 * raises OnCancel.
 */
using System;

public class LastChanceReward : ILastChanceReward, IDisposable {
    private readonly Profile _profile;
    private readonly ChosenLevel _chosenLevel;

    public LastChanceReward(Profile profile, int score, ChosenLevel chosenLevel) {
        _profile = profile;
        Score = score;
        _chosenLevel = chosenLevel;
    }

    public event Action OnWin;
    public event Action OnCancel;

    public int Score { get; set; }

    /// <summary>
    /// Positive while short of the win. For example, a threshold of 50 and a score of 42 give 8.
    /// </summary>
    public int ScoreToWin {
        get { return _chosenLevel.Level.Level.WinVotersCount - Score; }
    }

    public bool Won {
        get { return ScoreToWin <= 0; }
    }

    public void Dispose() {
        OnWin = null;
        OnCancel = null;
    }

    public LastChanceItem GetItem() {
        return _profile.LastChance.Trigger().Value;
    }

    public void ApplyItem(LastChanceItem item) {
        var value = _profile.LastChance.GetValue(item);
        var winVotersCount = _chosenLevel.Level.Level.WinVotersCount;
        // A value of int.MaxValue sets the score to exactly the threshold. Any other value is
        // added: 42 + 5 gives 47, which leaves ScoreToWin at 3 and no win.
        Score = value == int.MaxValue ? winVotersCount : Score + value;
        if (Won) { OnWin?.Invoke(); }
    }

    public void Cancel() {
        OnCancel?.Invoke();
    }
}
