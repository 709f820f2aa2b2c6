/*
 * Delays an action by about 500 ms, using a timer driven from the application's per-frame update,
 * and collapses repeat requests. While one timer is pending, Trigger ignores new actions. When the
 * timer fires, it runs the action and re-arms Trigger.
 */
using System;
using UnityEngine;

public class DeferredSaveEvents : StaticSingleton<DeferredSaveEvents>
{
    bool _triggered;
    readonly ITimerService _timerService = new TimerService();

    public DeferredSaveEvents()
    {
        ApplicationEventListener.instance.OnUpdate += () =>
        {
            if (!_triggered)
            {
                return;
            }

            // Converts the frame time from seconds to whole milliseconds for the timer,
            // truncating; for example, 0.0167 s becomes 16.
            uint delta = (uint)(Time.deltaTime * 1000);
            _timerService.Update(delta);
        };
    }

    public void Trigger(System.Action action)
    {
        if (_triggered)
        {
            return;
        }

        _triggered = true;
        var timer = _timerService.CreateTimer(500);
        timer.Expired += (time) =>
        {
            action();
            _triggered = false;
        };
        timer.Running = true;
    }
}
