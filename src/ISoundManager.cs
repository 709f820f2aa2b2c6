/// <summary>
/// Sound and music switches, a write-only Pause, and calls to play or stop music and sounds.
/// </summary>
public interface ISoundManager
{
	bool AllowSounds { get; set; }

	bool AllowMusic { get; set; }

	bool Mute { get; set; }

	bool MuteMusic { get; set; }

	bool Pause { set; }

	void PlayMusic(MusicType type);

	void StopMusic(bool immediately = false);

	void PlaySound(SoundType type);

	void StopAll();
}
