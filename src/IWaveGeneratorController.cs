/// <summary>
/// Lets a wave shape its content before it is generated.
/// </summary>
public interface IWaveGeneratorController
{
	void SetMinimalWaveCapacity(int waveIdx, int capacity);
	void ResetVoters(int waveIdx);
	void AddOurVoterToWave(int waveIdx);
	void AddRandomAlienVoterToWave(int waveIdx);
	void SetStartWaveForMysteryBox(int waveIdx);
	void AddMysteryBox(int waveIdx, MysteryBoxContent content, int value, string name);
}
