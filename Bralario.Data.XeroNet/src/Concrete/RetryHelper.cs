/*
 * Runs an action, retrying it only on RateExceededException with a growing wait; any other
 * exception passes straight out.
 */
using System.Threading.Tasks;
using Xero.Api.Infrastructure.Exceptions;

namespace Bralario.Data.Xero_Net.Concrete
{
    public static class RetryHelper
    {
        public static bool RetryOnException(int maxAttempts, int delay, bool shouldContinueFurther, System.Action operation)
        {
            // A false flag skips the action and returns false; a successful run returns true.
            if (!shouldContinueFurther)
                return false;

            var attempts = 0;
            while (true)
            {
                try
                {
                    attempts++;
                    operation();
                    break;
                }

                catch (RateExceededException)
                {
                    if (attempts == maxAttempts)
                    {
                        shouldContinueFurther = false;
                        throw new RateExceededException("XeroProcessingException: Please wait for 60 seconds before retrying");
                    }

                    // Integer division gives factors 1, 1, 2, 2, 3: starting at 1000 ms, the waits
                    // are 1000, 1000, 2000, 4000, 12000.
                    delay *= (attempts + 1) / 2;
                    Task.Delay(delay).Wait();
                    continue;
                }
            }
            return shouldContinueFurther;
        }
    }
}
