/// <summary>
/// Creates voter controllers from a candidate and lifetime, and mystery boxes per country.
/// </summary>
public interface IContentFactory
{
	IVoterController CreateVoterController(ICandidate candidate, uint lifetime);
	IMysteryBox CreateMisteryBox(string country);
}
