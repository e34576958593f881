using Bralario.Data.Abstract;
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete.Shared
{
    /// <summary>
    /// Puts migration messages on a named queue as JSON and takes them off again.
    /// </summary>
    public class MigrationQueueRepository : IMigrationQueueRepository
    {
        private IPracticeQueueContext _context;

        public ICurrentUser CurrentUser { get; set; }

        public MigrationQueueRepository(IPracticeQueueContext queueContext)
        {
            _context = queueContext;
        }

        /// <summary>
        /// Drops into and selects the specific queue to use
        /// </summary>
        /// <returns></returns>
        public IQueueSet GetQueue()
        {
            //establish the queue name to use
            var message = new MigrationMessage();
            // The queue name comes from the Type of a new MigrationMessage, so every push and pop
            // goes to the same named queue.
            string queueName = message.Type.ToString();

            //get the queue set   
            return _context.QueueSet(queueName);
        }

        /// <summary>
        /// Attempts to retrieve a MigrationMessage from the queue
        /// </summary>
        /// <returns></returns>
        public MigrationMessage Pop()
        {
            //take the next Migration message off the queue
            string messageJson = this.GetQueue().PopMessage(true); //return and release from the queue

            // An empty queue gives a null or empty string, and the method returns null without
            // logging.
            if (!string.IsNullOrEmpty(messageJson))
            {
                // A message that fails to deserialise is logged and null is returned; the pop has
                // already taken it off the queue, so it is not retried.
                try
                {
                    //deserialise the message
                    var message = JsonConvert.DeserializeObject<MigrationMessage>(messageJson);
                    
                    //log information
                    TraceLogger.LogTrace($"Processing Migration Queue - {messageJson}");
                    
                    return message;
                }
                catch (Exception exc)
                {
                    //log error
                    TraceLogger.LogError($"Processing Migration Queue Error: {exc.Message}");
                }
            }

            return null;
        }

        /// <summary>
        /// Attempt to queue a MigrationMessage
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool Push(MigrationMessage message)
        {
            //queue the message
            this.GetQueue().QueueMessage(message.ToJsonString());
            // Always returns true; any failure in queueing shows up as an exception, not as false.
            return true;
        }
    }
}
