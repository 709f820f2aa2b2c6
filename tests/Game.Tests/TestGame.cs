using UnityEngine;
using Xunit;

// The game keeps static singletons and PlayerPrefs: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on a new install: no saved data, no live objects, no game singletons.
/// </summary>
public static class TestGame
{
    public static Profile NewProfile()
    {
        EngineLoop.Reset();
        PlayerPrefs.DeleteAll();
        StaticSingleton<ResourceManager>.ReleaseInstance();
        StaticSingleton<DeferredSaveEvents>.ReleaseInstance();
        StaticSingleton<GameObjectCache>.ReleaseInstance();
        return ResourceManager.Instance.Profile;
    }

    /// <summary>
    /// Runs the engine's frame loop for the given game time, in frames of 20 ms.
    /// </summary>
    public static void RunFrames(float seconds)
    {
        for (float t = 0; t < seconds; t += 0.02f)
        {
            EngineLoop.RunFrame(0.02f);
        }
    }
}
