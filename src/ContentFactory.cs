/// <summary>
/// Builds voters directly and builds mystery boxes for a country, using the PersistentData instance
/// resolved from the shared container on each call.
/// </summary>
public class ContentFactory : IContentFactory {
    private readonly SimpleContainer _ioContainer;

    public ContentFactory(SimpleContainer ioContainer) {
        _ioContainer = ioContainer;
    }
    
    public IVoterController CreateVoterController(ICandidate candidate, uint lifetime) {
        return new Voter(candidate, lifetime);
    }

    public IMysteryBox CreateMisteryBox(string country) {
        return MysteryBox.Create(country, _ioContainer.GetInstance<PersistentData>());
    }
}
