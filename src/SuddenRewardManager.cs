/*
 * Decides when to interrupt the game with offers. Every Nth session start shows a pre-start ad
 * video before the caller's action runs. Every Nth loss activates a one-time offer, whose active
 * and shown flags are mirrored in properties and saved to GameStatData.OneTimeOfferData. It also
 * builds the list of carousel rewards shown after a level or country. Callers pass the
 * continuation as an action, and depending on the branch it runs directly, after the ad ends, or
 * not at all on a win.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class SuddenRewardManager : ISuddenRewardManager
{
    #region fields

    private readonly Profile _profile;
    private readonly IAnalytics _analytics;
    private readonly PersistentData _persistentData;
    private readonly GameStatData _gameStatData;
    private readonly ILevelManager _levelManager;
    private readonly IAdManager _adManager;

    #endregion

    #region constructors

    public SuddenRewardManager(Profile profile)
    {
        _profile = profile;

        _analytics = _profile.Analytics;
        _persistentData = _profile.PersistentData;
        _gameStatData = _profile.GameStatData;
        _levelManager = _profile.LevelManager;
        _adManager = _profile.AdManager;

        // Loads the properties from the saved offer state, so they match the profile from
        // construction on.
        LoadOneTimeOfferData();
    }

    #endregion
    #region properties

    public event Action PreStartOfferRequested;
    public event Action OneTimeOfferChanged;

    public bool IsOneTimeOfferActive { get; set; }

    public bool OneTimeOfferShown { get; set; }
    #endregion

    #region public methods
    
    /// <summary>
    /// Increments SessionCount and shows the ad on every session whose count is a multiple of
    /// PreStartOfferSessionCount. With a count of 3, sessions 3, 6 and 9 get the ad. When the
    /// prestart offer is disabled, the counter is left untouched.
    /// </summary>
    public void StartSessionRequest(Action action)
    {
        if (!_persistentData.EnablePrestartOffer)
        {
            action();
            return;
        }

        using (var saver = _profile.GetSaver())
        {
            saver.Set(ref _gameStatData.SessionCount, _gameStatData.SessionCount + 1);
            // The saver is still open here, so the ad path begins inside the saving scope while
            // the action may run later.
            if (_gameStatData.SessionCount % _persistentData.PreStartOfferSessionCount == 0)
                ProcessPreStartOffer(action);
            else
                action();
        }
    }

    public void FinishSessionRequest(SessionResult result, Action action)
    {
        // With offers disabled, the callback runs at once.
        if (!_persistentData.EnableOneTimeOffer)
        {
            action();
            return;
        }

        // A win marks the offer shown and returns without calling action.
        if (result == SessionResult.Won)
        {
            MarkOneTimeOfferShown();
            return;
        }

        using (var saver = _profile.GetSaver())
        {
            // Loss count works like the session count: with OneTimeOfferLostSessionCount 2, the
            // 2nd, 4th and 6th losses activate the offer.
            saver.Set(ref _gameStatData.LosesCount, _gameStatData.LosesCount + 1);

            if (_gameStatData.LosesCount % _persistentData.OneTimeOfferLostSessionCount == 0)
                SetupOneTimeOffer(action);
            else
                action();
        }
    }

    public void ConsumeOneTimeOffer(ItemPack itemPack)
    {
        // The pack is granted only after the rewarding video succeeds; on failure an error popup
        // appears and the offer stays active.
        _profile.AdManager.ShowAdVideo(AdVideoType.RewardingVideo, () => ConsumeOneTimeOfferImpl(itemPack),
            () => ViewManager.View<PopUpUI>().showGeneralErrorPopUp());
    }

    public List<CarouselItem> GetCarouselItems(SessionResultInfo sessionResult)
    {
        var persistentData = _profile.PersistentData;
        // Country completion picks the post-country list, otherwise the post-level list.
        var carouselItems = sessionResult.CountryCompleted ? persistentData.PostCountryCarouselItems : persistentData.PostLevelCarouselItems;

        // Drops items the store cannot process and keeps at most the first nine.
        carouselItems = carouselItems.Where(item => _profile.Store.CanBeProcessed(item.Item)).Take(9).ToList();

        // A PremiumCandidate entry is a placeholder, replaced with a free unlock pack for the
        // first closed premium candidate.
        var premiumIndex = carouselItems.FindIndex(item => item.Item.IsCandidateItemPack && item.Item.Name == "PremiumCandidate");

        if (premiumIndex != -1)
        {
            var premiumCandidateName = _profile.CandidateManager.GetClosedPremiumCandidates()[0].Name;
            var itemPack = ItemPackFactory.UnlockCandidateSingleItemPack(premiumCandidateName, new Cost());
            carouselItems[premiumIndex] = new CarouselItem(itemPack, 1);
        }

        return carouselItems;
    }

    #endregion

    #region private methods

    private void ConsumeOneTimeOfferImpl(ItemPack itemPack)
    {
        // Grants the pack as a present, then clears the offer, saves and notifies listeners.
        _profile.Store.MakePresent(itemPack, false);
        OneTimeOfferShown = true;
        IsOneTimeOfferActive = false;
        SaveOneTimeOfferData();
        OneTimeOfferChanged?.Invoke();
    }

    public void MarkOneTimeOfferShown()
    {
        OneTimeOfferShown = true;
        SaveOneTimeOfferData();
    }

    private void ProcessPreStartOffer(Action action)
    {
        var adController = _adManager.CreateAdVideoController(AdVideoType.Video);
        var levelId = _levelManager.GetLastChosenLevel().Level.LevelId;

        // Listeners are told before the ad controller is shown.
        PreStartOfferRequested?.Invoke();

        // Success, skip and failure all end by running action, so the session starts whichever way
        // the ad ends.
        adController.AdVideoSucceed += () =>
        {
            _analytics.IntermediateAdVideoCompleted(levelId);
            action();
        };

        adController.AdVideoSkipped += () =>
        {
            _analytics.IntermediateAdVideoSkipped(levelId);
            action();
        };

        adController.AdVideoFailed += () =>
        {
            ViewManager.View<PopUpUI>().showGeneralErrorPopUp();
            action();
        };

        adController.Show();
    }

    private void SetupOneTimeOffer(Action action)
    {
        // The new state is saved before action runs, and listeners are told only after it returns.
        IsOneTimeOfferActive = true;
        OneTimeOfferShown = false;

        SaveOneTimeOfferData();
        action();

        OneTimeOfferChanged?.Invoke();
    }

    private void SaveOneTimeOfferData()
    {
        using (var saver = _profile.GetSaver())
        {
            // Both flags are written in one saver scope.
            saver.Set(ref _gameStatData.OneTimeOfferData.Active, IsOneTimeOfferActive);
            saver.Set(ref _gameStatData.OneTimeOfferData.Shown, OneTimeOfferShown);
        }
    }

    private void LoadOneTimeOfferData()
    {
        IsOneTimeOfferActive = _gameStatData.OneTimeOfferData.Active;
        OneTimeOfferShown = _gameStatData.OneTimeOfferData.Shown;
    }

    #endregion
}
