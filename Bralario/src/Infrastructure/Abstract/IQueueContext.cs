/*
 * Disposable context giving an IQueueSet for each container name, plus a queue deletion by name.
 */
using System;

namespace Bralario.Infrastructure.Abstract
{
    public interface IQueueContext : IContext, IDisposable
    {
        IQueueSet QueueSet(string containerName);
        void TestingOnlyDeleteQueue(string queueName);
    }
}
