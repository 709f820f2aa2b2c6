// Stand-in for Unity Ads (UnityEngine.Advertisements, placement API): supported on this device; every
// placement is Ready once Initialize has been called; Show plays nothing and reports Finished to the
// callback (Failed when the ads are not initialized).
using System;

namespace UnityEngine.Advertisements
{
    public enum PlacementState
    {
        NotReady,
        Ready
    }

    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool _initialized;

        public static bool isSupported => true;

        public static void Initialize(string gameId, bool testMode)
        {
            _initialized = true;
            Debug.Log("Ads: initialized (game " + gameId + ", test mode " + testMode + ")");
        }

        public static PlacementState GetPlacementState(string placementId)
        {
            return _initialized ? PlacementState.Ready : PlacementState.NotReady;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            var result = GetPlacementState(placementId) == PlacementState.Ready ? ShowResult.Finished : ShowResult.Failed;
            Debug.Log("Ads: show " + placementId + ": " + result);
            options?.resultCallback?.Invoke(result);
        }
    }
}
