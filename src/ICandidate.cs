/// <summary>
/// Minimal candidate; wave code tells candidates apart by this Name.
/// </summary>
public interface ICandidate
{
	string Name { get; }
}
