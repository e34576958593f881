using System;
using System.Threading.Tasks;
using Nito.AsyncEx;

namespace Bralario.Infrastructure
{
    /// <summary>
    /// Runs an async call to completion on the calling thread, for code that cannot be async.
    /// </summary>
    public static class AsyncHelpers
    {
        public static void RunSync(Func<Task> task)
        {
            AsyncContext.Run(task);
        }

        public static T RunSync<T>(Func<Task<T>> task)
        {
            return AsyncContext.Run(task);
        }
    }
}
