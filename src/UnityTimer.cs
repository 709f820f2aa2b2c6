/*
 * Counts elapsed milliseconds while running, raises Tick on every update and Expired when the
 * count reaches the repeat time. A reusable timer then restarts from zero. Any other timer
 * disposes itself, which stops it and asks its TimerService to remove it. A new timer is not
 * running until Running is set to true.
 */
using System;

public class UnityTimer : ITimer, IDisposable {
    private readonly TimerService _timerService;
    private uint _time;
    private readonly uint _repeatTimeMs;
    private bool _running;

    public UnityTimer(uint repeatTimeMs, TimerService timerService) {
        _timerService = timerService;
        _repeatTimeMs = repeatTimeMs;
    }

    public event Action<uint> Expired;
    public event Action<uint, uint> Tick;
    public event Action Stopped;

    public uint Time {
        get { return _time; }
    }

    public uint LifeTime {
        get { return _repeatTimeMs; }
    }

    public bool Reusable { get; set; }

    public bool Running {
        get { return _running; }
        set {
            // Stopped fires only on a change from running to not running.
            var stopped = _running && !value;
            _running = value;
            if (stopped) Stopped?.Invoke();
        }
    }

    public void Update(uint ms) {
        if(!Running) { return; }

        _time += ms;
        Tick?.Invoke(_time, _repeatTimeMs);

        if (_time >= _repeatTimeMs) {
            Expired?.Invoke(_repeatTimeMs);

            if (Reusable) {
                // Overshoot is discarded. With a 1000 ms repeat, 950 + 100 reaches 1050, Expired
                // fires, and counting restarts at 0 instead of 50.
                _time = 0;
            }
            else {
                Dispose();
            }
        }
    }

    public void Dispose() {
        Running = false;
        _timerService.DestroyTimer(this);
    }
}
