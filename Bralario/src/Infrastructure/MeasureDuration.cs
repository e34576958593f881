using System;
using System.Diagnostics;

namespace Bralario.Infrastructure
{
    /// <summary>
    /// Times a piece of work from construction (or Start) to Stop. Progress notes carry the time
    /// since the start; they and the start and stop lines go to the TraceLogger when tracing is on,
    /// and a run longer than the given limit is logged as an error.
    /// </summary>
    public class MeasureDuration
    {
        private readonly string _scopeName;
        private readonly bool _traceStartAndStop;
        private readonly int _logErrorIfOverMilliseconds;
        private readonly bool _logMessagesInBulk;
        private readonly Stopwatch _stopwatch;

        public MeasureDuration(string scopeName, bool log)
            : this(scopeName, log, 0, false)
        {
        }

        /// <summary>
        /// With logMessagesInBulk the progress notes are only returned, so the caller can log them
        /// together; a limit of zero never logs an error.
        /// </summary>
        public MeasureDuration(string scopeName, bool traceStartAndStop = false, int logErrorIfOverMilliseconds = 0, bool logMessagesInBulk = false)
        {
            _scopeName = scopeName;
            _traceStartAndStop = traceStartAndStop;
            _logErrorIfOverMilliseconds = logErrorIfOverMilliseconds;
            _logMessagesInBulk = logMessagesInBulk;
            _stopwatch = Stopwatch.StartNew();
            if (_traceStartAndStop && !_logMessagesInBulk)
            {
                TraceLogger.LogTrace($"{_scopeName}: start");
            }
        }

        public decimal ElapsedMilliseconds
        {
            get { return (decimal)_stopwatch.Elapsed.TotalMilliseconds; }
        }

        /// <summary>
        /// Restarts the clock from zero.
        /// </summary>
        public void Start()
        {
            _stopwatch.Restart();
        }

        /// <summary>
        /// Returns the note with the milliseconds since the start, e.g. "Save: loaded rows 12.5 ms".
        /// </summary>
        public string Progress(string message)
        {
            var progressMessage = $"{_scopeName}: {message} {ElapsedMilliseconds:0.#} ms";
            if (_traceStartAndStop && !_logMessagesInBulk)
            {
                TraceLogger.LogTrace(progressMessage);
            }
            return progressMessage;
        }

        public string ProgressMs(string message)
        {
            return Progress(message);
        }

        /// <summary>
        /// Stops the clock and returns the milliseconds taken.
        /// </summary>
        public decimal Stop()
        {
            _stopwatch.Stop();
            var duration = ElapsedMilliseconds;
            var stopMessage = $"{_scopeName}: {duration:0.#} ms";
            if (_logErrorIfOverMilliseconds > 0 && duration > _logErrorIfOverMilliseconds)
            {
                if (!_logMessagesInBulk)
                {
                    TraceLogger.LogError(stopMessage);
                }
            }
            else if (_traceStartAndStop && !_logMessagesInBulk)
            {
                TraceLogger.LogTrace(stopMessage);
            }
            return duration;
        }

        public decimal StopMs()
        {
            return Stop();
        }
    }
}
