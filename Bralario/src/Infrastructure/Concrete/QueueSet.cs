/*
 * Adapts one Azure storage queue to IQueueSet, blocking on each SDK call with AsyncContext.Run.
 * The constructor creates the queue if needed, so later calls can assume it exists. Every public
 * method is marked Synchronized, so calls on one instance run one at a time. Reads follow a
 * get-then-delete pattern: a received message is hidden from other readers and removed only once
 * it has been returned or accepted.
 */
using Microsoft.WindowsAzure.Storage.Queue;
using Nito.AsyncEx;
using Bralario.Infrastructure.Models;
using System;
using System.Runtime.CompilerServices;

using Bralario.Infrastructure.Abstract;

namespace Bralario.Infrastructure.Concrete
{
    public class QueueSet : IQueueSet
    {
        private readonly CloudQueue _queue;
        /// <summary>
        /// Underscores become hyphens because storage queue names allow only lowercase letters,
        /// digits and hyphens. Lower-casing is done by QueueContext, so a name passed straight to
        /// this constructor keeps its case.
        /// </summary>
        public QueueSet(CloudQueueClient queueClient, string containerName)
        {
            var lowerCaseContainerName = containerName;
            lowerCaseContainerName = lowerCaseContainerName.Replace("_", "-");
            _queue = queueClient.GetQueueReference(lowerCaseContainerName);
            AsyncContext.Run(() => _queue.CreateIfNotExistsAsync());
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void QueueMessage(string content)
        {
            CloudQueueMessage message = new CloudQueueMessage(content);
            if (message != null)
            {
                AsyncContext.Run(() => _queue.AddMessageAsync(message));
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public string PopMessage(bool longTimeOutOnDebug = false)
        {
            var message = AsyncContext.Run(() => _queue.GetMessageAsync());
            if (message != null)
            {
                AsyncContext.Run(() => _queue.DeleteMessageAsync(message));
                return message.AsString;
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public string PopMessage(int timeoutSeconds)
        {
            TraceLogger.LogError("Using popmessage with timeout not implemented");
            return PopMessage();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public string PeekMessage()
        {
            var message = AsyncContext.Run(() => _queue.PeekMessageAsync());
            if (message != null) return message.AsString;
            return null;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public string PeekMessage(int timeoutSeconds)
        {
            TraceLogger.LogError("Using PeekMessage with timeout not implemented");
            return PeekMessage();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool QueueContainsMessage(string message)
        {
            TraceLogger.LogError("Not using ESB queueing");
            return false;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void UpdateMessage(string content)
        {
            var message = AsyncContext.Run(() => _queue.GetMessageAsync());
            message.SetMessageContent(content);
            AsyncContext.Run(() => _queue.UpdateMessageAsync(message, TimeSpan.FromSeconds(0.0),
                MessageUpdateFields.Content | MessageUpdateFields.Visibility));
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool DequeueMessage(Func<string, bool> onDequeued)
        {
            var message = AsyncContext.Run(() => _queue.GetMessageAsync());
            if (message == null) return false;
            var accepted = onDequeued.Invoke(message.AsString);
            if (accepted)
            {
                AsyncContext.Run(() => _queue.DeleteMessageAsync(message));
            }
            return true;

        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public int? TotalMessage()
        {
            AsyncContext.Run(() => _queue.FetchAttributesAsync());
            return _queue.ApproximateMessageCount;
        }
    }
}
