/*
 * Queues outgoing email jobs and later drains them, turning each queued message into a call on the
 * email processor. SendQueueEmail builds an EmailQueueMessage from an attribute dictionary. It
 * then either enqueues it through the repository or, in debug mode, hands it straight to
 * ProcessQueueForDebug. ProcessAllQueues walks the configured email queue types and calls
 * ProcessQueue for each; ProcessQueue pops JSON strings, deserializes them and passes each to
 * ProcessQueueItem. ProcessQueueItem switches on the message type to pick the processor method,
 * and loads blobs through the file service when a message needs attachments.
 */
using Newtonsoft.Json;
using Bralario.Business.Common.Abstract;
using Bralario.Data.Abstract.Shared;
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using static Bralario.Infrastructure.WellKnownConstants;
using Bralario.Models;
using Bralario.Logging;
using Bralario.Resources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Mail;

namespace Bralario.Business.Common.Concrete
{
    public class EmailQueueService : IEmailQueueService
    {
        /// <summary>
        /// Supplies the named queues and receives new messages; ProcessQueue lowercases queue names
        /// before asking it for a queue.
        /// </summary>
        IEmailQueueRepository _repository;
        IEmailProcessorService _emailProcessorService;
        /// <summary>
        /// Used only by the QuickShare and InvoiceShareAsPdf branches, to load blobs that become
        /// email attachments.
        /// </summary>
        IFilesService _fileService;

        public EmailQueueService(IEmailQueueRepository repository, IEmailProcessorService emailProcessorService, IFilesService fileService)
        {
            _repository = repository;
            _emailProcessorService = emailProcessorService;
            _fileService = fileService;
        }

        public bool AddEmailMessageToQueue(EmailQueueMessage message)
        {
            IQueueSet queue = _repository.GetQueue(message.Type.ToString());
            // Returns the repository's own success flag, whereas SendQueueEmail reports true on
            // every path that doesn't throw.
            return _repository.AddMessageToQueue(message);
        }

        public int? GetMessageCount(string name)
        {
            // The name is passed through unchanged, whereas ProcessQueue lowercases it before the
            // same kind of lookup.
            IQueueSet queue = _repository.GetQueue(name);
            return queue.TotalMessage();
        }

