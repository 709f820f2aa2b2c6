/*
 * Builds and runs the main menu screens. Initialize looks up canvases, buttons and texts by name
 * through GameObjectCache and wires their click handlers. It also subscribes to profile events
 * (voices, candidate opening, level finish, new country, purchases, one-time offer, combo) so the
 * menu redraws itself when game state changes. The country and candidate carousels are rebuilt
 * from profile data by instantiating one prefab per item and handing the list to a SnapScroll.
 * Pressing an off-centre item only scrolls it into place; a press on the centred item opens the
 * next window, starts a purchase or records the chosen level. LastChosenCountry links the country
 * screen to later candidate rebuilds, and Initialize must run before any other member because it
 * fills the fields they read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// A scene-wide singleton reached through SingletonBehaviour&lt;GameUI&gt;; the start-game button
/// wired in LevelsItemPressed calls back into it through that instance rather than through this.
/// </summary>
public class GameUI : SingletonBehaviour<GameUI> {
   
    /// <summary>
    /// Taken from the Game singleton partway through Initialize. The option-button closures
    /// registered earlier in Initialize read it only when clicked, so assigning it later is enough
    /// for them. Direct reads must still come after this assignment.
    /// </summary>
    private Profile _profile;
    private ResourceManager _resource;
    private Game _ingame;

    /// <summary>
    /// Assigned in Initialize from named scene objects; until then every member that touches them
    /// would dereference null.
    /// </summary>
    public Canvas MainCanvas, ChooseCountryCanvas, ChooseLevelCanvas, ChooseCandidateCanvas, OptionsCanvas;


    /// <summary>
    /// Tracks whether the country and level canvases are open. Initialize seeds country as open and
    /// level as closed, and OpenSingleAndHideMain refreshes both from each canvas Animator. Because
    /// Dictionary.Add throws on a duplicate key, Initialize can only run once per instance.
    /// </summary>
    public Dictionary<Canvas, bool> OpenCanvas =
        new Dictionary<Canvas, bool>();

    /// <summary>
    /// Banner for the start pack offer; hidden at start and toggled only through SetupSpecialPack.
    /// </summary>
    private GameObject MainCanvasSpecialPack;

    private Button MainUIAllCandidatesButton, MainUIShopButton, MainUIShowLeaderBoardButton;
    /// <summary>
    /// Four separate labels that all mirror the same voices balance; Initialize seeds them and the
    /// VoicesChanged handler keeps each one in sync.
    /// </summary>
    private TextMeshProUGUI MainUIVoicesTextCount, MainUIVoicesTextCount2, MainUIVoicesTextCount3, MainUIVoicesTextCount4;
    /// <summary>
    /// CountriesScript and CandidateScript are the two carousels; their IsAccess flag is switched
    /// off while a game runs and back on when returning to the menu.
    /// </summary>
    private SnapScroll CountriesScript;
    private CandidatesView CandidatesViewScript;
    private SnapScroll CandidateScript;
    private RateUsDialog RateUsDialog;

    /// <summary>
    /// Set only when an opened country is pressed, and null until then. While null, the
    /// change-candidate action and the candidate-opened handler skip rebuilding the candidate
    /// carousel, because they have no country to build it for.
    /// </summary>
    private CountrySetting LastChosenCountry;

    public void Initialize() {
        ViewManager.View<EffectUI>();
        
        MainCanvas = GameObjectCache.Find("MainCanvas").GetComponent<Canvas>();
        ChooseCountryCanvas = GameObjectCache.Find("ChooseCountryCanvas").GetComponent<Canvas>();
        ChooseLevelCanvas = GameObjectCache.Find("ChooseLevelCanvas").GetComponent<Canvas>();
        ChooseCandidateCanvas = GameObjectCache.Find("ChooseCandidateCanvas").GetComponent<Canvas>();
        OptionsCanvas = GameObjectCache.Find("OptionsCanvas").GetComponent<Canvas>();
        // Options handlers are wired here, before _profile is assigned; this works because each
        // closure reads _profile only when its button is clicked.
        SetupOptionsCanvas();

        MainCanvasSpecialPack = GameObjectCache.Find("MainCanvasSpecialPack");
        // Hidden until the start-pack check near the end of Initialize decides whether to offer
        // it.
        MainCanvasSpecialPack.SetActive(false);

        LastChosenCountry = null;

        // Seeds the open-state map: the country screen starts open and the level screen closed.
        OpenCanvas.Add(ChooseCountryCanvas, true);
        OpenCanvas.Add(ChooseLevelCanvas, false);

        CountriesScript = GameObjectCache.Find("ContentCountriesScroll").GetComponent<SnapScroll>();
        CandidatesViewScript = GameObjectCache.Find("ChooseLevelScrollViewContent").GetComponent<CandidatesView>();
        CandidateScript = GameObjectCache.Find("ContentCandidatesScroll").GetComponent<SnapScroll>();

        var closeButton = GameObjectCache.Find("ChooseLevelCanvasCloseButton").GetComponent<Button>();
        // Closing the level screen goes back to the country window and restores the background
        // sprite that Initialize sets at its end, undoing the per-country background set by
        // CountriesItemPressed.
        closeButton.onClick.AddGameListener(() => {
            HelperUI.ShowWindow(ChooseCountryCanvas.gameObject, true);
            HelperUI.SetSprite(MainCanvas.gameObject, "MainCanvasBackgroundChangedImage", "back_global_map");
        });

        var changeCandidateButton = GameObjectCache.Find("ChooseLevelCandidateChangeButton").GetComponent<Button>();

        var changeCandidateButtonDuplicate = GameObjectCache.Find("ChooseLevelCandidateChangeButtonDuplicate").GetComponent<Button>();

        var candidateImageButton = GameObjectCache.Find("ChooseLevelCandidateImage").GetComponent<Button>();

        // One action shared by three controls. It rebuilds the candidate carousel at its current
        // index, so scroll position is kept while lock and choose states are refreshed. The
        // ChooseTheCandidate tutorial step is completed before the popup opens, and
        // UnlockTheCandidate is started only after the popup is shown.
        var changeCandidateProcess = new UnityEngine.Events.UnityAction(() => { 
            if (LastChosenCountry != null) {
                var index = CandidateScript.GetCurrentIndex();
                SetupCandidatesView(LastChosenCountry, null, index);
            }

            var tutorUI = ViewManager.View<TutorialUI>();
            tutorUI.TryCompleteTutor(TutorialStage.ChooseTheCandidate);
            HelperUI.ShowPopUp(ChooseCandidateCanvas.gameObject);
            tutorUI.TryStartTutor(TutorialStage.UnlockTheCandidate);
        });
        changeCandidateButton.onClick.AddGameListener(changeCandidateProcess);
        changeCandidateButtonDuplicate.onClick.AddGameListener(changeCandidateProcess);
        candidateImageButton.onClick.AddGameListener(changeCandidateProcess);



        //close
        var AllCandidatesCanvasCloseButton =
            GameObjectCache.Find("AllCandidatesCanvasCloseButton").GetComponent<Button>();
        AllCandidatesCanvasCloseButton.onClick.AddGameListener(() => {
            HelperUI.ClosePopUp();
        });



        // These are the profile, resource and game references that every later handler depends on.
        // Subscribing onPurhased here routes every store purchase result through this class.
        _profile = SingletonBehaviour<Game>.instance._profile;
        _resource = StaticSingleton<ResourceManager>.Instance;
        _ingame = SingletonBehaviour<Game>.instance;
        _profile.Store.Purchased += onPurhased;

        var CloseCandidateCanvasButton = GameObjectCache.Find("CloseCandidateCanvasButton").GetComponent<Button>();
        CloseCandidateCanvasButton.onClick.AddGameListener(() => {
            HelperUI.ClosePopUp();
        });
        // The candidate popup cannot be closed until the ChooseTheLevel tutorial stage is done;
        // CandidatesItemPressed turns the button back on once a candidate is chosen.
        if (!_profile.Tutorial.IsStageCompleted(TutorialStage.ChooseTheLevel)) {
            CloseCandidateCanvasButton.gameObject.SetActive(false);
        }

        MainUIShowLeaderBoardButton = GameObjectCache.Find("MainUIShowLeaderBoardButton").GetComponent<Button>();
        MainUIShowLeaderBoardButton.onClick.AddGameListener(onMainUIShowLeaderBoardButton);

        MainUIAllCandidatesButton = GameObjectCache.Find("MainUIAllCandidatesButton").GetComponent<Button>();
        MainUIAllCandidatesButton.onClick.AddGameListener(onAllCandidatesCanvas);

        MainUIShopButton = GameObjectCache.Find("MainUIShopButton").GetComponent<Button>();
        MainUIShopButton.onClick.AddGameListener(onMarketCanvas);

        var MainCanvasHud = GameObjectCache.Find("MainCanvasHud").GetComponent<Button>();
        MainCanvasHud.onClick.AddGameListener(onMarketCanvas);


        var MainCanvasHudForLastChance = GameObjectCache.Find("MainCanvasHudForLastChance").GetComponent<Button>();
        MainCanvasHudForLastChance.onClick.AddGameListener(onMarketCanvas);

        var MainCanvasHudForTutor = GameObjectCache.Find("MainCanvasHudForTutor").GetComponent<Button>();
        MainCanvasHudForTutor.onClick.AddGameListener(onMarketCanvas);

        var storeBtn = GameObjectCache.Find("MainCanvasHudStore").GetComponent<Button>();
        storeBtn.onClick.AddGameListener(onMarketCanvas);

        var buyBoost = GameObjectCache.Find("StartGameCanvasBuyBoostButton").GetComponent<Button>();
        buyBoost.onClick.AddGameListener(onMarketBoostCanvas);

        //window voices set
        MainUIVoicesTextCount = GameObjectCache.Find("MainUIVoicesTextCount").GetComponent<TextMeshProUGUI>();
        MainUIVoicesTextCount2 = GameObjectCache.Find("MainUIVoicesTextCount2").GetComponent<TextMeshProUGUI>();
        MainUIVoicesTextCount3 = GameObjectCache.Find("MainUIVoicesTextCount3").GetComponent<TextMeshProUGUI>();
        MainUIVoicesTextCount4 = GameObjectCache.Find("MainUIVoicesTextCount4").GetComponent<TextMeshProUGUI>();
        // Seeds the counters from the current balance. The handler below keeps them updated with
        // the new value and ignores the previous one.
        MainUIVoicesTextCount.text = _profile.AccountManager.Voices.ToString();
        MainUIVoicesTextCount2.text = _profile.AccountManager.Voices.ToString();
        MainUIVoicesTextCount3.text = _profile.AccountManager.Voices.ToString();
        MainUIVoicesTextCount4.text = _profile.AccountManager.Voices.ToString();
        _profile.AccountManager.VoicesChanged += (lastValue, newValue) => {
            MainUIVoicesTextCount.text = newValue.ToString();
            MainUIVoicesTextCount3.text = newValue.ToString();
            MainUIVoicesTextCount2.text = newValue.ToString();
            MainUIVoicesTextCount4.text = newValue.ToString();
        };

        //open action
        Action<CandidateStat, CountryStat> OnNewCandidateOpened = (candidateStats, countryStats) => {
            var currentStage = _profile.Tutorial.CurrentStage;
            if (currentStage == TutorialStage.UnlockTheCandidate) {
                ViewManager.View<TutorialUI>().TryCompleteTutor(TutorialStage.UnlockTheCandidate);
            }

            if (countryStats == null) {
                if (LastChosenCountry != null) {
                    SetupCandidatesView(LastChosenCountry, candidateStats.Name);
                }
                return;
            }

            SetupCandidatesView(countryStats.Country, candidateStats.Name);
        };
        _profile.CandidateManager.Opened += OnNewCandidateOpened;
        // Refreshes the level view only when the finished level reports a first opening; other
        // finishes leave the view as it is.
        Action<ChosenLevel, bool> OnLevelFinished = (chosenLevel, isFirstOpen) => {
            if (isFirstOpen) {
                CandidatesViewScript.Setup(chosenLevel.Country.Country, chosenLevel.Candidate);
            }
        };
        _profile.LevelManager.LevelFinished += OnLevelFinished;



        // NewCountryOpened supplies a country and a candidate, matching SetupCountriesView's
        // optional parameters, so the carousel is rebuilt centred on the country that was just
        // opened.
        _profile.SessionManager.NewCountryOpened += SetupCountriesView;

        SetupCountriesView();

        // SingleOrDefault returns the one pack named StartPack and throws if several share that
        // name.
        var startPack = _profile.PersistentData.ItemPacks.SingleOrDefault(item => item.Name == "StartPack");


        var candidates = _profile.CandidateManager.GetAllOpenedCandidates();

        // The banner is offered only while the start pack is a candidate pack whose first
        // candidate is not yet among the opened ones. In that case PackPurchased is subscribed to
        // hide it after purchase. If that candidate is already opened, the banner is explicitly
        // hidden.
        if ((startPack.IsCandidateItemPack && candidates.SingleOrDefault(cand=> cand.Name==startPack.Candidates[0].Name)==null)) {
            _profile.Store.Purchased += PackPurchased;
            SetupSpecialPack(startPack);
        } else if (startPack.IsCandidateItemPack) {
            SetupSpecialPack(null);
        }

        // The first call creates the shop offer tile. Later offer changes pass false, which reuses
        // the existing tile and only rebinds its content.
        UpdateFreeVoicesOffer();
        _profile.SuddenRewardManager.OneTimeOfferChanged += () => {
            UpdateFreeVoicesOffer(false);
        };

        // If rating is due at startup, each newly opened country name is handed to
        // RateOnCountryOpen. CountriesItemPressed later compares the stored name with the pressed
        // country to decide when to ask for a rating.
        RateUsDialog = new RateUsDialog(_profile);
        if (RateUsDialog.ShouldRate()) {
            _profile.SessionManager.NewCountryOpened += (country, candidate) => RateUsDialog.RateOnCountryOpen(country.Name);
        }


        HelperUI.SetSprite(MainCanvas.gameObject, "MainCanvasBackgroundChangedImage", "back_global_map");

        // Of the four values ComboRaised supplies, only the click count and maximum drive the
        // combo display.
        _profile.SessionManager.ComboRaised += (delta, mod, clicks, max) => {
            SetupCombo(clicks, max);
        };
    }

    /// <summary>
    /// Reuses the combo widget if one exists in the scene, otherwise creates it under
    /// ContentGameBoostsStatus. For example, with max 5: clicks 3 shows "x3" with fill 0.6; clicks
    /// 5 or more shows "MAX" with full fill. Clicks 0 or below clears the widget and destroys it,
    /// so the next positive combo creates a new one.
    /// </summary>
    public void SetupCombo(int clicks, int max) {
        var comboObject = GameObject.Find("ComboPrefab");
        if (comboObject == null) {
            comboObject = StaticSingleton<PrefabCache>.Instance.Instantiate("ComboPrefab");
            // Passing false for worldPositionStays makes the new widget take its local layout from
            // the parent instead of keeping its world position.
            comboObject.transform.SetParent(GameObjectCache.Find("ContentGameBoostsStatus").transform, false);
        }
        var comboImage = comboObject.Find( "PositiveFilledImage").GetComponent<Image>();
        var comboText = comboObject.Find( "ComboText").GetComponent<TextMeshProUGUI>();

        if (clicks >= max) {
            comboText.text = "MAX";
            comboImage.fillAmount = 1;
        } else if (clicks > 0) {
            comboText.text = "x" + clicks;
            // The float cast avoids integer division, which would give 0 for every click count
            // below max.
            comboImage.fillAmount = clicks / ((float)max);
        } else {
            comboImage.fillAmount = 0;
            comboText.text = string.Empty;
            Destroy(comboObject);
        }
    }

    /// <summary>
    /// The new-content badge image and text appear only for a positive count, and the text is
    /// written only then. A count of 0 hides both and leaves the old text in place.
    /// </summary>
    public void SetShopButtonNewContent(int count) {
        HelperUI.SetEnabled(MainUIShopButton.gameObject, "MainUIShopNewContentImage", count > 0);
        HelperUI.SetEnabled(MainUIShopButton.gameObject, "MainUIShopNewContentText", count > 0);
        if (count > 0)
            HelperUI.SetText(MainUIShopButton.gameObject, "MainUIShopNewContentText", count.ToString());
    }

    /// <summary>
    /// Null hides the banner. A pack shows its discount as "-N%" (BenefitPercent 30 gives "-30%")
    /// and a sprite named after the pack. Clicking opens the buy popup, and confirming it buys the
    /// pack in dollars. The click listener is added to the banner's first child button.
    /// </summary>
    public void SetupSpecialPack(ItemPack pack) {
        if (pack == null) {
            MainCanvasSpecialPack.SetActive(false);
        } else {
            MainCanvasSpecialPack.SetActive(true);
            HelperUI.SetText(MainCanvasSpecialPack, "MainCanvasSpecialPackText", "-" + pack.BenefitPercent.ToString() + "%", false);
            HelperUI.SetSprite(MainCanvasSpecialPack, "MainCanvasSpecialPackImage", pack.Name);
            Action onBuyAndClose = () => {
                _profile.Store.BuyInDollars(pack);
            };

            var btn = MainCanvasSpecialPack.GetComponentInChildren<Button>();
            btn.onClick.AddGameListener(() => {
                Action onInfoPressed = null;
                ViewManager.View<PopUpUI>().ShowBuyPopUp(pack, onBuyAndClose, onInfoPressed);
            });
        }
    }

    /// <summary>
    /// The voices offer tile placed in the shop scroll; created and replaced only by
    /// UpdateFreeVoicesOffer.
    /// </summary>
    public GameObject FreeVoicesOfferObject { get; private set; }

    /// <summary>
    /// With recreate true, or when the tile is missing, the old tile is destroyed and a fresh one
    /// is instantiated. The Unity truthiness test also treats an already destroyed tile as missing.
    /// The pack shown depends on whether a one-time offer is active.
    /// </summary>
    public void UpdateFreeVoicesOffer(bool recreate = true) {
        if (FreeVoicesOfferObject == null || recreate) {
            if (FreeVoicesOfferObject) {
                GameObject.Destroy(FreeVoicesOfferObject.gameObject);
            }
            FreeVoicesOfferObject = null;
            FreeVoicesOfferObject = ViewManager.Instantiate("FreeVoicePrefabInStore");
        }

        ItemPack pack = null;
        // An active one-time offer shows its own pack, the offer background and a badge of 1.
        // Otherwise the regular free-voices pack is shown and the badge is cleared.
        if (_profile.SuddenRewardManager.IsOneTimeOfferActive) {
            pack = _profile.PersistentData.OneTimeOfferItemPack;
            HelperUI.SetSprite(FreeVoicesOfferObject, "OfferBack", "offer_back_shop");
            SetShopButtonNewContent(1);
        } else {
            pack = _profile.PersistentData.FreeVoicesOfferItemPack;
            HelperUI.SetSprite(FreeVoicesOfferObject, "OfferBack", "back_pack_shop");
            SetShopButtonNewContent(0);
        }

        // Parented with worldPositionStays false so the tile takes the scroll content's layout.
        FreeVoicesOfferObject.transform.SetParent(GameObjectCache.Find("ContentShopVoicesScroll").transform, false);
        // The label is the localized "Shop.Economy" string, a newline, then the percent. For
        // example, BenefitPercent 20 gives the localized text followed by "20%" on the next line.
        // The profit image is hidden when the percent is 0.
        var profitText = _profile.LocalizationManager.GetLocalizedString("Shop.Economy");
        profitText += "\n" + pack.BenefitPercent + "%";

        HelperUI.SetText(FreeVoicesOfferObject, "OfferProfitText", profitText, false);
        HelperUI.SetGameObjectEnabled(FreeVoicesOfferObject, "OfferProfitImage", pack.BenefitPercent != 0);

        HelperUI.SetText(FreeVoicesOfferObject, "OfferCount", pack.Voices.ToString(), false);

        var buyButton = FreeVoicesOfferObject.Find("OfferBuyButton").GetComponent<Button>();
        // Clears listeners left on the button from an earlier refresh of a reused tile before
        // binding this refresh's pack.
        buyButton.onClick.RemoveAllListeners();

        // Buying consumes the offer through SuddenRewardManager, clears the badge and refreshes
        // the market so the tile reflects the new state.
        buyButton.onClick.AddGameListener(() => {
            _profile.SuddenRewardManager.ConsumeOneTimeOffer(pack);
            SetShopButtonNewContent(0);
            ViewManager.View<MarketUI>().RefreshContent();
        });


        // Does the same as the buy button; used as the confirm action of the info popup.
        Action onBuyAndClose = () => {
            _profile.SuddenRewardManager.ConsumeOneTimeOffer(pack);
            SetShopButtonNewContent(0);
            ViewManager.View<MarketUI>().RefreshContent();
        };


        // Single throws unless exactly one child button is named OfferInfoButton.
        var infoButton = FreeVoicesOfferObject.GetComponentsInChildren<Button>().Single(child => child.name == "OfferInfoButton");
        infoButton.onClick.RemoveAllListeners();
        infoButton.onClick.AddListener(() => {
            Action onInfoPressed = null;
            ViewManager.View<PopUpUI>().ShowBuyPopUp(pack, onBuyAndClose, onInfoPressed);
        });
    }

    public void OpenSingleAndHideMain(Canvas canvas) {
        // The open state of each canvas is read from the bool IsEnable on that canvas's Animator,
        // not from the GameObject's active flag.
        OpenCanvas[ChooseLevelCanvas] = ChooseLevelCanvas.GetComponent<Animator>().GetBool("IsEnable");
        OpenCanvas[ChooseCountryCanvas] = ChooseCountryCanvas.GetComponent<Animator>().GetBool("IsEnable");
        foreach (var item in OpenCanvas) {
        }
    }

    public void HideSingleAndOpenMain(Canvas canvas) {
        foreach (var item in OpenCanvas) {
        }
    }

    private void onChooseCountryCanvas() {
    }

    private void onChooseLevelCanvas() {
    }

    private void onChooseCandidateCanvas() {
    }

    
    /// <summary>
    /// A tutorial lock overlay, if present, stays visible until UnlockTheCandidate is completed.
    /// The market popup then opens, runs its shop-button handler, and switches to the voices tab.
    /// onMarketVoicesCanvas is the public twin used on insufficient funds.
    /// </summary>
    private void onMarketCanvas() {
        if (GameObjectCache.Find("MarketBoostTutorLock") != null) {
            GameObjectCache.Find("MarketBoostTutorLock")
                           .SetActive(!_profile.Tutorial.IsStageCompleted(TutorialStage.UnlockTheCandidate));
        }
        var market = ViewManager.View<MarketUI>();
        market.MainCanvas.gameObject.ShowPopUp();

        market.onMarketUIShopButton();
        market.OpenVoicesTab();
    }



    public void onMarketVoicesCanvas() {
        if (GameObjectCache.Find("MarketBoostTutorLock") != null) {
            GameObjectCache.Find("MarketBoostTutorLock")
                           .SetActive(!_profile.Tutorial.IsStageCompleted(TutorialStage.UnlockTheCandidate));
        }

        var market = ViewManager.View<MarketUI>();
        market.MainCanvas.gameObject.ShowPopUp();
        market.onMarketUIShopButton();
        market.OpenVoicesTab();
    }

    /// <summary>
    /// Same sequence as the other market openers, but it ends on the boost tab.
    /// </summary>
    private void onMarketBoostCanvas() {
        if (GameObjectCache.Find("MarketBoostTutorLock") != null) {
            GameObjectCache.Find("MarketBoostTutorLock")
                           .SetActive(!_profile.Tutorial.IsStageCompleted(TutorialStage.UnlockTheCandidate));
        }

        var market = ViewManager.View<MarketUI>();
        market.MainCanvas.gameObject.ShowPopUp();
        market.onMarketUIShopButton();
        market.OpenBoostTab();
    }

    private void onAllCandidatesCanvas() {
        var team = ViewManager.View<TeamView>();
        team.MainCanvas.gameObject.ShowPopUp();
    }

    public Canvas GetMainCanvas() { return MainCanvas; }

    /// <summary>
    /// IncifficientFunds sends the player to the voices shop, and any other failure shows a generic
    /// error. On success, a pack with exactly one boost suppresses confetti; for example
    /// Boosts.Count 1 makes showConfetti false, so true is passed as the third argument. A
    /// candidate pack containing Chak hides the special banner, and every pack except
    /// LastChanceVoicePack shows a reward popup.
    /// </summary>
    private void onPurhased(ItemPack pack, PurchaseResult result, Currency currency) {
        if (result == PurchaseResult.IncifficientFunds) {
            onMarketVoicesCanvas();
        } else if (result != PurchaseResult.Success) {
            ViewManager.View<PopUpUI>().showGeneralErrorPopUp();
        } else {
            bool showConfetti = true;
            if (pack.Boosts != null && pack.Boosts.Count == 1) {
                showConfetti = false;
            }
            if (pack.IsCandidateItemPack) {
                var candidates = pack.Candidates;
                foreach (var candidate in candidates) {
                    if (candidate.Name == "Chak") {
                        SetupSpecialPack(null);
                    }
                }
            }
            if (pack.Name != "LastChanceVoicePack") {
                ViewManager.View<PopUpUI>().ShowRewardPopUpEx(pack, null, !showConfetti);
            }
        }
    }


    /// <summary>
    /// Opens the options canvas, first syncing the sound and music boxes with SoundManager so they
    /// show the current settings.
    /// </summary>
    private void onMainUIShowLeaderBoardButton() {

        HelperUI.SetEnabled(OptionsCanvas.gameObject, "SettingsSoundButtonBox", _profile.SoundManager.AllowSounds);
        HelperUI.SetEnabled(OptionsCanvas.gameObject, "SettingsMusicButtonBox", _profile.SoundManager.AllowMusic);
        OptionsCanvas.gameObject.ShowPopUp();
    }
    
    /// <summary>
    /// Applies to the first CanvasGroup found on MainCanvas or its children. Turning off
    /// blocksRaycasts as well stops clicks from reaching the main menu at all.
    /// </summary>
    public void SetInteractable(bool interactable) {
        MainCanvas.GetComponentInChildren<CanvasGroup>().interactable = interactable;
        MainCanvas.GetComponentInChildren<CanvasGroup>().blocksRaycasts = interactable;
    }
    
    /// <summary>
    /// Sets the in-game background from the last chosen level's country name plus "_Game_Back" when
    /// such a level exists. The actual switch waits until StartSessionRequest calls GoToGameImpl
    /// back.
    /// </summary>
    public void GoToGame() {
        var lastChosenLevel = _profile.LevelManager.GetLastChosenLevel();
        if (lastChosenLevel!=null) {
            HelperUI.SetSprite(_ingame.GetMainCanvas().gameObject, "GameCanvasBackImage", lastChosenLevel.Country.Name + "_Game_Back");
        }
        _profile.SuddenRewardManager.StartSessionRequest(GoToGameImpl);
    }
    
    /// <summary>
    /// Closes the menu windows, shows the game canvas, locks both carousels so they ignore input
    /// during play, then restarts the game.
    /// </summary>
    void GoToGameImpl() {
        HelperUI.CloseAllWindow();
        HelperUI.ShowWindow(_ingame.GetMainCanvas().gameObject, true);
        CountriesScript.IsAccess = false;
        CandidateScript.IsAccess = false;
        _ingame.RestartGame();
    }

    /// <summary>
    /// Reverses GoToGameImpl. It shows the main and level windows, unlocks the carousels and stops
    /// the game.
    /// </summary>
    public void ReturnToMenu() {
        HelperUI.CloseAllWindow();
        HelperUI.ShowWindow(MainCanvas.gameObject);
        HelperUI.ShowWindow(ChooseLevelCanvas.gameObject, false);
        CountriesScript.IsAccess = true;
        CandidateScript.IsAccess = true;
        _ingame.StopGame();
    }
    
    /// <summary>
    /// Builds one candidate carousel entry for a country. If the candidate cannot play there, it
    /// shows the price, the bonus voices and an info button, and presses go to
    /// CandidatesItemPressed with needUnlock (the info button also asks for a popup). Otherwise it
    /// shows the choose label and a plain press handler. The chosen icon marks the candidate used
    /// by the country's chosen level, and the president icon appears when the candidate has any
    /// presidencies.
    /// </summary>
    private GameObject getCandidate(CandidateStat stat, CountrySetting country) {
        var cand = UnityEngine.Object.Instantiate(_resource.GetPrefab("CandidateChooseScrollPrefab"));
        HelperUI.SetSprite(cand, "CandidateIconImage", stat.Name);
        HelperUI.SetText(cand, "CandidateNameText", stat.AsCandidateName(), true);
        HelperUI.SetText(cand, "CandidateDescriptionText", stat.AsCandidateDescription(), true);
        var candidateCanPlayInCountry = _profile.CandidateManager.CanCandidatePlayInCountry(stat.Name, country.Name);
        HelperUI.SetEnabled(cand, "CandidateActionButtonProText", !candidateCanPlayInCountry);
        HelperUI.SetEnabled(cand, "AdditionaPackVoicesImage", !candidateCanPlayInCountry);
        HelperUI.SetEnabled(cand, "AdditionaPackVoicesText", !candidateCanPlayInCountry);
        HelperUI.SetEnabled(cand, "AdditionaPackVoices", !candidateCanPlayInCountry);

        HelperUI.SetEnabled(cand, "CandidateActionButtonText", candidateCanPlayInCountry);
        
        if (candidateCanPlayInCountry) {
            HelperUI.SetText(cand, "CandidateActionButtonText", "LevelSelector.Choose");
        }
        var candidatePressedButton = HelperUI.Find(cand, "CandidateActionButton").GetComponent<Button>();
        
        if (!candidateCanPlayInCountry) {

            var candidateChoosenInfoButton = HelperUI.Find(cand, "CandidateChoosenInfoButton").GetComponent<Button>();
            candidateChoosenInfoButton.onClick.AddGameListener(() => {
                CandidatesItemPressed(country, stat, cand, true, true);
            });

            var cip = _profile.CandidateManager.GetCandidateOpeningItemPackForCountry(stat.Name, country.Name);
            HelperUI.SetText(cand, "CandidateActionButtonProText", _profile.Store.LocalizedPrice(cip));
            HelperUI.SetText(cand, "AdditionaPackVoicesText", cip.Voices.ToString());
            // A pack with no bonus voices hides the whole bonus block instead of showing "0".
            if (cip.Voices==0)
            {
                HelperUI.SetEnabled(cand, "AdditionaPackVoicesImage", false);
                HelperUI.SetEnabled(cand, "AdditionaPackVoicesText", false);
                HelperUI.SetEnabled(cand, "AdditionaPackVoices", false);
            }
            candidatePressedButton.onClick.AddGameListener(
                () => { CandidatesItemPressed(country, stat, cand, true); });
        } else {
            candidatePressedButton.onClick.AddGameListener(
                () => { CandidatesItemPressed(country, stat, cand); });
        }

        var chosenLevel = _profile.LevelManager.GetChosenLevelByCounty(country.Name);
        HelperUI.SetEnabled(cand,"CandidateChosenIconImage", chosenLevel != null && chosenLevel.Candidate.Name == stat.Name);
        HelperUI.SetEnabled(cand,"CandidatePresidentIconImage", _profile.CandidateManager.PresidentsCountForCandidate(stat.Name) > 0);
        return cand;
    }


    /// <summary>
    /// Builds an unlocked candidate tile with the premium frame when applicable and a progress bar
    /// for the given country. Progress counts only the leading completed levels. For example,
    /// levels [done, done, open, done] give 2/4 = 0.5, because counting stops at the first
    /// incomplete level.
    /// </summary>
    private GameObject getOpenCandidate(CandidateStat stat, string country) {
        var cand = UnityEngine.Object.Instantiate(_resource.GetPrefab("CandidateChooseScrollPrefab"));
        cand.GetComponent<Image>().PutSpriteToImage(stat.Name);
        
        cand.GetComponent<Image>().sprite = _resource.GetSprite(stat.Name); 
        var lockImage = cand.GetComponentsInChildren<Image>().Single(child => child.name == "LockImage");
        lockImage.enabled = false;
        var unlockButton = cand.GetComponentsInChildren<Button>().Single(child => child.name == "ScrollItemUnlockButton");
        unlockButton.gameObject.SetActive(false);

        if (_profile.CandidateManager.IsPremiumCandidate(stat.Name)) {
            var premFrameImage = cand.GetComponentsInChildren<Image>().Single(child => child.name == "PremFrameImage");
            premFrameImage.enabled = true;
        }

        var progressFullCandidateImage = cand.GetComponentsInChildren<Image>().Single(child => child.name == "CandidateProgressFullImage");
        var progressFilledCandidateImage = cand.GetComponentsInChildren<Image>().Single(child => child.name == "CandidateProgressFilledImage");

        var countryProgress = stat.CountryStats.SingleOrDefault(item => item.Name == country);

        if (countryProgress != null) {
            progressFullCandidateImage.enabled = true;
            progressFilledCandidateImage.enabled = true;
            var levels = countryProgress.LevelStats;
            float state = 0;
            foreach (var level in levels) {
                if (!level.IsCompleted) {
                    break;
                }
                state++;
            }
            state /= levels.Count;
            progressFilledCandidateImage.fillAmount = state;
        }
        return cand;
    }


    /// <summary>
    /// Builds a locked candidate tile dimmed by a 30% black overlay. It marks a premium candidate
    /// with a frame, or a non-native candidate with a citizenship image. Pressing unlock builds a
    /// single-candidate pack at the country's cost and buys it in dollars if possible, else in
    /// voices; if neither is possible, nothing happens. The label shows the cost's voices followed
    /// by " voices".
    /// </summary>
    private GameObject getLockCandidate(CandidateStat stat, string country) {
        var cand = UnityEngine.Object.Instantiate(_resource.GetPrefab("ScrollItemPrefab"));
        cand.GetComponent<Image>().PutSpriteToImage(stat.Name);
        var lockImage = cand.GetComponentsInChildren<Image>().Single(child => child.name == "LockImage");
        lockImage.enabled = true;
        lockImage.color = new Color(0, 0, 0, 0.3f);

        if (_profile.CandidateManager.IsPremiumCandidate(stat.Name)) {
            var premFrameImage = cand.GetComponentsInChildren<Image>().Single(child => child.name == "PremFrameImage");
            premFrameImage.enabled = true;
        } else if (!_profile.CandidateManager.IsNativeCandidateForCountry(stat.Name, country)) {
            var citizenshipImage = cand.GetComponentsInChildren<Image>().Single(child => child.name == "СitizenshipImage");
            citizenshipImage.enabled = true;
        }

        var cost = _profile.CandidateManager.GetCandidateOpeningCostForCountry(stat.Name, country);
        var unlockButton = cand.GetComponentsInChildren<Button>().Single(child => child.name == "ScrollItemUnlockButton");
        unlockButton.enabled = true;
        unlockButton.onClick.AddGameListener(() => {
            var pack = ItemPackFactory.UnlockCandidateSingleItemPack(stat.Candidate.Name, country, cost);
            if (_profile.Store.CanBeBoughtByDollars(pack)) {
                _profile.Store.BuyInDollars(pack);
            } else if (_profile.Store.CanBeBoughtByVoices(pack)) {
                _profile.Store.BuyInVoices(pack);
            }
        });

        var unlockText = cand.GetComponentsInChildren<Text>().Single(child => child.name == "ScrollItemUnlockText");
        unlockText.text = cost.Voices + " voices";
        return cand;
    }

    /// <summary>
    /// Rebuilds every candidate entry for the country. The scroll lands on index unless
    /// lastCandidate names a candidate in the list, in which case that candidate's position wins.
    /// For example, with index 0 and lastCandidate at position 2, the scroll starts at 2.
    /// </summary>
    public void SetupCandidatesView(CountrySetting country, string lastCandidate = null, int index = 0) {
        var candidates = _profile.CandidateManager.GetAllCandidatesForCountry(country.Name);
        var candidatesObjects = new List<GameObject>();
        int scrollIndex = index;
        foreach (var cand in candidates) {
            if (lastCandidate != null && lastCandidate == cand.Name) {
                scrollIndex = candidates.IndexOf(cand);
            }

            var candGO = getCandidate(cand, country);
            candidatesObjects.Add(candGO);
        }
        CandidateScript.SetupScroll(candidatesObjects, scrollIndex);
    }

 

    /// <summary>
    /// Builds one tile per country in PersistentData order, open or locked depending on whether its
    /// name is in OpenedCountries. A coming-soon tile is appended last, so the scroll holds
    /// countries.Count + 1 items. The start index is 0 unless lastCountry matches a country by
    /// name.
    /// </summary>
    public void SetupCountriesView(CountrySetting lastCountry = null, CandidateSetting candidate = null) {
        List<CountrySetting> countries = _profile.PersistentData.Countries;
        var OpenCountries = _profile.GameStatData.OpenedCountries;
        var countriesObjects = new List<GameObject>();

        int scrollIndex = 0;
        GameObject countryGO;
        foreach (var country in countries) {
            if (lastCountry != null && lastCountry.Name == country.Name) {
                scrollIndex = countries.IndexOf(country);
            }
            if (OpenCountries.Any(name => name == country.Name)) {
                countryGO = getOpenCountry(country);
            } else {
                countryGO = getLockCountry(country);
            }
            countriesObjects.Add(countryGO);
        }
        countryGO = UnityEngine.Object.Instantiate(_resource.GetPrefab("ComingSoonCountryItemPrefab"));
        countriesObjects.Add(countryGO);

        CountriesScript.SetupScroll(countriesObjects, scrollIndex);
    }

    /// <summary>
    /// An open country tile shows the presidents count only when it is above zero. If a level is
    /// chosen there, it shows the candidate icon and leading-completed progress; for example, 3 of
    /// 10 levels complete from the start gives "3/10" and fill 0.3. Without a chosen level, it
    /// hides progress and shows the choose-candidate prompt.
    /// </summary>
    private GameObject getOpenCountry(CountrySetting country) {
        var countryGO = UnityEngine.Object.Instantiate(_resource.GetPrefab("CountryItemPrefab"));
        HelperUI.SetEnabled(countryGO, "CountryBackgroungImage");
        HelperUI.SetGameObjectEnabled(countryGO,"CountryBackgroungLockImage", false);
        HelperUI.SetSprite(countryGO, "CountryIconImage", country.Name + "_Unlock");
        HelperUI.SetText(countryGO,"CountryNameText", country.Name.AsCountryName());
        
        var presidentsCount = _profile.CandidateManager.PresidentsCountForCountry(country.Name);
        HelperUI.SetText(countryGO, "CountryProgressPresidentText", presidentsCount.ToString());
        HelperUI.SetEnabled(countryGO, "CountryProgressPresidentImage", presidentsCount > 0);
        HelperUI.SetEnabled(countryGO, "CountryProgressPresidentText", presidentsCount > 0);

        var chosenLevel = _profile.LevelManager.GetChosenLevelByCounty(country.Name);
        if (chosenLevel != null) {
            HelperUI.SetEnabled(countryGO,"CountryCandidateChooseText", false);
            HelperUI.SetEnabled(countryGO,"CountryCandidateProgressGameObject");
            HelperUI.SetSprite(countryGO, "CandidateProgressIconImage", chosenLevel.Candidate.Name);
            var progressFilledImage = countryGO.Find("CandidateProgressFilledImage").GetComponent<Image>();
            float state = 0;
            foreach (var level in chosenLevel.Country.LevelStats) {
                if (!level.IsCompleted) {
                    break;
                }
                state++;
            }
            HelperUI.SetText(countryGO,"CandidateProgressFilledText", state + "/" + chosenLevel.Country.LevelStats.Count, false);
            // state is a float, so this division gives a fraction rather than truncating to 0.
            progressFilledImage.fillAmount = state / chosenLevel.Country.LevelStats.Count;
        } else {
            HelperUI.SetGameObjectEnabled(countryGO,"CountryProgressPresidentImage", false);
            HelperUI.SetGameObjectEnabled(countryGO,"CountryCandidateProgressGameObject", false);
            HelperUI.SetText(countryGO,"CountryCandidateChooseText", "CandidateSelector.ChooseCandidate");
        }

        AddButtonComponent(countryGO);
        countryGO.GetComponent<Button>().onClick.AddGameListener(() => { CountriesItemPressed(country, countryGO); });
        return countryGO;
    }

    /// <summary>
    /// A locked country tile shows only the lock art and name. Pressing it still goes through
    /// CountriesItemPressed, which scrolls to it but never opens it.
    /// </summary>
    private GameObject getLockCountry(CountrySetting country) {
        var countryGO = UnityEngine.Object.Instantiate(_resource.GetPrefab("CountryItemPrefab"));

        HelperUI.SetGameObjectEnabled(countryGO, "CountryBackgroungImage", false);
        HelperUI.SetEnabled(countryGO, "CountryBackgroungLockImage");
        HelperUI.SetSprite(countryGO, "CountryIconLockImage", country.Name + "_Lock");
        HelperUI.SetText(countryGO, "CountryLockNameText", country.Name.AsCountryName());

        AddButtonComponent(countryGO);
        countryGO.GetComponent<Button>().onClick.AddGameListener(() => { CountriesItemPressed(country, countryGO); });
        return countryGO;
    }


    /// <summary>
    /// Adds a Button only if absent, so the prefab's own Button is reused and onClick can always be
    /// wired.
    /// </summary>
    private void AddButtonComponent(GameObject obj) {
        if (obj.GetComponent<Button>() == null) {
            obj.AddComponent<Button>();
        }
    }

    /// <summary>
    /// The first press on an off-centre tile only scrolls to it. Locked countries stop after that
    /// check. An opened country becomes LastChosenCountry, and the level view is set up with its
    /// chosen candidate when one exists.
    /// </summary>
    private void CountriesItemPressed(CountrySetting country, GameObject obj = null) {
        if (obj != null && !CountriesScript.IsCurrentItem(obj)) {
            CountriesScript.ScrollToItem(obj);
            return;
        }
        // List<string>.Find returns null when no name matches, which marks the country as locked.
        if (_profile.GameStatData.OpenedCountries.Find(name => name == country.Name) == null) {
            return;
        }

        LastChosenCountry = country;
        var chosenLevel = _profile.LevelManager.GetChosenLevelByCounty(country.Name);
        if (chosenLevel != null) {
            CandidatesViewScript.Setup(chosenLevel.Country.Country, chosenLevel.Candidate);
        } else {
            CandidatesViewScript.Setup(country);
        }

        // Tutorial order matters: ChooseTheCountry is completed before the level window opens, and
        // ChooseTheCandidate starts after it.
        var tutorUI = ViewManager.View<TutorialUI>();
        tutorUI.TryCompleteTutor(TutorialStage.ChooseTheCountry);

        HelperUI.ShowWindow(ChooseLevelCanvas.gameObject);
        tutorUI.TryStartTutor(TutorialStage.ChooseTheCandidate);

        HelperUI.SetSprite(MainCanvas.gameObject, "MainCanvasBackgroundChangedImage", country.Name + "_Lock");

        // A rating request is made only when rating is still due and the pressed country is the
        // one recorded when a country was opened.
        if (RateUsDialog.ShouldRate() && _profile.GameStatData.RateOnCountryOpen == country.Name) {
            RateUsDialog.RequestRating();
        }
        
        // ChooseTheLevel starts only if the level canvas reports enabled, the candidate canvas
        // does not, UnlockTheCandidate is done, and a level has already been chosen.
        var chooseLevelIsEnabled = GameObjectCache.Find("ChooseLevelCanvas").GetComponent<Animator>().GetBool("IsEnable");
        var chooseCandidateIsEnabled = GameObjectCache.Find("ChooseCandidateCanvas").GetComponent<Animator>().GetBool("IsEnable");
        if (chooseLevelIsEnabled && !chooseCandidateIsEnabled && SingletonBehaviour<Game>.instance!=null 
            && SingletonBehaviour<Game>.instance._profile != null && SingletonBehaviour<Game>.instance._profile.Tutorial.IsStageCompleted(TutorialStage.UnlockTheCandidate) 
            && _profile.LevelManager.GetLastChosenLevel() != null) {
            tutorUI.TryStartTutor(TutorialStage.ChooseTheLevel);
        }
    }

    /// <summary>
    /// A missing candidate or level shows the locked tooltip and stops. Otherwise the choice is
    /// recorded in LevelManager before the start view is set up. The apply and close buttons are
    /// cleared and rebound on each press so they act only for the current selection.
    /// </summary>
    public void LevelsItemPressed(CountrySetting country, CandidateStat candidate, LevelStat level, GameObject obj) {
        if (candidate == null) {
            TooltipView.Show(obj, "Level.Locked.Description", TooltipPositioning.Vertical);
            return;
        }

        if (level == null) {
            TooltipView.Show(obj, "Level.Locked.Description", TooltipPositioning.Vertical);
            return;
        }

        _profile.LevelManager.ChooseLevel(country.Name, candidate.Name, level.LevelId);

        var startGameView = ViewManager.View<StartGameView>();
        startGameView.Setup(country, candidate, level);

        var startGameCanvasApplyButton = GameObjectCache.Find("StartGameCanvasApplyButton").GetComponent<Button>();
        startGameCanvasApplyButton.onClick.RemoveAllListeners();
        startGameCanvasApplyButton.onClick.AddGameListener(() => {
            HelperUI.CloseAllWindow();
            SingletonBehaviour<GameUI>.instance.GoToGame();
        });

        var startGameCanvasCloseButton = GameObjectCache.Find("StartGameCanvasCloseButton").GetComponent<Button>();
        startGameCanvasCloseButton.onClick.RemoveAllListeners();
        startGameCanvasCloseButton.onClick.AddGameListener(() => {
            HelperUI.ClosePopUp();
        });

        var tutorUI = ViewManager.View<TutorialUI>();
        tutorUI.TryCompleteTutor(TutorialStage.ChooseTheLevel);
        startGameView.MainCanvas.gameObject.ShowPopUp();
    }

    /// <summary>
    /// The first press on an off-centre entry scrolls only. With needUnlock, this press never
    /// selects the candidate. With a popup, confirming re-enters with needUnlock set and no popup,
    /// which takes the purchase path (dollars, else voices).
    /// </summary>
    private void CandidatesItemPressed(CountrySetting country, CandidateStat candidate, GameObject obj, 
        bool needUnlock = false, bool need_popup=false) {
        if (obj != null && !CandidateScript.IsCurrentItem(obj)) {
            CandidateScript.ScrollToItem(obj);
            return;
        }
        if (needUnlock) {
            var cip = _profile.CandidateManager.GetCandidateOpeningItemPackForCountry(candidate.Name, country.Name);

            if (need_popup) {

                Action onBuyAndClose = () => {
                    CandidatesItemPressed(country, candidate, obj, true);
                };
                Action onInfoPressed = null;
                ViewManager.View<PopUpUI>().ShowBuyPopUp(cip, onBuyAndClose, onInfoPressed);
            } else {
                if (_profile.Store.CanBeBoughtByDollars(cip)) {
                    _profile.Store.BuyInDollars(cip);
                } else if (_profile.Store.CanBeBoughtByVoices(cip)) {
                    _profile.Store.BuyInVoices(cip);
                }
            }

            return;
        } 

        var tutorUI = ViewManager.View<TutorialUI>();
        // While the UnlockTheCandidate tutorial is current, this completes it and skips the
        // can-play check; outside that stage, a candidate that cannot play in the country is
        // ignored.
        if (_profile.Tutorial.CurrentStage == TutorialStage.UnlockTheCandidate) {
            tutorUI.TryCompleteTutor(TutorialStage.UnlockTheCandidate);
        } else {
            if (!_profile.CandidateManager.CanCandidatePlayInCountry(candidate.Name, country.Name)) {
                return;
            }
        }

        var countryCandidates = _profile.CandidateManager.GetAllCandidatesForCountry(country.Name);
        if (countryCandidates.Find(item => item.Name == candidate.Name) == null) {
            return;
        }
        
        // The chosen level is the first incomplete level for this country, or the first level once
        // all are complete.
        var countryStat = candidate.CountryStats.SingleOrDefault(item=>item.Name == country.Name);
        
        var level = countryStat.FirstIncompleted ?? countryStat.LevelStats.First();
        _profile.LevelManager.ChooseLevel(country.Name, candidate.Name, level.LevelId);

        // Refreshes the level view and rebuilds the countries carousel centred on this country, so
        // its tile shows the new candidate and progress.
        CandidatesViewScript.Setup(country, candidate);
        SetupCountriesView(country);

        if (!_profile.Tutorial.IsStageCompleted(TutorialStage.ChooseTheLevel)) {
            GameObjectCache.Find("CloseCandidateCanvasButton").SetActive(true);
        }
        HelperUI.ClosePopUp();
    }

    /// <summary>
    /// Reacts only to a successful purchase of StartPack or Chak. It then unsubscribes itself and
    /// hides the banner, so it acts at most once.
    /// </summary>
    private void PackPurchased(ItemPack pack, PurchaseResult result, Currency currency) {
        if (result != PurchaseResult.Success || (pack.Name != "StartPack" && pack.Name != "Chak")) {
            return;
        }
        _profile.Store.Purchased -= PackPurchased;
        SetupSpecialPack(null);
    }

    /// <summary>
    /// Each sound and music button flips its SoundManager flag and redraws its box from the new
    /// value. Restore runs only when the store reports purchases can be restored. Close pops the
    /// options popup.
    /// </summary>
    private void SetupOptionsCanvas() {

        //Sound!
        var soundButton = GameObjectCache.Find("SettingsSoundButton").GetComponent<Button>();
        soundButton.onClick.AddGameListener(()=>{
            _profile.SoundManager.AllowSounds = !_profile.SoundManager.AllowSounds;
            HelperUI.SetEnabled(OptionsCanvas.gameObject, "SettingsSoundButtonBox", _profile.SoundManager.AllowSounds);
        });
        
        //Music!
        var musicButton = GameObjectCache.Find("SettingsMusicButton").GetComponent<Button>();
        musicButton.onClick.AddGameListener(()=>{
            _profile.SoundManager.AllowMusic = !_profile.SoundManager.AllowMusic;
            HelperUI.SetEnabled(OptionsCanvas.gameObject,"SettingsMusicButtonBox", _profile.SoundManager.AllowMusic);
        });
        
        //Purchases!
        var purchasesButton = GameObjectCache.Find("SettingsPurchacesButton").GetComponent<Button>();

        purchasesButton.onClick.AddGameListener(()=> {
            if (_profile.Store.CanPurchasesBeRestored()) {
                _profile.Store.RestorePurchases();
            }
        });
        //leaderboards
        var leaderBoardButton = GameObjectCache.Find("SettingsLeaderBoardButton").GetComponent<Button>();

        leaderBoardButton.onClick.AddGameListener(()=>{
            _profile.SocializationManager.ShowLeaderBoardProgress();
        });
        
        var closeButton = GameObjectCache.Find("GameOptionsCloseButton").GetComponent<Button>();
        closeButton.onClick.AddGameListener(()=>{
            HelperUI.ClosePopUp();
        });
    }

}
