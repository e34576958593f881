using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Infrastructure
{
    public static partial class Retry
    {
        /// <summary>
        /// Retries only a failure whose text (getExcptionText, or else the exception's ToString)
        /// names the exception type given or holds one of messageExceptionContain; each wait is
        /// delay milliseconds longer than the one before (delay, 2 × delay, …). Any other failure,
        /// or the last one, is thrown as it is.
        /// </summary>
        public static T DoWithRollingDelayWithCleanup<T>(Func<T> action, Func<T> cleanup, int maxAttemptCount, int delay, string exception, List<string> messageExceptionContain, Func<Exception, string> getExcptionText = null)
        {
            for (int attempted = 1; ; attempted++)
            {
                try
                {
                    return action();
                }
                catch (Exception ex)
                {
                    cleanup?.Invoke();

                    var text = getExcptionText != null ? getExcptionText(ex) : ex.ToString();
                    var retryable = (!string.IsNullOrEmpty(exception) && text.Contains(exception))
                        || (messageExceptionContain != null && messageExceptionContain.Any(m => text.Contains(m)));
                    if (!retryable || attempted >= maxAttemptCount)
                    {
                        throw;
                    }

                    TraceLogger.LogError("Retrying call " + DateTime.Now.ToString(), null);
                    System.Threading.Thread.Sleep(delay * attempted);
                }
            }
        }
    }
}
