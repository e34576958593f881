/*
 * Runs an operation up to a set number of times, pausing between attempts, and throws every
 * collected exception once all attempts have failed. The void overloads wrap the Action in a
 * function returning null, and the fixed-interval forms all reach DoWithCleanup<T>, which holds
 * the loop. The rolling-delay forms forward their arguments the same way to
 * DoWithRollingDelayWithCleanup<T>.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Infrastructure
{
    public static partial class Retry
    {
        public static void Do(
            Action action,
            TimeSpan retryInterval,
            int maxAttemptCount = 3)
        {
            Do<object>(() =>
            {
                action();
                return null;
            }, retryInterval, maxAttemptCount);
        }

        public static T Do<T>(
            Func<T> action,
            TimeSpan retryInterval,
            int maxAttemptCount = 3)
        {
            return DoWithCleanup<T>(action, null, retryInterval, maxAttemptCount);
        }

        public static void DoWithCleanup(
            Action action, 
            Action cleanup,
            TimeSpan retryInterval,
            int maxAttemptCount = 3)
        {
            DoWithCleanup<object>(() =>
            {
                action();
                return null;
            }
            ,
            () =>
            {
                cleanup();
                return null;
            } 
            ,
            retryInterval,
            maxAttemptCount);
        }

        /// <summary>
        /// With 3 attempts and a 2-second interval, an always-failing action runs three times,
        /// sleeps 2 seconds before the second and third runs, calls cleanup after each failure, and
        /// ends with an AggregateException holding the three exceptions in order.
        /// </summary>
        public static T DoWithCleanup<T>(
            Func<T> action,
            Func<T> cleanup,
            TimeSpan retryInterval,
            int maxAttemptCount = 3)
        {
            var exceptions = new List<Exception>();

            // A maxAttemptCount of zero or less skips the loop and throws an AggregateException
            // with no inner exceptions.
            for (int attempted = 0; attempted < maxAttemptCount; attempted++)
            {
                try
                {
                    if (attempted > 0)
                    {
                        TraceLogger.LogError("Retrying call " + DateTime.Now.ToString(), null);

                        // The blocking sleep comes only before a retry, never before the first
                        // attempt or after the last failure.
                        System.Threading.Thread.Sleep(retryInterval);
                    }
                    return action();
                }
                catch (Exception ex)
                {
                    if(cleanup!=null)
                    {
                        // An exception from cleanup is not caught, so it ends the retries at once
                        // and the action's exception is not collected.
                        cleanup();
                    }

                    exceptions.Add(ex);
                }
            }

            throw new AggregateException(exceptions);
        }

        public static void DoWithRollingDelay(Action action, int maxAttemptCount, int delay, string exception, List<string> messageExceptionContain)

        {
            DoWithRollingDelay<object>(() =>
            {
                action();
                return null;
            }, maxAttemptCount, delay, exception, messageExceptionContain);
        }

        public static T DoWithRollingDelay<T>(Func<T> action, int maxAttemptCount,int delay, string exception, List<string> messageExceptionContain, Func<Exception,string> getExcptionText=null)

        {
            return DoWithRollingDelayWithCleanup<T>(action, null,maxAttemptCount, delay, exception, messageExceptionContain, getExcptionText);
        }

        public static void DoWithRollingDelayWithCleanup(Action action, Action cleanup, int maxAttemptCount, int delay, string exception, List<string> messageExceptionContain)

        {
            DoWithRollingDelayWithCleanup<object>(() =>
            {
                action();
                return null;
            }, 
            () =>
            {
                cleanup();
                return null;
            }, 
            maxAttemptCount, delay, exception, messageExceptionContain, null);
        }
    }
}
