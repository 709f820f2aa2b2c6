/*
 * Plays rounds through a test player profile and checks the outcomes: winning and losing a Mexico
 * level, spending a boost, boost buttons and toggles, cell views, mystery boxes, pausing, opening
 * the next country, grid points and particle release. Most tests start a round with StartLevel,
 * which chooses Nueto's first uncompleted Mexico level before the SessionManager starts it, so the
 * session exists only after that call. SessionCreated handlers are attached before StartLevel so
 * they see the new session's cells and waves. Views are built from plain GameObjects with the
 * names the scene uses, then one engine frame is run.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayingTests
{
    /// <summary>
    /// Chooses the candidate's first open level in Mexico and starts the round, as the level menu does.
    /// </summary>
    static ISession StartLevel(Profile profile)
    {
        // FirstIncompleted picks the level, so marking earlier levels completed makes this choose
        // a later one, as the Afghanistan test does with the last level.
        var country = profile.CandidateManager.GetCandidate("Nueto").GetCountry("Mexico");
        profile.LevelManager.ChooseLevel("Mexico", "Nueto", country.FirstIncompleted.LevelId);
        profile.SessionManager.Start();
        return profile.SessionManager.Session;
    }

    static IVoter[] VotersOnBoard(ISession session)
    {
        // OfType keeps only voter contents; empty cells and other contents such as mystery boxes
        // drop out.
        return session.CikInfo.Cells.Select(cell => cell.Content).OfType<IVoter>().ToArray();
    }

    [Fact]
    public void TappingEveryOwnVoterWinsMexicosFirstLevelAndCompletesIt()
    {
        var profile = TestGame.NewPlayer();
        var session = StartLevel(profile);
        // The chosen level's stat record is kept before play so its completion and score can be
        // checked after.
        var level = session.ChosenLevel.Level;

        TestGame.Play(profile.SessionManager, tapOwnVoters: true);

        var score = session.CikInfo.Statistics.Score;
        Assert.Equal(SessionState.Finished, profile.SessionManager.State);
        Assert.Equal(SessionResult.Won, session.Result);
        // The score may pass the level's WinVotersCount, so only the lower bound is checked.
        Assert.True(score >= level.Level.WinVotersCount);
        Assert.True(level.IsCompleted);
        // The same score is recorded on the level and in the profile's earned voices.
        Assert.Equal(score, level.Score);
        Assert.Equal(score, profile.GameStatData.EarnedVoices.IntValue);
    }

    [Fact]
    public void TappingNothingLosesWhenTheClockEnds()
    {
        var profile = TestGame.NewPlayer();
        var session = StartLevel(profile);

        TestGame.Play(profile.SessionManager, tapOwnVoters: false);

        // A lost round stays in LastChance, unlike the Finished state of a won one.
        Assert.Equal(SessionState.LastChance, profile.SessionManager.State);
        Assert.Equal(SessionResult.Lose, session.Result);
        // The clock runs the level time scaled as the waves are, so the last wave ends with it.
        Assert.Equal((uint)Session.ProcessLevelSettings(session.ChosenLevel.Level.Level).LevelTime, session.CikInfo.LevelDuration);
        // Both wave counters are at zero, so the waves ran out together with the clock.
        Assert.Equal(0, session.Wave.WavesLeft);
        Assert.Equal(0, session.Wave.TimeToNextWave);
        Assert.False(session.ChosenLevel.Level.IsCompleted);
    }

    [Fact]
    public void ABoostTakesOneFromTheCountAndItsCorruptionerTurnsARivalsVoterToOurs()
    {
        var profile = TestGame.NewPlayer();
        profile.BoostManager.ChooseBoost("BoostGoldBribeCIK");
        var session = StartLevel(profile);
        IVoter rival = null;
        // The round is stepped 100 units at a time until a voter of another candidate appears; the
        // state check ends the loop if the round stops first.
        while (rival == null && profile.SessionManager.State == SessionState.Started)
        {
            session.Update(100);
            rival = VotersOnBoard(session).FirstOrDefault(voter => voter.Candidate != session.CikInfo.OurCandidate);
        }

        // A non-null result means the boost was used; the update that follows gives its effect a
        // step to reach the rival voter.
        Assert.NotNull(session.ApplyCorruptioner("BoostGoldBribeCIK"));
        session.Update(20);

        // The count ends at zero, so the boost is spent, and nothing stays chosen.
        Assert.Equal(0, profile.BoostManager.AllBoosts.Single(boost => boost.Name == "BoostGoldBribeCIK").Count.IntValue);
        Assert.Empty(profile.BoostManager.ChosenBoost);
        Assert.Same(session.CikInfo.OurCandidate, rival.Candidate);
    }

    [Fact]
    public void ABoostButtonWaitsForItsReloadAndADestroyedViewNoLongerFollowsTheBoosts()
    {
        var profile = TestGame.NewPlayer();
        // One boost is supplied so its button can be clicked.
        profile.BoostManager.SupplyBoost("BoostGoldBribeCIK", 1);
        // The boost buttons of the game canvas, each with its reload fill, as the scene holds them.
        var buttons = profile.BoostManager.AllBoosts.ToDictionary(boost => boost.Name, boost =>
        {
            var button = new GameObject("GameCanvas" + boost.Name).AddComponent<Button>();
            new GameObject("FilledImage").AddComponent<Image>().transform.SetParent(button.transform);
            return button;
        });
        // This child image's fillAmount shows the button's reload.
        var fill = buttons["BoostGoldBribeCIK"].GetComponentInChildren<Image>();
        // The profile is set on Game.instance before the view's first frame; the session is set
        // only after that frame, once StartLevel has built it.
        Game.instance._profile = profile;
        ViewManager.instance.CreateView<TutorialUI>(true);
        var view = new GameObject("GameCanvasBoosts").AddComponent<InGameBoostsViewScript>();
        EngineLoop.RunFrame(0.02f);
        Game.instance._session = StartLevel(profile);

        buttons["BoostGoldBribeCIK"].onClick.Invoke();

        // Right after the click the button is disabled and its fill is full, so the reload has
        // just begun.
        Assert.False(buttons["BoostGoldBribeCIK"].enabled);
        Assert.Equal(1, fill.fillAmount);

        Object.Destroy(view.gameObject);
        // Supplying the boost after the view is destroyed leaves the button disabled, since no
        // destroyed view reacts any more.
        profile.BoostManager.SupplyBoost("BoostGoldBribeCIK", 1);
        Assert.False(buttons["BoostGoldBribeCIK"].enabled);
    }

    [Fact]
    public void BoostTogglesFollowTheChosenBoostsUntilTheirViewIsDestroyed()
    {
        var profile = TestGame.NewProfile();
        // Resources are loaded before the view is built from its prefab.
        ResourceManager.Instance.LoadResources();
        var view = new GameObject("Boosts").AddComponent<BoostsViewScript>();
        view.BoostsPanel = new GameObject("BoostsPanel");
        view.BoostPrefab = new GameObject("BoostPrefab");
        // The prefab's Toggle uses the prefab's own Image as its image.
        view.BoostPrefab.AddComponent<Toggle>().image = view.BoostPrefab.AddComponent<Image>();
        EngineLoop.RunFrame(0.02f);
        view.BoostSetup(profile);
        // The first toggle in the panel is taken to stand for AllBoosts[0].
        var toggle = view.BoostsPanel.GetComponentsInChildren<Toggle>()[0];

        profile.BoostManager.ChooseBoost(profile.BoostManager.AllBoosts[0].Name);
        Assert.True(toggle.isOn);

        Object.Destroy(view.gameObject);
        // Resetting the boost after the view is gone leaves the toggle on, so nothing still
        // updates it.
        profile.BoostManager.ResetBoost(profile.BoostManager.AllBoosts[0].Name);
        Assert.True(toggle.isOn);
    }

    [Fact]
    public void ACellShowsItsVoterOnlyUntilTheVoterLeaves()
    {
        var profile = TestGame.NewPlayer();
        ResourceManager.Instance.LoadResources();
        var views = new Dictionary<ICell, CellView>();
        profile.SessionManager.SessionCreated += created =>
        {
            foreach (var cell in created.CikInfo.Cells)
            {
                // The board cell as the scene holds it: its content image and count text.
                var cellObject = new GameObject(cell.Name);
                new GameObject("ContentImage").AddComponent<Image>().transform.SetParent(cellObject.transform);
                new GameObject("ContentCountText").AddComponent<TextMeshProUGUI>().transform.SetParent(cellObject.transform);
                // Each cell of the new session gets a view, keyed by the cell, before any voter is
                // checked.
                views[cell] = new CellView(cell);
            }
        };
        var session = StartLevel(profile);
        var voterCell = session.CikInfo.Cells.First(cell => cell.Content is IVoterController);
        var voter = (IVoterController)voterCell.Content;
        // At first the cell shows the name of its voter's candidate.
        Assert.True(views[voterCell].IsCellHasValue(voter.Candidate.Name));

        ((ICellController)voterCell).ResetContent();
        // The cell's content was reset just above, so this change of the voter's side must not
        // show in the cell's view.
        voter.ChangeCandidate(session.CikInfo.OurCandidate);

        Assert.False(views[voterCell].IsCellHasValue(session.CikInfo.OurCandidate.Name));
    }

    [Fact]
    public void AMysteryBoxsContentIsAppliedToTheRound()
    {
        var profile = TestGame.NewPlayer();
        // When wave contents are about to be generated, one OwnCandidate mystery box worth 5 is
        // added.
        profile.SessionManager.SessionCreated += created => created.Wave.WaveContentGoingToGenerate +=
            generator => generator.AddMysteryBox(0, MysteryBoxContent.OwnCandidate, 5, "OwnCandidate");
        var session = StartLevel(profile);

        // Single also checks that exactly one box is on the board.
        var box = session.CikInfo.Cells.Select(cell => cell.Content).OfType<IMysteryBox>().Single();
        box.Apply();

        // Applying the box adds its 5 to the score and takes the box off the board.
        Assert.Equal(5, session.CikInfo.Statistics.Score);
        Assert.DoesNotContain(box, session.CikInfo.Cells.Select(cell => cell.Content));
    }

    [Fact]
    public void PauseStopsTheClockAndResumeLetsItGoOn()
    {
        var profile = TestGame.NewPlayer();
        var session = StartLevel(profile);
        session.Update(1000);

        profile.SessionManager.Pause();
        session.Update(1000);
        Assert.Equal(SessionState.Paused, profile.SessionManager.State);
        // The paused update leaves the timer at 1000.
        Assert.Equal(1000u, session.MainTimer.Time);

        profile.SessionManager.Resume();
        session.Update(1000);
        Assert.Equal(SessionState.Started, profile.SessionManager.State);
        // After resuming, the next 1000 count again, giving 2000.
        Assert.Equal(2000u, session.MainTimer.Time);
    }

    [Fact]
    public void WinningMexicosLastLevelOpensAfghanistan()
    {
        var profile = TestGame.NewPlayer();
        var country = profile.CandidateManager.GetCandidate("Nueto").GetCountry("Mexico");
        // All but the last Mexico level are marked completed, so StartLevel picks the last one.
        country.LevelStats.Take(country.LevelStats.Count - 1).ToList().ForEach(level => level.IsCompleted = true);
        CountrySetting opened = null;
        profile.SessionManager.NewCountryOpened += (next, candidate) => opened = next;
        // A native candidate of Afghanistan that is open by default comes with it.
        profile.PersistentData.Candidates.Find(candidate => candidate.Name == "Gala").IsOpenedByDefault = true;
        StartLevel(profile);

        TestGame.Play(profile.SessionManager, tapOwnVoters: true);

        Assert.True(country.Completed);
        Assert.Equal("Afghanistan", opened.Name);
        // The opened countries are listed in order: Mexico first, then Afghanistan.
        Assert.Equal(new[] { "Mexico", "Afghanistan" }, profile.GameStatData.OpenedCountries);
        Assert.True(profile.CandidateManager.CanCandidatePlayInCountry("Gala", "Afghanistan"));
    }

    [Fact]
    public void SkippedCellsAreNumberedRowByRowOnAGridWiderThanItIsHigh()
    {
        // The three skipped cells 4, 5 and 6 each give one point, and they all share the first
        // point's y, so they lie on one row.
        var points = LevelCreator.CreateLevelPoints(2, 3, new[] { 4, 5, 6 });

        Assert.Equal(3, points.Count);
        Assert.All(points, point => Assert.Equal(points[0].y, point.y));
    }

    [Fact]
    public void ParticlesPlayedOnTheBoardAreGoneOnceReleased()
    {
        TestGame.NewProfile();
        ResourceManager.Instance.LoadResources();
        // The prefab holds its particle system, as the game's does.
        ResourceManager.Instance.GetPrefab("ParticleSystemPositive").AddComponent<ParticleSystem>();
        var particles = StaticSingleton<ParticlePlayer>.Instance;
        particles.PlayParticles(ParticleType.Positive, 10, 20);
        // Playing one Positive effect leaves exactly one ParticleSystem in the scene, the one from
        // the prefab.
        var played = Object.FindObjectsOfType<ParticleSystem>().Single().gameObject;

        particles.ReleaseAll();

        // Unity's == reports a destroyed object as null, so this checks the effect's object was
        // destroyed once released.
        Assert.True(played == null);
    }
}
