/*
 * Turns queued transmittal messages into generated documents and a zip.
 * AddTransmittalMessageToQueue checks the organisation's storage quota before enqueuing.
 * ProcessAllQueues drains one named queue through ProcessQueue, which deserialises each JSON
 * message and hands it to ProcessQueueItem. That method renders the default Word transmittal
 * template under the organisation's culture, converts it to PDF, uploads both files into the
 * project's transmittal folder, attaches the PDF to the transmittal's feed item, saves, writes a
 * project audit entry and sets the user job to 25 percent. Unless the message is a migration, it
 * then has ITransmittalZipFileService build the zip.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Bralario.Business.Common.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Abstract.Shared;
using Bralario.Data.Concrete;
using Bralario.Data.Concrete.Jobs;
using Bralario.Identity.Abstract;
using Bralario.L10n;
using System.IO;
using Newtonsoft.Json;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using static Bralario.Infrastructure.WellKnownConstants;
using Bralario.Models;
using ITransmittalQueueService = Bralario.Business.Practice.Abstract.ITransmittalQueueService;

namespace Bralario.Business.Practice.Concrete
{
    public class TransmittalQueueService : ITransmittalQueueService
    {
        private readonly ITransmittalQueueRepository _repository;
        private readonly ITransmittalZipFileService _processor;
        private readonly IOrganisationsService _organisationService;
        private readonly IDocumentConvertProcessorService _documentConvertProcessorService;
        private readonly IWordTemplateService _wordTemplateService;
        private readonly IDatabaseUnitOfWork _unitOfWork;
        private readonly ITransmittalService _transmittalService;
        private readonly IDocumentsService _documentsService;
        private readonly IThreadService _threadService;
        private readonly ITableUnitOfWork _table;
        private readonly IUserIdentityService _userIdentityService;

        public TransmittalQueueService (ITransmittalQueueRepository repository,
            ITransmittalZipFileService processor,
            IOrganisationsService organisationService,
            IDocumentConvertProcessorService documentConvertProcessorService,
            IWordTemplateService wordTemplateService,
            IDatabaseUnitOfWork unitOfWork,
            ITransmittalService transmittalService,
            IDocumentsService documentsService,
            IThreadService threadService,
            ITableUnitOfWork table,
            IUserIdentityService userIdentityService)
        {
            _repository = repository;
            _processor = processor;
            _organisationService = organisationService;
            _documentConvertProcessorService = documentConvertProcessorService;
            _wordTemplateService = wordTemplateService;
            _unitOfWork = unitOfWork;
            _transmittalService = transmittalService;
            _documentsService = documentsService;
            _threadService = threadService;
            _table = table;
            _userIdentityService = userIdentityService;
        }
        
        public bool AddTransmittalMessageToQueue (TransmittalQueueMessage message)
        {
            try
            {
                VerifyAvailableDiskSpace(message.OrganisationId);
                return _repository.AddMessageToQueue(message);
            }
            catch (Exception ex)
            {
                // Every exception, whether from the quota check or from AddMessageToQueue, ends
                // here: the same storage message is traced and the method returns false instead of
                // rethrowing.
                Trace.TraceError(string.Format("Available storage exceeded. Cannot start transmittal zip creation for TransmittalId {0}", message.TransmittalId));
                Trace.TraceError(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Throws IOException with Strings.TooMuchStorage once used bytes reach the subscription
        /// limit. Equality already counts as full, so 500 used of 500 allowed is refused while 499
        /// passes.
        /// </summary>
        private void VerifyAvailableDiskSpace (long organisationId)
        {
            Subscription orgSubscription = _organisationService.GetById(organisationId).Subscription;
            if (orgSubscription.StorageUsedBytes >= orgSubscription.StorageSpaceBytes)
            {
                throw new IOException(Strings.TooMuchStorage);
            }
        }

        /// <summary>
        /// Passes on the repository's nullable TotalMessage count. The name goes to GetQueue as
        /// given, without the lowercasing that ProcessQueue applies.
        /// </summary>
        public int? GetMessageCount(string name)
        {
            return this._repository.GetQueue(name).TotalMessage();
        }

        /// <summary>
        /// Only the TransmittalOrganisationItemQueue is drained. A failure inside ProcessQueue is
        /// logged and swallowed, and an empty list is returned. Only an exception outside that
        /// inner block is logged with its stack trace and rethrown.
        /// </summary>
        public List<TransmittalQueueMessage> ProcessAllQueues()
        {
            try
            {
                List<TransmittalQueueMessage> response = new List<TransmittalQueueMessage>();

                var queueName = JobQueueType.TransmittalOrganisationItemQueue.ToString();

                try
                {
                    var results = ProcessQueue(queueName);
                    if (results != null && results.Count() > 0)
                    {
                        response.AddRange(results);
                    }
                }
                catch (Exception e)
                {
                    TraceLogger.LogException(e);
                    TraceLogger.LogTrace(string.Format("TransmittalQueueService: There was an error processing the {0} Queue", queueName));
                    TraceLogger.LogTrace(string.Format("TransmittalQueueService: Error was: {0}", e.Message));
                }
                return response;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                TraceLogger.LogTrace("TransmittalQueueService: Exception: [" + ex.Message + "] + [" + ex.StackTrace + "]");
                throw ex;
            }
        }

        public List<TransmittalQueueMessage> ProcessQueue(string name)
        {
            // The queue name is lowercased first, so the enum name
            // TransmittalOrganisationItemQueue becomes transmittalorganisationitemqueue.
            IQueueSet queue = _repository.GetQueue(name.ToLower());

            List<TransmittalQueueMessage> response = new List<TransmittalQueueMessage>();

            // The first pop passes true and every later pop passes false; the loop ends once a pop
            // yields null or an empty string.
            var message = queue.PopMessage(true);

            while (!string.IsNullOrEmpty(message))
            {
                TraceLogger.LogTrace("TransmittalQueueService: Processing Message " + message);

                TransmittalQueueMessage queueMessageItem = null;
                // A deserialisation or processing error for one message is logged and the loop
                // moves on to the next pop, so one bad message does not stop the drain.
                try
                {
                    queueMessageItem = JsonConvert.DeserializeObject<TransmittalQueueMessage>(message);
                    TraceLogger.LogTrace("TransmittalQueueService: Processing Transmittal Queue - " + queueMessageItem.Type.ToString());
                    ProcessQueueItem(queueMessageItem);
                }
                catch (Exception ex)
                {
                    TraceLogger.LogException(ex);
                    TraceLogger.LogTrace(String.Format("TransmittalQueueService: Error Has Occured: {0}", ex.Message));
                }

                 message = queue.PopMessage(false);
            }

            return response;
        }

        /// <summary>
        /// Runs ProcessQueueItem on a message supplied directly, without touching a queue. Errors
        /// are logged rather than thrown, and the same message object is returned either way.
        /// </summary>
        public TransmittalQueueMessage ProcessQueueForDebug(TransmittalQueueMessage queueMessageItem)
        {
            try
            {
                TraceLogger.LogTrace("TransmittalQueueService: Processing Outlook attachment queue - " + queueMessageItem.Type.ToString());
                ProcessQueueItem(queueMessageItem);
            }
            catch (Exception ex)
            {
                TraceLogger.LogTrace(String.Format("TransmittalQueueService: Error Has Occured: {0}", ex.Message));
                TraceLogger.LogException(ex);
            }
            return queueMessageItem;
        }

        /// <summary>
        /// The message's OrganisationId and TransmittalId must name an existing transmittal. The
        /// method returns true whenever it returns; failures reach ProcessQueue or
        /// ProcessQueueForDebug as exceptions.
        /// </summary>
        public bool ProcessQueueItem(TransmittalQueueMessage message)
        {
            Transmittal transmittalToGenerate = _unitOfWork.Transmittals.GetById(message.OrganisationId, message.TransmittalId);
            string templateType = "transmittal";
            // Picks the first default template whose lowercased DocumentType equals transmittal,
            // so Transmittal or TRANSMITTAL also match. If there is none, all document generation
            // below is skipped.
            WordTemplate template = _unitOfWork.WordTemplates.GetAll(message.OrganisationId).Where(t => t.DocumentType.ToLower() == templateType && t.IsDefault).FirstOrDefault();
            byte[] templateDoc = null;

            TraceLogger.LogTrace($"TransmittalQueueService.ProcessQueueItem - Template orgId:{message.OrganisationId} - DocumentType:{templateType} found:{(template != null).ToString()}");
            if (template != null)
            {
                TraceLogger.LogTrace(string.Format("TransmittalQueueService.ProcessQueueItem - template id:{0}", template.Id));

                // The template is rendered inside TemporaryCulture using the transmittal
                // organisation's CultureId. templateDoc is assigned inside the callback and read
                // on the next line to build the PDF.
                _threadService.TemporaryCulture(transmittalToGenerate.Organisation.CultureId, () =>
                {
                    templateDoc = _wordTemplateService.GetTransmittal(message.OrganisationId, message.TransmittalId, template.Id, templateType, true);
                });
                byte[] pdf = _documentConvertProcessorService.CreatePDF(templateDoc);

                // GenerateFileName goes through TransmittalService.GetById, so the current user
                // must pass CanAccessTransmittal or an UnauthorizedAccessException ends this item.
                // The docx and pdf share this base name.
                string fileName = _transmittalService.GenerateFileName(transmittalToGenerate.OrganisationId, transmittalToGenerate.Id);
                string docFileName = $"{fileName}.docx";
                string pdfFileName = $"{fileName}.pdf";

                // GetTransmittalFolder creates the project's transmittal folder when none exists,
                // so the uploads below have a folder id.
                Folder transmittalFolder = _transmittalService.GetTransmittalFolder(message.OrganisationId, transmittalToGenerate.ProjectId);
                // Upload the transmittal doc
                MemoryStream docStream = new MemoryStream(templateDoc);
                MemoryStream pdfStream = new MemoryStream(pdf);

                Document uploadedDocument = _documentsService.AddDocument(message.OrganisationId, transmittalToGenerate.ProjectId, transmittalToGenerate.ContactId, null, docFileName, null, transmittalFolder.Id, null, docStream, null);

                TraceLogger.LogTrace(string.Format("TransmittalQueueService.ProcessQueueItem - uploadedDocument id:{0}", uploadedDocument.Id));
                // Each new upload is read through its first version; an upload with no versions
                // would leave this null and make the next line throw.
                DocumentVersion docVersion = uploadedDocument.DocumentVersions.FirstOrDefault();
                transmittalToGenerate.DocumentId = docVersion.DocumentId;

                Document uploadedPDFDocument = _documentsService.AddDocument(message.OrganisationId, transmittalToGenerate.ProjectId, transmittalToGenerate.ContactId, null, pdfFileName, null, transmittalFolder.Id, null, pdfStream, null);

                TraceLogger.LogTrace(string.Format("TransmittalQueueService.ProcessQueueItem - uploadedPDFDocument id:{0}", uploadedPDFDocument.Id));

                DocumentVersion pdfDocVersion = uploadedPDFDocument.DocumentVersions.FirstOrDefault();

                // Attaching the PDF before SaveChanges puts it among the feed item's documents,
                // which TransmittalZipFileService packs into the zip later in this method.
                FeedDocument feedItemDocument = new FeedDocument
                {
                    OrganisationId = message.OrganisationId,
                    ProjectId = transmittalToGenerate.ProjectId,
                    FeedItem = transmittalToGenerate.FeedItem,
                    DocumentId = pdfDocVersion.DocumentId,
                    DocumentVersionId = pdfDocVersion.Id
                };

                transmittalToGenerate.FeedItem.Documents.Add(feedItemDocument);
                transmittalToGenerate.PdfDocumentId = pdfDocVersion.DocumentId;

                // One SaveChanges persists DocumentId, PdfDocumentId and the new feed document
                // together, before the audit entry and the job update.
                _unitOfWork.SaveChanges();

                // The audit row is written through the table unit of work and records the current
                // user's name, full name and the transmittal's display number.
                _table.ProjectAudits.Add(transmittalToGenerate.OrganisationId, transmittalToGenerate.ProjectId,
                    _unitOfWork.CurrentUser.UserName, _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName), String.Format(Strings.TransmittalAndZipCreated, transmittalToGenerate.DisplayNumber));

                // Sets the job to 25 percent, the base to which DocumentAddedToZip in
                // TransmittalZipFileService adds its progress.
                UpdateUserJobQueueStatus(transmittalToGenerate);

                TraceLogger.LogTrace(string.Format("TransmittalQueueService.ProcessQueueItem - feedItemDocument id:{0}", feedItemDocument.Id));
            }

            // The zip is built even when no default template was found; only migration messages
            // skip it. GenerateTransmittalDocument records failures inside its main block as zip
            // status ERROR without rethrowing.
            if (!message.IsMigrationTransmittal)
            {
                _processor.GenerateTransmittalDocument(message.OrganisationId, message.TransmittalId);
            }
            return true;
        }

        /// <summary>
        /// Finds the user job linked to the transmittal by parent object id and type, takes the
        /// first match and sets it to Indefinite at 25 percent. With no job nothing changes. Any
        /// exception is only logged, so the documents already saved stay in place.
        /// </summary>
        private void UpdateUserJobQueueStatus(Transmittal transmittal)
        {
            try
            {
                IPagingList<UserJobQueue> usersJob = _unitOfWork.UserJobQueue.Get(new UserJobQueueCriteria
                {
                    ParentObjectId = transmittal.Id,
                    ParentObjectType = (long)ParentObjectType.Transmittal
                });
                if (usersJob != null && usersJob.Items != null && usersJob.Items.Count > 0)
                {
                    UserJobQueue userJob = usersJob.Items.First(); // There is one row of data only in UserJobQueue table
                    _unitOfWork.UserJobQueue.Update(userJob.Id, jobRecordToUpdate =>
                    {
                        jobRecordToUpdate.Status = (UserQueueJobStatus)UserQueueJobStatus.Indefinite;
                        jobRecordToUpdate.PercentageComplete = 25;
                    });
                    _unitOfWork.SaveChanges();
                }
            }
            catch(Exception ex)
            {
                TraceLogger.LogException(ex);
            }
        }
    }
}
