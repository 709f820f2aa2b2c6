/*
 * IAdBackend initializes from persistent data, shows videos per ad type and reports failure,
 * completion or skip by event; IAdManager wraps it with controllers or success and failure
 * callbacks.
 */
using System;

public interface IAdBackend
{
	event Action<AdVideoType> VideoFailed;
	event Action<AdVideoType> VideoCompleted;
	event Action<AdVideoType> VideoSkipped;
	void Initialize(PersistentData persistentData);
	bool IsAdTypeSupported(AdVideoType type);
	bool IsAdAvailable(AdVideoType type);
	void ShowVideo(AdVideoType type);
}

public interface IAdManager
{
	IVideoAdController CreateAdVideoController(AdVideoType type);
	void ShowAdVideo(AdVideoType type, Action onSuccess, Action onFail = null);
}
