using System.Collections.Generic;
using Bralario.Infrastructure.Models;
using Bralario.Data.Office.Entities;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// Versions of a document; every lookup is scoped by organisation id.
    /// </summary>
    public interface IDocumentVersionsRepository
    {
        DocumentVersion GetById(long organisationId, long documentVersionId);

        /// <summary>
        /// Gets latest document version
        /// </summary>
        DocumentVersion GetLatestByDocumentId(long organisationId, long documentId);

        /// <summary>
        /// Adds a new version to an existing document
        /// </summary>
        DocumentVersion AddNewVerion(long organisationId, long documentId, FileDetails fileDetails, string comment, OutlookMessageDetailsModel messageDetails = null);

        /// <summary>
        /// Get a specific version of the document
        /// </summary>
        DocumentVersion GetDocumentVersion(long organisationId, long documentId, long documentVersionId);

        /// <summary>
        /// Get a specific version of the document
        /// </summary>
        DocumentVersion GetDocumentVersion(long organisationId, long documentId, long documentVersionId, string uniqueName);

        /// <summary>
        /// Get a all the version of the document
        /// </summary>
        List<DocumentVersion> GetAllDocumentVersions(long organisationId, long documentId);

        /// <summary>
        /// Get all document images versions
        /// </summary>
        IList<DocumentVersion> GetAllImagesVersions(DocumentsCriteria criteria);

        /// <summary>
        /// Copies a document version
        /// </summary>
        DocumentVersion CopyVersion(long organisationId, long documentVersionId);

        /// <summary>
        /// Gets the checked out version of a document
        /// </summary>
        DocumentVersion GetCheckedOutVersionByDocumentId(long organisationId, long documentId);

        /// <summary>
        /// Checks in document version
        /// </summary>
        DocumentVersion CheckInNewVersion(long organisationId, long documentId, FileDetails fileDetails, string comment, OutlookMessageDetailsModel messageDetails = null);

        /// <summary>
        /// Finds a document version by its unique name
        /// </summary>
        DocumentVersion FindDocumentVersionByUniqueName(long organisationId, string uniqueName);

        /// <summary>
        /// Stores an email as a new version so it can later be found by its email id.
        /// </summary>
        DocumentVersion AddNewEmailVersion(long organisationId, long documentId, FileDetails fileDetails, string comment, OutlookEmail email);

        /// <summary>
        /// Stores an attachment version linked back to its parent email.
        /// </summary>
        DocumentVersion AddNewEmailAttachmentVersion(long organisationId, long documentId, FileDetails fileDetails, string comment, ExchangeAttachment attachment, OutlookEmail email);

        /// <summary>
        /// Gathers the attachment versions stored from one email.
        /// </summary>
        List<DocumentVersion> FindEmailAttachmentDocumentsByEmailId(long organisationId, string emailId);
        /// <summary>
        /// version is the numeric sequence of the document's versions, while revision is a
        /// free-text label.
        /// </summary>
        DocumentVersion GetByVersion(long organisationId, long documentId, long version);
        DocumentVersion GetByRevision(long organisationId, long documentId, string revision);
        /// <summary>
        /// Maps version ids to the revision labels already used, so a new label can be checked for
        /// clashes.
        /// </summary>
        Dictionary<long, string> GetUsedRevisionNumbersForDocument(long organisationId, long documentId);
        /// <summary>
        /// Versions of a project that have no SharePoint export date set yet.
        /// </summary>
        List<DocumentVersion> GetDocumentVersionsForOrganisationProjectWithoutSharepointExportDate(long organisationID, long projectId);
    }
}
