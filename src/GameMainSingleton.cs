/*
 * Boots the game in two timed phases: first the core singletons (cells, settings, game), then the
 * views and GameUI. It logs each phase's time and the total. initialize only sets a flag when it
 * finishes. LateUpdate picks that flag up once, reduces the UI to the main canvas and asks the
 * tutorial view to start the country-choice stage.
 */
using System.Diagnostics;
using UnityEngine;

public class GameMainSingleton : SingletonBehaviour<GameMainSingleton>
{
    private bool _initialized;
    private bool isUpdated = false;

    public void initialize()
    {
        var totalLoadingTimer = new Stopwatch();
        var coreLoadingTimer = new Stopwatch();
        var uiLoadingTimer = new Stopwatch();

        totalLoadingTimer.Start();
        coreLoadingTimer.Start();

        var gameObjects = StaticSingleton<GameObjectCache>.Instance;
            // load game objects
            SingletonBehaviour<CellsCreator>.instance.initialize();
            SingletonBehaviour<Settings>.instance.initialize();
            SingletonBehaviour<Game>.instance.Initialize();

            coreLoadingTimer.Stop();

            uiLoadingTimer.Start();

            var viewManager = SingletonBehaviour<ViewManager>.instance;
            // load views
            viewManager.CreateView<EffectUI>(true);
            viewManager.CreateView<TeamView>(true);
            viewManager.CreateView<StartGameView>(true);
            viewManager.CreateView<MarketUI>(true);
            viewManager.CreateView<StatisticsUI>(true);
            viewManager.CreateView<PopUpUI>(true);
            viewManager.CreateView<TutorialUI>(true);

            SingletonBehaviour<GameUI>.instance.Initialize();

            uiLoadingTimer.Stop();
            totalLoadingTimer.Stop();

        UnityEngine.Debug.Log("Core loading time: " + coreLoadingTimer.Elapsed);
        UnityEngine.Debug.Log("UI loading time: " + uiLoadingTimer.Elapsed);
        UnityEngine.Debug.Log("Overall loading time: " + totalLoadingTimer.Elapsed);

        _initialized = true;
    }

    private void LateUpdate()
    {
        if (_initialized && !isUpdated)
        {
            isUpdated = true;

            HelperUI.DisableAllUi();
            HelperUI.ShowWindow(GameObjectCache.Find("MainCanvas"), true);
            HelperUI.ShowWindow(GameObjectCache.Find("ChooseCountryCanvas"), false);
            // This is the first fetch of the tutorial view, so its bindings and Setup run here,
            // before TryStartTutor is called.
            ViewManager.View<TutorialUI>().TryStartTutor(TutorialStage.ChooseTheCountry);
        }
    }
}
