using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;


public class UnityAdsBackend : IAdBackend
{
    public event Action<AdVideoType> VideoFailed;
    public event Action<AdVideoType> VideoCompleted;
    public event Action<AdVideoType> VideoSkipped;

    private string _gameId = "UNITY_ADS_GAME_ID";

    #region Fields


    private readonly Dictionary<AdVideoType, string> _typeToString;

    #endregion

    public UnityAdsBackend()
    {
        _typeToString = new Dictionary<AdVideoType, string>();
        _typeToString[AdVideoType.RewardingVideo] = "rewardedVideo" ;
        _typeToString[AdVideoType.Video] = "video" ;

    }

    #region IAdBackend
    public void Initialize(PersistentData persistentData)
    {

#if UNITY_ANDROID || UNITY_IOS || UNITY_IPHONE
        bool testMode = false;
        Debug.LogWarning("Unity ad supported: "+Advertisement.isSupported);
        if (Advertisement.isSupported)
            Advertisement.Initialize (_gameId, testMode);
#endif
    }

    public bool IsAdTypeSupported(AdVideoType type)
    {
        return _typeToString.ContainsKey(type);
    }

    public bool IsAdAvailable(AdVideoType type)
    {
        var state = Advertisement.GetPlacementState(_typeToString[type]);
        return state == PlacementState.Ready;
    }

    public void ShowVideo(AdVideoType type)
    {
#if UNITY_ANDROID || UNITY_IOS || UNITY_IPHONE
        if (!IsAdTypeSupported(type))
        {
            return;
        }

        ShowOptions options = new ShowOptions();
        options.resultCallback = (result) => 
        {
            AdCompletion(type, result);
        };
        Advertisement.Show(_typeToString[type], options);
        #endif
    }

    #endregion

    private void AdCompletion(AdVideoType type, ShowResult result)
    {
        if (result == ShowResult.Finished && VideoCompleted != null)
            VideoCompleted(type);
        else if (result == ShowResult.Failed && VideoFailed != null)
            VideoFailed(type);
        else if (result == ShowResult.Skipped && VideoSkipped != null)
            VideoSkipped(type);
    }
}
