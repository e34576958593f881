/*
 * Finds documents for search screens, email filing and duplicate-name checks. The
 * cross-organisation search runs a raw SQL command through ADO.NET on the DefaultConnection string
 * and merges rows so each document appears once with its matching tags. The other methods build
 * Entity Framework queries on the shared context, each filtered by an organisation id. They either
 * return lists or flags, or, for the email lookups, pass the found document id to GetById. The
 * three name-check methods all filter on the same five criteria fields (organisation, folder,
 * project, contact, staff), so they see the same set of documents.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Bralario.Models;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using System.Data.Entity;
using Bralario.Resources;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using System.Data.SqlClient;
using System.Configuration;
using Unity;

namespace Bralario.Data.Concrete
{
    public partial class DocumentsRepository : EfRepository<IPracticeDbContext, Document>, IDocumentsRepository
    {

        /// <summary>
        /// Searches every organisation where the current user is active staff, matching the text
        /// against document names and tag text, and returns one result per document. The search
        /// text is wrapped in % on both sides, so "plan" becomes "%plan%". Any % or _ the caller
        /// types also acts as a LIKE wildcard. Documents are hidden when their security level's
        /// BaseAccessLevel is above the user's own staff level. Documents with no security level
        /// are always visible.
        /// </summary>
        public List<DocumentSearchResult> SearchAllForCurrentUser(string search)
        {

            List<DocumentSearchResult> results = new List<DocumentSearchResult>();
            // The inner join to Staff both limits rows to organisations where @1 is an active
            // staff contact and supplies the staff access level used in the where clause. Joining
            // the pre-filtered DocumentTags gives one row per matching tag, so a document can come
            // back several times.
            using (SqlCommand cmd = new SqlCommand(@"
;with DocumentTags as (
	Select ParentId, [Text] from tags where ParentTypeId = 5 and [text] like @2
) 
select 
	Documents.Id
	, Documents.Name 
    , Documents.Extension
	, DocumentTags.[Text] as [Tag]
	, Documents.FolderId
	, SecurityLevels.BaseAccessLevel
	, StaffSecurityLevel.BaseAccessLevel as [StaffBaseAccessLevel]
	, SecurityLevels.id as [SecurityLevelId]
	, Folders.Name as [Folder]
	, Documents.ProjectId
	, Projects.Number as [ProjectNumber]
	, Projects.Name as [ProjectName]
	, Documents.ContactId
	, Contacts.IsStaff
	, Contacts.Name as [Contact]
	, Organisations.Name [Organisation]
	, Organisations.Id as [OrganisationId] 
	, Organisations.Slug
	, Organisations.HasLogo
	, Organisations.OrganisationLogo as [Logo]
	, Contacts.UserName
from 
	Documents
	inner join Organisations on Documents.OrganisationId = Organisations.Id	 
	inner join Contacts Staff on Staff.OrganisationId = Organisations.Id and Staff.IsStaff = 1 and Staff.IsActive = 1 and Staff.UserName = @1  
	inner join SecurityLevels StaffSecurityLevel on Staff.SecurityLevelId = StaffSecurityLevel.Id                     
	left outer join Folders on Documents.FolderId = folders.Id
	left outer join Projects on documents.projectId = projects.Id
	left outer join Contacts on documents.contactId = contacts.Id
	Left outer join DocumentTags on documents.Id = DocumentTags.ParentId
	left outer join SecurityLevels on documents.SecurityLevelId = SecurityLevels.Id
where
	Documents.IsActive = 1 AND
    Organisations.IsActive = 1 AND
	(SecurityLevels.BaseAccessLevel is null or StaffSecurityLevel.BaseAccessLevel >= SecurityLevels.BaseAccessLevel) AND
	(Documents.Name like @2 or DocumentTags.[Text] is not null)
order by
	Organisations.Name
	, Documents.Name
				"))
            {
                cmd.CommandType = CommandType.Text;
                using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
                {
                    cmd.Connection = connection;
                    // @1 is matched against Staff.UserName, so the current user's organisations
                    // decide which documents can appear at all.
                    cmd.Parameters.Add(new SqlParameter("@1", Context.CurrentUser.UserName.ToString()));
                    cmd.Parameters.Add(new SqlParameter("@2", "%" + search + "%"));
                    try
                    {
                        DataSet resultData = new DataSet();
                        SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                        // The adapter opens and closes the connection itself, which is why Open is
                        // never called here.
                        adapter.Fill(resultData, "DATA");
                        if (resultData.Tables.Count > 0)
                        {
                            foreach (DataRow row in resultData.Tables[0].Rows)
                            {
                                // The tag is trimmed so that a whitespace-only tag counts as empty
                                // and is not added below.
                                string tag = row.StringValue("Tag").Trim();

                                // Rows for the same document are merged here. For example,
                                // document 7 with tags "plan-a" and "plan-b" arrives as two rows.
                                // The first row creates the result and adds "plan-a"; the second
                                // finds that result and adds "plan-b". The lookup scans the whole
                                // list for every row.
                                var match = results.Where(p => p.DocumentId == row.LongValue("Id")).FirstOrDefault();

                                if (match == null)
                                {
                                    match = new DocumentSearchResult();
                                    match.OrganisationId = row.LongValue("OrganisationId");
                                    match.Organisation = row.StringValue("Organisation");
                                    match.Slug = row.StringValue("Slug");
                                    match.Logo = row.StringValue("Logo");
                                    match.HasLogo = row.BooleanValue("HasLogo");
                                    match.BaseSecurityLevel = row.LongValue("BaseAccessLevel");
                                    match.SecurityLevelId = row.LongValue("SecurityLevelId");
                                    match.DocumentId = row.LongValue("Id");
                                    match.Name = row.StringValue("Name");
                                    match.Extension = row.StringValue("Extension");
                                    match.FolderId = row.LongValue("FolderId");
                                    match.Folder = row.StringValue("Folder");
                                    match.ProjectId = row.LongValue("ProjectID");
                                    match.ProjectNumber = row.StringValue("ProjectNumber");
                                    match.ProjectName = row.StringValue("ProjectName");
                                    match.ContactId = row.LongValue("ContactId");
                                    match.Contact = row.StringValue("Contact");
                                    match.IsStaff = row.BooleanValue("IsStaff");

                                    // Results are added in the order of the SQL sort, organisation
                                    // name then document name, so the list keeps that order.
                                    results.Add(match);
                                }

                                if (!String.IsNullOrEmpty(tag))
                                {
                                    match.Tags.Add(tag);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }

            return results;
        }

        public IPagingList<Document> GetPagedDocumentsAndImagesSharedWithContact(DocumentsCriteria criteria, List<string> userEmails)
        {
            IQueryable<Document> query = Context.Documents
                .Include(o => o.DocumentVersions)
                .Include(o => o.DocumentShares)
                .Include("DocumentShares.Contact")
                .Where(o => o.OrganisationId == criteria.OrganisationId && o.ProjectId == criteria.ProjectId && userEmails.Any(email => o.DocumentShares.Any(c => c.Contact.Email.Contains(email) && c.OrganisationId == criteria.OrganisationId)));

            if (criteria.ShowImagesOnly)
            {
                // Only these five extensions count as images, and each is compared with its
                // leading dot.
                query = query.Where(x => new String[] { ".png", ".jpg", ".jpeg", ".gif", ".bmp" }.Contains(x.Extension));
            }

            if (!string.IsNullOrEmpty(criteria.SetName))
            {
                // Set names match a share's Title after trimming and lower-casing both sides, so "
                // Site Photos" equals "site photos".
                query = query.Where(o => o.DocumentShares.Any(p => p.Title.Trim().ToLower() == criteria.SetName.Trim().ToLower()));
            }

            // ActiveId null or 1 keeps only active documents, and 0 keeps only inactive ones. Any
            // other value, such as 2, falls through both branches and applies no active filter.
            if ((criteria.ActiveId ?? 1) == 1)
            {
                query = query.Where(x => x.IsActive == true);
            }
            else if ((criteria.ActiveId ?? 0) == 0)
            {
                query = query.Where(x => x.IsActive == false);
            }

            // The search text is compared lower-cased, as a substring of the name, the description
            // or the extension.
            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                query = query.Where(r => r.Name.ToLower().Contains(criteria.Search.ToLower()) || r.Description.ToLower().Contains(criteria.Search.ToLower()) || r.Extension.ToLower().Contains(criteria.Search.ToLower()));
            }

            // The date range applies to share dates and is inclusive. An EndDate without a
            // StartDate is ignored.
            if(criteria.StartDate != null)
            {
                if (criteria.EndDate != null)
                {
                    query = query.Where(share => share.DocumentShares.Any(c => c.SharedOn >= criteria.StartDate && c.SharedOn <= criteria.EndDate));
                }
                else
                {
                    query = query.Where(share => share.DocumentShares.Any(c => c.SharedOn >= criteria.StartDate));
                }

            }

            if (criteria.HasComments != null)
            {
                if((bool)criteria.HasComments)
                {
                    query = query.Where(c => c.DocumentComments.Count > 0);
                }
                else
                {
                    query = query.Where(c => c.DocumentComments.Count == 0);
                }
            }

            // Without an explicit sort field, the default order is by name, so paging always has a
            // defined order.
            if (!String.IsNullOrEmpty(criteria.OrderByField))
            {
                query = query.OrderByField(criteria.OrderByField, criteria.OrderByFieldAscending);
            }
            else
            {
                query = query.OrderBy(c => c.Name);
            }

            return query.ToPagingList(criteria, true);
        }

        /// <summary>
        /// Reports whether the project holds at least one active document.
        /// </summary>
        public bool HasAnyDocuments(long organisationId, long projectId)
        {
            return _context.Documents.Where(eachDocument =>
                           eachDocument.OrganisationId == organisationId &&
                           eachDocument.ProjectId == projectId &&
                           eachDocument.IsActive == true)
              .Any();
        }

        /// <summary>
        /// Looks for an existing email-header document in the project in four passes, from most to
        /// least specific. The passes match on message id, then conversation id, then subject plus
        /// an address, then subject alone. The first pass that finds an active version of an active
        /// document wins, and null means no pass matched. Each pass is a separate database query,
        /// so a message-id hit costs one query and a complete miss costs four.
        /// </summary>
        public Document FindEmailDocument(long organisationId, long projectId, string messageId, string conversationId, string subject, string emailAddress)
        {
            DocumentVersion documentVersion = _context.DocumentVersions.Where(docVer => docVer.OrganisationId == organisationId
                               && docVer.Document.EmailHeader == true
                               && docVer.Document.ProjectId == projectId
                               && docVer.EmailMessageId == messageId
                               && docVer.Active == true
                               && docVer.Document.IsActive == true).FirstOrDefault();

            if (documentVersion != null)
            {
                return GetById(organisationId, documentVersion.DocumentId);
            }

            documentVersion = _context.DocumentVersions.Where(docVer => docVer.OrganisationId == organisationId
                            && docVer.Document.EmailHeader == true
                            && docVer.Document.ProjectId == projectId
                            && docVer.EmailConversationId == conversationId
                            && docVer.Active == true
                            && docVer.Document.IsActive == true).FirstOrDefault();

            if (documentVersion != null)
            {
                return GetById(organisationId, documentVersion.DocumentId);
            }

            documentVersion = _context.DocumentVersions.Where(docVer => docVer.OrganisationId == organisationId
                            && docVer.Document.EmailHeader == true
                            && docVer.Document.ProjectId == projectId
                            && docVer.EmailSubject == subject
                            && (docVer.EmailFromAddress == emailAddress || docVer.DocumentEmailAddresses.Any(docEmail => docEmail.Email == emailAddress))
                            && docVer.Active == true
                            && docVer.Document.IsActive == true).FirstOrDefault();

            if (documentVersion != null)
            {
                return GetById(organisationId, documentVersion.DocumentId);
            }

            documentVersion = _context.DocumentVersions.Where(docVer => docVer.OrganisationId == organisationId
                            && docVer.Document.EmailHeader == true
                            && docVer.Document.ProjectId == projectId
                            && docVer.EmailSubject == subject
                            && docVer.Active == true
                            && docVer.Document.IsActive == true).FirstOrDefault();

            if (documentVersion != null)
            {
                return GetById(organisationId, documentVersion.DocumentId);
            }

            return null;
        }

        /// <summary>
        /// Finds an active attachment document, not an email header, that belongs to the given
        /// email and has the given file name. The file name is compared with Name and Extension
        /// joined. For example, Name "report" with Extension ".pdf" matches "report.pdf", but only
        /// if the stored extension holds the dot.
        /// </summary>
        public Document FindEmailAttachmentDocument(long organisationId, long projectId, string emailId, string fileName)
        {
            DocumentVersion documentVersion = _context.DocumentVersions.Where(docVer => docVer.OrganisationId == organisationId
                               && docVer.Document.EmailHeader == false
                               && docVer.Document.ProjectId == projectId
                               && docVer.Document.EmailId == emailId && docVer.Document.EmailId != null
                               && (docVer.Name + docVer.Extension) == fileName
                               && docVer.Active == true
                               && docVer.Document.IsActive == true).FirstOrDefault();

            if (documentVersion != null)
            {
                return GetById(organisationId, documentVersion.DocumentId);
            }

            return null;
        }

        /// <summary>
        /// Prefers the display name and falls back to the email address when the display name is
        /// null, empty or whitespace.
        /// </summary>
        private string GetDisplayName(OutlookAddressDetails outlookAddress)
        {
            if (!String.IsNullOrWhiteSpace(outlookAddress.DisplayName))
            {
                return outlookAddress.DisplayName;
            }

            return outlookAddress.EmailAddress;
        }

        /// <summary>
        /// Returns true when no version of this document in the organisation already has the given
        /// Revision value. Inactive versions count too, so a revision used on a deactivated version
        /// still makes the number non-unique.
        /// </summary>
        public bool IsRevisionNumberUnique(long organisationId, long documentId, string revisionNumber)
        {
            revisionNumber.ToUpperInvariant();
            return !(_context.DocumentVersions.Where(eachDocVer => eachDocVer.OrganisationId == organisationId
                && eachDocVer.DocumentId == documentId
                && eachDocVer.Revision == revisionNumber).Any());
        }

        /// <summary>
        /// Returns active documents at the same location as the criteria whose lower-cased name is
        /// in the given list. Names in the list must already be lower case and without extension to
        /// match, e.g. "drawing 01" rather than "Drawing 01.pdf".
        /// </summary>
        public List<Document> GetDuplicateFileNames(DocumentsCriteria criteria, List<string> fileNamesWithoutExtnToCheck)
        {
            return _context.Documents.Where(eachDocument => eachDocument.OrganisationId == criteria.OrganisationId
                                        && eachDocument.FolderId == criteria.FolderId
                                        && eachDocument.ProjectId == criteria.ProjectId
                                        && eachDocument.ContactId == criteria.ContactId
                                        && eachDocument.StaffId == criteria.StaffId
                                        && eachDocument.IsActive == true
                                        && fileNamesWithoutExtnToCheck.Contains(eachDocument.Name.ToLower()) == true
                                        ).ToList();

        }

        /// <summary>
        /// Returns the full file names, name plus extension, of active documents at the criteria
        /// location whose name contains the given text. For example, "Plan" also returns "Site Plan
        /// v2.pdf".
        /// </summary>
        public List<string> GetDocumentsWithMatchingName(DocumentsCriteria criteria, string fileNameWithoutExtn)
        {
            var query = _context.Documents.Where(eachDocument => eachDocument.OrganisationId == criteria.OrganisationId
                                        && eachDocument.FolderId == criteria.FolderId
                                        && eachDocument.ProjectId == criteria.ProjectId
                                        && eachDocument.ContactId == criteria.ContactId
                                        && eachDocument.StaffId == criteria.StaffId
                                        && eachDocument.IsActive == true
                                        && eachDocument.Name.Contains(fileNameWithoutExtn) == true
                                        ).Select(eachDocument => eachDocument.Name + eachDocument.Extension);

            return query.ToList();
        }

        /// <summary>
        /// Returns active documents at the criteria location whose name and extension both equal
        /// the given values, compared without any case conversion in the query.
        /// </summary>
        public List<Document> GetDocumentsByName(DocumentsCriteria criteria, string fileName, string extension)
        {
            return _context.Documents.Where(eachDocument => eachDocument.OrganisationId == criteria.OrganisationId
                                        && eachDocument.FolderId == criteria.FolderId
                                        && eachDocument.ProjectId == criteria.ProjectId
                                        && eachDocument.ContactId == criteria.ContactId
                                        && eachDocument.StaffId == criteria.StaffId
                                        && eachDocument.Name == fileName
                                        && eachDocument.Extension == extension
                                        && eachDocument.IsActive == true
                                        ).Select(eachDocument => eachDocument).ToList();
        }

    }
}
