/*
 * Runs an action up to a set number of times and returns the first successful result, blocking the
 * calling thread for a fixed interval between attempts. The void overload wraps the action in a
 * function that returns null and passes it to the generic overload.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Bralario.Infrastructure.Extensions
{
    public static class RetryHelper
    {
        public static void Do(
            Action action,
            TimeSpan retryInterval,
            int maxAttemptCount = 3)
        {
            Do<object>(() =>
            {
                action.Invoke();
                return null;
            }, retryInterval, maxAttemptCount);
        }

        public static T Do<T>(
            Func<T> action,
            TimeSpan retryInterval,
            int maxAttemptCount = 3)
        {
            var exceptions = new List<Exception>();

            for (int attempted = 0; attempted < maxAttemptCount; attempted++)
            {
                try
                {
                    // There is no wait before the first try. With 3 attempts and a 2-second
                    // interval, the total wait is 4 seconds, and there is no sleep after the last
                    // failure.
                    if (attempted > 0)
                    {
                        Thread.Sleep(retryInterval);
                    }
                    return action.Invoke();
                }
                catch (Exception ex)
                {
                    // Every exception type is caught and retried.
                    exceptions.Add(ex);
                }
            }
            // Reached only when every attempt threw, and holds one exception per attempt. If
            // maxAttemptCount is 0 or less, the action never runs and this is thrown with no inner
            // exceptions.
            throw new AggregateException(exceptions);
        }
    }
}
