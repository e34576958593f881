/*
 * Routes queued image jobs to the image processor. ProcessAllQueues goes through the thumbnail
 * queue and then the rotation queue. ProcessQueue pops each message from one queue, deserialises
 * it and passes it to ProcessQueueItem, which picks the processor call by the message type.
 * ProcessQueueForDebug runs a single message through the same dispatch without touching any queue.
 * Both services come in through the constructor and are shared by every method.
 */
using Newtonsoft.Json;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract.Shared;
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Drains the image queue, handing each message to the image processor: thumbnails for new
    /// images, rotation for rotated ones.
    /// </summary>
    public class ImageQueueService : IImageQueueService
    {
        private IImageQueueRepository _repository;
        private IImageProcessorService _processor;

        public ImageQueueService(IImageQueueRepository repository,
            IImageProcessorService processor)
        {
            _repository = repository;
            _processor = processor;
        }

        public bool AddImageMessageToQueue(ImageQueueMessage message)
        {
            return _repository.AddMessageToQueue(message);
        }

        /// <summary>
        /// The name goes to GetQueue as given, and the count is whatever the queue's TotalMessage
        /// reports.
        /// </summary>
        public int? GetMessageCount(string name)
        {
            return _repository.GetQueue(name).TotalMessage();
        }

        /// <summary>
        /// Processes the message directly, not from a queue. Any exception is traced and swallowed,
        /// and the processor's true/false result is dropped. The same message is returned whether
        /// or not it succeeded.
        /// </summary>
        public ImageQueueMessage ProcessQueueForDebug(ImageQueueMessage queueMessageItem)
        {
            try
            {
                Trace.TraceInformation(string.Format("Processing image queue - {0}", queueMessageItem.Type.ToString()));
                ProcessQueueItem(queueMessageItem);
            }
            catch (Exception ex)
            {
                Trace.TraceError(string.Format("Error Has Occured: {0}", ex.Message));
                TraceLogger.LogException(ex);
            }

            return queueMessageItem;
        }

        /// <summary>
        /// Messages are queued under the name of their type, so each type's queue is drained in
        /// turn; an error in one queue is logged and the next is still processed.
        /// </summary>
        public List<ImageQueueMessage> ProcessAllQueues()
        {
            var processedMessage = new List<ImageQueueMessage>();
            // The enum names become the queue names, and ProcessQueue lowercases them. For
            // example, GENERATE_THUMBNAILS is read from the queue "generate_thumbnails".
            var queueNames = new[]
            {
                WellKnownConstants.JobImageQueueType.GENERATE_THUMBNAILS.ToString(),
                WellKnownConstants.JobImageQueueType.ROTATE_IMAGE.ToString()
            };

            foreach (var queueName in queueNames)
            {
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
                    TraceLogger.LogException(ex);
                    Trace.TraceError(string.Format("There was an error processing the {0} Queue", queueName));
                    Trace.TraceError(string.Format("Error was: {0}", ex.Message));
                }
            }
            return processedMessage;
        }

        /// <summary>
        /// A message that fails to deserialise or process is logged and not retried; the loop
        /// moves on to the next one. The processed messages are returned.
        /// </summary>
        public List<ImageQueueMessage> ProcessQueue(string name)
        {
            IQueueSet queue = _repository.GetQueue(name.ToLower());
            List<ImageQueueMessage> queueMessages = new List<ImageQueueMessage>();
            // The first pop passes true and later pops pass false. The loop stops at the first
            // null or empty message.
            var queueMessage = queue.PopMessage(true);

            while (!string.IsNullOrEmpty(queueMessage))
            {
                try
                {
                    var msg = JsonConvert.DeserializeObject<ImageQueueMessage>(queueMessage);
                    Trace.TraceInformation(string.Format("Processing image queue - {0}", msg.Type.ToString()));
                    ProcessQueueItem(msg);
                    // A message is listed once ProcessQueueItem returns without throwing. The
                    // returned bool is not checked, so a false result still counts as processed.
                    queueMessages.Add(msg);
                }
                catch (Exception ex)
                {
                    TraceLogger.LogException(ex);
                    Trace.TraceError(string.Format("Error Has Occured: {0}", ex.Message));
                    new SynergyLogger(typeof(string)).Error(ex.Message);
                }

                // The next pop comes after the try/catch, so a message that fails does not stop
                // the loop.
                queueMessage = queue.PopMessage(false);
            }
            return queueMessages;
        }

        public bool ProcessQueueItem(ImageQueueMessage message)
        {
            // Only ROTATE_IMAGE rotates. Every other type, GENERATE_THUMBNAILS included, falls to
            // the default and creates a thumbnail.
            switch (message.Type)
            {
                case WellKnownConstants.JobImageQueueType.ROTATE_IMAGE:
                    return _processor.RotateImage(message);
                default:
                    return _processor.CreateThumbnail(message);
            }
        }
    }
}
