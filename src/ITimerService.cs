/// <summary>
/// Creates timers from a time in milliseconds; Update takes a millisecond delta.
/// </summary>
public interface ITimerService
{
	ITimer CreateTimer(uint repeatTimeMs);

	void Update(uint deltaTimeMs);

	void Clear();
}
