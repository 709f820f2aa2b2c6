using System;

/// <summary>
/// What an item pack holds; a combined pack sets several flags.
/// </summary>
[Flags]
public enum ItemType
{
    Voices = 1,
    Boost = 2,
    Candidate = 4
}
