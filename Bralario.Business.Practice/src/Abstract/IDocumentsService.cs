/*
 * Declares the document service contract. It covers adding documents and new versions from a
 * Stream, paged and counted queries, sharing and emailing to contacts, check-out and check-in,
 * image rotation and regeneration, format conversion, and storing an OutlookEmail with its
 * attachments. Most members take an organisation id first, while the paged queries take a criteria
 * object plus, in several cases, a list of user emails. Optional parameter defaults written here
 * are the ones a caller gets when calling through this interface, whatever defaults an
 * implementation declares.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.IO;
using Bralario.Data.Office.Entities;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Business.Practice.Abstract
{
    public interface IDocumentsService
    {
        DocumentVersion FindDocumentVersionByUniqueName(long organisationId, string uniqueName);

        /// <summary>
        /// projectId, contactId, staffId, folderId and securityLevelId are all nullable, so a
        /// caller may supply any combination of them, including none; contentType, tags and
        /// revision default to null.
        /// </summary>
        Document AddDocument(long organisationId, long? projectId, long? contactId, long? staffId, string fileName,
                             string path, long? folderId, long? securityLevelId, Stream stream, string contentType = null, string tags = null, string revision = null);

        /// <summary>
        /// Takes the existing Document object rather than its id; updateDocumentName defaults to
        /// false and revision to null, and nothing is returned.
        /// </summary>
        void UploadNewDocumentVersion(long organisationId, Document document, string fileName, Stream stream, string contentType = null, bool updateDocumentName = false, string revision = null);

        /// <summary>
        /// Takes only the criteria, with no separate organisation id or email list, unlike
        /// GetPagedImages and the recently-viewed and not-viewed queries below.
        /// </summary>
        IPagingList<Document> GetPagedDocuments(DocumentsCriteria criteria);

        IPagingList<Document> GetPagedImages(DocumentsCriteria criteria, List<string> userEmails);

        IPagingList<RecentlyViewedDocument> GetRecentyViewedPagedDocuments(DocumentsCriteria criteria, List<string> userEmails);

        /// <summary>
        /// Returns ShareSet items for one staff member, not the RecentlyViewedDocument type the
        /// paged query above returns.
        /// </summary>
        IList<ShareSet> GetAllRecentlyViewed(long organisationId, long staffId);

        IPagingList<RecentlyViewedDocument> GetNotViewedPagedDocuments(DocumentsCriteria criteria,
                                                                       List<string> userEmails);

        Document GetDocument(long organisationId, long id);

        /// <summary>
        /// folderId is nullable, so null is an accepted argument here.
        /// </summary>
        void MoveFileToFolder(long organisationId, long fileId, long? folderId);

        /// <summary>
        /// Takes a project id with no organisation id, plus the emails to match and the current
        /// user name.
        /// </summary>
        IList<SharedDocument> GetMySharedProjectDocuments(long projectId, IList<string> emails,
                                                           string currentUserName);

        /// <summary>
        /// Takes a whole Project object rather than an id.
        /// </summary>
        IList<DocumentShareSet> GetMySharedPortalDocuments(Project project, IList<string> emails);

        /// <summary>
        /// This criteria type is the one in Bralario.Models.Portals.Documents, a different type
        /// from the unqualified DocumentsCriteria that the other paged queries take, since that
        /// namespace is not imported here.
        /// </summary>
        IPagingList<DocumentShareSet> GetMySharedPortalPagedDocuments(Bralario.Models.Portals.Documents.DocumentsCriteria criteria,
                                                                      IList<string> emails);

        /// <summary>
        /// The share set is picked by a Guid key together with the organisation, project and email
        /// list.
        /// </summary>
        DocumentShareSet GetSharedDocumentSet(long organisationId, long projectId, IList<string> emails, Guid setKey);

        /// <summary>
        /// The four carousel queries differ only in scope: organisation alone, or organisation plus
        /// one project, contact or staff id.
        /// </summary>
        IList<CarouselImage> GetOrgnisationCarouselDocuments(long organisationId);

        IList<CarouselImage> GetProjectCarouselDocuments(long organisationId, long projectId);

        IList<CarouselImage> GetContactCarouselDocuments(long organisationId, long contactId);

        IList<CarouselImage> GetStaffCarouselDocuments(long organisationId, long staffId);

        void ShareUnshareDocument(SynergyIdentity creator, long organisationId, long documentId,
                                  IList<ContactHeader> selectedContacts, string message);
        /// <summary>
        /// Takes a single contact and a list of document ids, a WellKnownConstants.DocumentType,
        /// and an optional projectId that defaults to null.
        /// </summary>
        void BulkDocumentShare(SynergyIdentity creator, long organisationId, long contactId, List<long> documentIdArray, string message, string title, WellKnownConstants.DocumentType documentType, long? projectId = null);

        Document ToggleCarousel(long organisationId, long id);

        /// <summary>
        /// angle is a plain int with no range set by the signature; this method returns a
        /// DocumentVersion, while RotateLightBoxImage returns a BlobDownloadModel.
        /// </summary>
        DocumentVersion RotateImage(long organisationId, long documentId, int angle);

        BlobDownloadModel RotateLightBoxImage(long organisationId, long documentId, int angle);

        Document ToggleLock(long organisationId, long id);

        void UpdateDocument(Document document);

        void DeleteDocument(long organisationId, long id);

        List<DocumentShare> GetSharedContactsByDocumentId(long id);

        Document ResendEmail(SynergyIdentity creator, long organisationId, long documentId, string message);

        Document SendEmailWithAttachment(SynergyIdentity creator, long organisationId, long documentId,
                                         List<long> contactIds, string message);

        /// <summary>
        /// Two overloads: this one also takes the document id and a unique name, and the one below
        /// takes only the version id.
        /// </summary>
        DocumentVersion GetDocumentVersion(long organisationId, long documentId, long documentVersionId,
                                           string uniqueName);

        DocumentVersion GetDocumentVersion(long organisationId, long documentVersionId);

        void SetLastDownloaded(long organisationId, long documentId, long documentVersionId, List<string> emails);

        /// <summary>
        /// includingAudit is a required flag that callers must always pass.
        /// </summary>
        IList<DocumentVersion> GetAllDocumentVersions(long organisationId, long documentId, bool includingAudit);

        void RevertToVersion(long organisationId, long documentId, long documentVersionId);

        bool IsDocumentShared(long organisationId, long documentId);

        /// <summary>
        /// This group and the three count groups below follow the carousel pattern: an
        /// organisation-wide member plus contact, staff and project variants that each add one id.
        /// </summary>
        List<string> GetOrganisationFileExtensions(long organisationId);

        List<string> GetContactFileExtensions(long organisationId, long contactId);

        List<string> GetStaffFileExtensions(long organisationId, long staffId);

        List<string> GetProjectFileExtensions(long organisationId, long projectId);

        /// <summary>
        /// Counts are returned as long.
        /// </summary>
        long GetOrganisationTotalDocuments(long organisationId);

        long GetContactTotalDocuments(long organisationId, long contactId);

        long GetStaffTotalDocuments(long organisationId, long staffId);

        long GetProjectTotalDocuments(long organisationId, long projectId);

        long GetOrganisationRootFolderDocumentTotal(long organisationId);

        long GetContactRootFolderDocumentTotal(long organisationId, long contactId);

        long GetStaffRootFolderDocumentTotal(long organisationId, long staffId);

        long GetProjectRootFolderDocumentTotal(long organisationId, long projectId);

        long GetOrganisationTotalImages(long organisationId);

        long GetContactTotalImages(long organisationId, long contactId);

        long GetStaffTotalImages(long organisationId, long staffId);

        long GetProjectTotalImages(long organisationId, long projectId);

        /// <summary>
        /// The regeneration calls return a bool rather than a result object.
        /// </summary>
        bool ReGenerateAllOrganisationImages(long organisationId);

        bool ReGenerateAllContactImages(long organisationId, long contactId);

        bool ReGenerateAllProjectImages(long organisationId, long projectId);

        bool ReGenerateAllStaffImages(long organisationId, long staffId);

        bool RegenerateAllImagesForDocument(long organisationId, long documentId);

        DocumentVersion GetLatestByDocumentId(long organisationId, long documentId);

        /// <summary>
        /// CheckOut, CheckIn, CancelCheckOut and IsDocumentCheckedOut all take an organisation and
        /// document id and return a Document, and RequestCheckIn adds the creator identity.
        /// </summary>
        Document CheckOut(long organisationId, long id);

        Document CheckIn(long organisationId, long id);

        Document CancelCheckOut(long organisationId, long id);

        Document RequestCheckIn(SynergyIdentity creator, long organisationId, long id);

        /// <summary>
        /// Takes a check-in comment, the existing Document and the new content as a Stream;
        /// contentType defaults to null.
        /// </summary>
        void CheckInDocumentVersion(long organisationId, string checkInComment, Document document, string fileName, Stream stream, string contentType = null);

        Document IsDocumentCheckedOut(long organisationId, long id);

        IList<CarouselImage> GetRandomProjectCarouselDocuments(long organisationId);

        void DeleteDocumentShare(long organisationId, long contactId, long documentId);

        Document UpdateSubmittalDocument(Document document);

        void BulkSubmittalDocumentShare(SynergyIdentity creator, long organisationId, long contactId, List<long> documentIdArray, string message, string title, long projectId);
        /// <summary>
        /// All three scope ids default to null here, whereas CopyDocumentTemplatesToFolders
        /// declares the same nullable ids without defaults, so callers of that one must pass them
        /// explicitly.
        /// </summary>
        void CopyDocumentsFromTemplates(long organisationId, long? projectId = null, long? contactId = null, long? staffId = null);

        void CopyDocumentTemplatesToFolders(long organisationId, long? projectId, long? contactId, long? staffId);

        CarouselImage GetPortalHeaderImage(long organisationId, long projectId);

        /// <summary>
        /// documentId is nullable, so null is an accepted argument.
        /// </summary>
        CarouselImage SetPortalHeaderImage(long organisationId, long projectId, long? documentId);

        /// <summary>
        /// Takes only the search text; no organisation or user argument is passed.
        /// </summary>
        List<DocumentSearchResult> SearchAllForCurrentUser(string search);

        IPagingList<Document> GetPagedDocumentsAndImagesSharedWithContact(DocumentsCriteria criteria, List<string> userEmails);

        /// <summary>
        /// Takes the default name and a Func&lt;string, string&gt; callback.
        /// </summary>
        string FormatDocumentName(string defaultName, Func<string, string> getPropValue);

        /// <summary>
        /// generatePng defaults to true, so callers must pass false to opt out.
        /// </summary>
        DocumentPreview GetDocumentPreview(long organisationId, long documentId, bool generatePng = true);

        string GetInvoiceDocumentPDFUrl(long organisationId, Invoice invoice);

        /// <summary>
        /// generatePNG and generatePDF are independent flags, type is a
        /// WellKnownConstants.JobQueueType, and generateNow defaults to false.
        /// </summary>
        void ConvertDocument(long organisationId, long documentId, string documentName, bool generatePNG,
                             bool generatePDF, string containerName, WellKnownConstants.JobQueueType type,
                             bool generateNow = false);

        IPagingList<Document> GetPagedInvoiceDocuments(DocumentsCriteria criteria,
                                                       List<string> userEmails);

        /// <summary>
        /// CreatePDF and the first CreateHTML overload read by container and document name, while
        /// the second CreateHTML takes source bytes; all three return byte arrays.
        /// </summary>
        byte[] CreatePDF(string containerName, string documentName);

        /// <summary>
        /// Compares two byte arrays and returns a bool.
        /// </summary>
        bool AreDocumentContentsEqual(byte[] document1, byte[] document2);

        byte[] CreateHTML(string containerName, string documentName);

        byte[] CreateHTML(byte[] sourceDocument);

        Document AddEmail(long organisationId, OutlookEmail email);

        /// <summary>
        /// emailDocument is of the Document type that AddEmail returns, and the attachments are
        /// selected through an AttachmentRequest.
        /// </summary>
        void SaveAttachmentsAsDocuments(long organisationId, OutlookEmail email, Document emailDocument, AttachmentRequest attachmentRequest);

        List<DocumentVersion> GetAttachmentsByEmailId(long organisationId, string emailid);

        /// <summary>
        /// feedItemId and feedItemReplyId are nullable, so a download may be recorded without
        /// either.
        /// </summary>
        void SetLastDownloadedForFeedItem(long organisationId, long documentId, long documentVersionId, long? feedItemId, long? feedItemReplyId);

        DocumentDownload GetDocumentDownload(long organisationId, long contactId, long documentId, long documentVersionId, long? feedItemId, long? feedItemReplyId);

        /// <summary>
        /// The proposed revision is a string, so the signature puts no numeric form on it.
        /// </summary>
        bool IsNextRevisionNumber(long organisationId, long documentId, string proposedRevisionNumber);

        DocumentVersion UpdateRevisionNumber(long organisationId, long documentId, long documentVersionId, string revisionNumber);

        List<string> GetDuplicateFileNames(DocumentsCriteria criteria, List<string> fileNamesToCheck);

        /// <summary>
        /// Takes a single name with its extension and returns a single string, while
        /// GetDuplicateFileNames takes a list and returns a list.
        /// </summary>
        string GetNonDuplicateFileName(DocumentsCriteria criteria, string fileNameWithExtension);

        /// <summary>
        /// fileId is nullable, and conflictAction is a plain string defaulting to "KEEP_SEPARATE";
        /// the compiler restricts no other value.
        /// </summary>
        Document UprevDocument(long organisationId, long? projectId, long? contactId, long? staffId, string fileName, string path, long? folderId, long? securityLevelId, long? fileId, Stream stream, string contentType = null, string tags = null, string conflictAction = "KEEP_SEPARATE");

        /// <summary>
        /// Takes a document version id, not a document id.
        /// </summary>
        void QueueThumbnailGeneration(long organisationId, long documentVersionId);
    }
}
