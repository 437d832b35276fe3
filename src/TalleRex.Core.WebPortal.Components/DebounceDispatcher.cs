using System;
using System.Threading;

/// <summary>
/// Dispatches actions with debouncing and throttling support using timer-based delays.
/// </summary>
public class DebounceDispatcher
{
    private Timer timer;
    private readonly object _lock = new();
    /// <summary>
    /// Starts a year back so the first Throttle call runs with no delay.
    /// </summary>
    private DateTime lastThrottled { get; set; } = DateTime.UtcNow.AddYears(-1);

    /// <summary>
    /// Debounces the given action. The action will only be invoked after the specified interval has passed without any new calls.
    /// </summary>
    /// <param name="interval">The delay interval in milliseconds.</param>
    /// <param name="action">The action to invoke after the debounce delay.</param>
    public void Debounce(int interval, Action action)
    {
        lock (_lock)
        {
            // Disposing the previous timer cancels its pending action; only the latest call's
            // action remains scheduled.
            timer?.Dispose();
            timer = null;
            Timer self = null;
            timer = self = new Timer(_ =>
            {
                lock (_lock)
                {
                    if (timer == null || timer != self) return;
                    timer?.Dispose();
                    timer = null;
                    // The action runs while the lock is held, so new calls wait until it returns.
                    action();
                }
            });
            // A period of -1 makes the timer fire once.
            timer.Change(interval, -1);
        }
    }

    /// <summary>
    /// Throttles the given action. The action will be invoked at most once per specified interval.
    /// </summary>
    /// <param name="interval">The throttle interval in milliseconds.</param>
    /// <param name="action">The action to invoke after the throttle delay.</param>
    public void Throttle(int interval, Action action)
    {
        lock (this)
        {
            timer?.Dispose();
            timer = null;
            // Subtracts the time since the last run, so a 500 ms interval with 200 ms elapsed
            // leaves a 300 ms wait; a negative result means the interval has already passed.
            interval -= (int)DateTime.UtcNow.Subtract(lastThrottled).TotalMilliseconds;

            timer = new Timer(_ =>
            {
                lock (this)
                {
                    if (timer == null) return;
                    timer?.Dispose();
                    timer = null;
                    lastThrottled = DateTime.UtcNow;
                    action();
                }
            });
            // Clamped to zero so an overdue call fires at once.
            timer.Change(Math.Max(interval, 0), -1);
        }
    }
}
