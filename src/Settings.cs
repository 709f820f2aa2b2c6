/*
 * Level editor screen that shows one level's cell geometry and numeric settings as input fields,
 * and writes the fields back into persistent profile data when going to the previous level or
 * starting play. initialize must be called first, since it caches the canvas, buttons and profile
 * the other methods use, and it leaves the screen hidden until OpenSettingsView shows a level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
public class Settings : SingletonBehaviour<Settings> {

    public Canvas SettingsCanvas;
    Profile _profile;
    public int CurrentLevel;

    Button _playButton;
    Button _prevLevelButton;
    Button _nextLevelButton;
    Text _currentLevelText;

    CellsCreator _CellsCreator;
    public Profile Profile
    {
        get
        {
            return _profile;
        }

        set
        {
            _profile = value;
        }
    }

    public void initialize()
    {
        SettingsCanvas = GameObjectCache.Find("SettingsCanvas").GetComponent<Canvas>();
        
        _playButton = GameObjectCache.Find("StartGame").GetComponent<Button>();
        _playButton.onClick.AddGameListener(onPlay);
       
        _prevLevelButton = GameObjectCache.Find("PrevLevel").GetComponent<Button>();
        _prevLevelButton.onClick.AddGameListener(onPrevLevel);
        
        _nextLevelButton = GameObjectCache.Find("NextLevel").GetComponent<Button>();
        _nextLevelButton.onClick.AddGameListener(onNextLevel);
        
        _currentLevelText = GameObjectCache.Find("LevelName").GetComponent<Text>();
        _CellsCreator = CellsCreator.instance;


        CurrentLevel = 0;
        Profile = ResourceManager.Instance.Profile;

        SetEnable(false);
    }

    public void OpenSettingsView(int current_level)
    {
        SetEnable(true);
        CurrentLevel = current_level;
        GenerateLevelCells(CurrentLevel);
    }

    public void SetEnable(bool enable)
    {
        SetInteractable(enable);
        SettingsCanvas.gameObject.SetActive(enable);
    }

    public Canvas GetMainCanvas()
    {
        return SettingsCanvas;
    }

    /// <summary>
    /// Uses the first CanvasGroup under the canvas to block both input and raycasts.
    /// </summary>
    public void SetInteractable(bool interactable)
    {
        SettingsCanvas.GetComponentInChildren<CanvasGroup>().interactable = interactable;
        SettingsCanvas.GetComponentInChildren<CanvasGroup>().blocksRaycasts = interactable;
    }

    void onNextLevel()
    {
        
    }

    void onPrevLevel()
    {
        // The fields are saved to the level they show before the previous level is shown.
        var newLevel = System.Math.Max(CurrentLevel - 1, 0);
        UIToProfile();
        CurrentLevel = newLevel;
        GenerateLevelCells(CurrentLevel);
    }

    /// <summary>
    /// Levels[level] must exist or the lookup throws; old cells are destroyed before the new
    /// geometry is built, then the fields are refilled from that level.
    /// </summary>
    private void GenerateLevelCells(int level)
    {
        _CellsCreator.DestroyCells();
        GeometryInfo geometry = Profile.PersistentData.Levels[level].Geometry;

        _CellsCreator.CreateCells(geometry, GameObjectCache.Find("SettingsCanvasContentTransform").transform, "Cell");
        _currentLevelText.text = "Level " + CurrentLevel;
        ProfileToUI();
    }

    /// <summary>
    /// Empty or invalid text returns defaultValue; parsing follows the current culture's number
    /// format, as does value.ToString() in SetUIText.
    /// </summary>
    float ParseUIText(string name, float defaultValue=0)
    {
        var v = GameObjectCache.Find(name).GetComponent<InputField>().text;
        float value;
        if (float.TryParse(v, out value))
            return value;
        return defaultValue;
    }

    void SetUIText(string name, float value)
    {
        var field = GameObjectCache.Find(name).GetComponent<InputField>();
        field.text = value.ToString();
        field.textComponent.fontSize = 30;
        field.textComponent.alignment = TextAnchor.MiddleCenter;
    }

    /// <summary>
    /// The cast truncates toward zero, so 1.2345 seconds times 1000 gives 1234.
    /// </summary>
    int ToInt(float x)
    {
        return (int)x;
    }

    void UIToProfile()
    {
        UIToProfile(CurrentLevel);
    }

    /// <summary>
    /// Time fields are edited in seconds and stored as thousandths, so 1.5 becomes 1500. Other
    /// fields are truncated to int, so 3.7 becomes 3, and MinVoterLifeTime and VoterLifeTimeDelta
    /// are stored unscaled. Every call saves the persistent data.
    /// </summary>
    void UIToProfile(int levelId)
    {
        var profLevel = Profile.PersistentData.Levels[levelId];

        profLevel.WinVotersCount = (int)ParseUIText("WinVotersCount", 0);
        profLevel.CandidateCount = (int)ParseUIText("CandidateCount", 0);
        profLevel.ActiveCells = (int)ParseUIText("ActiveCells", 0);
        profLevel.LevelTime = ToInt(ParseUIText("LevelTime", 0) * 1000);
        profLevel.VoterLifeTime = ToInt(ParseUIText("VoterLifeTime", 0) * 1000);
        profLevel.IntervalLifeDecrement = ToInt(ParseUIText("IntervalLifeDecrement", 0) * 1000);
        profLevel.DeltaLifeDecrement = ToInt(ParseUIText("DeltaLifeDecrement", 0) * 1000);
        profLevel.OurVoterCount = (int)ParseUIText("OurVoterCount", 0);
        profLevel.AdditionalRandomVoters = (int)ParseUIText("AdditionalRandomVoters", 0);
        profLevel.MinVoterLifeTime = (int)ParseUIText("MinVoterLifeTime", 0);
        profLevel.VoterLifeTimeDelta = (int)ParseUIText("VoterLifeTimeDelta", 0);

        Profile.SavePersistentData();
    }

    /// <summary>
    /// Divides the same four time fields by 1000 so they round-trip with UIToProfile: 1500 shows as
    /// 1.5.
    /// </summary>
    void ProfileToUI(int levelId)
    {
       
        var profLevel = Profile.PersistentData.Levels[levelId];
        SetUIText("WinVotersCount", profLevel.WinVotersCount);
        SetUIText("CandidateCount", profLevel.CandidateCount);
        SetUIText("ActiveCells", profLevel.ActiveCells);
        SetUIText("LevelTime", profLevel.LevelTime / 1000f);
        SetUIText("VoterLifeTime", profLevel.VoterLifeTime / 1000f);
        SetUIText("IntervalLifeDecrement", profLevel.IntervalLifeDecrement / 1000f);
        SetUIText("DeltaLifeDecrement", profLevel.DeltaLifeDecrement / 1000f);
        SetUIText("OurVoterCount", profLevel.OurVoterCount);
        SetUIText("AdditionalRandomVoters", profLevel.AdditionalRandomVoters);
        SetUIText("MinVoterLifeTime", profLevel.MinVoterLifeTime);
        SetUIText("VoterLifeTimeDelta", profLevel.VoterLifeTimeDelta);
    }

    void ProfileToUI()
    {
        ProfileToUI(CurrentLevel);
    }

    /// <summary>
    /// The fields are saved into the shown level before the game starts.
    /// </summary>
    private void onPlay()
    {
        UIToProfile();
        GameUI.instance.GoToGame();
    }
}
