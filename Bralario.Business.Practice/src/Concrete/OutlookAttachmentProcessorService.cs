/*
 * Turns a queued Outlook attachment message into saved documents. SaveAttachment copies the
 * message's fields into an attachment request and an email description, loads the email's existing
 * document, and hands all three to the documents service.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete.Jobs;
using Bralario.Data.Office.Entities;
using Bralario.Infrastructure;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Concrete
{
    public class OutlookAttachmentProcessorService : IOutlookAttachmentProcessorService
    {

        private IDocumentsService _documentsService;
        private IDatabaseUnitOfWork _db;

        public OutlookAttachmentProcessorService(IDocumentsService documentsService,
            IDatabaseUnitOfWork db)
        {
            _documentsService = documentsService;
            _db = db;
        }

        public bool SaveAttachment(OutlookAttachmentQueueMessage message){
            var attachmentRequest = new AttachmentRequest()
            {
                RequestToken = message.RequestToken,
                EwsUrl = message.EwsUrl,
                Id = message.Id,
                Name = message.Name
            };

            var email = new OutlookEmail()
            {
                ProjectId = message.ProjectId,
                FromAddress = new OutlookAddressDetails()
                {
                    EmailAddress = ((IDictionary<string, object>)message.FromAddress)["Email"].ToString(),
                    DisplayName = ((IDictionary<string, object>)message.FromAddress)["Name"].ToString()
                },
                AttachmentCount = message.AttachmentCount,
                Subject = message.Subject,
                ConversationId = message.ConversationId,
                InternetMessageId = message.InternetMessageId
            };

            // Looked up by organisation id and document id together.
            var emailDocument = _db.Documents.GetById(message.OrganisationId, message.EmailDocumentId);

            _documentsService.SaveAttachmentsAsDocuments(message.OrganisationId, email, emailDocument, attachmentRequest);
            // Always true when it returns; any failure comes out as an exception instead.
            return true;
        }

    }
}
