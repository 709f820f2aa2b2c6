using System.Collections.Generic;

/// <summary>
/// Lets a wave shape its content before it is generated.
/// </summary>
public interface IWaveGeneratorController
{
    int WaveCount { get; }
    int OurVoterCount { get; set; }

    bool IsWaveFull(int waveIdx);
    bool IsWaveFullOfVoters(int waveIdx);
    void ResetVoters(int waveIdx);
    void SetStartWaveForMysteryBox(int waveIdx);
    void AddMysteryBox(int waveIdx, MysteryBoxContent content, int value, string name);
    void SetMinimalWaveCapacity(int waveIdx, int capacity);
    void AddVoterToWave(int waveIdx, ICandidate candidate);
    void AddOurVoterToWave(int waveIdx);
    void AddRandomAlienVoterToWave(int waveIdx);
    void AddRandomVoterToWave(int waveIdx, IList<ICandidate> candidates);
}
