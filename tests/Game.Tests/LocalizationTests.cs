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
        var deviceCulture = CultureInfo.CurrentUICulture;
        try
        {
            CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");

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
        Assert.All(profile.PersistentData.Countries, country => Assert.NotNull(locale.GetLocalizedString(country.Name.AsCountryName())));
        Assert.All(profile.PersistentData.Candidates, candidate => Assert.NotNull(locale.GetLocalizedString(candidate.Name.AsCandidateName())));
    }

    [Fact]
    public void LocalizedTextShowsItsKeysText()
    {
        TestGame.NewProfile();
        var label = new GameObject("ContinueLabel").AddComponent<TextMeshProUGUI>();
        label.gameObject.AddComponent<LocalizedText>().localizedKey = "Statistics.Continue";

        EngineLoop.RunFrame(0.02f);

        Assert.Equal("Continue", label.text);
    }
}
