/*
 * Drives the on-screen tutorial. For each stage it opens a popup canvas, moves the relevant panel,
 * buttons or grid cells into that canvas so they show above the popup, and writes the stage text.
 * Stage changes arrive through the profile tutorial's StageStarted and StageCompleted events,
 * wired in Setup, and through TryStartTutor and TryCompleteTutor. A started flag lets one stage
 * show at a time. SiblingIndex, CandidatesCells and ProcessWhenTutorStop carry what a stage's
 * start recorded so its stop can put each element back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class TutorialUI : View
{
    #region Fields

    [MainCanvas]
    private Canvas _tutorCanvas;

    /// <summary>
    /// Filled by View.ProcessBindings before Setup runs, looked up by the field name without its
    /// underscore and with a capital first letter, e.g. MainCanvasHud.
    /// </summary>
    [Bind]
    private GameObject _mainCanvasSpecialPack;
    [Bind]
    private GameObject _mainUIAllCandidatesButton;
    [Bind]
    private GameObject _mainUIShopButton;
    [Bind]
    private GameObject _mainCanvasHud;

    // Set in Setup

    private Profile _profile;

    private ITutorial _tutorial;
    private GameUI _gameui;
    private Game _ingame;

    /// <summary>
    /// True while a stage's popup is shown; repeated starts or stops of a stage return early on it.
    /// </summary>
    private bool _isTutorialStarted;

    private GameObject[] _elementsToHide;

    [Bind]
    private GameObject _tipsBoostGoldTimeModerator;
    [Bind]
    private GameObject _tipsBoostVoteWithFamily;
    [Bind]
    private GameObject _tipsBoostGoldBribeCIK;

    /// <summary>
    /// Sibling index the moved panel had under its own parent, saved by a Start...Tutor method,
    /// used by the matching Stop...Tutor to reinsert it, then reset to 0.
    /// </summary>
    private int SiblingIndex;

    /// <summary>
    /// Cells moved onto the tutorial canvas by an in-game stage; the matching stop reparents
    /// exactly these, so it relies on the list its start filled.
    /// </summary>
    private List<GameObject> CandidatesCells;

    /// <summary>
    /// One closure per moved cell restoring its saved sibling index and anchoredPosition; cleared
    /// when an in-game stage starts.
    /// </summary>
    private List<Action> ProcessWhenTutorStop = new List<Action>();

    #endregion

    #region Methods

    /// <summary>
    /// Runs once from View.Initialize after the bindings. The two subscriptions connect later stage
    /// starts and completions on the profile tutorial to this view. If the saved stage is already
    /// ChooseTheCountry it is shown at once, and later start calls for it stop at the started flag.
    /// </summary>
    protected override void Setup()
    {
        _gameui = SingletonBehaviour<GameUI>.instance;
        _ingame = SingletonBehaviour<Game>.instance;

        _profile = _ingame._profile;
        _tutorial = _profile.Tutorial;

        _tutorial.StageStarted += StartTutorial;
        _tutorial.StageCompleted += StopTutorial;

        _elementsToHide = new [] { _mainCanvasSpecialPack,
                                   _mainUIAllCandidatesButton,
                                   _mainUIShopButton,
                                   _mainCanvasHud };

        if (_tutorial.CurrentStage == TutorialStage.ChooseTheCountry)
        {
            StartTutorial(_tutorial.CurrentStage.Value);
        }

        _tipsBoostGoldTimeModerator.SetActive(false);
        _tipsBoostVoteWithFamily.SetActive(false);
        _tipsBoostGoldBribeCIK.SetActive(false);
    }

    /// <summary>
    /// CurrentStage is nullable; .Value throws InvalidOperationException when the tutorial has no
    /// current stage.
    /// </summary>
    public void StartFirstTutor()
    {
        StartTutorial(_tutorial.CurrentStage.Value);
    }

    /// <summary>
    /// Two independent steps. First, the popup is shown only if none is shown and the requested
    /// stage is the current one. Then, whenever the tutorial is not in a stage, StartStage is
    /// called with the requested stage even if it did not match. Example: with current stage
    /// ChooseTheLevel, a request for ChooseTheCountry shows nothing but still starts
    /// ChooseTheCountry when no stage is active.
    /// </summary>
    public void TryStartTutor(TutorialStage stage)
    {
        if (!_isTutorialStarted)
        {
            if (_profile.Tutorial.CurrentStage == stage)
            {
                StartTutorial(stage);
            }
        }

        if (!_profile.Tutorial.IsInStage)
        {
            _profile.Tutorial.StartStage(stage);
        }
    }

    /// <summary>
    /// Completes only the matching stage; any other stage, or a null CurrentStage, does nothing.
    /// </summary>
    public void TryCompleteTutor(TutorialStage stage)
    {
        if (_profile.Tutorial.CurrentStage == stage)
        {
            _profile.Tutorial.CompleteCurrentStage();
        }
    }

    /// <summary>
    /// The flag is set before the stage handler runs. The description is written last, so its label
    /// moves after anything the handler put onto the canvas. Unlisted stages still open the popup
    /// and get a description.
    /// </summary>
    private void StartTutorial(TutorialStage stage)
    {
        if (_isTutorialStarted)
            return;

        HelperUI.ShowPopUp(_tutorCanvas.gameObject);
        _isTutorialStarted = true;

        switch (stage)
        {
            case TutorialStage.ChooseTheCountry:
                StartCountryTutor();
                break;
            case TutorialStage.UnlockTheCandidate:
                StartUnlockCandidateTutor();
                break;
            case TutorialStage.ChooseTheCandidate:
                StartCandidateTutor();
                break;
            case TutorialStage.ChooseTheLevel:
                StartLevelTutor();
                break;
            case TutorialStage.PressFirstCandidateInGame:
                StartPressFirstCandidateInGameTutor();
                break;
            case TutorialStage.PressFirstBoostInGame:
                StartPressFirstBoostInGameTutor();
                break;
            case TutorialStage.PressFirstMysteryBoxInGame:
                StartPressFirstMysteryBoxInGameTutor();
                break;
            case TutorialStage.ChooseTheUnlockedCountry:
                StartChooseTheUnlockedCountry();
                break;
            default:
                break;
        }

        SetTutorialDescription(stage);
    }

    /// <summary>
    /// The flag is cleared and the popup closed before the stage's handler returns its elements to
    /// their parents.
    /// </summary>
    private void StopTutorial(TutorialStage stage)
    {
        if (!_isTutorialStarted)
            return;

        HelperUI.ClosePopUp(_tutorCanvas.gameObject);
        _isTutorialStarted = false;

        switch (stage)
        {
            case TutorialStage.ChooseTheCountry:
                StopCountryTutor();
                break;
            case TutorialStage.UnlockTheCandidate:
                StopUnlockCandidateTutor();
                break;
            case TutorialStage.ChooseTheCandidate:
                StopCandidateTutor();
                break;
            case TutorialStage.ChooseTheLevel:
                StopLevelTutor();
                break;
            case TutorialStage.PressFirstCandidateInGame:
                StopPressFirstCandidateInGameTutor();
                break;
            case TutorialStage.PressFirstBoostInGame:
                StopPressFirstBoostInGameTutor();
                break;
            case TutorialStage.PressFirstMysteryBoxInGame:
                StopPressFirstMysteryBoxInGameTutor();
                break;
            case TutorialStage.ChooseTheUnlockedCountry:
                StopChooseTheUnlockedCountry();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reparents with worldPositionStays false, then reapplies the scale and anchoredPosition read
    /// before the move, so the element keeps its local placement in the new parent. siblingIndex
    /// sets its draw order there, with later siblings drawing on top.
    /// </summary>
    private void SetTransform(GameObject child, Transform transform, int siblingIndex)
    {
        var localScale = child.transform.localScale;
        var anchoredPosition = child.GetComponent<RectTransform>().anchoredPosition;
        child.transform.SetParent(transform, false);
        child.transform.localScale = localScale;
        child.transform.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
        child.transform.SetSiblingIndex(siblingIndex);
    }

    private void SetTutorialDescription(TutorialStage stage)
    {
        // Single throws unless exactly one TextMeshProUGUI under the canvas is named
        // TutorialTextDescription. The text comes from the tutorial's current entry, not from
        // stage.
        TextMeshProUGUI label = _tutorCanvas.GetComponentsInChildren<TextMeshProUGUI>().Single(child => child.name == "TutorialTextDescription");

        HelperUI.SetText(label, _tutorial.CurrentTutorial.AsTutorialDescription());
        label.enabled = true;

        // As last sibling the text draws above panels moved onto the canvas.
        label.transform.SetAsLastSibling();
    }

    public void StartCountryTutor()
    {
        var go = GameObjectCache.Find("CountriesScrollView");
        // The saved index belongs to the scroll view's current parent; StopCountryTutor puts it
        // back under ChooseCountryMainPanel at that index.
        SiblingIndex = go.transform.GetSiblingIndex();
        SetTransform(go, _tutorCanvas.transform, 2);
    }

    public void StopCountryTutor()
    {
        var go = GameObjectCache.Find("CountriesScrollView");
        SetTransform(go, GameObjectCache.Find("ChooseCountryMainPanel").transform, SiblingIndex);
        SiblingIndex = 0;
    }

    public void StartCandidateTutor()
    {
        var go = GameObjectCache.Find("ChooseLevelContextCandidatePanel");
        SiblingIndex = go.transform.GetSiblingIndex();
        SetTransform(go, _tutorCanvas.transform, 2);
    }

    public void StopCandidateTutor()
    {
        var go = GameObjectCache.Find("ChooseLevelContextCandidatePanel");
        SetTransform(go, GameObjectCache.Find("ChooseLevelMainPanel").transform, SiblingIndex);
        SiblingIndex = 0;
    }
    public void StartUnlockCandidateTutor()
    {
        var go = GameObjectCache.Find("CandidatesScrollView");

        var text = _tutorCanvas.GetComponentsInChildren<TextMeshProUGUI>().Single(child => child.name == "TutorialTextDescription");
        // Shifts the description 100 units down while the list is shown; the stop subtracts the
        // same vector, so start plus stop nets zero.
        text.transform.localPosition += new Vector3(0, -100, 0);

        SiblingIndex = go.transform.GetSiblingIndex();
        SetTransform(go, _tutorCanvas.transform, 2);
    }

    public void StopUnlockCandidateTutor()
    {
        var text = _tutorCanvas.GetComponentsInChildren<TextMeshProUGUI>().Single(child => child.name == "TutorialTextDescription");
        text.transform.localPosition -= new Vector3(0, -100, 0);

        var go = GameObjectCache.Find("CandidatesScrollView");
        SetTransform(go, GameObjectCache.Find("ChooseCandidateMainPanel").transform, SiblingIndex);
        SiblingIndex = 0;

        // Preselects a level for the first candidate's first country: its first incomplete level,
        // or LevelStats[0] when FirstIncompleted is null. Nothing is chosen when there is no
        // candidate, the candidate has no countries, or ChooseLevelScrollViewContent has no
        // CandidatesView.
        var candidate = _profile.GameStatData.Candidates.FirstOrDefault();
        var country = candidate != null ? candidate.CountryStats.FirstOrDefault() : null;

        var chooseLevelContext = GameObjectCache.Find("ChooseLevelScrollViewContent").GetComponent<CandidatesView>();

        if (chooseLevelContext != null && country != null)
        {
            // SingleOrDefault throws if two country stats share that name.
            var cStat = candidate.CountryStats.SingleOrDefault(item => item.Name == country.Name);
            var level = cStat.FirstIncompleted ?? cStat.LevelStats[0];

            _profile.LevelManager.ChooseLevel(country.Name, candidate.Name, level.LevelId);
        }
    }
    public void StartLevelTutor()
    {
        var go = GameObjectCache.Find("ChooseLevelContextLevelMaskPanel");
        SiblingIndex = go.transform.GetSiblingIndex();
        SetTransform(go, _tutorCanvas.transform, 2);
    }

    public void StopLevelTutor()
    {
        var go = GameObjectCache.Find("ChooseLevelContextLevelMaskPanel");
        SetTransform(go, GameObjectCache.Find("ChooseLevelMainPanel").transform, SiblingIndex);
        SiblingIndex = 0;
    }

    private void StartPressFirstBoostInGameTutor()
    {
        GameObjectCache.Find("GameCanvasBoostGoldTimeModerator").SetActive(true);
        GameObjectCache.Find("GameCanvasBoostGoldBribeCIK").SetActive(true);
        GameObjectCache.Find("GameCanvasBoostVoteWithFamily").SetActive(true);

        _ingame._session.Pause = true;

        // Each button is inserted at index 2, pushing the one before it up, so the three end in
        // reverse order of these calls.
        SetTransform(GameObjectCache.Find("GameCanvasBoostGoldTimeModerator"), _tutorCanvas.transform, 2);
        SetTransform(GameObjectCache.Find("GameCanvasBoostGoldBribeCIK"), _tutorCanvas.transform, 2);
        SetTransform(GameObjectCache.Find("GameCanvasBoostVoteWithFamily"), _tutorCanvas.transform, 2);

        _tipsBoostGoldTimeModerator.SetActive(true);
        _tipsBoostVoteWithFamily.SetActive(true);
        _tipsBoostGoldBribeCIK.SetActive(true);
    }

    private void StopPressFirstBoostInGameTutor()
    {
        // Pause and Resume bracket hiding the tips and moving the boost buttons back under
        // GameCanvasTransform.
        _profile.SessionManager.Pause();
        _tipsBoostGoldTimeModerator.SetActive(false);
        _tipsBoostVoteWithFamily.SetActive(false);
        _tipsBoostGoldBribeCIK.SetActive(false);

        var transformGO = GameObjectCache.Find("GameCanvasTransform");
        SetTransform(GameObjectCache.Find("GameCanvasBoostGoldTimeModerator"), transformGO.transform, 99);
        SetTransform(GameObjectCache.Find("GameCanvasBoostGoldBribeCIK"), transformGO.transform, 99);
        SetTransform(GameObjectCache.Find("GameCanvasBoostVoteWithFamily"), transformGO.transform, 99);
        _profile.SessionManager.Resume();
    }

    private void StartPressFirstMysteryBoxInGameTutor()
    {
        _ingame._session.Pause = true;

        // The new list and cleared closures replace whatever the previous in-game stage left.
        CandidatesCells = _ingame._sessionView.GetCellsWithValue("mistery_box");
        ProcessWhenTutorStop.Clear();

        foreach (var candidate in CandidatesCells)
        {
            // A per-iteration copy, so each closure captures its own cell.
            var immutableCandidate = candidate;

            var sibling = immutableCandidate.transform.GetSiblingIndex();
            var localScale = immutableCandidate.transform.localScale;
            var position = immutableCandidate.GetComponent<RectTransform>().anchoredPosition;
            // Captures the sibling index and anchoredPosition read before the move. It runs once
            // now, reapplying unchanged values, and is kept so the stop can restore the cell after
            // reparenting.
            Action action = () =>
            {                
                immutableCandidate.transform.SetSiblingIndex(sibling);
                immutableCandidate.GetComponent<RectTransform>().anchoredPosition = position;
            };
            action();
            ProcessWhenTutorStop.Add(action);
            // Read before SetParent and then written as the cell's localPosition on the tutorial
            // canvas, so the cell appears where it was in the grid.
            var currentPositionInTutorOrder = getPosition(immutableCandidate);

            immutableCandidate.transform.SetParent(_tutorCanvas.transform, false);
            immutableCandidate.transform.localPosition = currentPositionInTutorOrder;
        }
    }

    private void StopPressFirstMysteryBoxInGameTutor()
    {
        _profile.SessionManager.Pause();

        var originalParent = GameObjectCache.Find("GameCanvasContentTransform");
        // Cells go back under GameCanvasContentTransform before the closures replay, because a
        // saved sibling index only fits the parent it came from.
        foreach (var candidate in CandidatesCells)
        {
            candidate.transform.SetParent(originalParent.transform, false);
        }

        foreach (var action in ProcessWhenTutorStop)
        {
            action();
        }
        _profile.SessionManager.Resume();
    }

    private void StartChooseTheUnlockedCountry()
    {
    }

    private void StopChooseTheUnlockedCountry()
    {
    }

    private void StartPressFirstCandidateInGameTutor()
    {
        _ingame._session.Pause = true;

        // Same steps as the mystery box stage, but selects the cells holding our candidate's name.
        CandidatesCells = _ingame._sessionView.GetCellsWithValue(_ingame._session.CikInfo.OurCandidate.Name);
        ProcessWhenTutorStop.Clear();

        foreach (var candidate in CandidatesCells)
        {
            var immutableCandidate = candidate;

            var sibling = immutableCandidate.transform.GetSiblingIndex();
            var localScale = immutableCandidate.transform.localScale;
            var position = immutableCandidate.GetComponent<RectTransform>().anchoredPosition;
            Action action = () =>
            {                
                immutableCandidate.transform.SetSiblingIndex(sibling);
                immutableCandidate.GetComponent<RectTransform>().anchoredPosition = position;
            };
            action();
            ProcessWhenTutorStop.Add(action);
            var currentPositionInTutorOrder = getPosition(immutableCandidate);

            immutableCandidate.transform.SetParent(_tutorCanvas.transform, false);
            immutableCandidate.transform.localPosition = currentPositionInTutorOrder;
        }
    }

    /// <summary>
    /// Adds the localPosition of the object and of every ancestor below the root canvas, whose own
    /// position is its place on the screen. Example: a cell at (10,0) under a panel at (100,50)
    /// gives (110,50).
    /// </summary>
    private Vector3 getPosition(GameObject obj)
    {
        var totalPosition = obj.transform.localPosition;
        // For an object directly under the root the loop adds nothing, so its own localPosition is
        // returned; the root's position is never added.
        for (var parent = obj.transform.parent; parent != null && parent.parent != null; parent = parent.transform.parent)
        {
            totalPosition += parent.transform.localPosition; 
        }
        return totalPosition;
    }

    private void StopPressFirstCandidateInGameTutor()
    {
        var originalParent = GameObjectCache.Find("GameCanvasContentTransform");
        foreach (var candidate in CandidatesCells)
        {
            candidate.transform.SetParent(originalParent.transform, false);
        }

        foreach (var action in ProcessWhenTutorStop)
        {
            action();
        }

        // Clears the session flag directly, while the other in-game stops use SessionManager Pause
        // and Resume.
        _ingame._session.Pause = false;
    }

    #endregion
}
