/// <summary>
/// Three calls that set, load from and clear an unsafe copy of data.
/// </summary>
public interface IUnsafeDataHolder
{
	void SetToUnsafe();

	void ClearUnsafe();

	void LoadFromUnsafe();
}
