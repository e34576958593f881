/*
 * Manages who can see an invoice and how they are told. Portal sharing is kept as a chat feed item
 * tied to the invoice. Get reads that feed item's contacts back as sharing rows. Save creates the
 * feed item when it is absent and reconciles its contacts against the requested ones. It then
 * queues a notice email for newly added contacts, saves, writes an audit row and raises a chat
 * notification. ResharePdf, SendInvoicePdf and ResentNotification queue emails built from a
 * key/value record, and the PDF paths first resolve the invoice's document and its latest version.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Text;
using Bralario.Business.Common.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Concrete.Common;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using Bralario.Models.Notifications;
using Notification = Bralario.Models.Notifications.Notification;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Extends BaseSecurityService, passing the security service to the base constructor as well as
    /// keeping it in _securityService.
    /// </summary>
    public class InvoiceSharingService : BaseSecurityService, IInvoiceSharingService
    {
        /// <summary>
        /// Database unit of work. It supplies feed items, contacts, project contacts, invoice
        /// sharings, currencies and the current user, and its SaveChanges commits what was changed
        /// through it.
        /// </summary>
        private readonly IDatabaseUnitOfWork _unitOfWork;
        private readonly ISecurityService _securityService;
        private readonly IInvoicesService _invoiceService;
        private readonly IDocumentsService _documentsService;
        private readonly IFilesService _fileService;
        private readonly IProjectContactService _projectContactService;
        private readonly IContactsService _contactService;
        private readonly IEmailQueueService _emailQueueService;
        /// <summary>
        /// Table unit of work, used here only to write invoice audit rows, which are created
        /// separately from _unitOfWork.SaveChanges.
        /// </summary>
        private readonly ITableUnitOfWork _tables;
        private readonly IUserIdentityService _userIdentityService;
        private readonly INotificationProcessorService _notificationProcessorService;

        public InvoiceSharingService(IDatabaseUnitOfWork unitOfWork, IInvoicesService invoiceService, ISecurityService securityService, IDocumentsService documentsService,
            IFilesService fileService, IProjectContactService projectContactService, IContactsService contactService, IEmailQueueService emailQueueService, ITableUnitOfWork table,
            IUserIdentityService userIdentityService, INotificationProcessorService notificationProcessorService)
            : base(securityService)
        {
            this._unitOfWork = unitOfWork;
            this._securityService = securityService;
            this._invoiceService = invoiceService;
            this._documentsService = documentsService;
            this._fileService = fileService;
            this._projectContactService = projectContactService;
            this._emailQueueService = emailQueueService;
            this._contactService = contactService;
            this._tables = table;
            this._userIdentityService = userIdentityService;
            this._notificationProcessorService = notificationProcessorService;
        }

        /// <summary>
        /// Builds sharing rows from the invoice's chat feed item rather than from stored sharing
        /// records. Each feed contact becomes one row marked as shared on the portal and keyed by
        /// the personnel contact of its project contact. Returns an empty list when there is no
        /// feed item or it has no contact collection, and currentUser is not read.
        /// </summary>
        public IList<InvoiceSharing> Get(SynergyIdentity currentUser, long organisationId, long invoiceId)
        {
            // get the invoice
            var invoice = _invoiceService.GetById(organisationId, invoiceId);
            // get the chat record of the invoice
            var feedItemForInvoice = _unitOfWork.FeedItems.GetForInvoice(organisationId, invoice.ProjectId, invoice.Id);
            var sharings = new List<InvoiceSharing>();
            if (feedItemForInvoice != null && feedItemForInvoice.FeedContacts != null)
            {
                // Each feed contact must have its ProjectContact loaded with a PersonnelContactId,
                // because .Value is read and throws when the id has no value.
                feedItemForInvoice.FeedContacts.ToList().ForEach(eachFeedContact =>
                {
                    var sharingRecord = new InvoiceSharing
                    {
                        OrganisationId = organisationId,
                        InvoiceId = invoiceId,
                        Invoice = invoice,
                        EmailOption = 0, //default; needed by JS on frontend for sorting
                        SharedOnPortal = true,
                        ContactId = eachFeedContact.ProjectContact.PersonnelContactId.Value,
                        Contact = eachFeedContact.ProjectContact.PersonnelContact,
                    };
                    sharings.Add(sharingRecord);
                });
            }
            return sharings;
        }

        /// <summary>
        /// Makes the invoice's feed contacts match the sharings marked SharedOnPortal, plus the
        /// feed item's creator. Sharings not marked SharedOnPortal are not stored anywhere; they
        /// simply leave their contact out of the wanted set, so such a contact is removed from the
        /// feed.
        /// </summary>
        public void Save(SynergyIdentity currentUser, long organisationId, long invoiceId, List<InvoiceSharing> sharings)
        {
            var invoice = _invoiceService.GetById(organisationId, invoiceId);

            var currentDateTime = DateTime.UtcNow;
            // The audit note starts with the acting user and the invoice number; the contact list
            // is appended only after SaveChanges.
            var stringBuilder = new StringBuilder(currentUser.FullName + "(" + currentUser.Email + ") shared an invoice #"+ invoice.InvoiceNumber + " on portal with -");
            var auditLogContacts = new List<string>();

            // The signed-in user's contact becomes the creator of a new feed item, so it must
            // exist whenever no feed item is found, as its Id is read then.
            var currentContact = _unitOfWork.Contacts.GetContactByUserName(organisationId, _unitOfWork.CurrentUser.UserName);
            var feedItemForInvoice = _unitOfWork.FeedItems.GetForInvoice(organisationId, invoice.ProjectId, invoice.Id);
            var isANewFeedItem = false;
            if (feedItemForInvoice == null)
            {
                // we don't have an existing chat record for this invoice
                feedItemForInvoice = new FeedItem
                {
                    OrganisationId = organisationId,
                    ProjectId = invoice.ProjectId,
                    ContactId = currentContact.Id,
                    IsActive = true,
                    Type = "Invoice",
                    Invoices = new List<FeedInvoice>(),
                    FeedContacts = new List<FeedContact>()
                };

                // Linking the new feed item to the invoice through a FeedInvoice is what lets
                // GetForInvoice find it on later calls.
                var feedInvoice = new FeedInvoice {OrganisationId = organisationId, ProjectId = invoice.ProjectId, InvoiceId = invoice.Id, FeedItem = feedItemForInvoice};
                feedItemForInvoice.Invoices.Add(feedInvoice);
                feedItemForInvoice = _unitOfWork.FeedItems.Create(organisationId, invoice.ProjectId, feedItemForInvoice);
                isANewFeedItem = true;
            }

            // Only the contact ids of sharings with SharedOnPortal set form the wanted set.
            var emailableContactIds = sharings
                .Where(eachSharing => eachSharing.SharedOnPortal)
                .Select(eachSharing => eachSharing.ContactId)
                .ToList();    // need to include the creator
            // The feed item's own ContactId is added so the creator stays among the feed contacts,
            // as long as the creator is an active project contact with no stage.
            emailableContactIds.Add(feedItemForInvoice.ContactId);
            var projectContacts = _unitOfWork.ProjectContacts.GetMultipleByContactId(organisationId, invoice.ProjectId, emailableContactIds);
          
            // Keeps only project contacts that are active and have no StageId, and compares their
            // Ids. An inactive contact, or one with a stage, therefore counts as not shared even
            // when requested.
            var allInActiveProjectContacts = projectContacts
                .Where(eachProjectContact => !eachProjectContact.StageId.HasValue && eachProjectContact.IsActive)
                .Select(eachProjectContact => eachProjectContact.Id).ToList();

            var projectContactIdsFromFeedItemContacts = feedItemForInvoice.FeedContacts
                .Select(eachFeedContact => eachFeedContact.ProjectContactId).ToList();

            //find items in active project contacts but not in feedItemProjectContacts (add to feed item)
            //find items in feedItemProjectContacts but not in active project contacts (remove from feed item)

            var dbProjectContactsIdsToBeDeleted = projectContactIdsFromFeedItemContacts.Except(allInActiveProjectContacts);
            // For example, if the feed holds project contact ids {10, 11} and the filtered list is
            // {11, 12}, then 10 is removed, 12 is added and 11 is left alone. Both source lists
            // are materialised, so these Except results stay the same while FeedContacts changes
            // below.
            var dbProjectContactsIdsToBeAdded = allInActiveProjectContacts.Except(projectContactIdsFromFeedItemContacts);

            // Removal goes through the feed item repository by feed item Id and project contact
            // Id.
            foreach (var projectContactIdToRemove in dbProjectContactsIdsToBeDeleted)
            {
                var feedContactToRemove = feedItemForInvoice.FeedContacts.Where(eachFeedContact => eachFeedContact.ProjectContactId == projectContactIdToRemove).FirstOrDefault();
                _unitOfWork.FeedItems.RemoveProjectContactFromFeedItem(organisationId, feedItemForInvoice.Id, projectContactIdToRemove);
            }

            // Holds Contact objects (the added personnel contacts), which feed both the notice
            // email and, by their Ids, the chat notification.
            var idsOfAddedRecipients = new List<Contact>();
            // Each added id came from projectContacts, so the lookup finds the matching
            // ProjectContact, whose PersonnelContact is then collected.
            foreach (var projectContactToAdd in dbProjectContactsIdsToBeAdded)
            {
                var newFeedContact = new FeedContact();
                newFeedContact.OrganisationId = organisationId;
                newFeedContact.ProjectId = invoice.ProjectId;
                newFeedContact.FeedItem = feedItemForInvoice;
                newFeedContact.ProjectContactId = projectContactToAdd;
                newFeedContact.ProjectContact = projectContacts.Where(eachProjectContact => eachProjectContact.Id == projectContactToAdd).FirstOrDefault();
                feedItemForInvoice.FeedContacts.Add(newFeedContact);
                idsOfAddedRecipients.Add(newFeedContact.ProjectContact.PersonnelContact);
            }

            // The audit list covers every contact in FeedContacts after the additions, written as
            // "Name ($Email)".
            feedItemForInvoice.FeedContacts.ToList().ForEach(eachFeedItemContact => { auditLogContacts.Add(eachFeedItemContact.ProjectContact.PersonnelContact.Name + " ($" + eachFeedItemContact.ProjectContact.PersonnelContact.Email + ")"); });
            // The notice email goes only to contacts added by this call, and it is queued before
            // SaveChanges.
            if (dbProjectContactsIdsToBeAdded.Count() > 0)
            {
                SendPortalSharingNotificationEmail(currentUser, invoice, idsOfAddedRecipients);
            }

            // Commits the feed item creation, removals and additions in one SaveChanges.
            _unitOfWork.SaveChanges();
            stringBuilder.Append(String.Join(",", auditLogContacts));
            _tables.InvoiceAudits.Create(new InvoiceAudit()
            {
                Action = "INVOICE_SHARE",
                ProjectId = invoice.ProjectId,
                InvoiceId = invoice.Id,
                Note = stringBuilder.ToString(),
                Username = _unitOfWork.CurrentUser.UserName,
                UserFullname = _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName)
            });

            // A new feed item gets a NEW_CHAT notification for the whole feed, while an existing
            // one gets ADD_CONTACTS_TO_CHAT only when contacts were added now. Both helpers log
            // and swallow their own errors, so a notification failure never undoes the save.
            if (isANewFeedItem)
            {                
                GenerateNotification(feedItemForInvoice, invoice.InvoiceNumber);
            }
            else
            {
                if (dbProjectContactsIdsToBeAdded.Count() > 0)
                {
                    AddNotificationRecipients(feedItemForInvoice, invoice.InvoiceNumber, idsOfAddedRecipients.Select(eachProjContact => eachProjContact.Id).ToList());
                }
            }
        }

        /// <summary>
        /// Queues the invoice PDF email again to the one contact on a stored sharing row, using
        /// that row's EmailOption. After queuing, it stamps SentOn with today's UTC date, with the
        /// time part dropped. Throws ValidationException when the row is missing.
        /// </summary>
        public InvoiceSharing ResharePdf(SynergyIdentity currentUser, long organisationId, long invoiceSharingId)
        {
            var sharing = _unitOfWork.InvoiceSharings.GetById(organisationId, invoiceSharingId);
            if (sharing == null)
            {
                throw new ValidationException("Invalid invoice sharing id.");
            }

            var invoice = _invoiceService.GetById(organisationId, sharing.InvoiceId);
            DocumentVersion pdfDocumentCurrentVersion;
            // Document and version are both null when the invoice has no PDF document id, which
            // is refused here, as the email builder reads them.
            var invoiceDocumentDetails = GetInvoiceDocumentDetails(invoice, out pdfDocumentCurrentVersion);
            if (invoiceDocumentDetails == null || pdfDocumentCurrentVersion == null)
            {
                throw new ValidationException("Invoice PDF not found");
            }
            SendEmailWithInvoicePdf(currentUser, invoice, sharing, new List<Contact> { sharing.Contact }, invoiceDocumentDetails, pdfDocumentCurrentVersion);

            sharing.SentOn = DateTime.UtcNow.Date;
            _unitOfWork.SaveChanges();

            return sharing;
        }

        /// <summary>
        /// Sends the portal sharing notice again to the single contact on an existing sharing row.
        /// </summary>
        public InvoiceSharing ResentNotification(SynergyIdentity currentUser, long organisationId, long invoiceSharingId)
        {
            // Unlike ResharePdf, this neither changes the sharing row nor calls SaveChanges; it
            // only queues the portal notice email.
            var sharing = _unitOfWork.InvoiceSharings.GetById(organisationId, invoiceSharingId);
            if (sharing == null)
            {
                throw new ValidationException("Invalid invoice sharing id.");
            }

            var invoice = _invoiceService.GetById(organisationId, sharing.InvoiceId);
            SendPortalSharingNotificationEmail(currentUser, invoice, new List<Contact> { sharing.Contact });

            return sharing;
        }

        /// <summary>
        /// A missing sharing row counts as not shared; otherwise the stored SharedOnPortal flag
        /// decides. This reads InvoiceSharings, whereas Get builds its rows from feed contacts.
        /// </summary>
        public bool IsInvoiceSharedOnPortal(long contactId, long organisationId, long invoiceId)
        {
            var invoiceSharing = _unitOfWork.InvoiceSharings.Get(organisationId, invoiceId, contactId);
            if (invoiceSharing == null)
            {
                return false;
            }
            return invoiceSharing.SharedOnPortal;
        }

        /// <summary>
        /// Queues one PDF email to all given contacts that have an Email, writes an INVOICE_SEND
        /// audit row listing them, and returns the invoice's PDF document. Throws
        /// ValidationException when the invoice is null or its PDF document or latest version
        /// cannot be found.
        /// </summary>
        public Document SendInvoicePdf(SynergyIdentity currentUser, long organisationId, long invoiceId, List<long> contactIds, string message)
        {
            var invoice = _invoiceService.GetById(organisationId, invoiceId);
            if (invoice == null)
            {
                throw new ValidationException("Invalid invoice id");
            }

            DocumentVersion pdfDocumentCurrentVersion;
            var invoiceDocumentDetails = GetInvoiceDocumentDetails(invoice, out pdfDocumentCurrentVersion);
            if (invoiceDocumentDetails == null || pdfDocumentCurrentVersion == null)
            {
                throw new ValidationException("Invoice PDF not found");
            }

            var contactsToShareWith = _unitOfWork.Contacts.MultipleById(organisationId, contactIds);

            var stringBuilder = new StringBuilder(currentUser.FullName + "(" + currentUser.Email + ") sent an invoice #" + invoice.InvoiceNumber + " PDF to -");
            var auditLogContacts = new List<string>();

            var contactsWithEmail = new List<Contact>();
            // Contacts with a null or empty Email are left out of both the email and the audit
            // note. If none remain, the email is still queued, with an empty recipient string.
            contactsToShareWith.ForEach(eachContact =>
            {
                if (string.IsNullOrEmpty(eachContact.Email))
                {
                    return;
                }
                contactsWithEmail.Add(eachContact);
                auditLogContacts.Add(eachContact.Name + "(" + eachContact.Email + ")");
            });
            // Passing a null share makes the email use EmailOption 1 and the comma-joined list of
            // recipients.
            SendEmailWithInvoicePdf(currentUser, invoice, null, contactsWithEmail, invoiceDocumentDetails, pdfDocumentCurrentVersion, message);
            stringBuilder.Append(String.Join(",", auditLogContacts));

            // The audit row is written through the table unit of work; nothing in this method
            // calls _unitOfWork.SaveChanges.
            _tables.InvoiceAudits.Create(new InvoiceAudit()
            {
                Action = "INVOICE_SEND",
                ProjectId = invoice.ProjectId,
                InvoiceId = invoice.Id,
                Note = stringBuilder.ToString(),
                Username = _unitOfWork.CurrentUser.UserName,
                UserFullname = _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName)
            });

            // need to display invoice title i.e. document name
            return invoiceDocumentDetails;
        }

        /// <summary>
        /// Stores the sender's email, the message and the contacts' emails in the application cache
        /// under a new GUID for five minutes, and returns that key so a later step can read them
        /// back. invoiceId is not read, and emails are copied as they are, null ones included.
        /// </summary>
        public string SerialiseInvoicePdf(SynergyIdentity currentUser, long organisationId, long invoiceId, List<long> contactIds, string message)
        {
            var contactsToShareWith = _unitOfWork.Contacts.MultipleById(organisationId, contactIds);
            var contactEmails = new List<string>();
            foreach (var eachContact in contactsToShareWith)
            {
                contactEmails.Add(eachContact.Email);
            }

            var mailDetails = new EmailDetails()
            {
                Creator = currentUser.Email,
                Message = message,
                Emails = contactEmails
            };
            var mailGuid = Guid.NewGuid();
            ApplicationDataCache.SetMinutes(mailGuid.ToString(), mailDetails, 5);  // key, value, cachetime

            return mailGuid.ToString();
        }

        /// <summary>
        /// Queues the portal notice email under PracticeInvoiceSharingNotification as "Staff". The
        /// record carries the sender, the comma-joined recipients, invoice and project details, a
        /// portal link and the formatted total.
        /// </summary>
        private void SendPortalSharingNotificationEmail(SynergyIdentity currentUser, Invoice invoice, List<Contact> contacts)
        {
            // A currency marked IsDefault must exist, since its Symbol is read directly. When the
            // invoice uses another currency, that currency must be in the list, or First throws.
            var allCurrencies = _unitOfWork.Currency.GetAll(invoice.OrganisationId).ToList();
            var defaultCurrency = allCurrencies.Where(c => c.IsDefault).FirstOrDefault();
            string currencySymbol = defaultCurrency.Symbol;
            if (invoice.CurrencyId != defaultCurrency.Id)
            {
                currencySymbol = allCurrencies.Where(c => c.Id == invoice.CurrencyId).First().Symbol;
            }
          
            var record = new Dictionary<string, object>();
            record.Add("BaseUrl", _unitOfWork.CurrentUser.BaseUrl);
            record.Add("SenderName", currentUser.DisplayName);
            record.Add("SenderFirstName", currentUser.FirstName);
            record.Add("SenderLastName", currentUser.LastName);
            record.Add("SenderEmail", currentUser.Email);
            var contactEmails = contacts.Select(eachContact => eachContact.Email).ToList();
            record.Add("RecipientEmail", String.Join(",", contactEmails));
            record.Add("InvoiceNumber", invoice.InvoiceNumber);
            record.Add("ProjectName", invoice.Project.Name);
            record.Add("ProjectNumber", invoice.Project.Number);
            record.Add("ProjectId", invoice.ProjectId);
            record.Add("OrganisationId", invoice.OrganisationId);
            // The portal link is the base URL followed by "/Portal/" and the project id.
            record.Add("PortalUrl", _unitOfWork.CurrentUser.BaseUrl + "/Portal/" + invoice.Project.Id.ToString());
            // For example, an invoice in a non-default currency with symbol "€" and a foreign
            // total of 1234.5 gives "€1234.50". In the default currency, TotalIncTax is formatted
            // instead.
            record.Add("InvoiceTotalIncTax", currencySymbol + (invoice.CurrencyId != defaultCurrency.Id ? invoice.InvoiceTotalIncTaxForeignCurrency.ToString("F2") : invoice.TotalIncTax.ToString("F2")));

            _emailQueueService.SendQueueEmail(WellKnownConstants.JobQueueType.PracticeInvoiceSharingNotification, record, currentUser, "Staff");
        }

        /// <summary>
        /// Queues the PDF email under PracticeInvoiceShareWithPdfAttachment. The record includes
        /// the document id, file name and blob container, plus the PDF version's id and unique
        /// name, which locate the attachment. Both document arguments must be non-null, since their
        /// members are read.
        /// </summary>
        private void SendEmailWithInvoicePdf(SynergyIdentity currentUser, Invoice invoice, InvoiceSharing share, List<Contact> contactsToShareWith, Document invoiceDocumentDetails, DocumentVersion pdfDocumentCurrentVersion, string message = null)
        {
            var allCurrencies = _unitOfWork.Currency.GetAll(invoice.OrganisationId).ToList();
            var defaultCurrency = allCurrencies.Where(c => c.IsDefault).FirstOrDefault();
            string currencySymbol = defaultCurrency.Symbol;
            if (invoice.CurrencyId != defaultCurrency.Id)
            {
                currencySymbol = allCurrencies.Where(c => c.Id == invoice.CurrencyId).First().Symbol;
            }
            
            var record = new Dictionary<string, object>();
            record.Add("BaseUrl", _unitOfWork.CurrentUser.BaseUrl);
            record.Add("SenderName", currentUser.DisplayName);
            record.Add("SenderFirstName", currentUser.FirstName);
            record.Add("SenderLastName", currentUser.LastName);
            record.Add("SenderEmail", currentUser.Email);
            // With a sharing row, the option and the single recipient come from that row and
            // contactsToShareWith is not read. Without one, EmailOption is 1 and all the list's
            // emails are joined with commas.
            if (share != null)
            {
                record.Add("EmailOption", share.EmailOption);
                record.Add("RecipientEmail", share.Contact.Email);
            }
            else
            {
                record.Add("EmailOption", 1);
                var contactEmails = contactsToShareWith.Select(eachContact => eachContact.Email).ToList();
                record.Add("RecipientEmail", String.Join(",", contactEmails));
            }

            record.Add("InvoiceNumber", invoice.InvoiceNumber);
            record.Add("ProjectNumber", invoice.Project.Number);
            record.Add("ProjectName", invoice.Project.Name);
            record.Add("OrganisationId", invoice.OrganisationId);
            record.Add("ProjectId", invoice.ProjectId);
            record.Add("DocumentId", invoiceDocumentDetails.Id);
            record.Add("DocumentFileNameWithExtn", invoiceDocumentDetails.FileNameWithExtension);
            record.Add("DocumentBlobContainerName", invoiceDocumentDetails.BlobContainerName);
            record.Add("PdfDocumentId", pdfDocumentCurrentVersion.Id);
            record.Add("PdfDocumentUniqueName", pdfDocumentCurrentVersion.UniqueName);
            record.Add("InvoiceTotalIncTax", currencySymbol + (invoice.CurrencyId != defaultCurrency.Id ? invoice.InvoiceTotalIncTaxForeignCurrency.ToString("F2") : invoice.TotalIncTax.ToString("F2")));
            // The Message key is added only when the text has non-whitespace characters, so
            // otherwise the record has no such key.
            if (!String.IsNullOrWhiteSpace(message))
            {
                record.Add("Message", message);
            }
            _emailQueueService.SendQueueEmail(WellKnownConstants.JobQueueType.PracticeInvoiceShareWithPdfAttachment, record, currentUser, "Staff");
        }

        /// <summary>
        /// Returns null, with a null version, when PDFDocumentId is zero or negative. Otherwise it
        /// returns the document and sets currentVersion to its latest version; callers still check
        /// both for null.
        /// </summary>
        private Document GetInvoiceDocumentDetails(Invoice invoice, out DocumentVersion currentVersion)
        {
            currentVersion = null;
            if (invoice.PDFDocumentId <= 0)
            {
                return null;
            }

            var invoiceDocumentDetails = _documentsService.GetDocument(invoice.OrganisationId, invoice.PDFDocumentId);
            currentVersion = _documentsService.GetLatestByDocumentId(invoice.OrganisationId, invoice.PDFDocumentId);
            return invoiceDocumentDetails;
        }

        /// <summary>
        /// Returns the first non-null of the four email fields. An empty string stops the chain,
        /// since ?? tests only for null.
        /// </summary>
        private string GetEmailForContact(Contact contact)
        {
            return contact.Email ?? contact.Email2 ?? contact.Email3 ?? contact.Email4;
        }

        /// <summary>
        /// When the contact's ContactTypeId is 20, it matches project contacts on ContactId,
        /// otherwise on PersonnelContactId. Either way it returns the project contact's Contact, or
        /// null when nothing matches.
        /// </summary>
        private Contact GetMatchingContact(IList<ProjectContact> projectContacts, Contact contact)
        {
            if (contact.ContactTypeId == 20)
            {
                return projectContacts.Where(pc => pc.ContactId == contact.Id).Select(pc => pc.Contact).FirstOrDefault();
            }
            return projectContacts.Where(pc => pc.PersonnelContactId == contact.Id).Select(pc => pc.Contact).FirstOrDefault();
        }

        /// <summary>
        /// True when the sharing row's Id is 0.
        /// </summary>
        private bool IsNew(InvoiceSharing sharingRecord)
        {
            return sharingRecord.Id == 0;
        }

        /// <summary>
        /// Raises NEW_CHAT with the feed item id, the organisation id and the base URL. The ids are
        /// written with the invariant culture, so they carry no culture-specific formatting. Any
        /// exception is logged with the invoice number and swallowed.
        /// </summary>
        private void GenerateNotification(FeedItem feedItemForInvoice, string invoiceNumber)
        {
            try
            {
                var newNotificationMessageRecord = new NotificationMessage
                {
                    MessageType = "NEW_CHAT",
                    Attributes = new Dictionary<string, string>
                    {
                        { "FeedItem.Id", feedItemForInvoice.Id.ToString(CultureInfo.InvariantCulture) },
                        { "Organisation.Id", feedItemForInvoice.OrganisationId.ToString(CultureInfo.InvariantCulture) },
                        { "BaseUrl", _unitOfWork.CurrentUser.BaseUrl}
                    }
                };

                _notificationProcessorService.New(newNotificationMessageRecord);
            }
            catch (Exception e)
            {
                TraceLogger.LogTrace("Error creating notification for invoice -> " + invoiceNumber);
                TraceLogger.LogException(e);
            }
        }

        /// <summary>
        /// Raises ADD_CONTACTS_TO_CHAT, passing the given ids serialised as JSON under
        /// FeedItem.FeedContacts.Id. In Save these are the Ids of the added personnel contacts.
        /// Exceptions are logged and swallowed.
        /// </summary>
        private void AddNotificationRecipients(FeedItem chatRecordForInvoice, string invoiceNumber, List<long> addedContacts)
        {
            try
            {
                var newNotificationMessageRecord = new NotificationMessage
                {
                    MessageType = "ADD_CONTACTS_TO_CHAT",
                    Attributes = new Dictionary<string, string>
                    {
                        {"FeedItem.Id", chatRecordForInvoice.Id.ToString(CultureInfo.InvariantCulture)},
                        {"Organisation.Id", chatRecordForInvoice.OrganisationId.ToString(CultureInfo.InvariantCulture)},
                        {"FeedItem.FeedContacts.Id", addedContacts.ToJson()},
                        { "BaseUrl", _unitOfWork.CurrentUser.BaseUrl},

                    }
                };

                _notificationProcessorService.New(newNotificationMessageRecord);
            }
            catch (Exception e)
            {
                TraceLogger.LogTrace("Error creating notification for adding contacts to invoice -> " + invoiceNumber);
                TraceLogger.LogException(e);
            }
        }

        /// <summary>
        /// Raises REMOVE_CONTACTS_FROM_CHAT with the removed ids as JSON, logging and swallowing
        /// any exception the same way.
        /// </summary>
        private void RemoveNotificationRecipients(FeedItem chatRecordForInvoice, string invoiceNumber, List<long> removedContacts)
        {
            try
            {
                var newNotificationMessageRecord = new NotificationMessage
                {
                    MessageType = "REMOVE_CONTACTS_FROM_CHAT",
                    Attributes = new Dictionary<string, string>
                    {
                        { "FeedItem.Id", chatRecordForInvoice.Id.ToString(CultureInfo.InvariantCulture) },
                        { "Organisation.Id", chatRecordForInvoice.OrganisationId.ToString(CultureInfo.InvariantCulture) },
                        { "FeedItem.FeedContacts.Id", removedContacts.ToJson() },
                        { "BaseUrl", _unitOfWork.CurrentUser.BaseUrl}

                    }
                };

                _notificationProcessorService.New(newNotificationMessageRecord);
            }
            catch (Exception e)
            {
                TraceLogger.LogTrace("Error creating notification for removing contacts to invoice -> " + invoiceNumber);
                TraceLogger.LogException(e);
            }
        }
    }
}
