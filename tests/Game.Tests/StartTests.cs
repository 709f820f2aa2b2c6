/*
 * Covers start-up on a new install: the preloader runs its loading stages and then loads the main
 * scene, whose Main builds the profile and leaves every named prefab loadable; singletons and the
 * name cache resolve to live scene objects; and menu music stops on pause and plays again on
 * resume.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class StartTests
{
    // The prefabs the code asks ResourceManager for by name (GetPrefab, PrefabCache, ParticlePlayer, the views).
    private static readonly string[] PrefabNames =
    {
        "AllCandidatePrefab", "BoostInfoPrefab", "CandidateChooseScrollPrefab", "ComboPrefab", "ComingSoonCountryItemPrefab",
        "CountryItemPrefab", "EffectContentFlyPrefab", "EffectFlyBoostPrefab", "EffectFlyCandidatePrefab", "EffectFlyVoicePrefab",
        "GameCellPrefab", "InfoCountryPrefab", "LevelPrefab", "PopUpItemPrefab", "ScrollItemPrefab", "ScrollLevelItemPrefab",
        "TipsPrefab", "ParticleSystemPositive", "ParticleSystemNegative", "ParticleSystemVoice", "ParticleSystemSpeedUp",
        "ParticleSystemSpeedDown", "BoostSingleInStore", "CandidateWithVoiceInStore", "CandidateWithoutVoiceInStore",
        "ComingSoonCandidateWithVoiceInStore", "FreeVoicePrefabInStore", "MegaPackInStore", "OfferPrefab", "StartPackInStore",
        "StoreBoostPrefab", "TripleBoostInStore", "VoicePrefabInStore", "RandomPrefab", "RewardCandidate", "RewardVoiceOrBoost",
    };

    [Fact]
    public void PreloaderLoadsEveryStageThenMainWhoseStartBuildsTheProfile()
    {
        // A new install whose Profile is not built yet.
        TestGame.Reset();
        Main main = null;
        // The main scene's loader is registered so the test can see whether and when Main is
        // created.
        EngineLoop.RegisterScene("main", () => main = new GameObject("Main").AddComponent<Main>());

        new GameObject("Preloader").AddComponent<Preloader>();
        // The first frame brings loading to 100% without loading main yet; the second frame loads
        // it.
        EngineLoop.RunFrame(0.02f);

        Assert.Equal("100%", GameObject.Find("LoadingProgressText").GetComponent<TextMeshProUGUI>().text);
        Assert.Null(main);

        EngineLoop.RunFrame(0.02f);

        Assert.NotNull(main);
        // Each prefab looked up by name must come back carrying that same name.
        Assert.All(PrefabNames, name => Assert.Equal(name, ResourceManager.Instance.GetPrefab(name).name));
        // Main's start leaves Game holding the same Profile that ResourceManager holds.
        Assert.Same(ResourceManager.Instance.Profile, Game.instance._profile);
    }

    [Fact]
    public void SceneObjectsAreTheLiveOnesOfTheirNames()
    {
        TestGame.Reset();
        // A singleton placed in the scene is the instance.
        var viewManager = new GameObject("ViewManager").AddComponent<ViewManager>();
        Assert.Same(viewManager, ViewManager.instance);

        // A destroyed cached object gives way to a live one of the same name.
        new GameObject("GameCanvas");
        // Once the cached object is destroyed, the cache must not keep returning it.
        Object.Destroy(GameObjectCache.Find("GameCanvas"));
        var canvas = new GameObject("GameCanvas");
        Assert.Same(canvas, GameObjectCache.Find("GameCanvas"));
    }

    [Fact]
    public void MenuMusicPausedAndResumedPlaysOn()
    {
        TestGame.Reset();
        ResourceManager.Instance.LoadResources();
        var sound = ResourceManager.Instance.Profile.SoundManager;
        var music = GameObject.Find("BackgroungAudioSource").GetComponent<AudioSource>();
        sound.PlayMusic(MusicType.Menu);

        // Pause stops the AudioSource; clearing Pause must start it playing again rather than
        // leave it stopped.
        sound.Pause = true;
        Assert.False(music.isPlaying);
        sound.Pause = false;
        Assert.True(music.isPlaying);
    }
}
