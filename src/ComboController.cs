/*
 * Tracks consecutive successful clicks and turns them into a time multiplier. The multiplier grows
 * by a fixed step per click up to the level's maximum and drops back to 1 on a miss. EventRaised
 * fires only when the multiplier actually changes.
 */
using System;

public class ComboController : IComboController
{
    private int _successfulClickCount;
    private LevelSetting _level;
    private float _comboMultiplierLevel;
    private float _maxComboMultiplier;
    private int _maxClicks;

    public ComboController(LevelSetting level)
    {
        _level = level;
        TimeMultiplier = 1f;
        _maxComboMultiplier = Session.GetMaxMultiplier(level);

        var deltaLifeTime = level.VoterLifeTime - level.MinVoterLifeTime;

        _maxClicks = deltaLifeTime / level.VoterLifeTimeDelta;

        // Example: lifetime 3000, minimum 1000 and step 500 give _maxClicks 4 through integer
        // division. With a maximum multiplier of 2, each click adds 0.25, so four clicks reach the
        // cap.
        _comboMultiplierLevel = (_maxComboMultiplier - 1) / (deltaLifeTime / level.VoterLifeTimeDelta);
    }

    public event Action<float, int, float, int> EventRaised;

    public float TimeMultiplier { get; private set; }

    public int ComboLevel { get; private set; }

    public void HandleSuccessfulClick(int value = 1)
    {
        _successfulClickCount += value;
        if (_successfulClickCount > 0)
        {
            ComboLevel += value;
            var newMultiplier = Math.Min(TimeMultiplier + _comboMultiplierLevel * value, _maxComboMultiplier);
            ChangeTimeMultiplier(newMultiplier);
        }
    }

    public void HandleMissClick()
    {
        ComboLevel = 0;
        _successfulClickCount = 0;
        ChangeTimeMultiplier(1f);
    }

    private void ChangeTimeMultiplier(float newMultiplier)
    {
        // At the cap, ComboLevel keeps rising without raising an event, because the multiplier no
        // longer changes.
        if (TimeMultiplier == newMultiplier)
        {
            return;
        }

        TimeMultiplier = newMultiplier;
        EventRaised?.Invoke(TimeMultiplier, ComboLevel, _maxComboMultiplier, _maxClicks);
    }
}
