/*
 * Shows a loading bar while ResourceManager runs its loading stages one at a time, then loads the
 * main scene asynchronously. The stages fill the first 75% of the bar, split evenly. The scene
 * load fills the last 25%. Asynchronous requests reported by the manager are collected per stage
 * to measure progress.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Preloader : MonoBehaviour
{
    private Dictionary<string, ResourceRequest> _asyncRequests = new Dictionary<string, ResourceRequest>();

    private ResourceManager _resourceManager;
    private Image _progressBar;
    private TextMeshProUGUI _progressBarText;

    private void Start()
    {
        ScreenHelper.Help();
        _progressBar = GameObjectCache.Find("LoadingProgress").GetComponent<Image>();
        _progressBarText = GameObjectCache.Find("LoadingProgressText").GetComponent<TextMeshProUGUI>();
        StartCoroutine(StartingRoutine());
    }

    private IEnumerator StartingRoutine()
    {
        _resourceManager = ResourceManager.Instance;
        _resourceManager.OnAsyncRequest += ListenAsyncRequests;

        float count = _resourceManager.LoadingStagesCount;
        // With 8 stages each stage gets 0.09375, so stage 2 half done shows 0.5 * 0.09375 +
        // 0.1875, about 23%.
        float delta = 0.75f / count;

        for (int i = 0; i != _resourceManager.LoadingStagesCount; i++)
        {
            _resourceManager.LoadResources(i);

            while (!IsLoadingDone())
            {

                _progressBar.fillAmount = CalculateLoadingProgress() * 0.75f/count + delta * i;
                _progressBarText.text = (int)(_progressBar.fillAmount * 100) + "%";
                yield return null;
            }

            // Cleared so the next stage's progress and done check see only its own requests.
            _asyncRequests.Clear();
        }

        _resourceManager.OnAsyncRequest -= ListenAsyncRequests;

        var asyncLoad = SceneManager.LoadSceneAsync("main");
        
        while (!asyncLoad.isDone)
        {
            // Unity reports scene progress up to 0.9 before activation, so adding 0.1 lets this
            // part reach the full bar.
            _progressBar.fillAmount = 0.75f + (asyncLoad.progress + 0.1f) * 0.25f;
            _progressBarText.text = (int)(_progressBar.fillAmount * 100) + "%";
            yield return null;
        }
    }

    private void ListenAsyncRequests(string path, ResourceRequest request)
    {
        _asyncRequests[path] = request;
    }

    private float CalculateLoadingProgress()
    {
        // A stage with no requests counts as complete. All also returns true on an empty set, so
        // such a stage passes at once.
        return _asyncRequests.Any() ? _asyncRequests.Sum(request => request.Value.progress) / _asyncRequests.Count : 1;
    }

    private bool IsLoadingDone()
    {
        return _asyncRequests.All(request => request.Value.isDone);
    }
}
