/*
 * Drives one timed effect. Each Update adds the frame time, turns it into progress from 0 to 1 and
 * passes that with the target to a caller-supplied function, calling the finish callback once
 * progress reaches 1.
 */
using System;
using UnityEngine;

public class SimpleEffect
{
    private bool IsFinished;
    private Action<GameObject, float> Function;
    private float Duration;
    private float Spend;
    private float Progress;
    private GameObject Target;
    private Action FinishCallback;
    private string Name;


    public SimpleEffect(GameObject obj, float duration, Action<GameObject, float> function, Action finishCallback)
    {
        Target = obj;
        Duration = duration;
        Spend = 0;
        Progress = 0;
        Function = function;
        FinishCallback = finishCallback;
    }

    public static void SimpleMove(GameObject obj, float progress, Vector2 start, Vector2 mainMove, Vector2 arcMove)
    {
        // Linear move from start by mainMove plus a sine arc that is zero at both ends and full
        // arcMove at progress 0.5.
        obj.transform.localPosition = start + (progress * mainMove) + ((float)Math.Sin(progress * Math.PI) * arcMove);
    }

    public void Update(float dt)
    {
        // Once progress reaches 1 further updates do nothing, so the finish callback runs once.
        if (Progress == 1)
            return;

        Spend += dt;
        Progress = Spend / Duration;

        if (Progress > 1)
            Progress = 1f;

        // The callback runs before the function receives progress 1; a zero duration with positive
        // dt gives infinity, clamped to 1, so the effect finishes on the first update.
        IsFinished = Progress == 1;

        if (IsFinished && FinishCallback != null)
            FinishCallback();
        Function(Target, Progress);
    }

    public bool IsFinish()
    {
        return IsFinished;
    }

    public void CleanTarget()
    {
        // Passes the target to PrefabCache.Abandon when one is set.
        if (Target != null)
            StaticSingleton<PrefabCache>.Instance.Abandon(Target);
    }
}
