/*
 * Runs a queue of last-chance items kept in the profile. Trigger pops the front item, then either
 * refills the queue after an instant win or raises the price index, and then saves and notifies
 * listeners. GenerateContent builds a weighted, shuffled set that holds one instant win.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;


public class LastChance : ILastChance
{
    private readonly Profile _profile;
    private readonly int _contentSize;

    public int NextInstantWinPosition { get; private set; }
    public int ContentCount { get; private set; }

    private readonly LinkedList<LastChanceItem> _content = new LinkedList<LastChanceItem>();

    private int _tryIdx;

    /// <summary>
    /// VeryLastChancePrices must be non-empty; the index runs from 0 to its last slot.
    /// </summary>
    public int Price { get { return _profile.PersistentData.VeryLastChancePrices[_tryIdx]; } }
    
    public LastChance(Profile profile)
    {
        _profile = profile;
        _contentSize = _profile.PersistentData.VeryLastChanceSetSize;
        _profile.GameStatData.LastChanceContent.ForEach(item => _content.AddLast(item));
        WasFirstLastChanceWin = _profile.GameStatData.WasFirstLastChanceWin;
        ResetPrice();
    }

    public bool WasFirstLastChanceWin { get; private set; }

    public event Action<LastChanceItem, int> Triggered;

    public void ResetPrice()
    {
       _tryIdx = 0;
    }

    public LastChanceItem? Trigger()
    {
        // Needs a non-empty queue, because on an empty list First is null.
        LastChanceItem result = _content.First.Value;
        _content.RemoveFirst();

        if (result == LastChanceItem.InstantWin)
        {
            // The new content is appended after whatever items remain, and the price index is not
            // reset here.
            GenerateContent();
            WasFirstLastChanceWin = true;
        }
        else
        {
            IncreasePrice();
        }

        SaveData();

        if (Triggered != null)
        {
            // Listeners receive the popped item and the price index already updated for the next
            // try.
            Triggered(result, _tryIdx);
        }

        return result;
    }

    public void GenerateContent()
    {
        var container = new List<LastChanceItem>();

        foreach (var voice in _profile.PersistentData.VeryLastChanceVoices)
        {
            // Each weight becomes a number of copies out of 16, truncated: weight 2500 gives 4
            // copies and weight 600 gives 0.
            var adjustedWeight = (int)(voice.Weight / 10000f * 16f);
            for (int i = 0; i != adjustedWeight; i++)
            {
                container.Add((LastChanceItem)voice.Voices);
            }
        }

        container.Add(LastChanceItem.InstantWin);

        // Drawing without replacement shuffles the set before it is appended.
        while (container.Any())
        {
            var chosenIdx = StaticSingleton<Randomizer>.Instance.PseudoRandomRange(0, container.Count);
            _content.AddLast(container[chosenIdx]);
            container.RemoveAt(chosenIdx);
        }
    }

    public int GetValue(LastChanceItem item)
    {
        if (item == LastChanceItem.InstantWin)
        {
            return int.MaxValue;
        }

        var itemString = item.ToString();
        
        // Reads the digits after _x in the enum member name, so a name ending in _x25 yields 25.
        // Every member other than InstantWin needs that form, or int.Parse throws.
        var separatorIdx = itemString.IndexOf("_x") + 2;

        return int.Parse(itemString.Substring(separatorIdx));
    }


    private void IncreasePrice()
    {
        _tryIdx = Math.Min(_tryIdx + 1, _profile.PersistentData.VeryLastChancePrices.Length - 1);
    }

    private void SaveData()
    {
        using (var saver = _profile.GetSaver())
        {
            saver.Set(ref _profile.GameStatData.WasFirstLastChanceWin, WasFirstLastChanceWin);
            saver.SetList(ref _profile.GameStatData.LastChanceContent, _content.ToList());
        }
    }
}
