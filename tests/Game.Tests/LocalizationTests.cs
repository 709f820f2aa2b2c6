/*
 * Checks localization through a fresh test profile: which language is picked when the device
 * culture is French, that country and candidate name keys give their English texts, and that text
 * components show a key's text. The UI culture is set per test and put back afterwards.
 */
using System.Globalization;
using SmartLocalization.Editor;
using TMPro;
using UnityEngine;
using Xunit;

public class LocalizationTests
{
    [Fact]
    public void DeviceLanguageWithNoFileFallsBackToEnglish()
    {
        // The device culture is saved here and restored in finally, so the French culture set
        // below cannot stay on the thread for later tests.
        var deviceCulture = CultureInfo.CurrentUICulture;
        try
        {
            CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");

            // The profile is built while fr-FR is current, so its manager picks its language from
            // that culture.
            Assert.Equal("en", TestGame.NewProfile().LocalizationManager.CurrentLanguage);
        }
        finally
        {
            CultureInfo.CurrentUICulture = deviceCulture;
        }
    }

    [Fact]
    public void CountryAndCandidateNameKeysGiveTheirEnglishTexts()
    {
        var profile = TestGame.NewProfile();
        var locale = profile.LocalizationManager;

        Assert.Equal("Spain", locale.GetLocalizedString("Spain".AsCountryName()));
        Assert.Equal("Nueto", locale.GetLocalizedString("Nueto".AsCandidateName()));
        Assert.Equal("Mother of Dragons", locale.GetLocalizedString("MotherOfDragons".AsCandidateName()));
        // For every country and candidate in the persistent data, the lookup must give back
        // something other than the key itself.
        Assert.All(profile.PersistentData.Countries, country => Assert.NotEqual(country.Name.AsCountryName(), locale.GetLocalizedString(country.Name.AsCountryName())));
        Assert.All(profile.PersistentData.Candidates, candidate => Assert.NotEqual(candidate.Name.AsCandidateName(), locale.GetLocalizedString(candidate.Name.AsCandidateName())));
    }

    [Fact]
    public void LocalizedTextShowsItsKeysText()
    {
        TestGame.NewProfile();
        var label = new GameObject("ContinueLabel").AddComponent<TextMeshProUGUI>();
        label.gameObject.AddComponent<LocalizedText>().localizedKey = "Statistics.Continue";

        // One engine frame runs before the label is read, so the LocalizedText component has had
        // its frame to set the label's text.
        EngineLoop.RunFrame(0.02f);

        Assert.Equal("Continue", label.text);

        // A text that is not a key, such as a count, shows as it is; a key shows its text.
        var panel = new GameObject("Panel");
        var count = new GameObject("Count").AddComponent<TextMeshProUGUI>();
        count.transform.SetParent(panel.transform);
        // SetText is called on the parent panel with the child's object name, so the
        // TextMeshProUGUI under it is found by that name.
        panel.SetText("Count", "x3");
        Assert.Equal("x3", count.text);
        panel.SetText("Count", "Statistics.Continue");
        Assert.Equal("Continue", count.text);
    }
}
