/*
 * Drains document-conversion queues and passes each message to the conversion processor,
 * optionally followed by thumbnail generation. ProcessQueue pops raw JSON messages from a
 * repository queue until it is empty, deserialises each one and routes it through ProcessQueueItem
 * by its JobQueueType. When a message asks for thumbnails, GenerateThumbnails hands an image
 * message to the image queue service and records the result on the document version. Errors are
 * logged per message so one bad message does not stop the rest, and ProcessAllQueues repeats this
 * over every queue type in WellKnownConstants.DocumentConvertQueueTypes.
 */
using Newtonsoft.Json;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Abstract.Shared;
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Business.Practice.Concrete
{
    public class DocumentConvertQueueService : IDocumentConvertQueueService
    {
        private IDocumentConvertQueueRepository _repository;
        private IDocumentConvertProcessorService _converter;
        private IImageQueueService _imageQueueService;
        private IDatabaseUnitOfWork _unitOfWork;
        
        public DocumentConvertQueueService(IDocumentConvertQueueRepository repository, IDocumentConvertProcessorService converter, IImageQueueService imageQueueService, IDatabaseUnitOfWork dbUnitOfWork)
        {
            _repository = repository;
            _converter = converter;
            _imageQueueService = imageQueueService;
            _unitOfWork = dbUnitOfWork;
        }

        /// <summary>
        /// Only enqueues the message; it is converted later, when a caller drains the queue.
        /// </summary>
        public bool AddDocumentConvertMessageToQueue(DocumentConvertQueueMessage message)
        {
            return _repository.AddMessageToQueue(message);
        }

        /// <summary>
        /// TotalMessage returns a nullable count, which is passed through unchanged.
        /// </summary>
        public int? GetMessageCount(string name)
        {
            var queueSet = _repository.GetQueue(name);

            return queueSet.TotalMessage();
        }

        /// <summary>
        /// Method for Debug Mode Only 
        /// </summary>
        /// <param name="queueMessageItem"></param>
        /// <returns></returns>
        public DocumentConvertQueueMessage ProcessQueueForDebug(DocumentConvertQueueMessage queueMessageItem)
        {
            // Processes a single message directly, without any queue. Exceptions are logged and
            // swallowed, and the same message object is returned either way.
            try
            {
                Trace.TraceInformation(string.Format("Processing Document Convert Queue - {0}", queueMessageItem.Type.ToString()));
                ProcessQueueItem(queueMessageItem);

                // Thumbnails are generated only after ProcessQueueItem returns; an exception there
                // skips this step.
                if(queueMessageItem.GenerateThumbnails)
                {
                    GenerateThumbnails(queueMessageItem);
                }
            }
            catch (Exception e)
            {
                Trace.TraceError(string.Format("Error Has Occured: {0}", e.Message));
                var log = new SynergyLogger(typeof(string));
                log.Error(e.Message);
            }

            return queueMessageItem;
        }

        /// <summary>
        /// Process the Queues of Messages
        /// This is only to be used for Testing Purposes not Production
        /// </summary>
        /// <returns></returns>
        public List<DocumentConvertQueueMessage> ProcessAllQueues()
        {
            try
            {
                var result = new List<DocumentConvertQueueMessage>();

                // Each configured queue type is turned into its JobQueueType enum name, which
                // ProcessQueue then lowercases to find the queue.
                foreach (var jobType in WellKnownConstants.DocumentConvertQueueTypes)
                {
                    var typeName = Enum.GetName(typeof(JobQueueType), jobType);
                    // A failure in one queue is logged and the loop moves on to the next. Only
                    // errors outside this inner try reach the outer catch, which logs and rethrows
                    // them.
                    try
                    {
                        var messages = this.ProcessQueue(typeName);

                        if (messages != null && messages.Count() > 0)
                        {
                            result.AddRange(messages);
                        }
                    }
                    catch (Exception ex)
                    {
                        TraceLogger.LogException(ex);
                        Trace.TraceError(string.Format("There was an error processing the {0} Queue", typeName));
                        Trace.TraceError(string.Format("Error was: {0}", ex.Message));
                    }

                }

                return result;
            }
            catch (Exception e)
            {
                TraceLogger.LogException(e);
                Trace.TraceError(e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Process a specific queue
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public List<DocumentConvertQueueMessage> ProcessQueue(string name)
        {
            // Queue names are looked up in lower case, so "DocumentConvert" and "documentconvert"
            // reach the same queue.
            var queueSet = _repository.GetQueue(name.ToLower());
            var result = new List<DocumentConvertQueueMessage>();

            // The first pop passes true and later pops pass false. The loop ends at the first null
            // or empty message.
            var queueMessage = queueSet.PopMessage(true);

            while (!string.IsNullOrEmpty(queueMessage))
            {
                Trace.TraceInformation(string.Format("Processing Message {0}", queueMessage));

                DocumentConvertQueueMessage message = null;
                try
                {
                    // A message that fails to deserialise throws here and is logged by the catch
                    // below, and the loop still moves on to the next pop.
                    message = JsonConvert.DeserializeObject<DocumentConvertQueueMessage>(queueMessage);

                    Trace.TraceInformation(string.Format("Processing Document Convert Queue - {0}", message.Type.ToString()));
                    ProcessQueueItem(message);

                    if (message.GenerateThumbnails)
                    {
                        GenerateThumbnails(message);
                    }
                }
                catch (Exception e)
                {
                    TraceLogger.LogException(e);
                    Trace.TraceError(string.Format("DocumentConvertQueueService - Error Has Occured: {0}", e.Message));
                    var log = new SynergyLogger(typeof(string));
                    log.Error(e.Message);
                }
                // The next pop comes after the try/catch, so the next message is fetched whether
                // or not this one succeeded.
                queueMessage = queueSet.PopMessage(false);
            }

            return result;
        }

        /// <summary>
        /// Method for reading queue messages that are in the queue and acting on them based upon the type of message
        /// </summary>
        public bool ProcessQueueItem(DocumentConvertQueueMessage message)
        {
            // Unknown types are logged and reported as true, so they count as handled rather than
            // failing the caller.
            switch (message.Type)
            {
                case JobQueueType.DocumentConvert:
                    return _converter.ConvertDocument(message);
                case JobQueueType.TemplateConvert:
                    return _converter.ConvertTemplate(message);
                default:
                    TraceLogger.LogError("Invalid message type: " + message.Type.ToString());
                    
                    return true;
            }
        }

        /// <summary>
        /// Auto generate thumbnails for the uploaded image.
        /// </summary>
        /// <param name="message"></param>
        private void GenerateThumbnails(DocumentConvertQueueMessage message)
        {
            // Loaded outside the try, so a failure in this lookup propagates without setting any
            // error status.
            var documentVersion = _unitOfWork.DocumentVersions.GetById(message.OrganisationId, message.DocumentVersionId);

            try
            {
                // The thumbnail name keeps the version's unique name but swaps the extension; for
                // example, "plan.docx" becomes "plan.png".
                var nameWithoutExtension = Path.GetFileNameWithoutExtension(documentVersion.UniqueName);
                var uniqueName = nameWithoutExtension + ".png";

                var imageMessage = new ImageQueueMessage
                {
                    DocumentId = message.DocumentId,
                    DocumentVersionId = documentVersion.Id,
                    OrganisationId = documentVersion.OrganisationId,                    
                    ProjectId = documentVersion.Document.ProjectId,
                    ContactId = documentVersion.Document.ContactId,
                    StaffId = documentVersion.Document.StaffId,
                    Type = JobImageQueueType.GenerateThumbnails,
                    CreatedUser = _unitOfWork.CurrentUser.UserName,
                    UniqueName = uniqueName,
                    OrganisationSlug = documentVersion.Document.Organisation.Slug
                };

                // Processed synchronously through the image service rather than enqueued, so its
                // success or failure is known before the status is set.
                _imageQueueService.ProcessQueueItem(imageMessage);

                documentVersion.ImageReady = true;
                documentVersion.ThumbnailGenerationStatus = "GENERATED";
                documentVersion.ThumbnailGenerationError = null;
            }
            catch (Exception ex)
            {
                documentVersion.ImageReady = false;
                documentVersion.ThumbnailGenerationStatus = "ERROR";

                // The stored error is capped at 2000 characters. For example, a 30-character
                // message and a 100-character stack trace give a length of 130. The bracketed text
                // is 135 characters with its five added characters, so it is cut to its first 130.
                var length = ex.Message.Length + ex.StackTrace.Length > 2000 ? 2000 : ex.Message.Length + ex.StackTrace.Length;

                documentVersion.ThumbnailGenerationError = ("[" + ex.Message + " + " + ex.StackTrace + "]")
                    .Substring(0, length);

                // The exception is rethrown after the error is recorded, and the finally block
                // still saves the ERROR status first.
                throw;
            }
            finally
            {
                // Runs on both paths, so the GENERATED or ERROR status is saved on success and on
                // failure.
                _unitOfWork.SaveChanges();
            }
        }
    }
}
