/*
 * Base for boosts: subclasses rely on the public fields being set before their hooks run, and all
 * three virtual hooks do nothing by default.
 */
using System;

public abstract class AbstractCorruptioner
{
    public ICikInfo CikInfo;
    public LevelSetting Settings;
    public SessionData Data;
    public ISessionController SessionController;
    public Action<IVoterController> VoterFix;
    public ITimer Timer;
    public float TimeMultiplier = 1;
    public int Priority = 1;

    public virtual void ApplyCorruptionScheme()
    {
    }

    public virtual void GoAway()
    {
    }

    public virtual void Update()
    {
    }
}
