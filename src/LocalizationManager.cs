/*
 * Picks the UI language when constructed and returns localized text by key through
 * SmartLocalization's LanguageManager singleton.
 */
using SmartLocalization;

public class LocalizationManager : ILocalizationManager
{
    private readonly Profile _profile;
    private readonly SmartLocalization.LanguageManager _languageManager;
    
    public LocalizationManager(Profile profile)
    {
        _profile = profile;

        _languageManager = SmartLocalization.LanguageManager.Instance;
        var lang = _languageManager.GetDeviceCultureIfSupported();
        // Falls back to English when the device culture is not supported.
        var langName = lang == null ? "en" : lang.languageCode;
        _languageManager.ChangeLanguage(langName);
    }

    public string CurrentLanguage { get { return _languageManager.CurrentlyLoadedCulture.languageCode;} }

    public string GetLocalizedString(string id)
    {
        return _languageManager.GetTextValue(id);
    }
}
