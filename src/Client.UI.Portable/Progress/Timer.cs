/*
 * Wraps System.Threading.Timer so that the first tick comes one period after Start. Calling Start
 * again while running keeps the first timer. Dispose allows a later Start to begin again.
 */
using System;

namespace Client.UI.Portable.Progress
{
    /// <summary>
    /// Calls its action every period, from Start until Dispose.
    /// </summary>
    public class Timer : IDisposable
    {
        readonly Action _action;
        readonly int _period;
        System.Threading.Timer _timer;

        public Timer(Action action, int period)
        {
            _action = action;
            _period = period;
        }

        public void Start()
        {
            if (_timer == null)
            {
                // The period in milliseconds is both the due time and the interval, e.g. 500 fires
                // at 0.5 s, 1 s and so on, on thread-pool threads.
                _timer = new System.Threading.Timer(state => _action(), null, _period, _period);
            }
        }

        public void Dispose()
        {
            if (_timer != null)
            {
                _timer.Dispose();
                // Clearing the field lets Start create a new timer and makes a second Dispose do
                // nothing.
                _timer = null;
            }
        }
    }
}
