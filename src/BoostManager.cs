/*
 * Keeps the player's boosts, which live in the profile's game stats, and lets up to three of them
 * be chosen at a time. Chosen boosts carry a 1-based Order. Choosing and unchoosing go through one
 * helper that persists the flag through the profile saver. Consuming and supplying change the
 * boost counts, persist them and raise one event per change. The chosen and available lists are
 * rebuilt from the profile on every read, so they always show the current stored flags and counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class BoostManager : IBoostManager
{
    public event Action<BoostStat> BoostChosen;
    public event Action<BoostStat> BoostUnChosen;
    public event Action<BoostStat> BoostConsumed;
    public event Action<BoostStat> BoostEnded;
    public event Action<BoostStat, int> BoostSupplied;

    /// <summary>
    /// ChooseBoost does not check this cap itself; only CanChooseBoost and CanBoostBeChosen compare
    /// against it.
    /// </summary>
    private const int ChosenBoostCount = 3;

    private readonly Profile _profile;

    /// <summary>
    /// Filtered on each read, so the list keeps the stored boost order rather than sorting by
    /// Order.
    /// </summary>
    public List<BoostStat> ChosenBoost
    {
        get
        {
            return _profile.GameStatData.Boosts
                .Where(boost => boost.IsChosen)
                .ToList();
        }
    }

    public List<BoostStat> AvailableBoosts
    {
        get
        {
            return _profile.GameStatData.Boosts
                .Where(boost => boost.Count.IntValue != 0)
                .ToList();
        }
    }

    public List<BoostStat> AllBoosts
    {
        get { return _profile.GameStatData.Boosts; }
    }

    public BoostManager(Profile profile)
    {
        _profile = profile;
    }

    public bool CanChooseBoost()
    {
        return ChosenBoost.Count < ChosenBoostCount;
    }

    public bool CanBoostBeChosen(string name)
    {
        return CanChooseBoost() && AvailableBoosts.Any(boost => boost.Name == name);
    }

    /// <summary>
    /// Unchosen boosts keep their old Order values. BoostUnChosen fires once for each boost, and
    /// the data is saved once, only if at least one boost was chosen.
    /// </summary>
    public void ResetChosenBoosts()
    {
        bool isAnyBoostChanged = false;
        foreach (var boost in ChosenBoost)
        {
            boost.IsChosen = false;
            isAnyBoostChanged = true;
            if (BoostUnChosen != null)
                BoostUnChosen(boost);
        }
        if(isAnyBoostChanged)
            _profile.SaveGameStatData();
    }

    public void ChooseBoost(string name)
    {
        ChangeBoostChoosingOption(name, true, (boost) => {
            // Runs after IsChosen is set, so this boost is left out of the max: its order may be a
            // stale one from an earlier choice. Orders 1 and 2 chosen give the new boost order 3.
            var max = ChosenBoost.Where(chosen => chosen != boost).Select(chosen => chosen.Order).DefaultIfEmpty(0).Max();
            boost.Order = max + 1;
            if (BoostChosen != null)
                BoostChosen(boost);
        });
    }

    public void ResetBoost(string name)
    {
        // Runs after IsChosen is cleared, so the boost is no longer in ChosenBoost. Later orders
        // shift down to close the gap: with orders 1, 2 and 3, unchoosing 2 turns 3 into 2.
        ChangeBoostChoosingOption(name, false, (boost) => {
            foreach (var chosen in ChosenBoost)
            {
                if (chosen.Order > boost.Order)
                    chosen.Order--;
            }

            if (BoostUnChosen != null)
                BoostUnChosen(boost);
        });
    }

    /// <summary>
    /// The action runs only when saver.Set reports a change, so choosing an already chosen boost or
    /// unchoosing an unchosen one raises no event and renumbers nothing.
    /// </summary>
    private void ChangeBoostChoosingOption(string name, bool value, Action<BoostStat> action)
    {
        using (var saver = _profile.GetSaver())
        {
            // Only boosts with a nonzero count can be chosen; a used-up boost can still be
            // unchosen. An unknown name does nothing.
            var boost = value ? GetAvailableBoost(name) : GetBoost(name);
            if (boost != null)
            {
                if (saver.Set(ref boost.IsChosen, value))
                {
                    action(boost);
                }
            }
        }
    }

    public BoostStat GetAvailableBoost(string name)
    {
        return AvailableBoosts.SingleOrDefault(boost => boost.Name == name);
    }

    public BoostStat GetBoost(string name)
    {
        return _profile.GameStatData.Boosts.SingleOrDefault(boost => boost.Name == name);
    }

    /// <summary>
    /// An unknown name or a used-up boost is ignored. When the count drops to zero, ResetBoost
    /// unchooses the boost, raising BoostUnChosen if it was chosen, before BoostEnded fires.
    /// </summary>
    public void ConsumeBoost(string name)
    {
        var boost = GetAvailableBoost(name);

        if (boost == null)
            return;

        boost.Count.IntValue--;
        if (BoostConsumed != null)
            BoostConsumed(boost);

        if (boost.Count.IntValue == 0)
        {
            ResetBoost(name);

            if (BoostEnded != null)
                BoostEnded(boost);
        }

        _profile.SaveGameStatData();
    }

    /// <summary>
    /// The count is added as given, with no check on its sign. BoostSupplied fires after the saver
    /// scope has been disposed.
    /// </summary>
    public void SupplyBoost(string name, int count)
    {
        BoostStat boost = GetBoost(name);

        if (boost == null)
            return;

        using (var saver = _profile.GetSaver())
        {
            boost.Count.IntValue += count;
            saver.SaveNeeded();
        }

        if (BoostSupplied != null)
            BoostSupplied(boost, count);
    }
}
