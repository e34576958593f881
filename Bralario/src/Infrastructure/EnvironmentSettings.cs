/*
 * Raises the thread pool's minimum worker and completion-port thread counts to at least 80 each,
 * never lowering a higher existing minimum, and traces the values before and after.
 */
using System;
using System.Threading;

namespace Bralario.Infrastructure
{
    public class EnvironmentSettings
    {
        public static void SetThreadPoolDefaults()
        {
            var defaultWorkerThreadFromCloudConfig = 80;
            var defaultCompletionThreadFromCloudConfig = 80;
            // Configure minThreadPoolThreads
            int currentWorkerThreads = 0;
            int currentCompletionThreads = 0;

            ThreadPool.GetMinThreads(out currentWorkerThreads, out currentCompletionThreads);

            // Keeps a higher current minimum. For example, 128 stays 128, while 4 becomes 80.
            defaultWorkerThreadFromCloudConfig = Math.Max(defaultWorkerThreadFromCloudConfig, currentWorkerThreads);
            defaultCompletionThreadFromCloudConfig = Math.Max(defaultCompletionThreadFromCloudConfig, currentCompletionThreads);


            TraceLogger.LogTrace(string.Format("workerThreads {0}, currentWorkerThreads {1}", defaultWorkerThreadFromCloudConfig, currentWorkerThreads));
            TraceLogger.LogTrace(string.Format("completion thread {0}, currentWorkerThreads {1}", defaultCompletionThreadFromCloudConfig, currentCompletionThreads));

            ThreadPool.SetMinThreads(defaultWorkerThreadFromCloudConfig, defaultCompletionThreadFromCloudConfig);

            // Reads the minimums back, so the traces show the values actually in force after
            // SetMinThreads.
            ThreadPool.GetMinThreads(out currentWorkerThreads, out currentCompletionThreads);
            TraceLogger.LogTrace(string.Format("workerThreads after change {0}", currentWorkerThreads));
            TraceLogger.LogTrace(string.Format("completion thread after change  {0}", currentCompletionThreads));
        }
    }
}
