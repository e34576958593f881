/*
 * String-message queue operations: add, update, peek, pop, dequeue through a callback, membership
 * check and a nullable total.
 */
using System;

namespace Bralario.Infrastructure.Abstract
{
    public interface IQueueSet
    {
        /// <summary>
        /// The callback receives the message text and returns a bool, and the method itself also
        /// returns a bool.
        /// </summary>
        bool DequeueMessage(Func<string, bool> onDequeued);
        string PeekMessage();
        string PeekMessage(int timeoutSeconds);
        bool QueueContainsMessage(string message);
        string PopMessage(bool longTimeOutOnDebug = false);
        string PopMessage(int timeoutSeconds);
        void QueueMessage(string content);
        void UpdateMessage(string content);
        int? TotalMessage();
    }
}
