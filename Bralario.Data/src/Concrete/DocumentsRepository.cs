/*
 * Builds filtered, sorted and paged lists of an organisation's documents. GetPagedImages composes
 * an Entity Framework query step by step from the criteria, but once tags are given it loads the
 * matching documents and applies the remaining steps in memory. GetPagedInvoiceDocuments first
 * reads the document ids held by the project's non-draft invoices and limits documents to those.
 * It then loads them and copies invoice id, number and date onto each before sorting. Both methods
 * finish with ToPagingList on the criteria.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace Bralario.Data.Concrete
{
    public partial class DocumentsRepository : EfRepository<IPracticeDbContext, Document>, IDocumentsRepository
    {
        /// <summary>
        /// Holds the context passed to the base constructor; in these methods it is read only for
        /// the tag lookup.
        /// </summary>
        private IPracticeDbContext _context;
        private IDatabaseUnitOfWork _databaseUnitOfWork;
        public DocumentsRepository(IPracticeDbContext context, IDatabaseUnitOfWork databaseUnitOfWork)
            : base(context)
        {
            _context = context;
            _databaseUnitOfWork = databaseUnitOfWork;
        }
        public IPagingList<Document> GetPagedImages(DocumentsCriteria criteria, List<string> userEmails)
        {
            // Eager loads versions, shares with their contacts, and the folder, so they come back
            // with each document.
            var query = Context.Documents.Include(o => o.DocumentVersions).Include(o => o.DocumentShares).Include(o => o.Folder).Include("DocumentShares.Contact")
                            .Where(o => o.OrganisationId == criteria.OrganisationId);
            // A document counts as an image only when its Extension equals one of these strings,
            // leading dot included.
            var allowedImageTypes = new string[] { ".png", ".jpg", ".jpeg", ".gif", ".bmp" };
            query = query.Where(x => allowedImageTypes.Contains(x.Extension));
            // A null ActiveId is treated as 1, so only active documents are returned. 0 returns
            // only inactive ones, and any other value, such as 2, skips the active filter.
            if ((criteria.ActiveId ?? 1) == 1)
                query = query.Where(x => x.IsActive == true);
            else if ((criteria.ActiveId ?? 1) == 0)
                query = query.Where(x => x.IsActive == false);
            // At most one owner filter applies, in the order project, contact, staff. For example,
            // with both ProjectId and ContactId set, only ProjectId is used.
            if (criteria.ProjectId == null && criteria.ContactId == null && criteria.StaffId == null)
            {
                // organisation-level apply no project, no contact and no staff criteria
                query = query.Where(o => o.ProjectId == null && o.ContactId == null && o.StaffId == null);
            }
            else if (criteria.ProjectId != null)
            {
                query = query.Where(o => o.ProjectId == criteria.ProjectId);
            }
            else if (criteria.ContactId != null)
            {
                query = query.Where(o => o.ContactId == criteria.ContactId);
            }
            else if (criteria.StaffId != null)
            {
                query = query.Where(o => o.StaffId == criteria.StaffId);
            }
            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                // Search is a case-insensitive substring match against name, description or
                // extension.
                query = query.Where(r => r.Name.ToLower().Contains(criteria.Search.ToLower()) || r.Description.ToLower().Contains(criteria.Search.ToLower()) || r.Extension.ToLower().Contains(criteria.Search.ToLower()));
            }
            if (criteria.FolderId != null)
            {
                // FolderId 0 selects documents outside any folder, and a negative id adds no
                // folder filter.
                if (criteria.FolderId > 0)
                {
                    query = query.Where(r => r.FolderId == criteria.FolderId);
                }
                else if (criteria.FolderId == 0)
                {
                    query = query.Where(r => r.FolderId == null);
                }
            }
            if (criteria.StartDate != null)
            {
                // Both date bounds are inclusive and compare against UpdatedDate.
                query = query.Where(d => d.UpdatedDate >= criteria.StartDate); // yes, its updateddate lol
            }
            if (criteria.EndDate != null)
            {
                query = query.Where(d => d.UpdatedDate <= criteria.EndDate); // yes, its updateddate lol
            }
            if (!String.IsNullOrEmpty(criteria.Tags))
            {
                // Tags are comma separated. A document is kept when any of its document tags,
                // trimmed and lowercased, contains any given tag.
                var tagCol = criteria.Tags.Split(',');
                // This runs the query built so far. From here on, filtering, ordering and paging
                // work on the loaded list in memory.
                var documents = query.ToList();
                var documentIDs = documents.Select(a => a.Id).ToArray();
                var tags = _context.Tags.Where(a => a.ParentTypeId == (long)WellKnownConstants.TagParentType.Document && documentIDs.Contains(a.ParentId) && tagCol.Any(c => a.Text.ToLower().Trim().Contains(c.ToLower().Trim())));
                documentIDs = tags.Select(a => a.ParentId).ToArray();

                query = documents.Where(a => documentIDs.Contains(a.Id)).AsQueryable();
            }
            if (criteria.HasComments != null)
            {
                if ((bool)criteria.HasComments)
                {
                    // True keeps documents with at least one comment; false keeps those with none.
                    query = query.Where(c => c.DocumentComments.Count > 0);
                }
                else
                {
                    query = query.Where(c => c.DocumentComments.Count == 0);
                }
            }
            if (!String.IsNullOrEmpty(criteria.OrderByField))
            {
                // Sorts by the named field in the given direction; without a field, documents are
                // ordered by name.
                query = query.OrderByField(criteria.OrderByField, criteria.OrderByFieldAscending);
            }
            else
            {
                query = query.OrderBy(c => c.Name);
            }

            if (!criteria.IncludeAttachments)
            {
                // Without attachments, a document is kept when it has no email id (null or blank),
                // or when it has one and is marked as the email header.
                query = query.Where(x => (x.EmailId != null && x.EmailId.Trim() != "" && x.EmailHeader == true) || (x.EmailId == null || x.EmailId.Trim() == ""));
            }

            return query.ToPagingList(criteria, true);
        }

        public IPagingList<Document> GetPagedInvoiceDocuments(DocumentsCriteria criteria)
        {
            // Ids of the Word documents and PDFs attached to the project's non-draft invoices;
            // only these documents can be returned.
            var invDocList = Context.Invoices.Where(i => i.OrganisationId == criteria.OrganisationId && i.ProjectId == criteria.ProjectId && i.DocumentId > 0 && i.Status != "DRAFT").Select(i => i.DocumentId).ToList();
            var invPDFList = Context.Invoices.Where(i => i.OrganisationId == criteria.OrganisationId && i.ProjectId == criteria.ProjectId && i.PDFDocumentId > 0 && i.Status != "DRAFT").Select(i => i.PDFDocumentId).ToList();
            var query = Context.Documents.Include(o => o.DocumentVersions).Include(o => o.DocumentShares).Include(o => o.DocumentShares.Select(s => s.Contact))
                            .Where(o => o.OrganisationId == criteria.OrganisationId);
            query = ApplyFilter(query, criteria);
            if (invDocList.Count == 0 && invPDFList.Count == 0)
            {
                // With no invoice ids at all, Id == -1 matches nothing, so the result is an empty
                // page.
                query = query.Where(x => x.Id == -1);
            }
            if (invDocList.Count > 0 || invPDFList.Count > 0)
            {
                if (invDocList.Count > 0 && invPDFList.Count == 0)
                {
                    query = query.Where(x => invDocList.Contains(x.Id));

                }
                else if (invDocList.Count == 0 && invPDFList.Count > 0)
                {
                    query = query.Where(x => invPDFList.Contains(x.Id));
                }
                else
                {
                    // When both lists have ids, a document matching either one is kept.
                    query = query.Where(x => invDocList.Contains(x.Id) || invPDFList.Contains(x.Id));
                }
            }

            // get invoice number and date
            var invoices = Context.Invoices.Where(i => i.OrganisationId == criteria.OrganisationId && i.ProjectId == criteria.ProjectId && (i.DocumentId > 0 || i.PDFDocumentId > 0)).ToList();
            // The query runs here. InvoiceId, InvoiceNumber and InvoiceDate are filled in on the
            // loaded objects, so sorting and paging must follow in memory.
            var docs = query.ToList();
            docs.ForEach(d =>
            {
                Invoice inv = null;
                // The extension picks the invoice column: .docx matches DocumentId, .pdf matches
                // PDFDocumentId, and other extensions get no invoice data. If several invoices
                // match, the first in the list wins.
                if (d.Extension.ToLower() == ".docx")
                {
                    inv = invoices.Where(i => i.DocumentId == d.Id).FirstOrDefault();
                }
                else if (d.Extension.ToLower() == ".pdf")
                {
                    inv = invoices.Where(i => i.PDFDocumentId == d.Id).FirstOrDefault();
                }
                if (inv != null)
                {
                    d.InvoiceId = inv.Id;
                    d.InvoiceNumber = inv.InvoiceNumber;
                    d.InvoiceDate = inv.Date;
                }
            });
            query = docs.AsQueryable();

            if (!String.IsNullOrEmpty(criteria.InvoiceDocumentOrderByField))
            {
                query = query.OrderByField(criteria.InvoiceDocumentOrderByField, criteria.InvoiceDocumentOrderByFieldAscending);
            }
            else
            {
                // Default order is invoice date, with Id breaking ties so that pages stay stable.
                query = query.OrderBy(c => c.InvoiceDate).ThenBy(c => c.Id);
            }

            return query.ToPagingList(criteria, true);
        }
    }
}
