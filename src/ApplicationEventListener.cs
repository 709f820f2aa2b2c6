using System;

/// <summary>
/// Raises the engine's per-frame callbacks as events for objects that are not behaviours.
/// </summary>
public class ApplicationEventListener : SingletonBehaviour<ApplicationEventListener>
{
    public event Action OnUpdate;
    public event Action OnFixedUpdate;

    void Update()
    {
        OnUpdate?.Invoke();
    }

    void FixedUpdate()
    {
        OnFixedUpdate?.Invoke();
    }
}
