/*
 * Exercises what follows the end of a round: the last-chance draw after a loss, both taken and
 * cancelled; how the post-level carousel grid lays out its two paths; the one-time offer that
 * opens after a counted number of losses; the randomizer's range; the carousel items after a first
 * win and the win screen built from them; and the info pop-up shown after a reward pop-up closed
 * at once. Each test starts from a new profile or player, hooks the session events it needs, then
 * drives the round.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class RewardsTests
{
    /// <summary>
    /// Starts a round and runs it until it leaves the Started state; no own voters are tapped, so
    /// the round is not won.
    /// </summary>
    static void LoseRound(Profile profile)
    {
        profile.SessionManager.Start();
        TestGame.Play(profile.SessionManager, tapOwnVoters: false);
    }

    [Fact]
    public void LostRoundBringsLastChanceWhoseFirstItemWinsTheLevel()
    {
        var profile = TestGame.NewPlayer();
        ILastChanceReward lastChance = null;
        IAdReward reward = null;
        // The handlers only capture what each event fired with; the asserts read these captures.
        profile.SessionManager.LastChanceActivated += (session, item) => lastChance = item;
        profile.SessionManager.SessionFinished += (session, result) => reward = result;

        LoseRound(profile);
        // While last chance is open the loss has not finished the session, so SessionFinished has
        // not fired and reward is still null.
        Assert.Equal(SessionState.LastChance, profile.SessionManager.State);
        Assert.Null(reward);

        // On a new player the first item drawn is InstantWin.
        var item = lastChance.GetItem();
        Assert.Equal(LastChanceItem.InstantWin, item);
        // Applying the item finishes the session as a win, which is what fires SessionFinished and
        // fills reward.
        lastChance.ApplyItem(item);

        Assert.Equal(SessionResult.Won, reward.SessionResult.Result);
        Assert.True(reward.SessionResult.LevelCompleted);
        Assert.True(profile.LevelManager.GetLastChosenLevel().Level.IsCompleted);
        // The win refills the draw with a new set that holds one InstantWin.
        Assert.Equal(profile.PersistentData.VeryLastChanceSetSize, profile.GameStatData.LastChanceContent.Count);
        Assert.Single(profile.GameStatData.LastChanceContent, LastChanceItem.InstantWin);
    }

    [Fact]
    public void CancelledLastChanceLeavesTheRoundLost()
    {
        var profile = TestGame.NewPlayer();
        IAdReward reward = null;
        // Cancelling inside the handler closes last chance straight away, so the session is
        // already finished and lost when LoseRound returns.
        profile.SessionManager.LastChanceActivated += (session, lastChance) => lastChance.Cancel();
        profile.SessionManager.SessionFinished += (session, result) => reward = result;

        LoseRound(profile);

        Assert.Equal(SessionState.Finished, profile.SessionManager.State);
        Assert.Equal(SessionResult.Lose, reward.SessionResult.Result);
        Assert.False(profile.LevelManager.GetLastChosenLevel().Level.IsCompleted);
    }

    [Fact]
    public void CarouselPathsStartOnDifferentCellsAndEndOnTheirTargets()
    {
        var profile = TestGame.NewProfile();
        var items = profile.PersistentData.PostLevelCarouselItems;
        var placed = new List<CarouselItem>();
        // items[3] and items[0] are the cells that path 1 and path 2 must end on.
        var grid = new ItemsGrid<CarouselItem>(items, true) { TargetElement1 = items[3], TargetElement2 = items[0] };
        grid.ElementSet += (item, row, col) => placed.Add(item);

        grid.Generate(2500, 50, 15);

        // Path 2 must start neither on path 1's start nor on path 1's end.
        Assert.NotEqual(grid.Path1[0].Point, grid.Path2[0].Point);
        Assert.NotEqual(grid.Path1.Last().Point, grid.Path2[0].Point);
        Assert.Same(items[3], grid.Path1.Last().Element);
        Assert.Same(items[0], grid.Path2.Last().Element);
        // ElementSet fires once per placed cell: nine placements whose set equals the items means
        // no item is left out of the grid.
        Assert.True(placed.ToHashSet().SetEquals(items) && placed.Count == 9);
    }

    [Fact]
    public void OneTimeOfferFollowsCountedLossesAndIsPresentedAfterTheVideo()
    {
        var profile = TestGame.NewPlayer();
        var offers = profile.SuddenRewardManager;
        profile.SessionManager.LastChanceActivated += (session, lastChance) => lastChance.Cancel();
        // As the game joins them when a round finishes.
        profile.SessionManager.SessionFinished += (session, reward) => offers.FinishSessionRequest(reward.SessionResult.Result, () => { });

        // Runs OneTimeOfferLostSessionCount - 1 losses; with a count of 3, losses 1 and 2 leave
        // the offer closed and the third loss, below, opens it.
        for (var loss = 1; loss < profile.PersistentData.OneTimeOfferLostSessionCount; loss++)
        {
            LoseRound(profile);
            Assert.False(offers.IsOneTimeOfferActive);
        }
        LoseRound(profile);
        Assert.True(offers.IsOneTimeOfferActive);
        // Active but not yet shown: consuming the offer is what marks it shown.
        Assert.False(offers.OneTimeOfferShown);
        Assert.Equal(profile.PersistentData.OneTimeOfferLostSessionCount, profile.GameStatData.LosesCount);

        var voices = profile.AccountManager.Voices;
        // Consuming the pack credits its voices to the account and closes the offer.
        offers.ConsumeOneTimeOffer(profile.PersistentData.OneTimeOfferItemPack);

        Assert.Equal(voices + profile.PersistentData.OneTimeOfferItemPack.Voices, profile.AccountManager.Voices);
        Assert.False(offers.IsOneTimeOfferActive);
        Assert.True(offers.OneTimeOfferShown);

        // With offers off, the round's flow goes on at once.
        profile.PersistentData.EnableOneTimeOffer = false;
        var goneOn = false;
        offers.FinishSessionRequest(SessionResult.Lose, () => goneOn = true);
        Assert.True(goneOn);
    }

    [Fact]
    public void WeightedPicksDrawEveryValueOfTheirRangeAndNoOther()
    {
        // Sixty draws from RandomRange(5, 8); the test requires that exactly 5, 6 and 7 appear, so
        // the upper bound is excluded and every lower value gets picked.
        var drawn = Enumerable.Range(0, 60).Select(_ => StaticSingleton<Randomizer>.Instance.RandomRange(5, 8)).ToList();

        Assert.Equal(new[] { 5, 6, 7 }, drawn.Distinct().OrderBy(value => value));
    }

    [Fact]
    public void CarouselAfterFirstWinHoldsTheLevelItemsTheStoreCanProcess()
    {
        var profile = TestGame.NewPlayer();
        IAdReward reward = null;
        profile.SessionManager.SessionFinished += (session, result) => reward = result;
        // A score equal to the level's win count finishes the round as a win for a fresh player.
        TestGame.FinishRound(profile, TestGame.WinVotersCount(profile));

        var items = profile.SuddenRewardManager.GetCarouselItems(reward.SessionResult);

        Assert.True(reward.SessionResult.LevelCompleted);
        // On the first completion of a level the carousel offers exactly the configured post-level
        // items.
        Assert.Equal(profile.PersistentData.PostLevelCarouselItems, items);
        Assert.All(items, item => Assert.True(profile.Store.CanBeProcessed(item.Item)));

        // The win screen's carousel is built before the engine starts it; starting keeps what was built.
        ResourceManager.Instance.LoadResources();
        var carousel = new GameObject("RandomPanel").AddComponent<RandomBoxRewards>();
        carousel.column = 3;
        carousel.GenerateThePaths(items, reward);
        var place = GameObject.Find("GameObjMysteryPlace");
        // Single requires exactly one child under GameObjMysteryPlace besides the place itself.
        var mysteryReward = place.GetComponentsInChildren<Transform>().Single(child => child.gameObject != place).gameObject;
        EngineLoop.RunFrame(0.02f);
        // Unity's overloaded != reports a destroyed object as null, so this checks that the first
        // frame did not destroy what GenerateThePaths placed.
        Assert.True(mysteryReward != null);
    }

    [Fact]
    public void InfoPopUpsAfterAnInstantlyClosedRewardShowTheInfoPanel()
    {
        var profile = TestGame.NewPlayer();
        ResourceManager.Instance.LoadResources();
        var info = new GameObject("PopUpInfoBakgroundImage");
        var rewardPanel = new GameObject("PopUpRewardBakgroundImage");
        ViewManager.instance.CreateView<PopUpUI>(true);
        var popUp = ViewManager.View<PopUpUI>();
        // Flagged for boosts and voices, it holds neither, so it has no rows to fly from.
        var nothing = new ItemPack { Name = "Nothing", ItemType = ItemType.Boost | ItemType.Voices };

        // Closing the reward pop-up at once must not stop the following ShowPopUp from switching
        // to the info panel and hiding the reward panel.
        popUp.ShowRewardPopUpEx(nothing, null, andClose: true);
        popUp.ShowPopUp(profile.BoostManager.AllBoosts[0], null);
        Assert.True(info.activeInHierarchy);
        Assert.False(rewardPanel.activeInHierarchy);

        HelperUI.ClosePopUp();
        // Second case: after another instantly closed reward pop-up, a plain ShowRewardPopUp for a
        // pack with no rows still leaves the info panel showing, headed by the reward text.
        popUp.ShowRewardPopUpEx(nothing, null, andClose: true);
        popUp.ShowRewardPopUp(nothing, null);
        Assert.True(info.activeInHierarchy);
        Assert.Equal(profile.LocalizationManager.GetLocalizedString("CountryVictoryWindow.Reward"),
            GameObject.Find("PopUpHeaderText").GetComponent<TextMeshProUGUI>().text);
    }
}
