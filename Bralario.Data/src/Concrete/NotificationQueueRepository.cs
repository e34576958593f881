using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Models.Notifications;
using System.Collections.Generic;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Reads, queues and deletes notification messages as JSON strings on one named queue.
    /// </summary>
    public class NotificationQueueRepository : INotificationQueueRepository
    {
        #region Constructor

        private IPracticeQueueContext _queueContext;

        public NotificationQueueRepository(IPracticeQueueContext queueContext)
        {
            _queueContext = queueContext;
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Serialise and send notification message to queue
        /// </summary>
        /// <param name="message"></param>
        public void AddMessageToQueue(NotificationMessage message)
        {
            var serialisedMessage = message.ToJsonString();
            GetQueue().QueueMessage(serialisedMessage);
        }

        /// <summary>
        /// Delete notification message (after processing), assumes message content is not changed in between dequeuing and returning to mark as complete
        /// </summary>
        /// <param name="message"></param>
        public void DeleteMessageFromQueue(NotificationMessage message)
        {
            var serialisedMessage = message.ToJsonString();
            // Matching is by exact serialised text, so a message whose fields or serialised form
            // changed since it was read is not found here.
            GetQueue().DequeueMessage(msg => msg == serialisedMessage);
        }

        /// <summary>
        /// Deserialize and return available message
        /// </summary>
        /// <returns></returns>
        public IEnumerable<NotificationMessage> GetMessage()
        {
            var queue = GetQueue();

            var messageJson = string.Empty;
            do
            {
                // The argument passed is true; each call takes one message, and an empty or
                // whitespace result ends the sequence.
                messageJson = queue.PopMessage(true);

                if (string.IsNullOrWhiteSpace(messageJson))
                    yield break;

                // Lazy: a message is only popped when the caller asks for the next item, so
                // stopping enumeration early leaves the rest queued.
                yield return NotificationMessage.FromJsonString(messageJson);
            } while (!string.IsNullOrWhiteSpace(messageJson));
        }

        #endregion Public Methods

        #region Private Methods

        private IQueueSet GetQueue()
        {
            // Every method uses this one queue name, so writers and readers must agree on it.
            return _queueContext.QueueSet("notifications-message-queue");
        }

        #endregion Private Methods
    }
}
