/*
 * Runs one ad show on a single backend for a single ad type. It turns that backend's typed events
 * into this controller's plain events. Show subscribes to the backend, and the first result for
 * this type removes those subscriptions and raises the matching event.
 */
using System;

public class VideoAdController : IVideoAdController
{
    public event Action AdVideoStarted;
    public event Action AdVideoFailed;
    public event Action AdVideoSkipped;
    public event Action AdVideoSucceed;

    #region Fields

    private readonly IAdBackend _backend;
    private readonly AdVideoType _type;

    #endregion

    public VideoAdController(IAdBackend backend, AdVideoType type)
    {
        _backend = backend;
        _type = type;
    }

    #region IVideoAdController

    public bool VideoAvailable
    {
        get { return _backend.IsAdAvailable(_type); }
    }

    public void Show()
    {
        // When no ad is ready, the controller reports a failure right away. It then never
        // subscribes and never raises AdVideoStarted.
        if (!VideoAvailable)
        {
            OnAdVideoFailed(_type);
            return;
        }

        if (AdVideoStarted != null)
            AdVideoStarted();

        // The controller subscribes before ShowVideo, because a backend may report its result
        // inside the call: FakeAdBackend raises VideoCompleted before ShowVideo returns.
        AddSubscriptions();
        _backend.ShowVideo(_type);

    }
    private void AddSubscriptions()
    {
        _backend.VideoCompleted += OnAdVideoSucceeded;
        _backend.VideoFailed += OnAdVideoFailed;
        _backend.VideoSkipped += OnAdVideoSkipped;
    }

    private void ClearSubscriptions()
    {
        _backend.VideoCompleted -= OnAdVideoSucceeded;
        _backend.VideoFailed -= OnAdVideoFailed;
        _backend.VideoSkipped -= OnAdVideoSkipped;
    }

    #endregion

    private void OnAdVideoSucceeded(AdVideoType type)
    {
        // One backend may serve controllers of other ad types at the same time, so results for
        // another type are ignored.
        if (_type != type)
            return;
        

        // Unsubscribing on the first result makes each Show report at most once.
        ClearSubscriptions();

        if (AdVideoSucceed != null)
            AdVideoSucceed();
    }

    private void OnAdVideoFailed(AdVideoType type)
    {
        if (_type != type)
            return;

        // When this is reached from Show's unavailable branch, nothing is subscribed yet, and
        // removing handlers that were never added does nothing.
        ClearSubscriptions();

        if (AdVideoFailed != null)
            AdVideoFailed();
    }

    private void OnAdVideoSkipped(AdVideoType type)
    {
        if (_type != type)
            return;

        ClearSubscriptions();

        if (AdVideoSkipped != null)
            AdVideoSkipped();
    }

}
