/*
 * Loads feed documents (files attached either to a feed item or to a reply on one) for a logged-in
 * contact, checking project access before returning them. It also lists document versions, sharing
 * and download-audit data through repository calls on the database unit of work, and prepares file
 * downloads. The download path first calls GetById for its access check. It then builds the list
 * of document/version pairs to record and writes or re-stamps one download row per pair. After
 * saving, it adds one table audit entry per pair in the same order and finally fetches the blob
 * from file storage under the organisation's slug.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Models;
using Bralario.L10n;
using System.ComponentModel.DataAnnotations;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Abstract;
using System.IO;
using System.IO.Compression;
using Bralario.Resources;
using Bralario.Infrastructure.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class FeedDocumentService : IFeedDocumentService
    {
        private readonly IDatabaseUnitOfWork _unitOfWork;
        private readonly ISecurityService _securityService;
        private readonly IDocumentsService _documentService;
        private readonly IPortalSecurityService _portalSecurityService;
        private readonly IUserIdentityService _userIdentityService;
        /// <summary>
        /// Used here only to add document audit entries, separately from the database unit of work.
        /// </summary>
        private readonly ITableUnitOfWork _tableUnitOfWork;
        private readonly IFilesService _filesService;

        public FeedDocumentService(IDatabaseUnitOfWork unitOfWork,
            ISecurityService securityService,
            IDocumentsService documentService,
            IPortalSecurityService portalSecurityService,
            IUserIdentityService userIdentityService,
            ITableUnitOfWork tableUnitOfWork,
            IFilesService filesService)
        {
            _unitOfWork = unitOfWork;
            _securityService = securityService;
            _documentService = documentService;
            _portalSecurityService = portalSecurityService;            
            _userIdentityService = userIdentityService;
            _tableUnitOfWork = tableUnitOfWork;
            _filesService = filesService;
        }

        /// <summary>
        /// Returns the feed document only after access checks, throwing ValidationException when it
        /// is missing and UnauthorizedAccessException when the contact fails a check. The contact
        /// needs at least one project contact row for the project. It then needs either an active,
        /// stage-less row with portal access level 2 or to be the project manager. For Chat or
        /// Invoice items posted by someone else, that qualifying row must also be among the item's
        /// feed contacts.
        /// </summary>
        public FeedDocument GetById(long organisationId, long loggedInUserContactId, long feedDocumentId)
        {
            FeedDocument record = _unitOfWork.FeedDocuments.GetById(organisationId, feedDocumentId);

            if (record == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            FeedItem feedItem = null;

            // A document without a direct feed item id belongs to a reply, so the owning feed item
            // is reached through the reply; the author and recipient checks below run against that
            // item.
            if (record.FeedItemId == null)
            {
                feedItem = record.FeedItemReply.FeedItem;
            }
            else
            {
                feedItem = record.FeedItem;
            }

            // Lists the logged-in contact's project contact rows for the document's project; a
            // null or empty result means no membership and is denied straight away.
            IPagingList<ProjectContact> projectContacts = _unitOfWork.ProjectContacts.GetPaged(new ProjectContactsCriteria()
            {
                ProjectId = record.ProjectId,
                ContactId = loggedInUserContactId,
                OrganisationId = organisationId
            });

            if (projectContacts == null || projectContacts.Items == null || projectContacts.Items.Count == 0)
            {
                throw new UnauthorizedAccessException(Strings.AccessDenied);
            }

            // Takes the first row that is active, not tied to a stage and at portal access level
            // 2; e.g. a contact with one inactive row and one active stage-less row at level 2
            // gets the second.
            ProjectContact projectContactRecord = projectContacts.Items.Where(eachProjectContact =>
                                                                    eachProjectContact.IsActive &&
                                                                    eachProjectContact.PortalAccessLevel != null &&
                                                                    eachProjectContact.StageId == null &&
                                                                    eachProjectContact.PortalAccessLevel.Value == 2)
                                                                    .FirstOrDefault();

            // The project manager passes this check even without a qualifying row.
            if (projectContactRecord == null && record.Project.ManagerContact.Id != loggedInUserContactId)
            {
                throw new UnauthorizedAccessException(Strings.AccessDenied);
            }
            // The item's author skips the recipient check, and item types other than Chat or
            // Invoice have none. For Chat or Invoice, a manager with no qualifying row is still
            // denied here because projectContactRecord is null.
            if (feedItem.ContactId != loggedInUserContactId)
            {
                if ((feedItem.Type == "Chat") || (feedItem.Type == "Invoice"))
                {
                    if (projectContactRecord == null || feedItem.FeedContacts.Where(eachFeedContact => eachFeedContact.ProjectContactId == projectContactRecord.Id).FirstOrDefault() == null)
                        throw new UnauthorizedAccessException(Strings.AccessDenied);
                }
            }

            return record;
        }

        #region "Feed Documents"
        /// <summary>
        /// Resolves the current user's contact for the project by user name and requires the portal
        /// security model to allow reading the feed. It then hands the user's first project contact
        /// row, or null when none is found, to the repository, which does the filtering and paging.
        /// </summary>
        public IPagingList<DocumentVersion> GetPagedDocuments(long organisationId, FeedPagingCriteria criteria)
        {
            Contact contactRecord = _unitOfWork.Contacts.GetContactByUserNameForPortal(organisationId, _unitOfWork.CurrentUser.UserName, criteria.ProjectId);
            var securityModel = (_portalSecurityService.FindForProjectForContact(organisationId, criteria.ProjectId, contactRecord.Id));

            if (!securityModel.CanReadTheFeed)
            {
                throw new UnauthorizedAccessException(Strings.AccessDenied);
            }
            IList<ProjectContact> projectContact = _unitOfWork.ProjectContacts.GetMultipleByContactId(organisationId, criteria.ProjectId, new List<long> { contactRecord.Id });
            ProjectContact loggedInUserProjectContactRecord = null;

            if (projectContact != null)
            {
                loggedInUserProjectContactRecord = projectContact.FirstOrDefault();
            }

            return _unitOfWork.FeedItems.GetPagedDocuments(organisationId, loggedInUserProjectContactRecord, criteria);
        }

        /// <summary>
        /// Returns an empty dictionary when the contact has no project contact row in this project,
        /// so callers get no entries rather than an exception. Otherwise the repository maps
        /// document version ids to the accessible feed documents for this contact and project
        /// contact.
        /// </summary>
        public Dictionary<long, List<FeedDocument>> GetAccessibleFeedItemsForDocumentVersion(long organisationId, long projectId, long loggedInUserContactId, List<long> documentVersionIds)
        {
            Contact contactItem = _unitOfWork.Contacts.GetById(organisationId, loggedInUserContactId);

            IList<ProjectContact> projectContactItems = _unitOfWork.ProjectContacts.GetMultipleByContactId(organisationId, projectId, new List<long> { contactItem.Id });
            ProjectContact loggedInUserProjectContactRecord = null;

            if (projectContactItems != null)
            {
                loggedInUserProjectContactRecord = projectContactItems.FirstOrDefault();
            }

            if (loggedInUserProjectContactRecord == null)
            {
                return new Dictionary<long, List<FeedDocument>>();
            }

            return _unitOfWork.FeedDocuments.GetAccessibleFeedItemsForDocumentVersion(organisationId, loggedInUserContactId, loggedInUserProjectContactRecord.Id, documentVersionIds);
        }

        public Dictionary<long, List<FeedItem>> GetFeedItemsForDocument(long organisationId, List<long> documentIds)
        {
            return _unitOfWork.FeedDocuments.GetSharedWithForDocuments(organisationId: organisationId, documentIds: documentIds);
        }

        /// <summary>
        /// Returns a page of the download audit recorded for one document.
        /// </summary>
        public IPagingList<DocumentShareAudit> GetDocumentShares(long organisationId, long documentId, PagingCriteria criteria)
        {
            return _unitOfWork.FeedDocuments.GetDownloadAudit(organisationId: organisationId, documentId: documentId, criteria: criteria);
        }
        #endregion

        #region "Feed Document Download"
        /// <summary>
        /// Access is checked through GetById, so its exceptions surface before anything is written.
        /// The out file name is the document name followed by the version extension, e.g. "Plan"
        /// and ".pdf" give "Plan.pdf". For a transmittal's zip, both come from the zip document and
        /// its latest version.
        /// </summary>
        public BlobDownloadModel GetFeedDocumentDownloadDetails(long organisationId, long loggedInUserContactId, long feedDocumentId, out string actualFileNameWithExtension)
        {
            FeedDocument feedDocumentRecord = GetById(organisationId, loggedInUserContactId, feedDocumentId);
            FeedItem feedItem = feedDocumentRecord.FeedItemId == null ? null : feedDocumentRecord.FeedItem;
            FeedItemReply feedItemReply = feedDocumentRecord.FeedItemReply == null ? null : feedDocumentRecord.FeedItemReply;
            feedItem = feedItem ?? feedDocumentRecord.FeedItemReply.FeedItem;
            Document documentRecord = feedDocumentRecord.Document;
            DocumentVersion documentVersionRecord = feedDocumentRecord.DocumentVersion;
            if (feedDocumentRecord == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            List<KeyValuePair<Document, DocumentVersion>> downloadItems = new List<KeyValuePair<Document, DocumentVersion>>();
            // Only the first transmittal attached to the item is considered.
            Transmittal transmittal = feedItem.Transmittal?.FirstOrDefault();

            // When the requested document is the transmittal's zip, the returned blob is the zip's
            // latest version, while every document of the feed item is recorded as downloaded. In
            // every other case, only the requested document and version are recorded.
            if (feedItem != null && transmittal != null && feedItem.Type == "Transmittal")
            {
                if (transmittal.ZipDocumentId.HasValue)
                {
                    if (transmittal.ZipDocumentId.Value == feedDocumentRecord.DocumentId)
                    {
                        documentRecord = _unitOfWork.Documents.GetById(organisationId, transmittal.ZipDocumentId.Value);
                        documentVersionRecord = _unitOfWork.DocumentVersions.GetLatestByDocumentId(organisationId, transmittal.ZipDocumentId.Value);
                        foreach(FeedDocument eachFeedDocument in feedItem.Documents)
                        {
                            downloadItems.Add(new KeyValuePair<Document, DocumentVersion>(eachFeedDocument.Document, eachFeedDocument.DocumentVersion));
                        }            
                    }
                    else
                    {
                        downloadItems.Add(new KeyValuePair<Document, DocumentVersion>(feedDocumentRecord.Document, feedDocumentRecord.DocumentVersion)); 
                    }
                }
                else
                {
                        downloadItems.Add(new KeyValuePair<Document, DocumentVersion>(feedDocumentRecord.Document, feedDocumentRecord.DocumentVersion)); 
                }
            }
            else
            {
                downloadItems.Add(new KeyValuePair<Document, DocumentVersion>(feedDocumentRecord.Document, feedDocumentRecord.DocumentVersion));                
            }

            var auditLogStrings = new List<string>();
            var loggedInUserFullName = _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName);

            downloadItems.ForEach(eachItemInMap =>
            {
                var documentId = eachItemInMap.Key.Id;
                var documentVersionId = eachItemInMap.Value.Id;

                // An existing download row for the same document, version, contact, feed item and
                // reply is only re-stamped, with automatic timestamp handling suppressed, so
                // repeated downloads keep one row; otherwise a new row is created.
                var downloadsRecord = _unitOfWork.DocumentDownloads.GetExistingDownload(organisationId, documentId, documentVersionId, loggedInUserContactId, feedItem?.Id, feedItemReply?.Id);
                if (downloadsRecord != null)
                {
                    _unitOfWork.SuppressTimestampUpdate = true;
                    downloadsRecord.UpdatedDate = DateTime.UtcNow;
                }
                else
                {
                    _unitOfWork.DocumentDownloads.Create(organisationId, downloadLogRecord =>
                    {
                        downloadLogRecord.DocumentId = documentId;
                        downloadLogRecord.DocumentVersionId = documentVersionId;
                        downloadLogRecord.ContactId = loggedInUserContactId;
                        downloadLogRecord.FeedItemId = feedItem?.Id;
                        downloadLogRecord.FeedItemReplyId = feedItemReply?.Id;
                    });
                }

                // Each audit text is appended in the same order as downloadItems, so the second
                // loop can pair texts with items by position.
                if (feedItem != null && transmittal != null && feedItem.Type == "Transmittal")
                {
                    auditLogStrings.Add(string.Format("{0} has been downloaded by {1} as part of transmittal {2}", eachItemInMap.Value.FileWithExtension, loggedInUserFullName, transmittal.DisplayNumber));
                }
                else
                {
                    auditLogStrings.Add(string.Format("{0} has been downloaded by {1}", eachItemInMap.Value.FileWithExtension, loggedInUserFullName));
                }
            });

            // Persists the download rows before any audit entries are added to table storage.
            _unitOfWork.SaveChanges();

            // index advances once per item, and auditLogStrings holds exactly one text per item,
            // so auditLogStrings[index++] picks the text built for the same pair.
            var index = 0;
            downloadItems.ForEach(eachItemInMap =>
            {
                var documentId = eachItemInMap.Key.Id;
                var documentVersionId = eachItemInMap.Value.Id;
                /* Add Audit */
                _tableUnitOfWork.DocumentAudits.Add(organisationId, documentId, documentVersionId, _unitOfWork.CurrentUser.UserName, loggedInUserFullName, auditLogStrings[index++]);
            });

            var organisation = _unitOfWork.Organisations.GetById(organisationId);

            actualFileNameWithExtension = string.Format("{0}{1}", documentRecord.Name, documentVersionRecord.Extension);
            // The blob is looked up by the organisation's slug and the version's unique name. Its
            // stream is rewound to position 0 so the caller reads the file from the start.
            var res = _filesService.GetBlob(organisation.Slug, documentVersionRecord.UniqueName);
            res.BlobStream.Position = 0;
            return res;
        }
        #endregion
    }
}
