/*
 * Adds Outlook attachment messages to a queue and drains them. ProcessAllQueues reads the Outlook
 * attachment queue through ProcessQueue, deserialising each JSON message and passing it to the
 * attachment processor. An error on a single message is logged and the loop moves on to the next
 * read, so one bad message doesn't stop the rest. ProcessQueueForDebug runs the same processing on
 * a message object passed in directly, with no queue involved.
 */
using Newtonsoft.Json;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract.Shared;
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Logging;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Diagnostics;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    public class OutlookAttachmentQueueService : IOutlookAttachmentQueueService
    {

        private IOutlookAttachmentQueueRepository _repository;
        private IOutlookAttachmentProcessorService _processor;

        public OutlookAttachmentQueueService(IOutlookAttachmentQueueRepository repository,
            IOutlookAttachmentProcessorService processor)
        {
            _repository = repository;
            _processor = processor;
        }

        public bool AddOutlookAttachmentMessageToQueue(OutlookAttachmentQueueMessage message)
        {
            return _repository.AddMessageToQueue(message);
        }

        /// <summary>
        /// Returns the repository's count for the named queue, using the name exactly as given;
        /// ProcessQueue lowercases its name first.
        /// </summary>
        public int? GetMessageCount(string name)
        {
            return _repository.GetQueue(name).TotalMessage();
        }

        /// <summary>
        /// Errors are logged rather than thrown, and the same message object is handed back either
        /// way.
        /// </summary>
        public OutlookAttachmentQueueMessage ProcessQueueForDebug(OutlookAttachmentQueueMessage queueMessageItem)
        {
            try
            {
                Trace.TraceInformation(string.Format("Processing Outlook attachment queue - {0}", queueMessageItem.Type.ToString()));
                ProcessQueueItem(queueMessageItem);
            }
            catch (Exception ex)
            {
                Trace.TraceError(string.Format("Error Has Occured: {0}", ex.Message));
                TraceLogger.LogException(ex);
            }

            return queueMessageItem;
        }

        public List<OutlookAttachmentQueueMessage> ProcessAllQueues()
        {
            try
            {
                var processedMessage = new List<OutlookAttachmentQueueMessage>();
                // Only this one queue is drained. Its name is the constant's string form, which
                // ProcessQueue lowercases.
                var queueName = WellKnownConstants.JobQueueType.QueueForOutlookAttachmentApifyQueue.ToString();

                try
                {
                    var result = ProcessQueue(queueName);
                    if (result != null && result.Count() > 0)
                    {
                        processedMessage.AddRange(result);
                    }
                }
                catch (Exception ex)
                {
                    // An error from ProcessQueue is logged, and whatever list was built so far is
                    // still returned.
                    TraceLogger.LogException(ex);
                    Trace.TraceError(string.Format("There was an error processing the {0} Queue", queueName));
                    Trace.TraceError(string.Format("Error was: {0}", ex.Message));
                }
                return processedMessage;
            }
            catch (Exception x)
            {
                TraceLogger.LogException(x);
                Trace.TraceError(x.Message);
                throw x;
            }
        }

        public List<OutlookAttachmentQueueMessage> ProcessQueue(string name)
        {
            // The name is lowercased before the repository looks the queue up.
            IQueueSet queue = _repository.GetQueue(name.ToLower());
            List<OutlookAttachmentQueueMessage> queueMessages = new List<OutlookAttachmentQueueMessage>();
            // The first read passes true and later reads pass false. The loop ends as soon as a
            // read returns null or an empty string.
            var queueMessage = queue.PopMessage(true);

            while (!string.IsNullOrEmpty(queueMessage))
            {
                Trace.TraceInformation("Processing Message");
                OutlookAttachmentQueueMessage msg = null;
                try
                {
                    // A message that fails to deserialise or to process is logged in the catch
                    // below, and the loop carries on with the next read.
                    msg = JsonConvert.DeserializeObject<OutlookAttachmentQueueMessage>(queueMessage);
                    Trace.TraceInformation(string.Format("Processing Document Convert Queue - {0}", msg.Type.ToString()));
                    ProcessQueueItem(msg);

                }
                catch (Exception ex)
                {
                    TraceLogger.LogException(ex);
                    Trace.TraceError(string.Format("Error Has Occured: {0}", ex.Message));
                    new SynergyLogger(typeof(string)).Error(ex.Message);
                }

                queueMessage = queue.PopMessage(false);
            }
            return queueMessages;
        }

        /// <summary>
        /// Returns whatever SaveAttachment returns; exceptions pass through to the caller.
        /// </summary>
        public bool ProcessQueueItem(OutlookAttachmentQueueMessage message)
        {

            return _processor.SaveAttachment(message);
        }

    }
}
