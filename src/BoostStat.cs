/*
 * Saved state for one boost, looked up by Name in PersistentData.BoostsDict. The count is held in
 * a SafeNumber, with a plain int copy that SetToUnsafe fills and LoadFromUnsafe reads back.
 */
using System;

[Serializable]
public class BoostStat : DataContextAccessor, IUnsafeDataHolder
{
    public string Name;
    public int Order;
    public bool IsChosen;
    public int CountUnsafe;
    public SafeNumber Count = 0;

    public BoostSetting Boost => PersistentData.BoostsDict[Name];

    public void SetToUnsafe()
    {
        CountUnsafe = Count.IntValue;
    }

    public void ClearUnsafe()
    {
        CountUnsafe = 0;
    }

    public void LoadFromUnsafe()
    {
        Count.Value = CountUnsafe;
    }
}
