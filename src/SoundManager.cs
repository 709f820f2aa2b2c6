/*
 * Plays one-shot sound effects and looped background music through two scene AudioSources. The
 * music source also carries an echo filter, which is used during fade-outs. Mute state follows the
 * saved AllowSounds and AllowMusic flags. Fades run on a game timer that lowers volume step by
 * step, and a finishing callback stops or mutes the source. Purchase and session-finish events
 * from the profile trigger their own sounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Random = UnityEngine.Random;

public class SoundManager : ISoundManager
{
    #region fields

    private readonly Profile _profile;
    private readonly Game _ingame;

    private readonly AudioSource _soundSource;
    private readonly AudioSource _musicSource;
    private readonly AudioEchoFilter _musicEchoFilter;

    /// <summary>
    /// Non-null while a mute fade is running, which MuteMusic reports as already muted.
    /// </summary>
    private ITimer _musicMutingTimer;
    /// <summary>
    /// Set during a soft stop; PlayMusic and an immediate stop dispose it so the fade cannot keep
    /// lowering the volume.
    /// </summary>
    private ITimer _musicStoppingTimer;

    private readonly ResourceManager _resourceManager;

    private bool _allowSounds;
    private bool _allowMusic;

    private const string MenuMusicName = "Menu_music";
    private const string LastChanceMusicName = "Last_chance_music";
    private const string SessionMusicPattern = "Music_Round";

    #endregion

    #region constructors

    public SoundManager(Profile profile)
    {
        _profile = profile;
        _ingame = Game.instance;
        _resourceManager = ResourceManager.Instance;

        // Effects always play at full volume; only music volume is faded.
        _soundSource = GameObjectCache.Find("ShortAudioSource").GetComponent<AudioSource>();
        _soundSource.volume = 1;

        var backgroundSource = GameObjectCache.Find("BackgroungAudioSource");
        _musicSource = backgroundSource.GetComponent<AudioSource>();
        _musicSource.mute = false;
        _musicSource.loop = true;
        // The echo filter is added at runtime, then switched off straight away so music plays dry
        // until a soft stop.
        _musicEchoFilter = backgroundSource.AddComponent<AudioEchoFilter>();

        DisableMusicEcho();
        SetupEvents();

        // Assigning through the properties applies the saved mute state and writes the same values
        // back to the profile.
        AllowSounds = _profile.GameStatData.IsSoundsAllowed;
        AllowMusic = _profile.GameStatData.IsMusicAllowed;
    }

    #endregion
    #region properties

    public bool AllowSounds
    {
        get => _allowSounds;
        set
        {
            _allowSounds = value;
            // Forced, because _allowSounds has just changed and a disallowed channel must still
            // accept the new mute state.
            SetSoundMute(!value, true);
            using (var saver = _profile.GetSaver())
                saver.Save(ref _profile.GameStatData.IsSoundsAllowed, value);
        }
    }

    public bool AllowMusic
    {
        get => _allowMusic;
        set
        {
            _allowMusic = value;
            SetMusicMute(!value, true);
            using (var saver = _profile.GetSaver())
                saver.Save(ref _profile.GameStatData.IsMusicAllowed, value);
        }
    }

    public bool Mute
    {
        // True only when both effects and music are muted.
        get => _soundSource.mute &&_musicSource.mute;
        set { SetMute(value); }
    }

    /// <summary>
    /// Without force, the call is ignored while sounds are disallowed, so a global Mute(false)
    /// cannot unmute a channel the player switched off.
    /// </summary>
    private void SetSoundMute(bool value, bool force = false)
    {
        if (!_allowSounds && !force)
            return;

        _soundSource.mute = value;
    }

    private void SetMusicMute(bool value, bool force = false)
    {
        if (!_allowMusic && !force)
            return;

        _musicSource.mute = value;
    }

    private void SetMute(bool value, bool force = false)
    {
        SetSoundMute(value, force);
        SetMusicMute(value, force);
    }

    public bool MuteMusic
    {
        get => _musicMutingTimer != null || _musicSource.mute;
        set
        {
            MuteMusicImpl(value);
        }
    }

    /// <summary>
    /// Muting fades the music out over 500 ms and then mutes it. Unmuting cancels any running fade
    /// and unmutes at once. Nothing happens while music is disallowed or when the state already
    /// matches.
    /// </summary>
    private void MuteMusicImpl(bool mute)
    {
        if (mute == MuteMusic || !_allowMusic)
            return;

        if (!mute)
        {
            if (_musicMutingTimer != null)
                _musicMutingTimer.Dispose();

            _musicSource.mute = false;
            return;
        }

        // The volume is captured here and restored after the fade, so a later unmute plays at the
        // old level rather than at zero.
        var currentVolume = _musicSource.volume;
        _musicMutingTimer = MusicFadingEffect(500, () =>
        {
            _musicSource.volume = currentVolume;
            _musicSource.mute = true;
            _musicMutingTimer = null;
        });
    }

    public bool Pause
    {
        set
        {
            // Pausing is skipped when nothing is playing; unpausing is always passed on.
            if (value && !_musicSource.isPlaying) return;

            if (value)
                _musicSource.Pause();
            else
                _musicSource.UnPause();
        }
    }

    #endregion
    #region public methods

    public void StopAll()
    {
        _soundSource.Stop();
        StopMusic(true);
    }

    public void PlayMusic(MusicType type)
    {
        switch (type)
        {
            case MusicType.Menu:
                PlayMusic(MenuMusicName);
                break;
            case MusicType.LastChance:
                PlayMusic(LastChanceMusicName);
                break;
            default:
                // Session music is any available clip whose name starts with the session pattern,
                // chosen at random; the int overload of Random.Range excludes the upper bound, so
                // every index is valid.
                var availableMusic = _resourceManager.GetAvailableSounds()
                    .Where(sound => sound.StartsWith(SessionMusicPattern))
                    .ToList();

                var index = Random.Range(0, availableMusic.Count);
                PlayMusic(availableMusic[index]);
                break;
        }
    }

    public void StopMusic(bool immediately = false)
    {
        // A soft stop fades out over 1500 ms, while immediately passes 0 and stops the track at
        // once.
        SoftMusicStop(immediately ? 0 : 1500);
    }

    public void PlaySound(SoundType type)
    {
        // Enum names become file names, for example ButtonPress becomes Button_press_sound.
        var name = Enum.GetName(typeof(SoundType), type);
        var fileName = ConvertStringToUnderscored(name) + "_sound";
        PlaySound(fileName);
    }

    #endregion
    #region private methods

    private void SetupEvents()
    {
        // Only successful purchases make a sound, and goodwill purchases get their own sound.
        _profile.Store.Purchased += (pack, result, currency) =>
        {
            if (result != PurchaseResult.Success)
                return;

            PlaySound(currency == Currency.Goodwill ? SoundType.GoodwillPurchasing : SoundType.Purchasing);
        };

        _profile.SessionManager.SessionFinished += (session, reward) =>
        {
            // Music is cut at once so the win or lose clip, played on the effects source, is heard
            // alone.
            StopMusic(true);
            PlaySound(reward.SessionResult.Result == SessionResult.Won
                ? SoundType.WinGameMusic
                : SoundType.LoseGameMusic);
        };
    }

    /// <summary>
    /// Starts a new underscore-separated chunk at each uppercase letter and lowercases every
    /// uppercase letter except the first. For MeGood, M opens chunk one and is kept, G opens chunk
    /// two and becomes g, which gives Me_good. The input must begin with an uppercase letter, as
    /// all SoundType names do.
    /// </summary>
    private string ConvertStringToUnderscored(string str)
    {
        var items = new List<StringBuilder>();

        foreach (var c in str)
        {
            if (char.IsUpper(c))
            {
                items.Add(new StringBuilder());
                if (items.Count > 1)
                {
                    items.Last().Append(char.ToLower(c));
                    continue;
                }
            }
            items.Last().Append(c);
        }

        return string.Join("_", items.Select(builder => builder.ToString()).ToArray());
    }

    private void SoftMusicStop(int ms)
    {
        // A stopped source has nothing to fade, so no timer or echo is started.
        if (!_musicSource.isPlaying) return;

        if (ms == 0)
        {
            // Ends a running fade-out too, so its completion turns the echo off.
            if (_musicStoppingTimer != null) _musicStoppingTimer.Dispose();
            _musicSource.Stop();
            return;
        }

        // Echo is switched on for the fade-out and turned off again by the completion callback.
        EnableMusicEcho();
        _musicStoppingTimer = MusicFadingEffect(ms, () =>
        {
            _musicSource.Stop();
            DisableMusicEcho();
            _musicStoppingTimer = null;
        });
    }

    /// <summary>
    /// Ticks every ms/10 milliseconds and removes a tenth of the starting volume per tick. For
    /// example, 1500 ms at volume 0.75 gives a 150 ms timer and a delta of 0.075, so the volume
    /// reaches zero after about ten ticks. onFullFade is attached to the timer's Stopped event.
    /// </summary>
    private ITimer MusicFadingEffect(int ms, Action onFullFade)
    {
        var timerTime = (uint)(ms / 10);
        var delta = _musicSource.volume / 10;

        var fadingTimer = _ingame.GameTimerService.CreateTimer(timerTime);
        fadingTimer.Expired += _ => FadeMusicStep(delta, fadingTimer);
        fadingTimer.Stopped += onFullFade;
        fadingTimer.Running = true;
        fadingTimer.Reusable = true;

        return fadingTimer;
    }

    private void PlaySound(string name)
    {
        var clip = _resourceManager.GetSound(name);
        // A clip that cannot be found is skipped silently.
        if (clip == null) return;

        _soundSource.PlayOneShot(clip);
    }

    private void PlayMusic(string countryName, string name)
    {
        PlayMusic(_resourceManager.GetSpecificSound(countryName, name));
    }

    private void PlayMusic(string name)
    {
        PlayMusic(_resourceManager.GetSound(name));
    }

    private void PlayMusic(AudioClip clip)
    {
        if (clip == null) return;
        // Cancels a fade-out still running from the previous track so it cannot lower the new one.
        if (_musicStoppingTimer != null) _musicStoppingTimer.Dispose();

        _musicSource.Stop();
        // Resets the volume, because a finished fade leaves it at zero.
        _musicSource.volume = 0.75f;
        _musicSource.clip = clip;
        _musicSource.Play();
    }

    private void EnableMusicEcho()
    {
        _musicEchoFilter.enabled = true;
        _musicEchoFilter.delay = 500;
        _musicEchoFilter.decayRatio = 0.5f;
    }

    private void DisableMusicEcho()
    {
        _musicEchoFilter.enabled = false;
        _musicEchoFilter.delay = 0;
        _musicEchoFilter.decayRatio = 0;
    }

    private void FadeMusicStep(float delta, ITimer timer)
    {
        // A paused or stopped source keeps its volume, so the fade holds until playback resumes.
        if (!_musicSource.isPlaying) return;

        _musicSource.volume = Math.Max(0, _musicSource.volume - delta);

        // At zero the timer stops repeating, which ends the fade.
        if (_musicSource.volume == 0)
            timer.Reusable = false;
    }

    #endregion
}
