// Stand-in for the MoPub Unity SDK (global MoPub, MoPubManager): the called members only; no rewarded
// video is ever there, requests and shows do nothing, and the events are never raised.
using System;

#pragma warning disable CS0067 // the events are never raised: no video ever plays

public static class MoPub
{
    public static void loadRewardedVideoPluginsForAdUnits(string[] adUnitIds)
    {
    }

    public static void initializeRewardedVideo()
    {
    }

    public static void requestRewardedVideo(string adUnitId)
    {
    }

    public static bool hasRewardedVideo(string adUnitId)
    {
        return false;
    }

    public static void showRewardedVideo(string adUnitId)
    {
    }
}

/// <summary>The argument of the reward event; the game reads only its ad unit id.</summary>
public class MoPubReward
{
    public string adUnitId { get; set; }
}

public static class MoPubManager
{
    public static event Action<string> onRewardedVideoLoadedEvent;
    public static event Action<string> onRewardedVideoFailedEvent;
    public static event Action<string> onRewardedVideoClosedEvent;
    public static event Action<MoPubReward> onRewardedVideoReceivedRewardEvent;
}
