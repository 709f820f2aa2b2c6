/// <summary>
/// Names a candidate; the name is settable after construction.
/// </summary>
public class Candidate : ICandidate
{
    public Candidate(string name)
    {
        this.Name = name;
    }
    public string Name { get; set; }
}
