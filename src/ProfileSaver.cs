/*
 * Gathers data changes and marks whether a save is needed, then writes GameStatData through the
 * deferred save once the last reference is released. The Set, SetIf, SetList and AddIf helpers
 * assign through ref parameters and set ShouldSave only when they actually change something. Save
 * and SaveNeeded set it unconditionally. Profile.GetSaver hands out one shared instance, so
 * Dispose acts only when the count reaches zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ProfileSaver : IDisposable
{
    readonly GameStatData _data;
    readonly DataStorage _storage;
    int _refCount;

    public ProfileSaver(DataStorage storage, GameStatData data)
    {
        _storage = storage;
        _data = data;

        AddRef();
    }

    public bool ShouldSave { get; private set; }
    public bool IsDisposed { get; private set; }

    public void AddRef()
    {
        _refCount++;
    }


    /// <summary>
    /// Compares with Equals on the current value, so option must not be null for reference types.
    /// </summary>
    public bool Set<T>(ref T option, T value)
    {
        if (!option.Equals(value))
        {
            Save(ref option, value);
            return true;
        }
        return false;
    }

    public bool SetIf<T>(ref T option, T value, Func<bool> predicate)
    {
        if (predicate())
        {
            Save(ref option, value);
            return true;
        }
        return false;
    }

    public bool SetList<T>(ref List<T> collection, List<T> values)
    {
        // Equality is computed before SetIf runs, so the predicate only reports it. For example,
        // [1,2] against [1,2] changes nothing and returns false.
        bool isEqual = collection.SequenceEqual(values);
        return SetIf(ref collection, values, () => !isEqual);
    }


    public void Save<T>(ref T option, T value)
    {
        option = value;
        ShouldSave = true;
    }

    public void SaveNeeded()
    {
        ShouldSave = true;
    }

    public bool AddIf<T>(ref List<T> list, Predicate<T> predicate, T value)
    {
        if (!list.Exists(predicate))
        {
            list.Add(value);
            ShouldSave = true;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each AddRef, including the one in the constructor, needs a matching Dispose. Only the call
    /// that brings the count to zero schedules the save and marks the instance disposed.
    /// </summary>
    public void Dispose()
    {
        if (--_refCount != 0)
        {
            return;
        }

        if (ShouldSave)
        {
            DeferredSaveEvents.Instance.Trigger(() => 
            {
                _storage.Save(_data);
            });
        }
        IsDisposed = true;
    }
}
