/*
 * Reads and creates document version rows through an Entity Framework context, always filtering
 * reads by organisation. Each add method bumps the parent document's version counter, copies the
 * file's extension and size onto the document, and builds a new version from the supplied file
 * details and, for emails, from the message's sender, subject and recipients. Check-in reuses the
 * checked-out version row instead of adding one. Add methods only mark entities as added or
 * modified in the context. Nothing is persisted until the caller saves the context, so the
 * document changes and the new version are written together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Data.Entity;
using Bralario.Data.Office.Entities;
using System.IO;
using Bralario.Infrastructure.Models;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Repository for DocumentVersion rows that also edits the owning Document rows whenever a
    /// version is added, copied or checked in.
    /// </summary>
    public class DocumentVersionsRepository : EfRepository<IPracticeDbContext, DocumentVersion>, IDocumentVersionsRepository
    {
        /// <summary>
        /// Keeps the constructor's context. Some queries below read this field, while others read
        /// the inherited Context property.
        /// </summary>
        private IPracticeDbContext _context;

        public DocumentVersionsRepository(IPracticeDbContext context)
            : base(context)
        {
            _context = context;
        }

        /// <summary>
        /// Returns the version with this Id only if it belongs to the organisation, otherwise null.
        /// </summary>
        public DocumentVersion GetById(long organisationId, long documentVersionId)
        {
            return Context.DocumentVersions
                .Where(o => o.OrganisationId == organisationId && o.Id == documentVersionId)
                .FirstOrDefault();
        }

        /// <summary>
        /// Skips checked-out rows (non-null CheckOutDate) and picks the remaining row with the
        /// highest Id, or null when every version is checked out or none exist.
        /// </summary>
        public DocumentVersion GetLatestByDocumentId(long organisationId, long documentId)
        {
            return Context.DocumentVersions
                .Where(o => o.OrganisationId == organisationId && o.DocumentId == documentId && o.CheckOutDate == null)
                .OrderByDescending(o => o.Id).FirstOrDefault();
        }

        /// <summary>
        /// The stored Version number comes from fileDetails.Version, not from the document's
        /// incremented Versions counter, so the caller must supply the correct number.
        /// </summary>
        public DocumentVersion AddNewVerion(long organisationId, long documentId, FileDetails fileDetails,
                                            string comment, OutlookMessageDetailsModel messageDetails = null)
        {
            var selectedDocument = Context.Documents.Where(o => o.Id == documentId).FirstOrDefault();
            // The counter, extension and size on the parent document are changed here so they are
            // saved together with the new version row.
            selectedDocument.Versions = selectedDocument.Versions + 1;

            selectedDocument.Extension = fileDetails.Extension;

            selectedDocument.FileSize = fileDetails.Size;
            // NameWasChanged compares the document's current name with the incoming file name. For
            // example, a document named "Plan" with an uploaded "Plan-final.docx" gives true, and
            // Name is set to "Plan-final".
            var newDocumentVersion = new DocumentVersion
            {
                OrganisationId = organisationId,
                DocumentId = documentId,
                FilePath = fileDetails.Location,
                UniqueName = fileDetails.UniqueName,
                Version = fileDetails.Version,
                Description = comment,
                Name = fileDetails.FileNameWithoutExtension,
                Extension = fileDetails.Extension,
                FileSize = fileDetails.Size,
                NameWasChanged = selectedDocument.Name != fileDetails.FileNameWithoutExtension,
                Active = true,
                CheckInDate = DateTime.UtcNow                
            };

            // Email fields are filled only when Outlook message details are passed. A plain file
            // upload leaves them unset.
            if (messageDetails != null)
            {
                
                // Falls back to the sender's full name when there is no email address.
                newDocumentVersion.EmailFromAddress = messageDetails.Sender.Email ?? messageDetails.Sender.FullName;
                    
                newDocumentVersion.EmailSubject = messageDetails.Subject;
                newDocumentVersion.EmailAttachmentsCount = messageDetails.AttachmentCount;

                int recipientCount = 0;
                // Builds a comma-separated recipient string by appending to EmailToAddress. It
                // starts unset, and C# treats a null string as empty when concatenating. For
                // example, recipients "a@x" and "b@x" give "a@x, b@x".
                messageDetails.Recipients.ForEach(a =>
                {
                    if(messageDetails.Recipients.IndexOf(a) > 0)
                    {
                        newDocumentVersion.EmailToAddress += ", ";
                    }

                    newDocumentVersion.EmailToAddress += a.Email ?? a.FullName;

                    recipientCount++;
                });
            }
            // DbSet.Add returns the same entity it was given, now tracked as Added.
            return Context.DocumentVersions.Add(newDocumentVersion);
        }

        /// <summary>
        /// Builds a version for a saved Outlook email. Unlike AddNewVerion, it keeps the document's
        /// existing Name, stamps the creator from Context.CurrentUser, and stores recipients as
        /// separate DocumentEmailAddress children, not as one joined string.
        /// </summary>
        public DocumentVersion AddNewEmailVersion(long organisationId, long documentId, FileDetails fileDetails,
                                            string comment, OutlookEmail email)
        {
            var selectedDocument = Context.Documents.Where(o => o.Id == documentId).FirstOrDefault();
            selectedDocument.Versions = selectedDocument.Versions + 1;

            selectedDocument.Extension = fileDetails.Extension;

            selectedDocument.FileSize = fileDetails.Size;
            var newDocumentVersion = new DocumentVersion
            {
                OrganisationId = organisationId,
                DocumentId = documentId,
                FilePath = fileDetails.Location,
                UniqueName = fileDetails.UniqueName,
                Version = fileDetails.Version,
                Description = comment,
                Name = (selectedDocument.Name),
                Extension = fileDetails.Extension,
                FileSize = fileDetails.Size,
                NameWasChanged = selectedDocument.Name != fileDetails.FileNameWithoutExtension,
                Active = true,
                CheckInDate = DateTime.UtcNow,
                CreatedBy = Context.CurrentUser.UserName,
                CreatedDate = DateTime.UtcNow,
                EmailFromAddress = email.FromAddress.EmailAddress ?? email.FromAddress.DisplayName,
                EmailSubject = email.Subject,
                EmailAttachmentsCount = email.AttachmentCount,            
                EmailConversationId = email.ConversationId,
                EmailMessageId = email.InternetMessageId,
                EmailDisplayName = GetDisplayName(email.FromAddress),
                EmailDate = (email.CreatedDate == null ? DateTime.UtcNow : email.CreatedDate),
                DocumentEmailAddresses = new List<DocumentEmailAddress>()
            };

            // Each To recipient becomes a child row flagged ToAddress. Email falls back to the
            // display name when the address is null, and GetDisplayName falls back the other way.
            email.ToAddress.ForEach(address => 
            {                                                                                         
                var emailToAddress = new DocumentEmailAddress
                {
                    OrganisationId = organisationId,
                    ToAddress = true,
                    CCAddress = false,
                    Email = address.EmailAddress ?? address.DisplayName,
                    DisplayName = GetDisplayName(address)
                };

                newDocumentVersion.DocumentEmailAddresses.Add(emailToAddress);
            });

            // CC recipients are added after all To recipients and are flagged CCAddress only.
            email.CCAddress.ForEach(address => 
            {                                                                                         
                var emailToAddress = new DocumentEmailAddress
                {
                    OrganisationId = organisationId,
                    ToAddress = false,
                    CCAddress = true,
                    Email = address.EmailAddress ?? address.DisplayName,
                    DisplayName = GetDisplayName(address)
                };

                newDocumentVersion.DocumentEmailAddresses.Add(emailToAddress);
            });

            // Add the current user as a `ToAddress` when they are not the sender and not already listed among the recipients
            if(newDocumentVersion.DocumentEmailAddresses.Where(address => address.Email == email.UserAddress.EmailAddress).FirstOrDefault() == null && email.FromAddress.EmailAddress != email.UserAddress.EmailAddress)
            {
                newDocumentVersion.DocumentEmailAddresses.Add(new DocumentEmailAddress
                {
                    OrganisationId = organisationId,
                    ToAddress = true,
                    CCAddress = false,
                    Email = email.UserAddress.EmailAddress ?? email.UserAddress.DisplayName,
                    DisplayName = GetDisplayName(email.UserAddress)
                });
            }                                                                

            // Child address rows are reachable through the new version's collection, so they are
            // written with it when the context is saved.
            return Context.DocumentVersions.Add(newDocumentVersion);
        }

        /// <summary>
        /// Same as AddNewEmailVersion, but records no recipients, no EmailDisplayName and no
        /// EmailDate. The address collection is created empty.
        /// </summary>
        public DocumentVersion AddNewEmailAttachmentVersion(long organisationId, long documentId, FileDetails fileDetails,
                                            string comment, ExchangeAttachment attachment, OutlookEmail email)
        {
            var selectedDocument = Context.Documents.Where(o => o.Id == documentId).FirstOrDefault();
            selectedDocument.Versions = selectedDocument.Versions + 1;

            selectedDocument.Extension = fileDetails.Extension;

            selectedDocument.FileSize = fileDetails.Size;
            var newDocumentVersion = new DocumentVersion
            {
                OrganisationId = organisationId,
                DocumentId = documentId,
                FilePath = fileDetails.Location,
                UniqueName = fileDetails.UniqueName,
                Version = fileDetails.Version,
                Description = comment,
                Name = (selectedDocument.Name),
                Extension = fileDetails.Extension,
                FileSize = fileDetails.Size,
                NameWasChanged = selectedDocument.Name != fileDetails.FileNameWithoutExtension,
                Active = true,
                CheckInDate = DateTime.UtcNow,
                CreatedBy = Context.CurrentUser.UserName,
                CreatedDate = DateTime.UtcNow,
                EmailFromAddress = email.FromAddress.EmailAddress ?? email.FromAddress.DisplayName,
                EmailSubject = email.Subject,
                EmailAttachmentsCount = email.AttachmentCount,            
                EmailConversationId = email.ConversationId,
                EmailMessageId = email.InternetMessageId,
                DocumentEmailAddresses = new List<DocumentEmailAddress>()
            };
            
            // Returned tracked as Added, together with the modified parent document.
            return Context.DocumentVersions.Add(newDocumentVersion);
        }

        /// <summary>
        /// Duplicates an existing version as the document's next version. The source is found by Id
        /// alone, and its document's counter, extension and size are updated to match the copy.
        /// </summary>
        public DocumentVersion CopyVersion(long organisationId, long documentVersionId)
        {
            var documentVersion = Context.DocumentVersions
                        .Where(o => o.Id == documentVersionId)
                        .FirstOrDefault();

            // Fetches the parent document so its Versions counter, extension and size can be
            // updated for the copy.
            var document = Context.Documents
            .Where(o => o.Id == documentVersion.DocumentId)
            .FirstOrDefault();
            document.Versions = document.Versions + 1;

            document.Extension = documentVersion.Extension;

            document.FileSize = documentVersion.FileSize;
            // use Version
            var name = Path.GetFileNameWithoutExtension(documentVersion.UniqueName);
            // Precondition: UniqueName must contain "_V", or IndexOf returns -1 and Substring
            // throws. Only the text before the first "_V" is kept. For example, "Report_V3.docx"
            // becomes "Report" and then "Report_V{next}.docx".
            name = name.Substring(0, name.IndexOf("_V"));
            // The next number is the highest Version among all of the document's rows, including
            // checked-out ones, plus one. For example, existing versions 1, 2 and 3 give 4.
            var nextVersion = Context.DocumentVersions
                        .Where(o => o.DocumentId == documentVersion.DocumentId)
                        .Max(o => o.Version) + 1;
            // Extension carries its leading dot, so "Report" with version 4 and ".docx" gives
            // "Report_V4.docx".
            string uniqueName = string.Format("{0}_V{1}{2}", name, nextVersion, documentVersion.Extension);
            // The new row copies the source version's metadata with the document's next version
            // number. It is only marked Added, so it is written when the caller saves the context.
            return Context.DocumentVersions.Add(new DocumentVersion
            {
                OrganisationId = organisationId,
                DocumentId = documentVersion.DocumentId,
                FilePath = documentVersion.FilePath.Replace(string.Format("_V{0}", documentVersion.Version), string.Format("_V{0}", nextVersion)),
                UniqueName = uniqueName,
                Version = nextVersion, // use Version
                Description = "",
                Name = document.Name,
                Extension = documentVersion.Extension,
                FileSize = documentVersion.FileSize,
                NameWasChanged = false,
                Active = true,
                CheckInDate = DateTime.UtcNow
            });
        }

        /// <summary>
        /// Looks up one version by Id, also requiring the organisation and document to match.
        /// Checked-out rows are not excluded.
        /// </summary>
        public DocumentVersion GetDocumentVersion(long organisationId, long documentId, long documentVersionId)
        {
            return Context.DocumentVersions
                        .Where(o => o.OrganisationId == organisationId && o.DocumentId == documentId
                        && o.Id == documentVersionId)
                        .FirstOrDefault();
        }
          

        /// <summary>
        /// Stricter overload: the row must also carry this unique name and must not be checked out.
        /// Otherwise it returns null.
        /// </summary>
        public DocumentVersion GetDocumentVersion(long organisationId, long documentId, long documentVersionId, string uniqueName)
        {
            return Context.DocumentVersions
                        .Where(o => o.OrganisationId == organisationId && o.CheckOutDate == null && o.DocumentId == documentId
                        && o.UniqueName == uniqueName && o.Id == documentVersionId)
                        .FirstOrDefault();
        }

        /// <summary>
        /// Returns null without querying for a null or empty name. A match eagerly loads its
        /// Document through Include.
        /// </summary>
        public DocumentVersion FindDocumentVersionByUniqueName(long organisationId, string uniqueName)
        {
            if (string.IsNullOrEmpty(uniqueName))
                return null;

            return Context.DocumentVersions
                          .Where(o => o.OrganisationId == organisationId && o.UniqueName == uniqueName)
                          .Include(d => d.Document)
                          .FirstOrDefault();
        }

        /// <summary>
        /// Only checked-in versions, highest Id first. Returns an empty list when there are none.
        /// </summary>
        public List<DocumentVersion> GetAllDocumentVersions(long organisationId, long documentId)
        {
            return Context.DocumentVersions
                        .Where(o => o.OrganisationId == organisationId && o.CheckOutDate == null && o.DocumentId == documentId)
                        .OrderByDescending(o => o.Id)
                        .ToList();
        }

        /// <summary>
        /// First row with this version number, checked-out rows included. No order is applied, so
        /// this assumes the number is unique per document.
        /// </summary>
        public DocumentVersion GetByVersion(long organisationId, long documentId, long version)
        {
            return Context.DocumentVersions
                .Where(eachDocVer => eachDocVer.OrganisationId == organisationId && eachDocVer.DocumentId == documentId && eachDocVer.Version == version)
                .FirstOrDefault();
        }

        /// <summary>
        /// Same lookup as GetByVersion, keyed by the Revision string. A null revision argument is
        /// compared as written by the LINQ provider.
        /// </summary>
        public DocumentVersion GetByRevision(long organisationId, long documentId, string revision)
        {
            return Context.DocumentVersions
                .Where(eachDocVer => eachDocVer.OrganisationId == organisationId && eachDocVer.DocumentId == documentId && eachDocVer.Revision == revision)
                .FirstOrDefault();
        }

        /// <summary>
        /// Checked-in versions whose extension is one of the listed lower-case, dot-prefixed image
        /// types, narrowed by the criteria's active state and owner.
        /// </summary>
        public IList<DocumentVersion> GetAllImagesVersions(DocumentsCriteria criteria)
        {
            var imageExtensions = new[] { ".png", ".jpg", ".jpeg", ".gif", ".bmp" };
            var query = Context.DocumentVersions.Where(o => o.OrganisationId == criteria.OrganisationId && o.CheckOutDate == null)
                          .Where(x => imageExtensions.Contains(x.Extension));

            // A null ActiveId counts as Active. Any ActiveId other than Active or InActive applies
            // no active-state filter at all.
            if (criteria.ActiveId.GetValueOrDefault((int)ActiveFilter.Active) == (int)ActiveFilter.Active)
            {
                query = query.Where(x => x.Document.IsActive == true);
            }
            else if (criteria.ActiveId.GetValueOrDefault((int)ActiveFilter.Active) == (int)ActiveFilter.InActive)
            {
                query = query.Where(x => x.Document.IsActive == false);
            }

            // With no project, contact or staff id, only documents attached to none of the three
            // are returned. Otherwise the first id set, in the order project, contact, staff, wins
            // alone. For example, ProjectId 5 with StaffId 9 filters by project 5 only.
            if (criteria.ProjectId == null && criteria.ContactId == null && criteria.StaffId == null)
            {
                query = query.Where(o => o.Document.ProjectId == null && o.Document.ContactId == null && o.Document.StaffId == null);
            }
            else if (criteria.ProjectId != null)
            {
                query = query.Where(o => o.Document.ProjectId == criteria.ProjectId);
            }
            else if (criteria.ContactId != null)
            {
                query = query.Where(o => o.Document.ContactId == criteria.ContactId);
            }
            else if (criteria.StaffId != null)
            {
                query = query.Where(o => o.Document.StaffId == criteria.StaffId);
            }

            // Runs the composed query once and materialises the results.
            return query.ToList();
        }

        /// <summary>
        /// Returns any one checked-out version of the document, with no ordering, or null when none
        /// is checked out.
        /// </summary>
        public DocumentVersion GetCheckedOutVersionByDocumentId(long organisationId, long documentId)
        {
            return _context.DocumentVersions.Where(o => o.OrganisationId == organisationId && o.DocumentId == documentId && o.CheckOutDate != null).FirstOrDefault();
        }

        /// <summary>
        /// Completes a check-out. It clears the document's check-out flags, then overwrites the
        /// checked-out version row with the uploaded file's details, so no new row is added.
        /// </summary>
        public DocumentVersion CheckInNewVersion(long organisationId, long documentId, FileDetails fileDetails,
                                                 string comment, OutlookMessageDetailsModel messageDetails = null)
        {
            var document = Context.Documents.Where(o => o.Id == documentId).FirstOrDefault();
            // The counter, file details and check-out flags change before the version lookup, so
            // they are applied even when no checked-out row is found.
            document.Versions = document.Versions + 1;
            document.Extension = fileDetails.Extension;
            document.FileSize = fileDetails.Size;

            document.IsCheckedOut = false;
            document.CheckedOutUserName = null;

            // Searches the document's DocumentVersions navigation collection, not the DbSet, and
            // takes the checked-out row with the highest Id.
            var newDocumentVersion = document.DocumentVersions
                                             .Where(o => o.OrganisationId == organisationId && o.DocumentId == documentId && o.CheckOutDate != null)
                                             .OrderByDescending(o => o.Id)
                                             .Take(1)
                                             .FirstOrDefault();

            if (newDocumentVersion != null)
            {
                // Clearing CheckOutDate makes this row visible again to the queries that skip
                // checked-out versions, such as GetLatestByDocumentId.
                newDocumentVersion.CheckOutDate = null;
                newDocumentVersion.CheckInDate = DateTime.UtcNow;
                newDocumentVersion.UniqueName = fileDetails.UniqueName;
                newDocumentVersion.Extension = fileDetails.Extension;
                newDocumentVersion.FileSize = fileDetails.Size;
                newDocumentVersion.FilePath = fileDetails.Location;
                newDocumentVersion.Version = fileDetails.Version;
                newDocumentVersion.Description = comment;
                newDocumentVersion.Name = document.Name;
            }

            // Email details are copied only onto a found version. The recipient string is built
            // the same way as in AddNewVerion.
            if (messageDetails != null && newDocumentVersion != null)
            {
                newDocumentVersion.EmailFromAddress = messageDetails.Sender.Email ?? messageDetails.Sender.FullName;

                newDocumentVersion.EmailSubject = messageDetails.Subject;
                newDocumentVersion.EmailAttachmentsCount = messageDetails.AttachmentCount;

                int recipientCount = 0;
                messageDetails.Recipients.ForEach(a =>
                {
                    if (messageDetails.Recipients.IndexOf(a) > 0)
                    {
                        newDocumentVersion.EmailToAddress += ", ";
                    }

                    newDocumentVersion.EmailToAddress += a.Email ?? a.FullName;

                    recipientCount++;
                });
            }
            // Returns null when the document has no checked-out version.
            return newDocumentVersion;
        }


        /// <summary>
        /// Versions of non-header documents saved from the given email, keeping only rows where
        /// both the version and its document are active.
        /// </summary>
        public List<DocumentVersion> FindEmailAttachmentDocumentsByEmailId(long organisationId, string emailId)
        {
            return _context.DocumentVersions
                           .Where(docVer => docVer.OrganisationId == organisationId &&
                           docVer.Document.EmailHeader == false &&
                           docVer.Document.EmailId == emailId &&
                           docVer.Document.EmailId != null &&
                           docVer.Active == true && docVer.Document.IsActive == true).ToList();

        }

        /// <summary>
        /// Maps each version Id of the document to its Revision, which may be null. Keys are row
        /// Ids, so Add never meets a duplicate key.
        /// </summary>
        public Dictionary<long, string> GetUsedRevisionNumbersForDocument(long organisationId, long documentId)
        {
            // Projects only the Id and Revision columns, so full version entities are not loaded.
            var records = _context.DocumentVersions.Where(eachVer => eachVer.OrganisationId == organisationId && eachVer.DocumentId == documentId)
                                                   .Select(eachVer => new { DocumentVersionId = eachVer.Id, Revision = eachVer.Revision });
            var returnVal = new Dictionary<long, string>();
            records.ToList().ForEach(eachRecord =>
            {
                returnVal.Add(eachRecord.DocumentVersionId, eachRecord.Revision);
            });
            return returnVal;
        }

        /// <summary>
        /// Versions of the project's documents that have no SharePoint export date yet, ordered by
        /// Id with the oldest first.
        /// </summary>
        public List<DocumentVersion> GetDocumentVersionsForOrganisationProjectWithoutSharepointExportDate(long organisationID, long projectId)
        {
            return _context.DocumentVersions
                           .Where(dt => dt.OrganisationId == organisationID)
                           .Where(dt => dt.Document.ProjectId != null)
                           .Where(dt => dt.Document.ProjectId == projectId)
                           .Where(dt => dt.SharepointExportDate == null)
                           .OrderBy(dt => dt.Id)
                           .ToList();
        }

        /// <summary>
        /// Prefers the display name. For example, a DisplayName of " " with EmailAddress "a@x"
        /// returns "a@x".
        /// </summary>
        private string GetDisplayName(OutlookAddressDetails outlookAddress)
        {
            return (String.IsNullOrWhiteSpace(outlookAddress.DisplayName)) ? outlookAddress.EmailAddress : outlookAddress.DisplayName;
        }
    }
}
