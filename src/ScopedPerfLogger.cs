/*
 * Starts timing when constructed and, when disposed, for example at the end of a using block, logs
 * the message with the elapsed time as a warning.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class ScopedPerfLogger : IDisposable {
    private readonly string _message;
    private readonly Stopwatch _stopwatch = Stopwatch.StartNew();

    public ScopedPerfLogger(string message) {
        _message = message;
    }

    public void Dispose() {
        _stopwatch.Stop();
        Debug.LogWarningFormat("{0}. Elapsed: {1}", _message, _stopwatch.Elapsed);
    }
}
