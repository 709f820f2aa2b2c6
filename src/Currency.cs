/// <summary>
/// Currencies a store purchase can be made in: dollars, voices or goodwill.
/// </summary>
public enum Currency
{
	Dollars,
	Voices,
	Goodwill
}
