/*
 * Puts document template copy messages on a queue and works through them. Each popped message is
 * deserialised and handed to the processor service. The outcome is recorded on the message as
 * IsCreated, IsError and ErrorMessage. Unreadable messages and failed copies are logged and do not
 * stop the loop.
 */
using Newtonsoft.Json;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract.Shared;
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using Bralario.Logging;

namespace Bralario.Business.Practice.Concrete
{
    public class DocumentTemplateQueueService : IDocumentTemplateQueueService
    {
        private IDocumentTemplateQueueRepository _repository;
        private IDocumentTemplateProcessorService _documentTemplateProcessorService;
        
        public DocumentTemplateQueueService(IDocumentTemplateQueueRepository repository, IDocumentTemplateProcessorService documentTemplateProcessorService)
        {
            _repository = repository;
            _documentTemplateProcessorService = documentTemplateProcessorService;
        }

        /// <summary>
        /// The message goes to the repository as it stands; the repository's result is returned as
        /// the success flag.
        /// </summary>
        public bool AddDocumentTemplateMessageToQueue(DocumentTemplateCopyQueueMessage message)
        {
            var queue = _repository.GetQueue(message.Type.ToString());
            return _repository.AddMessageToQueue(message);
        }

        /// <summary>
        /// Looks the queue up by the exact name given, unlike ProcessQueue, which lowercases it.
        /// The count may be null.
        /// </summary>
        public int? GetMessageCount(string name)
        {
            var queue = _repository.GetQueue(name);
            return queue.TotalMessage();
        }

        /// <summary>
        /// Only the PraTemplateDocumentMove queue is processed. Its errors are written to Trace and
        /// swallowed, and the returned list is never filled, so it is always empty.
        /// </summary>
        public List<DocumentTemplateCopyQueueMessage> ProcessAllQueues()
        {
            try
            {
                var queues = new List<DocumentTemplateCopyQueueMessage>();
                var docQueue = WellKnownConstants.JobQueueType.PraTemplateDocumentMove.ToString();
                
                try
                {
                    ProcessQueue(docQueue);
                }
                catch (Exception e)
                {
                    Trace.TraceError(string.Format("There was an error processing the {0} Queue", docQueue));
                    Trace.TraceError(string.Format("Error was: {0}", e.Message));
                }
                
                return queues;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The first pop passes true and every later pop passes false. The loop ends when a pop
        /// yields null or an empty string. The returned list is never added to.
        /// </summary>
        public List<DocumentTemplateCopyQueueMessage> ProcessQueue(string name)
        {
            var queue = _repository.GetQueue(name.ToLower());

            var messages = new List<DocumentTemplateCopyQueueMessage>();

            var queueMessage = queue.PopMessage(true);
            while (!string.IsNullOrEmpty(queueMessage))
            {
                DocumentTemplateCopyQueueMessage message = null;
                try
                {
                    message = JsonConvert.DeserializeObject<DocumentTemplateCopyQueueMessage>(queueMessage);
                }
                catch (Exception ex)
                {
                    // A message that cannot be deserialised is logged with its body and the loop
                    // moves on to the next message.
                    TraceLogger.LogException(ex);
                    Trace.TraceError(string.Format("Unreadable DocumentTemplateCopy message: {0} - {1}", queueMessage, ex.Message));
                    queueMessage = queue.PopMessage(false);
                    continue;
                }

                try
                {
                    // Message is non-null here, because a deserialisation failure has already
                    // skipped to the next pop.
                    Trace.TraceInformation(string.Format("Processing DocumentTemplateCopy Queue - {0}", message.Type.ToString()));

                    if (ProcessQueueItem(message))
                    {
                        message.ErrorMessage = null;
                        message.IsError = false;
                        message.IsCreated = true;
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.LogException(ex);
                    Trace.TraceError(string.Format("Error Has Occured: {0}", ex.Message));
                    message.IsError = true;
                    message.IsCreated = false;
                    message.ErrorMessage = ex.Message;

                    new SynergyLogger(typeof(string)).Error(ex.Message);
                }

                queueMessage = queue.PopMessage(false);
            }

            return messages;
        }

        /// <summary>
        /// Result starts false and is never changed, so this returns false. Failures in the copy
        /// reach the caller only as exceptions.
        /// </summary>
        public bool ProcessQueueItem(DocumentTemplateCopyQueueMessage message)
        {
            var result = false;
            _documentTemplateProcessorService.CopyDocumentTemplatesToFolders(message);
            return result;
        }

        /// <summary>
        /// Runs one message directly, without any queue. The status handling matches ProcessQueue
        /// but does not log through TraceLogger. It returns the same instance with its status
        /// fields updated.
        /// </summary>
        public DocumentTemplateCopyQueueMessage ProcessQueueForDebug(DocumentTemplateCopyQueueMessage queueMessageItem)
        {
            try
            {
                Trace.TraceInformation(string.Format("Processing DocumentTemplateCopy Queue - {0}", queueMessageItem.Type.ToString()));

                if (ProcessQueueItem(queueMessageItem))
                {
                    queueMessageItem.ErrorMessage = null;
                    queueMessageItem.IsError = false;
                    queueMessageItem.IsCreated = true;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(string.Format("Error Has Occured: {0}", ex.Message));
                queueMessageItem.IsError = true;
                queueMessageItem.IsCreated = false;
                queueMessageItem.ErrorMessage = ex.Message;

                new SynergyLogger(typeof(string)).Error(ex.Message);
            }

            return queueMessageItem;
        }
    }
}
