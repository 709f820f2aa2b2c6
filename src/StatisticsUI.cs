/*
 * Drives the pause, win and lose popups shown around a game session. Setup caches the game
 * singletons and wires fixed buttons; SetupPause shows a random phrase and stores a back callback;
 * SetupRewards takes the finished session and its ad reward, picks a canvas by result, fills it
 * and shows it. On a win with the level completed, the reward button moves through states: free
 * carousel spin, then an optional ad-paid spin, then Continue, which ends in OnMenu. Shared state
 * is _currentReward, _onBack and _onNextCountry, set by the setup methods and consumed by the
 * button handlers.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable CS0649

public class StatisticsUI : View
{
    #region Bindings
    
    [Bind] private Canvas _gamePauseCanvas;
    [Bind] private Canvas _gameWinCanvas;
    [Bind] private Canvas _gameLastChanceCanvas;
    [Bind] private Canvas _gameLoseCanvas;
    [Bind] private RandomBoxRewards _randomPanel;
	
	[Bind] private Button _gamePauseMenuButton;
	[Bind] private Button _gamePauseMenuButton2;
	[Bind] private Button _gamePauseRestartButton;
    [Bind] private Button _gamePauseContinueButton;

    [Bind] private Button _gameWinMenuButton;
    [Bind] private Image _gameWinSecondly;
    [Bind] private Image _gameWinFirstly; 

    [Bind(root: "GameLoseCanvas")] private Image _gameLoseCandidateImage;
    [Bind(root: "GameLoseCanvas")] private TextMeshProUGUI _gameLoseFilledlText;
    [Bind(root: "GameLoseCanvas")] private TextMeshProUGUI _gameRewardSaveRewardText;
    [Bind(root: "GameLoseCanvas")] private Image _gameLoseScreenFilledImage;
    [Bind(root: "GameLoseCanvas")] private GameObject _gameRewardInfoText;
    [Bind(root: "GameLoseCanvas")] private GameObject _gameRewardEnableButton;
    [Bind(root: "GameLoseCanvas")] private GameObject _gameRewardDisableButton;
    [Bind(root: "GameLoseCanvas")] private GameObject _gameRewardPlace;

    [Bind] private GameObject _gameObjMysteryPlace;
    [Bind] private GameObject _gameObjFirstPlace;
    [Bind] private GameObject _gameObjSecondPlace;

    [Bind] private Image _gameWinCandidateImage;

    [Bind] private Button _gameLoseMenuButton;
    [Bind] private Button _gameLoseRestartButton;
    #endregion

    private Game _game;
    private GameUI _gameui;
    private ResourceManager _resource;
    private Profile _profile;
    /// <summary>
    /// Reward of the session last passed to SetupRewards; the next call disposes and replaces it,
    /// and the reward handlers return early while it is null.
    /// </summary>
    private IAdReward _currentReward;

    /// <summary>
    /// Localization keys, not display text; SetupPause shows one chosen at random.
    /// </summary>
    private List<string> _pausedPhrases = new List<string>() { "PauseScreen.FunnyPhrase_1", "PauseScreen.FunnyPhrase_2", "PauseScreen.FunnyPhrase_3", "PauseScreen.FunnyPhrase_4", "PauseScreen.FunnyPhrase_5" };

    /// <summary>
    /// Assigned only by SetupPause and invoked by OnContinue; it is not cleared afterwards.
    /// </summary>
    private Action _onBack;
    /// <summary>
    /// Set by SetupRewards only when the country was completed; OnMenu runs it once and then clears
    /// it, so a later menu visit does not reopen country selection.
    /// </summary>
    private Action _onNextCountry;

    /// <summary>
    /// Caches the game, game UI, resource manager and profile, then wires the buttons. The disable
    /// reward button shows the Tips.Mystery tooltip instead of claiming anything.
    /// </summary>
    protected override void Setup()
    {
        _game = SingletonBehaviour<Game>.instance;
        _gameui = SingletonBehaviour<GameUI>.instance;
        _resource = StaticSingleton<ResourceManager>.Instance;
        _profile = _resource.Profile;

		_gamePauseMenuButton.onClick.AddGameListener(OnContinue);
		_gamePauseMenuButton2.onClick.AddGameListener(OnMenu);
		_gamePauseRestartButton.onClick.AddGameListener(OnRestart);
        _gamePauseContinueButton.onClick.AddGameListener(OnContinue);

        _gameLoseMenuButton.onClick.AddGameListener(OnMenu);
		_gameLoseRestartButton.onClick.AddGameListener(OnRestart);
        _gameWinMenuButton.onClick.AddGameListener(OnMenu);

        _gameRewardEnableButton.GetComponent<Button>().onClick.AddGameListener(OnX1Reward);
        _gameRewardDisableButton.GetComponent<Button>().onClick.AddGameListener(() =>
        {
            TooltipView.Show(_gameRewardDisableButton, "Tips.Mystery");
        });
    }

    /// <summary>
    /// Closes popups and stops the game, then may show the one-time offer before running the
    /// pending country-selection callback.
    /// </summary>
    private void OnMenu()
    {
        HideAllCanvas();

        _game.StopButton();

        // MarkOneTimeOfferShown runs before the popup opens, so the offer is offered at most once
        // even if the player closes it. Buying consumes the offer pack, resets the shop badge to 0
        // and refreshes the market.
        if (_profile.SuddenRewardManager.IsOneTimeOfferActive && !_profile.SuddenRewardManager.OneTimeOfferShown)
        {
            Action buyAction = () =>
            {
                _profile.SuddenRewardManager.ConsumeOneTimeOffer(_profile.PersistentData.OneTimeOfferItemPack);
                SingletonBehaviour<GameUI>.instance.SetShopButtonNewContent(0);
                ViewManager.View<MarketUI>().RefreshContent();
            };
            _profile.SuddenRewardManager.MarkOneTimeOfferShown();
            Action closeAction = null;
            ViewManager.View<PopUpUI>().ShowBuyPopUp(_profile.PersistentData.OneTimeOfferItemPack, buyAction, closeAction);
        }

        if (_onNextCountry != null)
            _onNextCountry();
        _onNextCountry = null;
    }

    /// <summary>
    /// Closes popups, runs the callback given to SetupPause, then lets the game show its pause-time
    /// modal view.
    /// </summary>
    private void OnContinue()
    {
        HideAllCanvas();
        if (_onBack != null)
            _onBack();
        _game.ShowModalViewInPause();
    }

    private void OnX2Reward()
    {
        if (_currentReward == null)
            return;
        _currentReward.ConsumeAdBonus();
    }

    /// <summary>
    /// Ignores the click until SetupRewards has supplied a reward; the outcome returns through
    /// AdBonusSucceed or AdBonusFailed, subscribed in SetupRewards.
    /// </summary>
    private void OnX1Reward()
    {
        if (_currentReward == null)
            return;
        _currentReward.ConsumeAdBonus();
    }

    private void OnShareResult()
    {
        _game._profile.SocializationManager.ShowLeaderBoardProgress();
    }

    private void OnRestart()
    {
        HideAllCanvas();
        _game.RestartGame();
    }

    /// <summary>
    /// Runs on AdBonusSucceed. Only the lose screen changes: the restart button turns green, the
    /// info text appears and the enable button hides, leaving no way to request the bonus again
    /// from that screen.
    /// </summary>
    private void OnAdsConfirmed()
    {
        if (_currentReward == null)
            return;

        if (_currentReward.SessionResult.Result == SessionResult.Lose)
        {
            HelperUI.SetSprite(_gameLoseCanvas.gameObject, "GameLoseRestartButton", "green_button");

            _gameRewardInfoText.SetActive(true);
            _gameRewardEnableButton.SetActive(false);
        }
    }

    private void OnAdBonusFailed()
    {
        ViewManager.View<PopUpUI>().showGeneralErrorPopUp();
    }

    public Canvas GetMainCanvas()
    {
        return null;
    }

    /// <summary>
    /// Used before every menu, continue and restart action; which popups close is decided inside
    /// HelperUI.ClosePopUp.
    /// </summary>
    private void HideAllCanvas()
    {
        HelperUI.ClosePopUp(null);
    }

    public void SetupPause(Action onBack)
    {
        // Random.Range with int bounds excludes the maximum, so with five phrases the index is 0
        // to 4.
        string phraseKey = _pausedPhrases[UnityEngine.Random.Range(0, _pausedPhrases.Count)];
        HelperUI.SetText(_gamePauseCanvas.gameObject, "GamePauseRandomText", phraseKey);
        HelperUI.ShowPopUp(_gamePauseCanvas.gameObject);
		_onBack = onBack;
    }

    /// <summary>
    /// The previous reward is disposed before the new one is stored and subscribed. The event
    /// lambdas discard their argument and the handlers read _currentReward, so they act on the
    /// newest reward.
    /// </summary>
    public void SetupRewards(ISession session, IAdReward reward)
    {
		HelperUI.ClosePopUp(null);

        if (_currentReward != null)
            _currentReward.Dispose();

        _currentReward = reward;
        _currentReward.AdBonusSucceed += _ => OnAdsConfirmed();
        _currentReward.AdBonusFailed += _ => OnAdBonusFailed();

		// Reset on every call, so a country completion from an earlier session does not carry into
		// this one.
		_onNextCountry = null;
        if (reward.SessionResult.CountryCompleted)
			_onNextCountry = () =>
			{
				HelperUI.ShowWindow(GameObjectCache.Find("ChooseCountryCanvas"));
			};

		_gameui.SetupCountriesView(session.ChosenLevel.Country.Country);

        // Stays null unless the result is Won or Lose. ShowPopUp below then receives
        // parent.gameObject, which needs a non-null parent.
        Canvas parent = null;

		// Both win panels are switched on first and the unused one is then switched off, so which
		// panel shows depends only on LevelCompleted.
		if (reward.SessionResult.Result == SessionResult.Won)
        {
			GameObject panel = null;

			parent = this._gameWinCanvas;
			parent.gameObject.SetActive(true);
            parent.enabled = true;

            _gameWinFirstly.gameObject.SetActive(true);
            _gameWinSecondly.gameObject.SetActive(true);

			// Won with the level completed uses the "firstly" panel with the carousel. Any other
			// win uses the "secondly" panel with a plain bonus and Continue.
			if (reward.SessionResult.LevelCompleted)
			{
				_gameWinSecondly.gameObject.SetActive(false);
				panel = this._gameWinFirstly.gameObject;
				HelperUI.SetSprite(panel, "WinCanvasBackgroundChangedImage", session.ChosenLevel.Country.Name + "_Lock");

				// Builds the carousel and wires GameRewardButton to the free spin; the labels set
				// below go on the same panel.
				SetupRandomPanel(reward);

				HelperUI.SetSprite(panel, "GameWinCandidateImage", session.ChosenLevel.Candidate.Name);
				if (reward.SessionResult.CountryCompleted)
				{
					HelperUI.SetText(panel, "LevelResultText", "CountryVictoryWindow.Label");
					HelperUI.SetText(panel, "LevelIdText", session.ChosenLevel.Country.Name.AsCountryName());
				}
				else
				{
					HelperUI.SetText(panel, "LevelResultText", "Statistics.Win.Result");
					string levelId = _profile.LocalizationManager.GetLocalizedString("MainGameplay.LevelId");
					// The level number is shown one-based: RealLevelIdx 0 is formatted into the
					// localized pattern as 1.
					levelId = String.Format(levelId, session.ChosenLevel.RealLevelIdx() + 1);
					HelperUI.SetText(panel, "LevelIdText", levelId, false);
				}
			}
			else
			{
				_gameWinFirstly.gameObject.SetActive(false);
				panel = this._gameWinSecondly.gameObject;

				HelperUI.SetSprite(panel, "RandomIconImage", "VoicePack_10");
				HelperUI.SetText(panel, "RandomText", reward.BonusVoices.ToString());

                // Icon and count hide when BonusVoices is 0 or less.
                HelperUI.SetEnabled(panel, "RandomIconImage", reward.BonusVoices > 0);
                HelperUI.SetEnabled(panel, "RandomText", reward.BonusVoices > 0);

				HelperUI.SetText(panel, "LevelResultText", "Statistics.Win.Result");
				string levelId = _profile.LocalizationManager.GetLocalizedString("MainGameplay.LevelId");
				levelId = String.Format(levelId, session.ChosenLevel.RealLevelIdx() + 1);
				HelperUI.SetText(panel, "LevelIdText", levelId, false);

				HelperUI.SetSprite(panel, "GameSecondWinCandidateImage", session.ChosenLevel.Candidate.Name);

                // Score over the level's win threshold, for example 37/50.
                HelperUI.SetText(panel, "GameLoseFilledlText", reward.Score + "/" + session.ChosenLevel.Level.Level.WinVotersCount);

				HelperUI.SetText(panel, "GameRewardButtonText", "Statistics.Continue");
				HelperUI.SetEnabled(panel, "GameRewardButtonText", true);

				HelperUI.SetEnabled(panel, "GameRewardVideoButtonText", false);
				HelperUI.SetEnabled(panel, "GameRewardVideoButtonImage", false);

				// Listeners are cleared first because this button is reused across sessions and
				// carousel states; without it each setup would add another handler.
				Button button = HelperUI.Find(panel, "GameRewardButton").GetComponent<Button>();
				button.onClick.RemoveAllListeners();
				button.onClick.AddGameListener(onQuitFromWinCanvas);
			}
        }
        else if (reward.SessionResult.Result == SessionResult.Lose)
        {
            parent = this._gameLoseCanvas;
            parent.gameObject.SetActive(true);

            // With bonus voices the save text and enable button show; without, only the disable
            // button shows, whose click opens the tooltip wired in Setup.
            this._gameRewardSaveRewardText.enabled = reward.BonusVoices > 0;
            this._gameRewardDisableButton.SetActive(reward.BonusVoices <= 0);
            this._gameRewardInfoText.SetActive(false);
            this._gameRewardEnableButton.SetActive(reward.BonusVoices > 0);
            this._gameLoseCandidateImage.sprite = _resource.GetSprite(session.ChosenLevel.Candidate.Name);
            this._gameLoseFilledlText.text = reward.Score + "/" + session.ChosenLevel.Level.Level.WinVotersCount;
            // Fraction of the threshold reached: score 30 of 50 gives 0.6. The float casts keep
            // integer division from truncating it to 0.
            this._gameLoseScreenFilledImage.fillAmount = (float)reward.Score / (float)session.ChosenLevel.Level.Level.WinVotersCount;

            if (reward.BonusVoices > 0)
            {
                // Orange restart button while an ad bonus is on offer; OnAdsConfirmed turns it
                // green once claimed, and the no-bonus case starts green.
                HelperUI.SetSprite(parent.gameObject, "GameLoseRestartButton", "orange_button");
                HelperUI.SetEnabled(this._gameRewardPlace, "RandomIconImage", true);
                HelperUI.SetEnabled(this._gameRewardPlace, "RandomText", true);
                HelperUI.SetSprite(this._gameRewardPlace, "RandomIconImage", "VoicePack_10");
                HelperUI.SetText(this._gameRewardPlace, "RandomText", reward.BonusVoices.ToString());
            }
            else
            {
                HelperUI.SetEnabled(this._gameRewardPlace, "RandomIconImage", false);
                HelperUI.SetEnabled(this._gameRewardPlace, "RandomText", false);

                HelperUI.SetSprite(parent.gameObject, "GameLoseRestartButton", "green_button");
            }

            string levelId = _profile.LocalizationManager.GetLocalizedString("MainGameplay.LevelId");
            levelId = String.Format(levelId, session.ChosenLevel.RealLevelIdx() + 1);
            HelperUI.SetText(parent.gameObject, "GameLoseLevelIdText", levelId, false);
        }

        HelperUI.ShowPopUp(parent.gameObject);
    }

    /// <summary>
    /// Always works on the firstly panel. Asks the sudden reward manager for carousel items for
    /// this result and gives them, with the reward, to the random panel to build its paths, then
    /// sets up GameRewardButton.
    /// </summary>
    private void SetupRandomPanel(IAdReward reward)
    {
        GameObject panel = this._gameWinFirstly.gameObject;

        List<CarouselItem> carouselItems = _profile.SuddenRewardManager.GetCarouselItems(reward.SessionResult);

        this._randomPanel.GenerateThePaths(carouselItems, reward);

		if (reward.SessionResult.LevelCompleted)
		{
	        {
	            HelperUI.SetText(panel, "GameRewardButtonText", "OneTimeOffer.Get");
	            HelperUI.SetEnabled(panel, "GameRewardButtonText", true);

	            HelperUI.SetEnabled(panel, "GameRewardVideoButtonText", false);
	            HelperUI.SetEnabled(panel, "GameRewardVideoButtonImage", false);

	            Button button = HelperUI.Find(panel, "GameRewardButton").GetComponent<Button>();
	        button.onClick.RemoveAllListeners();
				// tryAgain is true unless the country is also completed, so the ad-paid second
				// spin is offered only within a country.
				button.onClick.AddGameListener(() => onPlayedFreeCarousel(!reward.SessionResult.CountryCompleted));

				// The menu button stays hidden until the free spin starts, when
				// onPlayedFreeCarousel shows it again.
				HelperUI.SetEnabled(GameObjectCache.Find("GameWinCanvas"), "GameWinMenuButton", false);
	        }
		}
		else
		{
			HelperUI.SetText(panel, "GameRewardButtonText", "Statistics.Continue");
			HelperUI.SetEnabled(panel, "GameRewardButtonText", true);

			HelperUI.SetEnabled(panel, "GameRewardVideoButtonText", false);
			HelperUI.SetEnabled(panel, "GameRewardVideoButtonImage", false);

			Button button = HelperUI.Find(panel, "GameRewardButton").GetComponent<Button>();
				button.onClick.RemoveAllListeners();
				button.onClick.AddGameListener(onQuitFromWinCanvas);
		}
    }

    /// <summary>
    /// Blocks input on the win canvas while the first path plays; the callback restores input and
    /// either offers the ad-paid spin or turns the button into Continue.
    /// </summary>
    private void onPlayedFreeCarousel(bool tryAgain)
    {
        _gameWinCanvas.GetComponentInChildren<CanvasGroup>().interactable = false;
        _gameWinCanvas.GetComponentInChildren<CanvasGroup>().blocksRaycasts = false;

        HelperUI.SetEnabled(GameObjectCache.Find("GameWinCanvas"), "GameWinMenuButton", true);

        _randomPanel.PlayFirstPath(() =>
        {
            _gameWinCanvas.GetComponentInChildren<CanvasGroup>().interactable = true;
            _gameWinCanvas.GetComponentInChildren<CanvasGroup>().blocksRaycasts = true;

            if (tryAgain)
            {
                HelperUI.SetText(_gameWinFirstly.gameObject, "GameRewardButtonText", "OneTimeOffer.Get");
                HelperUI.SetText(_gameWinFirstly.gameObject, "GameRewardVideoButtonText", "OneTimeOffer.Get");
                HelperUI.SetEnabled(_gameWinFirstly.gameObject, "GameRewardButtonText", false);
                HelperUI.SetEnabled(_gameWinFirstly.gameObject, "GameRewardVideoButtonText", true);
                HelperUI.SetEnabled(_gameWinFirstly.gameObject, "GameRewardVideoButtonImage", true);

                Button button = HelperUI.Find(_gameWinFirstly.gameObject, "GameRewardButton").GetComponent<Button>();
				button.onClick.RemoveAllListeners();
                // The next click shows a rewarding video before the second path plays.
                button.onClick.AddGameListener(onPlayedPaidCarousel);

                HelperUI.SetEnabled(GameObjectCache.Find("GameWinCanvas"), "GameWinMenuButton", true);
            }
            else
            {
                HelperUI.SetText(_gameWinFirstly.gameObject, "GameRewardButtonText", "Statistics.Continue");
                HelperUI.SetEnabled(_gameWinFirstly.gameObject, "GameRewardButtonText", true);

                HelperUI.SetEnabled(_gameWinFirstly.gameObject, "GameRewardVideoButtonText", false);
                HelperUI.SetEnabled(_gameWinFirstly.gameObject, "GameRewardVideoButtonImage", false);

                Button button = HelperUI.Find(_gameWinFirstly.gameObject, "GameRewardButton").GetComponent<Button>();
				button.onClick.RemoveAllListeners();
                button.onClick.AddGameListener(onQuitFromWinCanvas);

                _gameWinCanvas.GetComponentInChildren<CanvasGroup>().interactable = true;
                _gameWinCanvas.GetComponentInChildren<CanvasGroup>().blocksRaycasts = true;

                HelperUI.SetEnabled(GameObjectCache.Find("GameWinCanvas"), "GameWinMenuButton", true);
            }
        });
    }

    /// <summary>
    /// Input stays blocked while the video plays. On success the second path plays, then input
    /// returns and the button becomes Continue. On failure input returns at once with an error
    /// popup, and the button keeps this handler, so the player can try again.
    /// </summary>
    private void onPlayedPaidCarousel()
    {
        _gameWinCanvas.GetComponentInChildren<CanvasGroup>().interactable = false;
        _gameWinCanvas.GetComponentInChildren<CanvasGroup>().blocksRaycasts = false;

        Action onSuccess = () =>
        {
            _randomPanel.PlaySecondPath(() =>
            {
                _gameWinCanvas.GetComponentInChildren<CanvasGroup>().interactable = true;
                _gameWinCanvas.GetComponentInChildren<CanvasGroup>().blocksRaycasts = true;

                HelperUI.SetText(_gameWinFirstly.gameObject, "GameRewardButtonText", "Statistics.Continue");
                HelperUI.SetEnabled(_gameWinFirstly.gameObject, "GameRewardButtonText", true);

                HelperUI.SetEnabled(_gameWinFirstly.gameObject, "GameRewardVideoButtonText", false);
                HelperUI.SetEnabled(_gameWinFirstly.gameObject, "GameRewardVideoButtonImage", false);

                Button button = HelperUI.Find(_gameWinFirstly.gameObject, "GameRewardButton").GetComponent<Button>();
				button.onClick.RemoveAllListeners();
                button.onClick.AddGameListener(onQuitFromWinCanvas);
            });
        };

        Action onFail = () =>
        {
            _gameWinCanvas.GetComponentInChildren<CanvasGroup>().interactable = true;
            _gameWinCanvas.GetComponentInChildren<CanvasGroup>().blocksRaycasts = true;

            ViewManager.View<PopUpUI>().showGeneralErrorPopUp();
        };

        _profile.AdManager.ShowAdVideo(AdVideoType.RewardingVideo, onSuccess, onFail);
    }

    /// <summary>
    /// Continue from either win panel ends here, which also opens country selection when
    /// _onNextCountry is set.
    /// </summary>
    private void onQuitFromWinCanvas()
    {
        OnMenu();
    }
}
