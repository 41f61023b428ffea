using System;

/// <summary>
/// 端末の時計で経過時間を計るタイマー。
/// Unlike System.Diagnostics.Stopwatch it follows the wall clock, so setting the clock back shows
/// up as the elapsed time going backwards (GameStateManager checks for that).
/// </summary>
public class StopWatchTimer
{
    private DateTime startTime;
    private TimeSpan elapsed;
    private bool isRunning;

    public void Start()
    {
        if (isRunning) { return; }
        startTime = DateTime.Now;
        isRunning = true;
    }

    public void Stop()
    {
        if (!isRunning) { return; }
        elapsed += DateTime.Now - startTime;
        isRunning = false;
    }

    public void Reset()
    {
        elapsed = TimeSpan.Zero;
        isRunning = false;
    }

    public TimeSpan GetElapsed()
    {
        return isRunning ? elapsed + (DateTime.Now - startTime) : elapsed;
    }
}