        /// <summary>
        /// Processes one message inline instead of through a queue, records the outcome on the
        /// message itself and returns it; exceptions never escape but become IsError and
        /// ErrorMessage.
        /// </summary>
        public EmailQueueMessage ProcessQueueForDebug(EmailQueueMessage queueMessageItem)
        {
            try
            {
                Trace.TraceInformation(string.Format("Processing Email Queue - {0}", queueMessageItem.Type.ToString()));
                // ProcessQueueItem returns true whenever it finishes without throwing, so this
                // branch runs for every message that doesn't fail.
                if (ProcessQueueItem(queueMessageItem))
                {
                    queueMessageItem.ErrorMessage = null;
                    queueMessageItem.IsError = false;
                    queueMessageItem.IsSent = true;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(string.Format("Error Has Occured: {0}", ex.Message));
                queueMessageItem.IsError = true;
                queueMessageItem.IsSent = false;
                queueMessageItem.ErrorMessage = ex.Message;

                var logger = new SynergyLogger(typeof(string));
                logger.Error(ex.Message);
            }

            return queueMessageItem;
        }

        public List<EmailQueueMessage> ProcessAllQueues()
        {
            try
            {
                var queueMessages = new List<EmailQueueMessage>();

                // Loop through each queue and process accordingly...
                foreach (WellKnownConstants.JobQueueType emailQueue in WellKnownConstants.EmailQueueTypes)
                {
                    // Turns the enum value into its member name, for example StaffInvitation;
                    // ProcessQueue lowercases that to staffinvitation before the repository
                    // lookup.
                    string queueName = Enum.GetName(typeof(WellKnownConstants.JobQueueType), emailQueue);

                    // Each queue has its own try, so a failure while draining one queue is logged
                    // and the loop moves on to the next queue type.
                    try
                    {
                        // Retrieve all messages
                        List<EmailQueueMessage> messages = ProcessQueue(queueName);

                        // Validate queue messages
                        if (messages != null && messages.Count() > 0)
                        {
                            queueMessages.AddRange(messages);
                        }
                    }
                    catch (Exception ex)
                    {
                        TraceLogger.LogException(ex);
                        Trace.TraceError(string.Format("There was an error processing the {0} Queue", queueName));
                        Trace.TraceError(string.Format("Error was: {0}", ex.Message));
                    }
                }
                return queueMessages;
            }
            catch (Exception jsonEx)
            {
                TraceLogger.LogException(jsonEx);
                Trace.TraceError(jsonEx.Message);
                throw jsonEx;
            }
        }

        public List<EmailQueueMessage> ProcessQueue(string name)
        {
            IQueueSet queueSet = _repository.GetQueue(name.ToLower());
            List<EmailQueueMessage> messages = new List<EmailQueueMessage>();
            // The first pop passes true and later pops pass false; the loop ends when the queue
            // yields null or an empty string.
            String pop = queueSet.PopMessage(true);

            while (!string.IsNullOrEmpty(pop))
            {
                TraceLogger.LogTrace(string.Format("Processing Message {0}", pop));
                EmailQueueMessage queueMessageItem = null;

                // A message that fails to deserialize or send is logged and skipped, and draining
                // continues with the next pop.
                try
                {
                    queueMessageItem = JsonConvert.DeserializeObject<EmailQueueMessage>(pop);
                    TraceLogger.LogTrace(string.Format("Processing Email Queue - {0}", queueMessageItem.Type.ToString()));
                    ProcessQueueItem(queueMessageItem);
                }
                catch (Exception ex)
                {
                    TraceLogger.LogException(ex);
                    Trace.TraceError(string.Format("Error Has Occured: {0}", ex.Message));
                }

                pop = queueSet.PopMessage(false);
            }
            return messages;
        }

        public bool ProcessQueueItem(EmailQueueMessage message)
        {
            TraceLogger.LogTrace("ProcessQueueItem, message type: " + message.Type.ToString());
            // Each JobQueueType with a case maps to one processor method; types without a case go
            // to default, which only logs.
            switch (message.Type)
            {
                // Staff Invitation
                case JobQueueType.StaffInvitation:
                    _emailProcessorService.SendStaffInvitationEmail(message);
                    break;
                case JobQueueType.OrganisationCreated:
                    _emailProcessorService.SendNewOrganisationEmail(message);
                    break;
                case JobQueueType.SubscriptionCreditCardExpiringSoon:
                    _emailProcessorService.SendCreditCardExpiringEmail(message);
                    break;
                case JobQueueType.DocumentExternalShare:
                    _emailProcessorService.SendEmailForExternalDocumentSharing(message);
                    break;
                case JobQueueType.DocumentInternalShare:
                    _emailProcessorService.SendEmailForInternalDocumentSharing(message);
                    break;
                case JobQueueType.PortalInvitation:
                    _emailProcessorService.SendPortalInvitationEmail(message);
                    break;
                case JobQueueType.StaffTemplate:
                    _emailProcessorService.SendStaffEmailTemplate(message);
                    break;
                case JobQueueType.FreeTrialExpiringSoon:
                    _emailProcessorService.SendTrialExpiringSoonEmail(message);
                    break;
                case JobQueueType.NewUserCreated:
                    _emailProcessorService.SendNewUserEmail(message);
                    break;
                case JobQueueType.PasswordForgot:
                    _emailProcessorService.SendForgottenPasswordEmail(message);
                    break;
                case JobQueueType.AccountPasswordReset:
                    _emailProcessorService.SendNewLinkEmail(message);
                    break;
                case JobQueueType.DocumentInternalBulkShare:
                    _emailProcessorService.SendEmailForInternalDocumentBulkSharing(message);
                    break;
                case JobQueueType.DocumentExternalBulkShare:
                    _emailProcessorService.SendEmailForExternalBulkDocumentSharing(message);
                    break;

                case JobQueueType.RequestCheckInDocument:
                    _emailProcessorService.RequestToCheckInDocument(message);
                    break;
                case JobQueueType.MessageSent:
                    _emailProcessorService.SendCommunicationNotification(message);
                    break;
                case JobQueueType.UserApproval:
                    _emailProcessorService.SendApplicationApprovalEmail(message);
                    break;
                case JobQueueType.ApplicationApproved:
                    _emailProcessorService.SendApplicationApprovedEmail(message);
                    break;


                case JobQueueType.QuickShare:
                    // The Documents attribute holds a JSON string of DocumentSummary items; a null
                    // value aborts with an exception, while an empty list sends the email with no
                    // attachments.
                    List<DocumentSummary> Documents = new List<DocumentSummary>();
                    if (message.Attributes["Documents"] != null)
                    {
                        Documents = JsonConvert.DeserializeObject<List<DocumentSummary>>(message.Attributes["Documents"].ToString());
                    }
                    else
                    {
                        throw new Exception("Documents List is empty, can't sent email if there are no shared documents.");
                    }

                    List<Attachment> attachments = new List<Attachment>();

                    foreach (var Document in Documents)
                    {
                        // Each document's blob is downloaded into memory and rewound so the
                        // Attachment reads the file from its start, under the name from
                        // FileNameWithExtension.
                        var Blob = _fileService.GetBlob(Document.Container, Document.UniqueName);
                        Blob.BlobStream.Position = 0;
                        attachments.Add(new Attachment(Blob.BlobStream, Document.FileNameWithExtension));
                    }
                    _emailProcessorService.SendEmailWithAttachment(message, attachments);
                    break;

                case JobQueueType.RfiApproved:
                    _emailProcessorService.SendEmailForSubmittalAccepted(message);
                    break;

                case JobQueueType.RfiCreate:
                    _emailProcessorService.SendEmailForNewSubmittal(message);
                    break;

                case JobQueueType.RfiApprovalDeclined:
                    _emailProcessorService.SendEmailForSubmittalDeclined(message);
                    break;


                case JobQueueType.RfiDocumentSend:
                    _emailProcessorService.SendEmailForSubmittalNotification(message);
                    break;

                case JobQueueType.ProjectContactInvitation:
                    _emailProcessorService.SendEmailForProjectContactInvitation(message);
                    break;

                case JobQueueType.InvoiceShare:
                    _emailProcessorService.SendEmailForInvoiceShareOnPortal(message);
                    break;

                case JobQueueType.InvoiceShareAsPdf:
                    
                    TraceLogger.LogTrace("InvoiceEmailPdfShare - ProcessQueueItem" + message.ToJsonString());

                    // All three attributes need non-null values, since ToString on a null value
                    // throws before anything is sent.
                    string containerName = message.Attributes["DocumentBlobContainerName"].ToString();
                    string pdfFileUniqueName = message.Attributes["PdfDocumentUniqueName"].ToString();
                    string fileNameForAttachment = message.Attributes["DocumentFileNameWithExtn"].ToString();

                    var Blob1 = _fileService.GetBlob(containerName, pdfFileUniqueName);
                    Blob1.BlobStream.Position = 0;
                    var pdfAttachement = new Attachment(Blob1.BlobStream, fileNameForAttachment);

                    _emailProcessorService.SendEmailForInvoiceSharingPdf(message, pdfAttachement);
                    break;

                case JobQueueType.GenericTableMessage:
                    TraceLogger.LogTrace("GenericSimpleEmail - ProcessQueueItem" + message.ToJsonString());
                    _emailProcessorService.SendGenericSimpleEmail(message);
                    break;

                case JobQueueType.StorageUsageWarningEmail:
                    _emailProcessorService.SendStorageUsageWarningEmail(message);
                    break;

                // Unknown types are logged as errors but the method still returns true, so
                // ProcessQueueForDebug marks such messages as sent.
                default:
                    TraceLogger.LogError("Invalid message type: " + message.Type.ToString());
                    break;
            }

            return true;
        }

        /// <summary>
        /// Builds and dispatches a message from loose attributes; returns true on every path that
        /// doesn't throw, whether the message was queued or processed inline.
        /// </summary>
        public bool SendQueueEmail(JobQueueType emailType, IDictionary<string, object> emailAttributes, object currentUser, string template = "Staff")
        {
            // Send Email Message
            EmailQueueMessage message = new EmailQueueMessage();
            message.CreatedUser = currentUser;
            message.Attributes = emailAttributes;
            // Ids go through ToString and Convert.ToInt64, so a ContactId of 42 or "42" both give
            // 42; a missing key gives 0 and a non-numeric value throws FormatException.
            message.ContactId = emailAttributes.ContainsKey("ContactId") ? Convert.ToInt64(emailAttributes["ContactId"].ToString()) : 0;
            message.OrganisationId = emailAttributes.ContainsKey("OrganisationId") ? Convert.ToInt64(emailAttributes["OrganisationId"].ToString()) : 0;
            message.Type = emailType;
            message.EmailTamplateType = template;
            message.ProjectId = emailAttributes.ContainsKey("ProjectId") ? Convert.ToInt64(emailAttributes["ProjectId"].ToString()) : 0;
            // Local server time, not UTC.
            message.CreatedDate = DateTime.Now;

            TraceLogger.LogTrace("Sending email " + message.ToJsonString());

            // In debug mode the message skips the queue and is sent synchronously, with failures
            // recorded on the message instead of thrown.
            if (!WellKnownConfig.OnDebugMode)
            {
                _repository.AddMessageToQueue(message);
            }
            else
            {
                ProcessQueueForDebug(message);
            }
            return true;
        }
    }
}
