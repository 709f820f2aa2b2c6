/// <summary>
/// Gives the current language and localized strings by id.
/// </summary>
public interface ILocalizationManager
{
	string CurrentLanguage { get; }
	string GetLocalizedString(string id);
}
