/*
 * Owns the timers and drives them from Update. Create, destroy and clear requests made during an
 * update are queued and run afterwards in order. This lets timer callbacks, such as a timer
 * disposing itself on expiry, remove timers without changing the list while it is being iterated.
 */
using System;
using System.Collections.Generic;

public class TimerService : ITimerService {
    private bool _updateInProgress;
    private readonly List<UnityTimer> _timers = new List<UnityTimer>();
    private readonly List<Action> _pendingActions = new List<Action>();

    public TimerService() {
    }

    public ITimer CreateTimer(uint repeatTimeMs) {
        var timer = new UnityTimer(repeatTimeMs, this);
        ProcessAction(() => {
            _timers.Add(timer);
            // Keeps timers ordered by repeat interval, so shorter intervals are updated first on
            // each tick.
            _timers.Sort((lhs, rhs) => lhs.LifeTime.CompareTo(rhs.LifeTime));
        });
        return timer;
    }

    public void Clear() {
        ProcessAction(() => _timers.Clear());
    }

    public void DestroyTimer(ITimer timer) {
        ProcessAction(() => {
            _timers.Remove(timer as UnityTimer);
        });
    }

    private void ProcessAction(Action action) {
        if (_updateInProgress) { 
            _pendingActions.Add(action);
            return;
        }
        action();
    }

    public void Update(uint deltaTimeMs) {
        _updateInProgress = true;
        _timers.ForEach(timer => timer.Update(deltaTimeMs));
        _updateInProgress = false;
        ProcessPendingActions();
    }

    private void ProcessPendingActions() {
        // Run only after _updateInProgress is cleared, so these actions change _timers directly.
        foreach (var pendingAction in _pendingActions) {
            pendingAction();
        }
        _pendingActions.Clear();
    }
}
