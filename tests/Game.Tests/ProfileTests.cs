/*
 * Checks a freshly reset install two ways: the starting state a new profile carries (one opened
 * country, a 1000-voice balance, one of each configured boost), and that the level editor's
 * previous-level button writes its edited fields into the shown level before switching to the
 * level before it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProfileTests
{
    [Fact]
    public void NewProfileHasMexicoOpenThousandVoicesAndOneOfEachBoost()
    {
        var profile = TestGame.NewProfile();

        Assert.Equal(new[] { "Mexico" }, profile.GameStatData.OpenedCountries);
        Assert.Equal(1000, profile.AccountManager.Voices);
        // Names are compared in order, so the boost manager must list its boosts in the same order
        // the persistent data defines them.
        Assert.Equal(profile.PersistentData.Boosts.Select(boost => boost.Name), profile.BoostManager.AllBoosts.Select(boost => boost.Name));
        Assert.All(profile.BoostManager.AllBoosts, boost => Assert.Equal(1, boost.Count.IntValue));
    }

    [Fact]
    public void LevelEditorsPreviousButtonSavesTheShownLevelThenShowsThePreviousOne()
    {
        var profile = TestGame.NewProfile();
        // Resources are loaded first so the cell prefab fetched a few lines below comes back from
        // them.
        ResourceManager.Instance.LoadResources();
        // The editor's fields as the scene holds them, each with its text.
        var fields = new[] { "WinVotersCount", "CandidateCount", "ActiveCells", "LevelTime", "VoterLifeTime", "IntervalLifeDecrement",
            "DeltaLifeDecrement", "OurVoterCount", "AdditionalRandomVoters", "MinVoterLifeTime", "VoterLifeTimeDelta" }
            .ToDictionary(name => name, name =>
            {
                var field = new GameObject(name).AddComponent<InputField>();
                field.textComponent = new GameObject(name + "Text").AddComponent<Text>();
                return field;
            });
        // The board cell prefab holds its content image, as the game's does.
        new GameObject("ContentImage").AddComponent<Image>().transform.SetParent(ResourceManager.Instance.GetPrefab("GameCellPrefab").transform);
        // The test's profile is placed on Game before Settings is initialized, so the editor works
        // on this profile.
        Game.instance._profile = profile;
        Settings.instance.initialize();
        // Opening on level index 1 leaves index 0 for the previous button to move to.
        Settings.instance.OpenSettingsView(1);

        fields["WinVotersCount"].text = "77";
        GameObject.Find("PrevLevel").GetComponent<Button>().onClick.Invoke();

        // Trace: the field showed level 1; typing 77 and pressing previous stores 77 into
        // Levels[1], moves CurrentLevel to 0 and refills the field from Levels[0].
        Assert.Equal(77, profile.PersistentData.Levels[1].WinVotersCount);
        Assert.Equal(0, Settings.instance.CurrentLevel);
        Assert.Equal(profile.PersistentData.Levels[0].WinVotersCount.ToString(), fields["WinVotersCount"].text);
    }
}
