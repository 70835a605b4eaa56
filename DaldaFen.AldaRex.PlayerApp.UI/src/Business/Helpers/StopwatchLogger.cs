/*
 * Writes numbered timing checkpoints to an HTLogger. StartNew begins timing at once and logs
 * "Started". Each Log call records the total milliseconds and the gap since the previous
 * checkpoint. Calling Log after Stop restarts timing from zero with the count reset to 1.
 */
using System.Diagnostics;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.Helpers
{
    public class StopwatchLogger
    {
        private readonly HTLogger _logger;
        private Stopwatch _stopwatch;
        private readonly string _name;
        private long _last;
        private int _cnt;

        public static StopwatchLogger StartNew(string name, HTLogger logger)
        {
            return new StopwatchLogger(name, logger);
        }

        private StopwatchLogger(string name, HTLogger logger)
        {
            _name = name;
            _logger = logger;
            Start();
        }

        private void Start()
        {
            _cnt = 1;
            _last = 0;
            _stopwatch = Stopwatch.StartNew();
            Log("Started");
        }

        public void Stop()
        {
            Log("Stopped");
            _stopwatch.Stop();
            _stopwatch = null;
        }

        public void Log(string message = null)
        {
            if (_stopwatch == null)
            {
                Start();
            }
            long millis = _stopwatch.ElapsedMilliseconds;
            long diff = millis - _last;
            _last = millis;
            // With name "load", count 3, 1234 ms elapsed and a previous checkpoint at 1200 ms, the
            // text is "SW [load] [3]: 01234/0034".
            var text = !string.IsNullOrWhiteSpace(message) ?
            $"SW [{_name}] [{_cnt}]: {millis:00###}/{diff:00##} [{message}]" :
            $"SW [{_name}] [{_cnt}]: {millis:00###}/{diff:00##}";
            // With a null logger nothing is written, but the counter and the last-checkpoint time
            // still advance.
            _logger?.Info(text);
            _cnt++;
        }

    }
}
