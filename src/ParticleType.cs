/// <summary>
/// Particle effects. The prefab name is "ParticleSystem" + the member name.
/// </summary>
public enum ParticleType
{
    Positive,
    Negative,
    Voice,
    SpeedUp,
    SpeedDown
}
