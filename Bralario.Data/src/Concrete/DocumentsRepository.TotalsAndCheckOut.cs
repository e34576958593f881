/*
 * Provides the Document repository's folder moves, locking, per-scope file-extension lists, record
 * counts and check-out workflow. Each query is scoped by organisation plus an optional contact,
 * staff or project id, and a null argument matches only rows where that column is null, so
 * organisation-level results exclude anything attached to a contact, staff member or project.
 * Extension lists go through raw SQL on a separate connection while counts and edits use the EF
 * context. The entity-changing methods only modify tracked entities and return them, and none of
 * them call SaveChanges. Check-out state lives on both the Document flags and its newest
 * DocumentVersion: CheckOut adds a version carrying a CheckOutDate, CheckIn clears it, and
 * CancelCheckOut deletes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Configuration;
using System.Data;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Data.Office;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using System.Data.SqlClient;

namespace Bralario.Data.Concrete
{
    public partial class DocumentsRepository : EfRepository<IPracticeDbContext, Document>, IDocumentsRepository
    {
        /// <summary>
        /// Lists a user's active documents, matched on CreatedBy, as SharedDocument rows whose
        /// UniqueName and Version come from the version with the highest Id, so a document with
        /// three versions reports its newest one; rows are sorted by name before paging so page
        /// boundaries stay stable.
        /// </summary>
        public IPagingList<SharedDocument> GetAllUserDocumentsByUserName(DocumentsCriteria criteria)
        {
            return Context.Documents
                .Include(o => o.DocumentVersions)
                .Include(o => o.DocumentShares)
                .Where(o => o.CreatedBy == criteria.UserName && o.IsActive == true).Select(d => new SharedDocument
                {
                    Name = d.Name,
                    Id = d.Id,
                    BlobContainerName = d.Organisation.Slug,
                    UniqueName = d.DocumentVersions.OrderByDescending(o => o.Id).Take(1).FirstOrDefault().UniqueName,
                    Version = d.DocumentVersions.OrderByDescending(o => o.Id).Take(1).FirstOrDefault().Version,
                    UserName = d.CreatedBy,
                })
                .OrderBy(o => o.Name)
                .ToPagingList(criteria, true);
        }

        /// <summary>
        /// SingleOrDefault makes more than one match an exception, and the organisation filter
        /// means an id belonging to another organisation is treated as not found.
        /// </summary>
        public Document MoveFileToFolder(long organisationId, long fileId, long? folderId)
        {
            var entity =
                Context.Documents.Where(o =>
                    o.OrganisationId == organisationId &&
                    o.Id == fileId)
                    .SingleOrDefault();

            if (entity == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }
            //Only update EmailId'd Document headers so that the whole .email package moves to the correct folder
            //No FolderId's assigned to EmailId'd Docs
            if (entity.EmailHeader)
            {
                // Every document sharing the header's EmailId gets the new folder, the header
                // included, so a header and its two attachments all move together; a null folderId
                // puts them at the root that GetRootDocumentTotals counts.
                Context.Documents.Where(o => o.EmailId == entity.EmailId).ToList().ForEach(r =>
                {
                    r.FolderId = folderId;
                });
            }
            else
            {
                entity.FolderId = folderId;
            }
            
            return entity;
        }

        /// <summary>
        /// Flips IsLocked on the document and returns it, or returns null when no document with
        /// this id exists in the organisation, rather than throwing as MoveFileToFolder does.
        /// </summary>
        public Document ToggleLock(long organisationId, long id)
        {
            var entity =
                Context.Documents.Where(o => o.OrganisationId == organisationId && o.Id == id)
                    .FirstOrDefault();

            if (entity != null)
            {
                entity.IsLocked = !entity.IsLocked;
            }

            return entity;
        }

        /// <summary>
        /// Returns the distinct active extensions of organisation-level documents, meaning those
        /// with no contact, staff or project, sorted alphabetically.
        /// </summary>
        public List<string> GetOrganisationFileExtensions(long organisationId)
        {
            var extensions = new List<string>();
            var sql = @"SELECT DISTINCT Extension FROM Documents
                            Where OrganisationId = @1
                            and ContactId is null
                            and StaffId is null
                            and ProjectId is null
                            and IsActive = 1
                            Order By Extension";
            var parameters = new List<SqlParameter> { new SqlParameter("@1", organisationId) };
            var ds = Execute(sql, parameters);
            // Execute returns an empty DataSet when the query fails, so the table check yields an
            // empty list instead of an exception.
            if (ds.Tables.Count > 0)
            {
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    extensions.Add(dr.StringValue("Extension"));
                }
            }
            return extensions;
        }

        /// <summary>
        /// Same query as the organisation version but limited to one contact's documents, with
        /// staff and project still required to be null.
        /// </summary>
        public List<string> GetContactFileExtensions(long organisationId, long contactId)
        {
            var extensions = new List<string>();
            var sql = @"SELECT DISTINCT Extension FROM Documents
                            Where OrganisationId = @1
                            and ContactId = @2
                            and StaffId is null
                            and ProjectId is null
                            and IsActive = 1
                            Order By Extension";
            var parameters = new List<SqlParameter> { new SqlParameter("@1", organisationId) };
            parameters.Add(new SqlParameter("@2", contactId));
            var ds = Execute(sql, parameters);
            if (ds.Tables.Count > 0)
            {
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    extensions.Add(dr.StringValue("Extension"));
                }
            }
            return extensions;
        }

        /// <summary>
        /// Same query as the organisation version but limited to one staff member's documents, with
        /// contact and project still required to be null.
        /// </summary>
        public List<string> GetStaffFileExtensions(long organisationId, long staffId)
        {
            var extensions = new List<string>();
            var sql = @"SELECT DISTINCT Extension FROM Documents
                            Where OrganisationId = @1
                            and ContactId is null
                            and StaffId = @2
                            and ProjectId is null
                            and IsActive = 1
                            Order By Extension";
            var parameters = new List<SqlParameter> { new SqlParameter("@1", organisationId) };
            parameters.Add(new SqlParameter("@2", staffId));
            var ds = Execute(sql, parameters);
            if (ds.Tables.Count > 0)
            {
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    extensions.Add(dr.StringValue("Extension"));
                }
            }
            return extensions;
        }

        /// <summary>
        /// Email headers are reported as '.email' and email attachments are left out, so a header
        /// plus two .pdf attachments sharing its EmailId contribute only '.email'; '.pdf' appears
        /// only if a standalone PDF exists. DISTINCT runs on the CASE result, so many headers give
        /// one '.email' entry.
        /// </summary>
        public List<string> GetProjectFileExtensions(long organisationId, long projectId)
        {
            var extensions = new List<string>();
            var sql = @"SELECT DISTINCT
                                   CASE
                                       WHEN EmailHeader = 1
                                       THEN '.email'
                                       ELSE Extension
                                   END AS Extension
                            FROM Documents
                            WHERE OrganisationId = @1
                                  AND ContactId IS NULL
                                  AND StaffId IS NULL
                                  AND ProjectId = @2
                                  AND IsActive = 1
                                  AND (EmailHeader = 1
                                       OR (EmailId IS NULL
                                           OR EmailId = ''))
                            ORDER BY Extension";
            var parameters = new List<SqlParameter> { new SqlParameter("@1", organisationId) };
            parameters.Add(new SqlParameter("@2", projectId));
            var ds = Execute(sql, parameters);
            if (ds.Tables.Count > 0)
            {
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    extensions.Add(dr.StringValue("Extension"));
                }
            }
            return extensions;
        }

        /// <summary>
        /// Returns a count of all image records in the Document table associated with an organisation
        /// </summary>
        public long GetOrganisationTotalImages(long organisationId)
        {
            return GetImageTotals(organisationId);
        }

        /// <summary>
        /// Returns a count of all image records in the Document table associated with an organisations contacts
        /// </summary>
        public long GetContactTotalImages(long organisationId, long contactId)
        {
            return GetImageTotals(organisationId, contactId);
        }

        /// <summary>
        /// Returns a count of all image records in the Document table associated with an organisations staff
        /// </summary>
        public long GetStaffTotalImages(long organisationId, long staffId)
        {
            return GetImageTotals(organisationId, staffId: staffId);
        }

        /// <summary>
        /// Returns a count of all image records in the Document table associated with an organisations projects
        /// </summary>
        public long GetProjectTotalImages(long organisationId, long projectId)
        {
            return GetImageTotals(organisationId, projectId: projectId);
        }

        /// <summary>
        /// Counts active image documents in the given scope; null optional ids must match null
        /// columns, so GetOrganisationTotalImages counts only documents with no contact, staff or
        /// project.
        /// </summary>
        private long GetImageTotals(long organisationId, long? contactId = null, long? staffId = null, long? projectId = null)
        {
            //Both email and document attachments contain Image records
            var allowedImageExtensions = new List<string>() { ".png", ".jpg", ".jpeg", ".gif", ".bmp" };

            // The extension list in Contains becomes an IN clause, so an extension must equal one
            // of the five entries exactly.
            return _context.Documents.Where(o =>
                    o.OrganisationId == organisationId
                    && o.ContactId == contactId
                    && o.StaffId == staffId
                    && o.ProjectId == projectId
                    && o.IsActive == true
                    && allowedImageExtensions.Contains(o.Extension)
                    && (o.EmailHeader == true || (o.EmailHeader == false && o.EmailId == null)))
                     .Count();
        }

        /// <summary>
        /// Returns a count of all document records in the Document table associated with an organisation
        /// </summary>
        public long GetOrganisationTotalDocuments(long organisationId)
        {
            return GetDocumentTotals(organisationId);
        }

        /// <summary>
        /// Returns a count of all document records in the Document table associated with an organisations contacts
        /// </summary>
        public long GetContactTotalDocuments(long organisationId, long contactId)
        {
            return GetDocumentTotals(organisationId, contactId);
        }

        /// <summary>
        /// Returns a count of all document records in the Document table associated with an organisations staff
        /// </summary>
        public long GetStaffTotalDocuments(long organisationId, long staffId)
        {
            return GetDocumentTotals(organisationId, staffId: staffId);
        }

        /// <summary>
        /// Returns a count of all document records in the Document table associated with an organisations projects
        /// </summary>
        public long GetProjectTotalDocuments(long organisationId, long projectId)
        {
            return GetProjectDocumentTotals(organisationId, projectId);
        }

        /// <summary>
        /// Return count of document records
        /// </summary>
        private long GetProjectDocumentTotals(long organisationId, long projectId)
        {
            // Counts active project documents, counting each email once through its header and
            // leaving out documents linked to draft invoices. Example: ten standalone documents,
            // one draft invoice with DocumentId 5 and PDFDocumentId 6, gives 10 - 2 = 8.
            var draftInvoiceDocumentIds = new List<long>();

            //Draft invoices do not get transferred to the project until they are invoiced,
            //therefore we need to exclude draft invoices from the document count.
            var byDraftInvoiceId = Context.Invoices.Where(i => i.OrganisationId == organisationId && i.ProjectId == projectId && i.DocumentId > 0 && i.Status == "DRAFT").Select(i => i.DocumentId).ToList();
            var byDraftInvoicePdfDocumentId = Context.Invoices.Where(i => i.OrganisationId == organisationId && i.ProjectId == projectId && i.PDFDocumentId > 0 && i.Status == "DRAFT").Select(i => i.PDFDocumentId).ToList();

            byDraftInvoiceId.ForEach(i => { draftInvoiceDocumentIds.Add(i); });
            byDraftInvoicePdfDocumentId.ForEach(i => { draftInvoiceDocumentIds.Add(i); });

            // draftInvoiceDocumentIds is sent as a NOT IN list, and an empty list excludes
            // nothing.
            var total = _context.Documents.Where(o =>
                              o.OrganisationId == organisationId
                              && o.ContactId == null
                              && o.StaffId == null
                              && o.ProjectId == projectId
                              && !draftInvoiceDocumentIds.Contains(o.Id)
                              && o.IsActive == true
                              //Will return any documents with EmailHeader = true AND EmailHeader = false (and EmailId == null) reguardless of the extension - allowing docType.email files to be included in the resulting collection.
                              && (o.EmailHeader == true || (o.EmailHeader == false && o.EmailId == null)))
                 .Count();

            return total;
        }

        /// <summary>
        /// Return count of document records
        /// </summary>
        private long GetDocumentTotals(long organisationId, long? contactId = null, long? staffId = null, long? projectId = null)
        {
            // Unlike the project and image totals there is no email filter here, so each email
            // attachment is counted as its own document.
            var total = _context.Documents.Where(o =>
                              o.OrganisationId == organisationId
                              && o.ContactId == contactId
                              && o.StaffId == staffId
                              && o.ProjectId == projectId
                              && o.IsActive == true)
                 .Count();

            return total;
        }

        /// <summary>
        /// Returns a count of all document records in the Document table associated with an organisations root folder
        /// </summary>
        public long GetOrganisationRootFolderDocumentTotal(long organisationId)
        {
            return GetRootDocumentTotals(organisationId);
        }

        /// <summary>
        /// Returns a count of all document records in the Document table associated with an organisations contacts root folder
        /// </summary>
        public long GetContactRootFolderDocumentTotal(long organisationId, long contactId)
        {
            return GetRootDocumentTotals(organisationId, contactId);
        }

        /// <summary>
        /// Returns a count of all document records in the Document table associated with an organisations staffs root folder
        /// </summary>
        public long GetStaffRootFolderDocumentTotal(long organisationId, long staffId)
        {
            return GetRootDocumentTotals(organisationId, staffId: staffId);
        }

        /// <summary>
        /// Returns a count of all document records in the Document table associated with an organisations projects root folder
        /// </summary>
        public long GetProjectRootFolderDocumentTotal(long organisationId, long projectId)
        {
            return GetRootDocumentTotals(organisationId, projectId: projectId);
        }

        /// <summary>
        /// Counts active documents in the given scope that sit in no folder, which is where
        /// MoveFileToFolder places documents given a null folderId.
        /// </summary>
        private long GetRootDocumentTotals(long organisationId, long? contactId = null, long? staffId = null, long? projectId = null)
        {
            var total = _context.Documents.Where(o =>
                     o.OrganisationId == organisationId
                     && o.ContactId == contactId
                     && o.StaffId == staffId
                     && o.ProjectId == projectId
                     & o.FolderId == null
                     && o.IsActive == true)
                     .Count();

            return total;
        }

        /// <summary>
        /// Runs parameterised SQL on its own connection from the DefaultConnection setting, outside
        /// the EF context; Fill opens and closes that connection itself.
        /// </summary>
        private DataSet Execute(string sql, List<SqlParameter> parameters)
        {
            var ds = new DataSet();

            using (var cmd = new SqlCommand(sql))
            {
                cmd.CommandType = CommandType.Text;

                using (var cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
                {
                    cmd.Connection = cn;

                    foreach (var param in parameters)
                    {
                        // Each parameter is re-added by name and value, so its SQL type is
                        // inferred from the value, here a long for every caller.
                        cmd.Parameters.AddWithValue(param.ParameterName, param.Value);
                    }

                    // Any failure is swallowed and the DataSet is returned with no tables, which
                    // is why callers check Tables.Count before reading rows.
                    try
                    {
                        var da = new SqlDataAdapter(cmd);
                        da.Fill(ds, "DATA");
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
            return ds;
        }

        /// <summary>
        /// Returns the first column of the first row, null when there are no rows or when the
        /// command fails because errors are swallowed, and DBNull when that column is null.
        /// </summary>
        private object ExecuteScalar(string sql, List<SqlParameter> parameters)
        {
            object result = null;
            using (var cmd = new SqlCommand(sql))
            {
                cmd.CommandType = CommandType.Text;

                using (var cn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
                {
                    cmd.Connection = cn;

                    foreach (var param in parameters)
                    {
                        cmd.Parameters.AddWithValue(param.ParameterName, param.Value);
                    }
                    try
                    {
                        cn.Open();
                        result = cmd.ExecuteScalar();
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // The connection is closed only if Open succeeded; the using block
                        // disposes it either way.
                        if (cn.State == ConnectionState.Open)
                        {
                            cn.Close();
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Starts a check-out by adding a new version that copies the newest version's details and
        /// carries the check-out time, and flags the document as checked out by the current user.
        /// </summary>
        public Document CheckOut(long organisationId, long id)
        {
            // The newest version is the one with the highest Id; Single throws if the document has
            // no versions in this organisation.
            var lastRevision =
                    Context.DocumentVersions
                        .Where(o => o.OrganisationId == organisationId && o.DocumentId == id)
                        .OrderByDescending(o => o.Id)
                        .Take(1)
                        .Single();
            // Checking to see if there is already a checkout record
            if (lastRevision.CheckOutDate.HasValue)
            {
                // An open CheckOutDate on the newest version means an earlier CheckOut has not
                // been checked in or cancelled, so a second check-out is refused.
                throw new ValidationException($@"Document {lastRevision.FileWithExtension} is already checked-out. Please refresh your page.");
            }

            // Version is copied rather than incremented, so the check-out row has the same version
            // number as the revision it was taken from.
            var docVersion = new DocumentVersion
            {
                OrganisationId = lastRevision.OrganisationId,
                DocumentId = id,
                CheckOutDate = DateTime.UtcNow,
                EmailAttachmentsCount = lastRevision.EmailAttachmentsCount,
                EmailSubject = lastRevision.EmailSubject,
                EmailFromAddress = lastRevision.EmailFromAddress,
                EmailToAddress = lastRevision.EmailToAddress,
                Name = lastRevision.Name,
                FileSize = lastRevision.FileSize,
                IsOnTransmittal = lastRevision.IsOnTransmittal,
                Active = true,
                UniqueName = lastRevision.UniqueName,
                Extension = lastRevision.Extension,
                NameWasChanged = lastRevision.NameWasChanged,
                Version = lastRevision.Version,
                TransmittalDrawings = lastRevision.TransmittalDrawings,
                Description = lastRevision.Description,
            };

            // The document is assumed to exist, since a version was already found for it; a null
            // here would fail on the next line.
            var entity =
                Context.Documents.Where(o => o.OrganisationId == organisationId && o.Id == id).
                    FirstOrDefault();
            entity.CheckedOutUserName = Context.CurrentUser.UserName;
            entity.IsCheckedOut = true;

            // Adding through the navigation collection makes the new version the newest one, which
            // is what the guard above and CancelCheckOut look for.
            entity.DocumentVersions.Add(docVersion);

            return entity;
        }

        /// <summary>
        /// Clears the document's check-out flags and closes the newest open check-out version by
        /// moving its timestamp from CheckOutDate to CheckInDate, which lets a later CheckOut pass
        /// its guard.
        /// </summary>
        public Document CheckIn(long organisationId, long id)
        {
            var entity =
                Context.Documents.Where(o => o.OrganisationId == organisationId && o.Id == id).
                    FirstOrDefault();
            entity.CheckedOutUserName = null;
            entity.IsCheckedOut = false;

            // Searches the document's loaded DocumentVersions collection rather than querying the
            // table, taking the highest-Id version that still has a CheckOutDate.
            var docVersion =
                entity.DocumentVersions.Where(o =>
                        o.OrganisationId == organisationId && o.DocumentId == id && o.CheckOutDate != null).
                        OrderByDescending(o => o.Id).
                        Take(1).FirstOrDefault();

            // With no open check-out version only the document flags are reset.
            if (docVersion != null)
            {
                docVersion.CheckOutDate = null;
                docVersion.CheckInDate = DateTime.UtcNow;
            }

            return entity;
        }

        /// <summary>
        /// Undoes a check-out by deleting the newest open check-out version, so the version before
        /// it becomes the newest again, and clears the document's check-out flags.
        /// </summary>
        public Document CancelCheckOut(long organisationId, long id)
        {
            var docVersion =
                Context.DocumentVersions.Where(o =>
                        o.OrganisationId == organisationId && o.DocumentId == id && o.CheckOutDate != null).
                        OrderByDescending(o => o.Id).
                        Take(1).FirstOrDefault();

            if (docVersion != null)
            {
                // Removal is only staged on the context; the row is deleted when the caller saves.
                Context.DocumentVersions.Remove(docVersion);
            }

            var entity =
                Context.Documents.Where(o => o.OrganisationId == organisationId && o.Id == id).
                    FirstOrDefault();
            entity.CheckedOutUserName = null;
            entity.IsCheckedOut = false;

            return entity;
        }

        /// <summary>
        /// Returns the document itself, or null when it is not in this organisation, and leaves the
        /// caller to read IsCheckedOut and CheckedOutUserName.
        /// </summary>
        public Document IsDocumentCheckedOut(long organisationId, long id)
        {
            var doc =
                 _context.Documents.Where(o => o.OrganisationId == organisationId && o.Id == id).FirstOrDefault();

            return doc;
        }
    }
}
