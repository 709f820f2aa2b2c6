/*
 * Saved progress for one tutorial: whether it started and completed, plus a group id. Name is both
 * the settings key and the TutorialStage member name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class TutorialStat : DataContextAccessor
{
    public string Name;

    public bool Started;

    public bool Completed;

    /// <summary>
    /// -1 is the default group.
    /// </summary>
    public int GroupId = -1;

    /// <summary>
    /// Parses Name as a TutorialStage member name; Enum.Parse throws when Name is not one.
    /// </summary>
    public TutorialStage Stage => (TutorialStage)Enum.Parse(typeof(TutorialStage), Name);

    /// <summary>
    /// Settings are looked up by Name in PersistentData.TutorialsDict.
    /// </summary>
    public TutorialSetting Tutorial => PersistentData.TutorialsDict[Name];
}
