/*
 * Runs a level session from the game canvas. Initialize caches UI references and subscribes to the
 * session manager's created, finished and last-chance events, and HandleSessionCreation then fills
 * in _session and _sessionView. Each frame, Update advances the shared timer service and the
 * started session by the elapsed milliseconds. A start countdown modal uses a one-second reusable
 * timer that lowers _modalLifeTime until zero, then either starts the session or resumes it.
 * Pausing goes through GamePaused, which also freezes any countdown, and the HUD clock and
 * progress bars are recomputed from the level's time limit and the session score.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game: general game control
/// </summary>
public class Game : SingletonBehaviour<Game>
{
    #region Private Fields

    private Canvas _gameCanvas;

    private Canvas _modalCanvas;
    private TextMeshProUGUI _modalText;
    private Button _pausedButton;

    /// <summary>
    /// Created with the object, so GameTimerService can be used before Initialize, but Update only
    /// advances it once _initialized is set.
    /// </summary>
    private readonly ITimerService _gameTimerService = new TimerService();
    private ISessionManager _sessionManager;
    private Image _gameCanvasBackImage;

    public Profile _profile;
    public ISession _session;
    public SessionView _sessionView;
    private LevelSetting _currentLevelSetting;
    private bool _initialized;
    private ITimer _countDownTimer;
    /// <summary>
    /// Seconds still shown on the countdown modal; both countdown flavours share it, and
    /// SetupCountDown reads it to decide whether to play another tick sound.
    /// </summary>
    private uint _modalLifeTime;

    private GameObject ContentGameBoostsStatus;
    private Image GameCanvasProgressFilledImage;
    private TextMeshProUGUI GameCanvasProgressFilledText;
    private TextMeshProUGUI GameCanvasClockFilledText;
    private Image GameCanvasTimerFilledImage;
    private Image GameCanvasTimerRotateArrowImage;

    #endregion

    #region Public

    public ITimerService GameTimerService
    {
        get { return _gameTimerService; }
    }

    /// <summary>
    /// Pauses and mutes before showing the modal. With lifeTime 3 the modal reads 3, then 2, 1 and
    /// 0 at one-second ticks, and at 0 HideModalViewInPause resumes the session.
    /// </summary>
    public void ShowModalViewInPause(uint lifeTime = 3)
    {
        GamePaused(true);
        _profile.SoundManager.MuteMusic = true;

        HelperUI.ShowPopUp(_modalCanvas.gameObject);

        _modalLifeTime = lifeTime;
        _modalText.text = string.Format("{0}", _modalLifeTime);

        _profile.SoundManager.PlaySound(SoundType.Timer);

        _countDownTimer = SetupCountDown(1000, UpdateModalCanvasInPause);
    }

    private void UpdateModalCanvasInPause()
    {
        _modalLifeTime--;
        _modalText.text = string.Format("{0}", _modalLifeTime);

        if (_modalLifeTime == 0)
        {
            HideModalViewInPause();

            if (_countDownTimer != null)
            {
                // The Expired handler in SetupCountDown checks Reusable after this callback
                // returns, so clearing it here makes that handler set _countDownTimer to null.
                _countDownTimer.Reusable = false;
            }
        }

    }

    private void HideModalViewInPause()
    {
        GamePaused(false);
        HelperUI.ClosePopUp(null);

        _profile.SoundManager.MuteMusic = false;
    }


    /// <summary>
    /// Pre-game countdown used by RestartGame. Until the tutorial stage for pressing the first
    /// boost is complete, the three boost buttons are hidden. Music is stopped rather than muted,
    /// and StartGame plays session music when the count reaches zero.
    /// </summary>
    private void ShowModalView(uint lifeTime)
    {
        if (!_profile.Tutorial.IsStageCompleted(TutorialStage.PressFirstBoostInGame))
            {
                GameObjectCache.Find("GameCanvasBoostGoldTimeModerator").SetActive(false);
                GameObjectCache.Find("GameCanvasBoostGoldBribeCIK").SetActive(false);
                GameObjectCache.Find("GameCanvasBoostVoteWithFamily").SetActive(false);
            }


        _profile.SoundManager.StopMusic(false);

        HelperUI.ShowPopUp(_modalCanvas.gameObject);

        _modalLifeTime = lifeTime;
        _modalText.text = string.Format("{0}", _modalLifeTime);

        _profile.SoundManager.PlaySound(SoundType.Timer);

        _countDownTimer = SetupCountDown(1000, UpdateModalCanvas);
    }

    private void UpdateModalCanvas()
    {
        _modalLifeTime--;
        _modalText.text = string.Format("{0}", _modalLifeTime);

        if (_modalLifeTime == 0)
        {
            HideModalView();

            if (_countDownTimer != null)
            {
                _countDownTimer.Reusable = false;
            }
            
        }

    }

    private void HideModalView()
    {
        HelperUI.ClosePopUp(null);
        StartGame();
    }

    /// <summary>
    /// Re-enables input on the game canvas before starting the session manager, then unmutes and
    /// switches to session music.
    /// </summary>
    public void StartGame()
    {
       _gameCanvas.GetComponentInChildren<CanvasGroup>().interactable = true;

        _sessionManager.Start();
        _profile.SoundManager.MuteMusic = false;

        _profile.SoundManager.PlayMusic(MusicType.Session);  
    }

    /// <summary>
    /// A countdown still in progress is disposed and its popup closed, so it cannot later start or
    /// resume the game behind the pause screen. The pause panel is not shown during a tutorial
    /// stage; otherwise its resume callback unpauses through GamePaused.
    /// </summary>
    private void ShowPauseUi()
    {
        if (_countDownTimer != null)
        {
            _countDownTimer.Dispose();
            _countDownTimer = null;
            HelperUI.ClosePopUp(null);
        }

        if(!_profile.Tutorial.IsInStage)
        {
            System.Action resume = () => GamePaused(false);
            ViewManager.View<StatisticsUI>().SetupPause(resume);
        }
    }

    /// <summary>
    /// Does nothing until a session exists. Pausing mutes music, but resuming leaves the mute as it
    /// was unless forceMuteMusic is true, in which case the mute follows paused. The countdown
    /// timer's Running flag is set to the opposite of paused, so a countdown freezes during a
    /// pause.
    /// </summary>
    public void GamePaused(bool paused, bool forceMuteMusic = false)
    {
        if (_sessionManager == null || _session == null)
        {
            return;
        }

        if (paused)
        {
            _sessionManager.Pause();
            _profile.SoundManager.MuteMusic = true;
        
        }
        else
        {
            
            _sessionManager.Resume();
            
        }

        if(forceMuteMusic)
            _profile.SoundManager.MuteMusic = paused;

        if (_countDownTimer != null)
        {
            _countDownTimer.Running = !paused;
        }

    }

    public void StopButton()
    {
        SingletonBehaviour<GameUI>.instance.ReturnToMenu();
        _profile.SoundManager.PlayMusic(MusicType.Menu);
    }

    /// <summary>
    /// Releases the view before stopping the session and nulls both references, so GamePaused
    /// returns early until the next session is created.
    /// </summary>
    public void StopGame()
    {
        _sessionManager.Stop();

        if (_sessionView != null)
        {
            _sessionView.Dispose();
            _sessionView = null;
        }

        if (_session != null)
        {
            _session.Stop();
            _session = null;
        }
    }

    /// <summary>
    /// Stops the current session and resets the HUD. It then rebuilds the geometry of the last
    /// chosen level and runs a 3-second countdown whose end calls StartGame.
    /// </summary>
    public void RestartGame()
    {
		_sessionManager.Stop();
        ClearGameScene();

        GeometryInfo geometry = _profile.LevelManager.GetLastChosenLevel().Level.Level.Geometry;
       
        SessionView.CreateLevel(geometry);

        ShowModalView(3);
    }

    public void GameFinished()
    {

    }

    /// <summary>
    /// Must run before play: the event subscriptions made here are what assign _session, and Update
    /// skips timer and session updates until _initialized is set.
    /// </summary>
    public void Initialize()
    {
		_profile = ResourceManager.Instance.Profile;

        _sessionManager = _profile.SessionManager;
        _sessionManager.SessionCreated += HandleSessionCreation;
        _sessionManager.SessionFinished += HandleSessionFinish;
        _sessionManager.LastChanceActivated += HandleLastChance;

        _gameCanvas = GameObjectCache.Find("GameCanvas").GetComponent<Canvas>();
        _modalCanvas = GameObjectCache.Find("ModalStartCanvas").GetComponent<Canvas>();
        _modalText = GameObjectCache.Find("StartTextCounter").GetComponent<TextMeshProUGUI>();
        _gameCanvasBackImage = GameObjectCache.Find("GameCanvasBackImage").GetComponent<Image>();

        _pausedButton = GameObjectCache.Find("GameCanvasPauseButton").GetComponent<Button>();

        _pausedButton.onClick.AddGameListener(() =>
            {
                GamePaused(paused: true);
                ShowPauseUi();
            });

        GameCanvasProgressFilledImage = HelperUI.Find(_gameCanvas.gameObject, "GameCanvasProgressFilledImage")
                                              .GetComponent<Image>();
        GameCanvasProgressFilledText = HelperUI.Find(_gameCanvas.gameObject, "GameCanvasProgressFilledText")
                                               .GetComponent<TextMeshProUGUI>();

        GameCanvasClockFilledText = HelperUI.Find(_gameCanvas.gameObject, "GameCanvasClockFilledText")
                                            .GetComponent<TextMeshProUGUI>();

        GameCanvasTimerFilledImage = HelperUI.Find(_gameCanvas.gameObject, "GameCanvasTimerFilledImage")
                                             .GetComponent<Image>();
        GameCanvasTimerRotateArrowImage = HelperUI.Find(_gameCanvas.gameObject, "GameCanvasTimerRotateArrowImage")
                                                  .GetComponent<Image>();
        ContentGameBoostsStatus = GameObjectCache.Find("ContentGameBoostsStatus");

        _initialized = true;
    }

    #endregion

    #region Private

		/// <summary>
		/// Turns a corruptioner name into an icon sprite name and a polarity. SpeedUpBoost and
		/// EnemyCandidateBoost show as negative, SpeedDownBoost and OwnCandidateBoost as positive,
		/// and any other name is treated as positive with "_Simple" appended. A status entry is
		/// added under ContentGameBoostsStatus, and its fill image follows the timer.
		/// </summary>
		private void ApplyBoost(string name, ITimer timer) {
			bool isPositive = false;

			if (name == "SpeedUpBoost") {
				isPositive = false;
				name = "BoostGoldTimeModerator_Simple";
			} else if (name == "SpeedDownBoost") {
				isPositive = true;
				name = "BoostGoldTimeModerator_Simple";
			} else if (name == "OwnCandidateBoost") {
				isPositive = true;
				name = "BoostGoldBribeCIK_Simple";
			} else if (name == "EnemyCandidateBoost") {
				isPositive = false;
				name = "BoostGoldBribeCIK_Simple";
			} else {
				isPositive = true;
				name = name + "_Simple";
			}

			var boostObj = Instantiate(ResourceManager.Instance.GetPrefab("BoostInfoPrefab"));

			Image imgFilled = null;

			// Only the fill image that matches the polarity is enabled, and that same image is the
			// one drained by Tick.
			HelperUI.SetEnabled(boostObj, "PositiveFilledImage", isPositive);
			HelperUI.SetEnabled(boostObj, "NegativeFilledImage", !isPositive);

			if (isPositive) {
				imgFilled = HelperUI.Find(boostObj, "PositiveFilledImage").GetComponent<Image>();
			} else {
				imgFilled = HelperUI.Find(boostObj, "NegativeFilledImage").GetComponent<Image>();
			}

			HelperUI.SetSprite(boostObj, "BoostIconImage", name, null);

			boostObj.transform.SetParent(ContentGameBoostsStatus.transform, false);

			timer.Tick += ((time, lifeTime) => {
				// Fill is the remaining fraction of the timer: time 2000 of lifeTime 5000 gives
				// 0.6.
				imgFilled.fillAmount = (float)(lifeTime - time) / lifeTime;
			});

			// Both stopping and expiry detach the entry at once so the list reflows, then destroy
			// it after a one-second delay.
			timer.Stopped += () => {
				boostObj.transform.SetParent(null);
				DestroyObject(boostObj, 1);
			};

			timer.Expired += (time) => {
				boostObj.transform.SetParent(null);
				DestroyObject(boostObj, 1);
			};
		}

    private void FixedUpdate()
    {
    }

    /// <summary>
    /// UpdateGUI runs before the _initialized check and is guarded only by the session manager's
    /// state. Delta time is truncated to whole milliseconds, so 0.0166 s becomes 16.
    /// </summary>
    private void Update()
    {
        if (_sessionManager != null && _sessionManager.State == SessionState.Started)
        {
            UpdateGUI();    
        }
        
        if (!_initialized)
        {
            return;
        }

        uint updateTime = (uint)(Time.deltaTime * 1000);

        if (_gameTimerService != null)
        {
            _gameTimerService.Update(updateTime);
        }

        if (_sessionManager != null && _sessionManager.State == SessionState.Started)
        {
	        _session.Update(updateTime);
        }
    }

    /// <summary>
    /// Losing focus during a started or paused session pauses the game and opens the pause UI.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus && IsInSession())
        {
            GamePaused(true);
            ShowPauseUi();
        }
        
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // The same pause path runs when the application is paused.
        if ( pauseStatus && IsInSession())
        {
            GamePaused(true);
            ShowPauseUi();
        }
    }

    /// <summary>
    /// True only when the profile and its session manager exist and the state is Started or Paused.
    /// </summary>
    private bool IsInSession()
    {
        bool result = _profile != null && _profile.SessionManager != null;
        if(result)
        {
            result &= _profile.SessionManager.State == SessionState.Started 
            || _profile.SessionManager.State == SessionState.Paused;
        }

        return result;
    }

    private void UpdateGameTimer()
    {
        SetGameTimer(_session.CikInfo.CurrentLevelTime);
    }

    /// <summary>
    /// Falls back to the last chosen level when there is no session, as happens when ClearGameScene
    /// runs. With levelTime 60000 and currentLevelTime 15000, the clock shows "45.0", the fill is
    /// 0.75 and the arrow's z angle is 270.
    /// </summary>
    private void SetGameTimer(uint currentLevelTime)
    {
        ChosenLevel chosenLevel = _session != null ? _session.ChosenLevel : _profile.LevelManager.GetLastChosenLevel();
        int levelTime = chosenLevel.Level.Level.LevelTime;
        
        GameCanvasClockFilledText.text = ((levelTime - currentLevelTime) / 1000f).ToString("F1");

        float elapsedFraction = (float)currentLevelTime / levelTime;
        GameCanvasTimerFilledImage.fillAmount = 1f - elapsedFraction;

        Vector3 imgAngle = GameCanvasTimerRotateArrowImage.transform.eulerAngles;
        imgAngle.z = 360f - 360f * elapsedFraction;
        GameCanvasTimerRotateArrowImage.transform.eulerAngles = imgAngle;
    }

    public void UpdateGameProgress()
    {
        SetGameProgress(_session.CikInfo.Statistics.Score);
    }

    /// <summary>
    /// Score is clamped to WinVotersCount. With a target of 50, a score of 62 shows "50/50" with
    /// fill 1, and a score of 20 shows "20/50" with fill 0.4.
    /// </summary>
    private void SetGameProgress(int score)                                                        
    {
        ChosenLevel chosenLevel = _session != null ? _session.ChosenLevel : _profile.LevelManager.GetLastChosenLevel();
        if(score > chosenLevel.Level.Level.WinVotersCount)
        {
            score = chosenLevel.Level.Level.WinVotersCount;
        }
        
        GameCanvasProgressFilledText.text = score + "/" + chosenLevel.Level.Level.WinVotersCount;
        GameCanvasProgressFilledImage.fillAmount = (float)score / chosenLevel.Level.Level.WinVotersCount;
    }

    /// <summary>
    /// Resets progress, clock and combo to their starting values and shows the last chosen level's
    /// candidate icon.
    /// </summary>
    public void ClearGameScene()
    {
        SetGameProgress(0);
        SetGameTimer(0);

        //reset combo
        SingletonBehaviour<GameUI>.instance.SetupCombo(0, 1);

		var chosenLevel = _profile.LevelManager.GetLastChosenLevel();

		ResourcesExtensions.PutSpriteToImage("GameCanvasCandidateIconImage", chosenLevel.Candidate.Name, null);
    }

    private void UpdateGUI()
    {
        if (_sessionManager.State == SessionState.Started)
        {
            UpdateGameTimer();
        }
    }

    public Canvas GetMainCanvas()
    {
        return _gameCanvas;
    }

    /// <summary>
    /// The session is stored and ApplyBoost subscribed before the HUD refresh, because
    /// UpdateGameTimer and UpdateGameProgress read _session.
    /// </summary>
    private void HandleSessionCreation(ISession session)
    {
		_session = session;
		_session.CorruptionerApplied += ApplyBoost;
        UpdateGameTimer();
        UpdateGameProgress();
        
        _currentLevelSetting = session.ChosenLevel.Level.Level;

	    _sessionView = new SessionView(_session);
    }

    private void HandleLastChance(ISession session, ILastChanceReward reward)
    {
        _profile.SoundManager.PlayMusic(MusicType.LastChance);

        Roulette roulette = GameObjectCache.Find("LastChanceRoulette").GetComponent<MonoBehaviour>() as Roulette;

        roulette.setupRoulette(session, reward);
    }

    /// <summary>
    /// Refreshes the HUD to final values, passes the rewards to the statistics view and reports the
    /// session result to SuddenRewardManager with an empty completion callback.
    /// </summary>
    private void HandleSessionFinish(ISession session, IAdReward reward)
    {
        UpdateGameTimer();
        UpdateGameProgress();
        ViewManager.View<StatisticsUI>().SetupRewards(session, reward);

        _profile.SuddenRewardManager.FinishSessionRequest
            (
                reward.SessionResult.Result,
                () => { }
            );

        GameFinished();
    }

    /// <summary>
    /// Creates a reusable timer with period ms that starts running at once. Its Expired handler
    /// calls onTick, plays a tick sound unless the count has reached zero, and clears
    /// _countDownTimer once onTick has made the timer non-reusable. Any earlier countdown timer is
    /// disposed before the new one replaces it.
    /// </summary>
    private ITimer SetupCountDown(uint ms, Action onTick)
    {
        ITimer timer = _gameTimerService.CreateTimer(ms);

        timer.Expired += time => 
        { 
            onTick();

            if(_modalLifeTime != 0)
                _profile.SoundManager.PlaySound(SoundType.Timer);

            if(!timer.Reusable)
                _countDownTimer = null;
        };

        timer.Reusable = true;
        timer.Running = true;

        if(_countDownTimer != null)
        {
            _countDownTimer.Dispose();
        }

        _countDownTimer = timer;
            
        return timer;
    }

    #endregion
}
