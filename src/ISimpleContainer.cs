/// <summary>
/// Minimal container that returns an instance of a reference type T.
/// </summary>
public interface ISimpleContainer
{
	T GetInstance<T>() where T : class;
}
