/*
 * A test backend that supports every ad type, reports every ad as available, and reports success
 * at once.
 */
using System;

public class FakeAdBackend : IAdBackend
{
    public event Action<AdVideoType> VideoFailed;
    public event Action<AdVideoType> VideoCompleted;
    public event Action<AdVideoType> VideoSkipped;

    public void Initialize(PersistentData persistentData)
    {
    }

    public bool IsAdTypeSupported(AdVideoType type)
    {
        return true;
    }

    public bool IsAdAvailable(AdVideoType type)
    {
        return true;
    }

    public void ShowVideo(AdVideoType type)
    {
        // Raises the event inside the ShowVideo call itself, before ShowVideo returns.
        if (VideoCompleted != null)
            VideoCompleted(type);
    }
}
