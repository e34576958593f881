/*
 * Declares the data-access contract for documents and images: listing, paging, searching, counting
 * and carousel lookups, then creating, updating, moving, deleting, locking and checking documents
 * out and in, and storing emails and their attachments as documents. Lookups come in organisation,
 * project, contact and staff variants, matching the nullable projectId, contactId and staffId
 * taken by AddNewDocument and FileAlreadyExist. Many members take organisationId as their first
 * argument; the rest carry their scope inside a criteria object, a Document, a project id or an
 * email list. Paged members return IPagingList, and the others return IList, List, a single
 * Document or a scalar.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using Bralario.Models.Admin;
using Bralario.Models.Portals.Documents;
using Bralario.Data.Office.Entities;
using DocumentsCriteria = Bralario.Models.Portals.Documents.DocumentsCriteria;

#pragma warning disable 618

namespace Bralario.Data.Abstract
{
    public interface IDocumentsRepository
    {
        IList<Document> GetAll(Models.DocumentsCriteria criteria);
        IPagingList<Document> GetPaged(Models.DocumentsCriteria criteria);
        /// <summary>
        /// The userEmails list is a separate argument from the criteria, so several addresses can
        /// be passed in one call. GetNotViewedPagedDocuments,
        /// GetPagedDocumentsAndImagesSharedWithContact and the portal share members below take
        /// email lists the same way.
        /// </summary>
        IPagingList<Document> GetPagedImages(Models.DocumentsCriteria criteria, List<string> userEmails);
        /// <summary>
        /// Unlike GetPaged, this member and GetNotViewedPagedDocuments return pages of
        /// DocumentShare records, not Document records.
        /// </summary>
        IPagingList<DocumentShare> GetPagedRecentyViewed(Models.DocumentsCriteria criteria, List<string> userEmails);
        IPagingList<DocumentShare> GetNotViewedPagedDocuments(Models.DocumentsCriteria criteria, List<string> userEmails);
        IList<ShareSet> GetAllRecentlyViewed(long organisationId, long staffId);
        IList<CarouselImage> GetProjectCarouselDocuments(long organisationId, long projectId);
        IList<CarouselImage> GetContactCarouselDocuments(long organisationId, long contactId);
        IList<CarouselImage> GetStaffCarouselDocuments(long organisationId, long staffId);
        IList<CarouselImage> GetOrganisationCarouselDocuments(long organisationId);
        Document GetById(long organisationId, long id);
        Document Create(Document document);
        /// <summary>
        /// messageDetails and revision are optional and default to null, so a plain file upload can
        /// leave them out.
        /// </summary>
        Document AddNewDocument(long organisationId, long? projectId, long? contactId, long? staffId, FileDetails fileDetails, long? folderId, long? securityLevelId, OutlookMessageDetailsModel messageDetails = null, string revision = null);
        Document Update(Document document);
        Document ToggleCarousel(long organisationId, long id);
        Document ToggleLock(long organisationId, long id);
        Document DeleteById(long organisationId, long id);
        Document MoveFileToFolder(long organisationId, long fileId, long? folderId);
        List<DocumentShare> GetSharedContactsByDocumentId(long id);
        IList<SharedDocument> GetProjectDocuments(long projectId, IList<string> emails);
        IList<DocumentShareSet> GetMySharedPortalDocuments(long projectId, IList<string> emails);
        /// <summary>
        /// Unqualified DocumentsCriteria resolves through the alias at the top to the
        /// Portals.Documents type. The members written Models.DocumentsCriteria use a different
        /// type, so a criteria object built for one of those members cannot be passed here.
        /// </summary>
        IPagingList<DocumentShareSet> GetMySharedPortalPagedDocuments(DocumentsCriteria criteria, IList<string> emails);
        /// <summary>
        /// A Guid setKey picks out one DocumentShareSet within the project, and that set is looked
        /// up for the given email addresses.
        /// </summary>
        DocumentShareSet GetSharedDocumentSet(long organisationId, long projectId, IList<string> emails, Guid setKey);
        IPagingList<SharedDocument> GetAllUserDocumentsByUserName(Models.DocumentsCriteria criteria);
        /// <summary>
        /// The file-extension lists and the three count families below each come in organisation,
        /// contact, staff and project forms. Every form takes organisationId, and each form except
        /// the organisation one also takes its own entity id.
        /// </summary>
        List<string> GetOrganisationFileExtensions(long organisationId);
        List<string> GetContactFileExtensions(long organisationId, long contactId);
        List<string> GetStaffFileExtensions(long organisationId, long staffId);
        List<string> GetProjectFileExtensions(long organisationId, long projectId);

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
        
        Document CheckOut(long organisationId, long id);
        Document CheckIn(long organisationId, long id);
        Document CancelCheckOut(long organisationId, long id);
        /// <summary>
        /// This returns a Document rather than a bool, like CheckOut, CheckIn and CancelCheckOut.
        /// </summary>
        Document IsDocumentCheckedOut(long organisationId, long id);

        /// <summary>
        /// Takes only organisationId, unlike the per-project GetProjectCarouselDocuments.
        /// </summary>
        IList<CarouselImage> GetRandomProjectCarouselDocuments(long organisationId);

        Document UpdateSubmittalDocument(Document document);
        /// <summary>
        /// The file name and the extension are passed as separate strings, and the scope uses the
        /// same nullable ids as AddNewDocument, plus folderId.
        /// </summary>
        bool FileAlreadyExist(long organisationId, long? projectId, long? contactId, long? staffId, long? folderId, string fileName, string extention);
        CarouselImage GetPortalHeaderImage(long organisationId, long projectId);
        /// <summary>
        /// documentId is nullable here, while GetPortalHeaderImage returns a CarouselImage for the
        /// same project.
        /// </summary>
        Document SetPortalHeaderImage(long organisationId, long projectId, long? documentId);
        List<DocumentSearchResult> SearchAllForCurrentUser(string search);
        IPagingList<Document> GetPagedDocumentsAndImagesSharedWithContact(Models.DocumentsCriteria criteria, List<string> userEmails);
        IPagingList<Document> GetPagedInvoiceDocuments(Models.DocumentsCriteria criteria);
        List<Document> GetMultipleByIds(long organisationId, List<long> documentIds);
        Document AddNewEmail(long organisationId, long projectId, FileDetails fileDetails, long? folderId, long? securityLevelId, OutlookEmail email);
        /// <summary>
        /// emailDocument is the Document of the parent email, for example the value returned by
        /// AddNewEmail, so an attachment is stored after its email.
        /// </summary>
        Document AddNewEmailAttachment(long organisationId, long projectId, FileDetails fileDetails, long? folderId, long? securityLevelId, OutlookEmail email, Document emailDocument );
        bool HasAnyDocuments(long organisationId, long projectId);
        /// <summary>
        /// An email can be looked up by its message id, conversation id, subject and address
        /// together. Its attachments are found by email id and file name through
        /// FindEmailAttachmentDocument.
        /// </summary>
        Document FindEmailDocument(long organisationId, long projectId, string messageId, string conversationId, string subject, string emailAddress);
        Document FindEmailAttachmentDocument(long organisationId, long projectId, string emailId, string fileName);
        bool IsRevisionNumberUnique(long organisationId, long documentId, string revisionNumber);
        /// <summary>
        /// Three name checks differ in input and output. GetDuplicateFileNames takes a list of
        /// names and returns Documents. GetDocumentsWithMatchingName takes a name without extension
        /// and returns strings. GetDocumentsByName takes a name and an extension separately and
        /// returns Documents.
        /// </summary>
        List<Document> GetDuplicateFileNames(Models.DocumentsCriteria criteria, List<string> fileNamesToCheck);
        List<string> GetDocumentsWithMatchingName(Models.DocumentsCriteria criteria, string fileNameWithoutExtn);
        List<Document> GetDocumentsByName(Models.DocumentsCriteria criteria, string fileName, string extension);
    }
}
