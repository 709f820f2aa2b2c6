/*
 * Picks weighted mystery box contents per country. MysteryBox holds one chosen definition and
 * raises Applied when used. MysteryBoxGenerator pre-places voice boxes into random slots at
 * construction, up to a randomly drawn voice cap. It then answers each ticket with a preferred
 * definition, the pre-placed voice box for the current box index, or a weighted non-voice pick.
 * The index only advances when a generated box is applied, so slot lookups depend on apply order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class MysteryBox : IMysteryBox
{
    /// <summary>
    /// Shared by every MysteryBox. It is built once per country on first use with no filter, so
    /// later setting changes are not picked up.
    /// </summary>
    private static Dictionary<string, WeightCollection<MysteryBoxDefinition>> _ranges = new Dictionary<string, WeightCollection<MysteryBoxDefinition>>();

    public MysteryBox(MysteryBoxDefinition definition)
    {
        Definition = definition;
    }

    public event Action Applied;

    public MysteryBoxDefinition Definition { get; private set; }

    public static MysteryBox Create(string country, PersistentData persistentData)
    {
        return new MysteryBox(GenerateContentType(country, persistentData));
    }

    public void Apply()
    {
        // Only raises Applied; the effect of the box is left to subscribers.
        if (Applied != null)
        {
            Applied.Invoke();
        }
    }

    public static MysteryBoxDefinition GenerateContentType(string country, PersistentData persistentData)
    {
        if (!_ranges.ContainsKey(country))
        {
            _ranges[country] = GetRanges(country, persistentData, def => true);
        }

        return _ranges[country].GetRandomElement();
    }

    /// <summary>
    /// Weights come straight from each definition's Weight, and definitions rejected by the filter
    /// are left out.
    /// </summary>
    public static WeightCollection<MysteryBoxDefinition> GetRanges(string country, PersistentData persistentData, Func<MysteryBoxDefinition, bool> filter)
    {
        var ranges = new WeightCollection<MysteryBoxDefinition>();
        var elements = persistentData.MysteryBoxesSettings[country].Content;
        foreach (var element in elements)
        {
            if (!filter(element))
                continue;

            ranges.AddElement(element, element.Weight);
        }
        return ranges;
    }
}

/// <summary>
/// Generates mystery boxes according to number of voices in pool and desired number of mystery boxes to generate.
/// Caps the amount of voices to a random value between the configured min and max voices.
/// </summary>
public class MysteryBoxGenerator
{
    private readonly Dictionary<int, MysteryBoxDefinition> _definitions = new Dictionary<int, MysteryBoxDefinition>();
    private readonly string _countryName;
    private readonly PersistentData _data;
    private int _earnedVoices;
    private readonly int _maxVoices;
    private int _boxCount;
    private readonly Dictionary<bool, WeightCollection<MysteryBoxDefinition>> _filteredRanges;

    public MysteryBoxGenerator(string countryName, PersistentData data, int mysteryBoxCount)
    {
        _countryName = countryName;
        _data = data;
        // The voice budget for the whole generator is drawn once here.
        _maxVoices = StaticSingleton<Randomizer>.Instance.PseudoRandomRange(_data.MinMysteryBoxVoices, _data.MaxMysteryBoxVoices + 1);
        _filteredRanges = new Dictionary<bool, WeightCollection<MysteryBoxDefinition>>();

        using (new ScopedPerfLogger("generation"))
        {
            PlaceVoiceBoxes(mysteryBoxCount);
        }
    }

    private int VoicesLeft
    {
        get { return _maxVoices - _earnedVoices; }
    }

    /// <summary>
    /// Counting applied boxes moves _boxCount to the next slot, so the Nth applied box reads slot N
    /// in GenerateMysteryBoxDefinition.
    /// </summary>
    public IMysteryBox GenerateMysteryBox(MysteryBoxTicket ticket)
    {
        var mysteryBox = GenerateMysteryBoxImpl(ticket);
        mysteryBox.Applied += () =>
        {
            _boxCount++;
        };
        return mysteryBox;
    }

    public IMysteryBox GenerateMysteryBoxImpl(MysteryBoxTicket ticket)
    {
        if (ticket.PreferredBoxDef != null)
        {
            return CreateMysteryBox(ticket.PreferredBoxDef);
        }
        return CreateMysteryBox(GenerateMysteryBoxDefinition(false));
    }

    private void PlaceVoiceBoxes(int mysteryBoxCount)
    {
        // Places voice definitions in distinct random slots until the slots run out or a pick
        // would pass the cap. The first pick that is null or would overshoot ends placement.
        while (_earnedVoices <= _maxVoices && _definitions.Count < mysteryBoxCount)
        {
            var def = GenerateMysteryBoxDefinition(true);
            // The cached voice ranges were filtered against VoicesLeft only when first built, so
            // each pick is checked again against the remaining budget.
            if (def == null || def.Value + _earnedVoices > _maxVoices)
                break;
            int slot;
            do
            {
                // While no slot is filled, the range is 0 to 2, so the first voice box lands at
                // one of the first slots. The loop retries until it draws an empty slot.
                slot = StaticSingleton<Randomizer>.Instance.PseudoRandomRange(0, _definitions.Count == 0 ? 2 : mysteryBoxCount);
            } while (_definitions.ContainsKey(slot));

            _definitions[slot] = def;
            _earnedVoices += def.Value;
        }
    }

    private IMysteryBox CreateMysteryBox(MysteryBoxDefinition preferredBoxDef)
    {
        // A null definition falls back to MysteryBox.Create, which draws from the country's full,
        // unfiltered weights.
        if (preferredBoxDef != null)
        {
            return new MysteryBox(preferredBoxDef);
        }
        return MysteryBox.Create(_countryName, _data);
    }

    private MysteryBoxDefinition GenerateMysteryBoxDefinition(bool onlyMoney = false)
    {
        // Voice boxes qualify only if they are worth at most 3 and at most the voices still left.
        Func<MysteryBoxDefinition, bool> onlyVoicesFilter = def => def.Content == MysteryBoxContent.AddVoice && def.Value <= VoicesLeft && def.Value <= 3;
        Func<MysteryBoxDefinition, bool> filter;
        if (onlyMoney)
        {
            filter = def => onlyVoicesFilter(def);
        }
        else
        {
            // The pre-placed voice box for the current index takes priority over a random
            // non-voice pick.
            if (_definitions.ContainsKey(_boxCount))
                return _definitions[_boxCount];

            filter = def => def.Content != MysteryBoxContent.AddVoice;
        }
        
        WeightCollection<MysteryBoxDefinition> ranges;
        // Ranges are cached per mode, so each filter runs only once, on the first call for that
        // mode.
        if (!_filteredRanges.TryGetValue(onlyMoney, out ranges))
        {
            ranges = MysteryBox.GetRanges(_countryName, _data, filter);
            ranges.Randomizer = StaticSingleton<Randomizer>.Instance.PseudoRandomRange;
            _filteredRanges.Add(onlyMoney, ranges);
        }
        return ranges.GetRandomElement();
    }
}
