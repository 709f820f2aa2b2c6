using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MoPubBackend : IAdBackend
{
    public event Action<AdVideoType> VideoFailed;
    public event Action<AdVideoType> VideoCompleted;
    public event Action<AdVideoType> VideoSkipped;

    #region Fields

    private readonly Dictionary<AdVideoType, string> _typeToString;

    #endregion

    public MoPubBackend()
    {
        _typeToString = new Dictionary<AdVideoType, string>();
        _typeToString[AdVideoType.RewardingVideo] = "MOPUB_AD_UNIT_ID_1" ;
        _typeToString[AdVideoType.Video] = "MOPUB_AD_UNIT_ID_2" ;
        
    }

    #region IAdBackend
    public void Initialize(PersistentData persistentData)
    {
        var ids = _typeToString.Values.ToArray();
        
#if UNITY_ANDROID || UNITY_IOS || UNITY_IPHONE
        MoPub.loadRewardedVideoPluginsForAdUnits(ids);
        MoPub.initializeRewardedVideo();
        SetupEvents();
        RequestAllUnavailableVideo();
#endif
    }

    public bool IsAdTypeSupported(AdVideoType type)
    {
        return _typeToString.ContainsKey(type);
    }

    public bool IsAdAvailable(AdVideoType type)
    {
        return MoPub.hasRewardedVideo(_typeToString[type]);
    }

    public void ShowVideo(AdVideoType type)
    {
        MoPub.showRewardedVideo(_typeToString[type]);
    }

    #endregion
    
    private void SetupEvents()
    {
        // This forwards MoPubManager.onRewardedVideoFailedEvent event to AdVideoFailed event.
        MoPubManager.onRewardedVideoFailedEvent += reason =>
        {
            Debug.LogError("MoPubManager.onRewardedVideoFailedEvent: " + reason);
            
            var type = GetAdTypeFromMessage(reason);
            
            if (VideoFailed != null && type != null)
                VideoFailed(type.Value);
            
            RequestAllUnavailableVideo();
        };

        MoPubManager.onRewardedVideoLoadedEvent += id =>
        {
            Debug.LogError("MoPubManager.onRewardedVideoLoadedEvent: " + id);
        };

        // This forwards MoPubManager.onRewardedVideoReceivedRewardEvent event to AdVideoSucceed event.
        MoPubManager.onRewardedVideoReceivedRewardEvent += reward =>
        {
            if (VideoCompleted != null)
                VideoCompleted(GetAdTypeFromMessage(reward.adUnitId).Value);
        };
        
        // Prepare the next video
        MoPubManager.onRewardedVideoClosedEvent += id => { MoPub.requestRewardedVideo(id); };
    }
    private AdVideoType? GetAdTypeFromMessage(string message)
    {
        foreach (var type in _typeToString)
            if (message.Contains(type.Value))
                return type.Key;
        
        return null;
    }
    private void RequestAllUnavailableVideo()
    {
        foreach (var id in _typeToString.Values)
        {
            if (MoPub.hasRewardedVideo(id))
                continue;
            
            MoPub.requestRewardedVideo(id);
        }
    }
    
}
