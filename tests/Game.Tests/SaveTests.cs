/*
 * Checks persistence through PlayerPrefs: progress from a won round, a spent boost and a sound
 * setting reappear in a profile built over new storage; a change made through a saver is written
 * only once a frame runs; and the saved text is encrypted.
 */
using System;
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Fact]
    public void ProgressMadeInTheGameIsThereAgainInANewProfile()
    {
        var profile = TestGame.NewPlayer();
        TestGame.FinishRound(profile, TestGame.WinVotersCount(profile));
        profile.BoostManager.ConsumeBoost("BoostGoldBribeCIK");
        profile.SoundManager.AllowSounds = false;
        // One frame lets the deferred save write to PlayerPrefs before the new storage reads it.
        TestGame.RunFrames(1);

        // A second Profile over a new DataStorage reads back only what was saved.
        var loaded = new Profile(new DataStorage());

        Assert.True(loaded.CandidateManager.CanCandidatePlayInCountry("Nueto", "Mexico"));
        Assert.True(loaded.LevelManager.GetChosenLevelByCandidate("Nueto").Country.LevelStats[0].IsCompleted);
        Assert.Equal(profile.AccountManager.Voices, loaded.AccountManager.Voices);
        Assert.Equal(0, loaded.BoostManager.AllBoosts.Find(boost => boost.Name == "BoostGoldBribeCIK").Count.IntValue);
        Assert.False(loaded.SoundManager.AllowSounds);
    }

    [Fact]
    public void SaverChangeReachesPlayerPrefsOnlyAfterTheDeferredSave()
    {
        var profile = TestGame.NewProfile();
        var before = PlayerPrefs.GetString("GameStatData_Crypted");

        using (var saver = profile.GetSaver())
        {
            // Disposing the saver schedules the write rather than doing it, so PlayerPrefs still
            // holds the earlier text straight after the block.
            saver.Set(ref profile.GameStatData.SessionCount, 7);
        }
        Assert.Equal(before, PlayerPrefs.GetString("GameStatData_Crypted"));

        TestGame.RunFrames(1);
        Assert.Equal(7, new DataStorage().Load().GameStatData.SessionCount);
    }

    [Fact]
    public void SavedDataIsNotPlainJsonAndAWrongPasswordDoesNotReadIt()
    {
        var profile = TestGame.NewProfile();
        profile.SaveGameStatData();
        var saved = PlayerPrefs.GetString("GameStatData_Crypted");

        Assert.DoesNotContain("SessionCount", saved);
        // Only the configured password turns the text back into JSON; with another password the
        // decrypted text does not parse.
        Assert.Contains("SessionCount", Aes.Decrypt(saved, "ENCRYPTION_PASSWORD_PLACEHOLDER"));
        Assert.ThrowsAny<Exception>(() => JsonUtility.FromJson<GameStatData>(Aes.Decrypt(saved, "another password")));
    }
}
