/*
 * Boots the main scene. Awake resets the object cache and loads every resource stage in one pass.
 * Start sets up the screen, initializes the game singleton and finds the FPS text. Regaining focus
 * and pausing toggle the frame-rate setting.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Main : MonoBehaviour
{
    private TextMeshProUGUI _fpsText;
    public float deltaTime;

    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
            ScreenHelper.InstallFrameRate();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
            ScreenHelper.DisableFrameRate();
    }

    private void Awake()
    {
        GameObjectCache.ReleaseInstance();
        ResourceManager.Instance.LoadResources();
    }

    void Start ()
    {
        ScreenHelper.Help();
        GameMainSingleton.instance.initialize();
        _fpsText = GameObjectCache.Find("FPSText").GetComponent<TextMeshProUGUI>();
    }
    
    void Update () {
    }
}
