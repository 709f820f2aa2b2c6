/*
 * Adds an extension method that looks up a key's localized text.
 */
using UnityEngine;
using SmartLocalization;

public static class StringExtensions
{

    public static string Localize (this string key)
    {
        return LanguageManager.Instance.GetTextValue (key);
    }
}
