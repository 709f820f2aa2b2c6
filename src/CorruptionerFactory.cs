/*
 * Maps a boost name to a corruptioner type and creates a new instance through its parameterless
 * constructor. An unknown name makes the dictionary lookup throw KeyNotFoundException.
 */
using System;
using System.Collections.Generic;

public class CorruptionerFactory
{
    /// <summary>
    /// Several names share one type; for example, both the gold time moderator and the speed-down
    /// boost map to LongTimeVoteValueCorruptioner.
    /// </summary>
    private static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>
    {
        {"Boost146Percent", typeof(AbsoluteWin)},
        {"BoostVoteWithFamily", typeof(TripleVoteValueCorruptioner)},
        {"BoostGoldBribeCIK", typeof(OwnerVoteValueCorruptioner)},
        {"BoostGoldTimeModerator", typeof(LongTimeVoteValueCorruptioner)},
        {"SpeedUpBoost", typeof(ShortTimeVoteValueCorruptioner)},
        {"SpeedDownBoost", typeof(LongTimeVoteValueCorruptioner)},
        {"OwnCandidateBoost", typeof(OwnerVoteValueCorruptioner)},
        {"EnemyCandidateBoost", typeof(AlienVoteValueCorruptioner)},
    };

    public static AbstractCorruptioner Create(string name)
    {
        return (AbstractCorruptioner) Activator.CreateInstance(Types[name]);
    }
}
