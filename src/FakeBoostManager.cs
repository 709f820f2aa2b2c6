/*
 * Implements IBoostManager with every boost from the persistent data permanently available and
 * chosen, with a count of -1. Choosing, resetting and supplying have no effect, and consuming only
 * raises BoostConsumed for the named boost.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class FakeBoostManager : IBoostManager
{
    private readonly PersistentData _data;

    private List<BoostStat> _boost = new List<BoostStat>();

    public FakeBoostManager(PersistentData data)
    {
        _data = data;
        // Context holds only PersistentData; GameStatData stays unset for these boosts.
        var context = new DataContext() {PersistentData = _data};
        _data.Boosts.ForEach(boost =>
            _boost.Add(
                new BoostStat
                {
                    DataContext = context,
                    Name = boost.Name,
                    Count = new SafeNumber(-1),
                    IsChosen = true,
                    Order = _boost.Count
                })
        );
    }

    #region IBoostManager
    public event Action<BoostStat> BoostChosen;
    public event Action<BoostStat> BoostUnChosen;
    public event Action<BoostStat> BoostConsumed;
    public event Action<BoostStat> BoostEnded;

    /// <summary>
    /// ChosenBoost, AvailableBoosts and AllBoosts return the same list instance, so changes through
    /// one are seen through all.
    /// </summary>
    public List<BoostStat> ChosenBoost
    {
        get { return _boost; }
    }

    public List<BoostStat> AvailableBoosts
    {
        get { return _boost; }
    }

    public List<BoostStat> AllBoosts
    {
        get { return _boost; }
    }

    public event Action<BoostStat, int> BoostSupplied;

    public BoostStat GetAvailableBoost(string name)
    {
        // Single throws when no boost, or more than one, has this name.
        return _boost.Single(boost => boost.Name == name);
    }

    public bool CanChooseBoost()
    {
        return true;
    }

    public bool CanBoostBeChosen(string name)
    {
        return true;
    }

    public void ChooseBoost(string name)
    {
    }

    public void ResetBoost(string name)
    {
    }

    public void ConsumeBoost(string name)
    {
        // Lookup happens first, so an unknown name throws even when nobody is subscribed; the
        // other events are never raised by this class.
        BoostConsumed?.Invoke(GetAvailableBoost(name));
    }

    public void SupplyBoost(string name, int count)
    {
    }
    #endregion
}
