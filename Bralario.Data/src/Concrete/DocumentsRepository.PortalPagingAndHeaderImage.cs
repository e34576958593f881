/*
 * Provides portal document queries and edits against the practice database context. It pages the
 * document share sets sent to a list of emails, copies edited fields onto a submittal document,
 * checks whether a file name is free in a folder, and reads or moves a project's portal header
 * image. The edit methods only change entities tracked by the context and call no save, so their
 * changes stay pending until the context is saved.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Models.Portals.Documents;
using DocumentsCriteria = Bralario.Models.Portals.Documents.DocumentsCriteria;

namespace Bralario.Data.Concrete
{
    public partial class DocumentsRepository : EfRepository<IPracticeDbContext, Document>, IDocumentsRepository
    {
        /// <summary>
        /// Joins each share to its document and keeps active documents of the criteria's
        /// organisation and project. A share is kept when any given email is a substring of its
        /// contact's email. Rows are grouped by set key, title, sharer and comment, so a set
        /// holding three shared documents becomes one row with DocumentCount 3 and the latest
        /// SharedOn.
        /// </summary>
        public IPagingList<DocumentShareSet> GetMySharedPortalPagedDocuments(DocumentsCriteria criteria, IList<string> emails)
        {
            var documentShares = _context.DocumentShares;
            var documents = _context.Documents;

            var query = documentShares.Join(documents
                        , ds => ds.DocumentId
                        , d => d.Id
                        , (ds, d) => new { ds = ds, d = d }
                    )
                    .Where(w => w.d.OrganisationId == criteria.OrganisationId && w.d.ProjectId.Value == criteria.ProjectId && w.d.IsActive == true
                        && w.ds.OrganisationId == criteria.OrganisationId
                        && emails.Any(email => w.ds.Contact.Email.Contains(email)))
                    .GroupBy(g => new
                    {
                        SetKey = g.ds.SetKey,
                        OrganisationId = g.ds.OrganisationId,
                        Title = g.ds.Title,
                        SharedBy = g.ds.SharedBy,
                        Value = g.d.ProjectId.Value,
                        Comment = g.ds.Comment
                    }, g => new { ds = g.ds, d = g.d })
                    .Select(grp => new DocumentShareSet
                    {
                        DocumentCount = grp.Count(),
                        SetKey = grp.Key.SetKey,
                        OrganisationId = grp.Key.OrganisationId,
                        SharedBy = grp.Key.SharedBy,
                        Title = grp.Key.Title,
                        SharedOn = grp.Max(o => o.ds.SharedOn),
                        Comment = grp.Key.Comment
                    });

            // The search runs after grouping, so it matches a set's title or comment, ignoring
            // case, and not its document names.
            if (!String.IsNullOrEmpty(criteria.Search))
            {
                query = query.Where(r => r.Title.ToLower().Contains(criteria.Search.ToLower()) || r.Comment.ToLower().Contains(criteria.Search.ToLower()));
            }

            // Sorting newest first before paging keeps page boundaries stable.
            return query.OrderByDescending(o => o.SharedOn).ToPagingList(criteria, true);
        }
        public Document UpdateSubmittalDocument(Document document)
        {
            // Matching on organisation as well as id means a document id from another organisation
            // finds nothing.
            var doc = Context.Documents.Where(o => o.OrganisationId == document.OrganisationId && o.Id == document.Id).FirstOrDefault();
            if (doc != null)
            {
                // Only these fields are copied; when no document matches, nothing changes and null
                // is returned.
                doc.SecurityLevelId = document.SecurityLevelId;
                doc.FolderId = document.FolderId;
                doc.Name = document.Name;
                doc.Description = document.Description;
                doc.ProjectId = document.ProjectId;
                doc.Tags = document.Tags;
            }

            return doc;
        }

        /// <summary>
        /// Returns true when no active document has this name and extension with the same
        /// organisation, project, staff, contact and folder, and false when one does.
        /// </summary>
        public Boolean FileAlreadyExist(long organisationId, long? projectId, long? contactId, long? staffId, long? folderId, string fileName, string extention)
        {
            return _context.Documents.Where(o => o.OrganisationId == organisationId && o.IsActive == true && o.ProjectId == projectId
                && o.StaffId == staffId && o.ContactId == contactId && o.FolderId == folderId && o.Name == fileName && o.Extension == extention).FirstOrDefault() == null;
        }

        /// <summary>
        /// Takes the newest active version by highest id, and uses the organisation slug as the
        /// blob container name. Returns null when the project has no active header image document.
        /// </summary>
        public Bralario.Models.CarouselImage GetPortalHeaderImage(long organisationId, long projectId)
        {
            return Context.Documents.Where(d => d.OrganisationId == organisationId && d.IsActive == true && d.ProjectId == projectId && d.IsPortalHeaderImage == true)
                .Select(d => new { d = d, latestVersion = d.DocumentVersions.Where(sl => sl.Active == true).OrderByDescending(sl => sl.Id).FirstOrDefault() })
                .Select(h => new Bralario.Models.CarouselImage
                {
                    BlobContainerName = h.d.Organisation.Slug,
                    UniqueName = h.latestVersion.UniqueName,
                    Name = h.d.Name
                }).FirstOrDefault();
        }

        /// <summary>
        /// Clearing the old header flag before setting the new one matters when both queries return
        /// the same tracked document, which ends up flagged. A null or unknown documentId clears
        /// the current header and returns null.
        /// </summary>
        public Document SetPortalHeaderImage(long organisationId, long projectId, long? documentId)
        {
            Document doc = _context.Documents.Where(o => o.OrganisationId == organisationId && o.ProjectId == projectId && o.Id == documentId).FirstOrDefault();
            Document portalHeaderDocument = _context.Documents.Where(o => o.OrganisationId == organisationId && o.ProjectId == projectId && o.IsPortalHeaderImage == true).FirstOrDefault();
            if(portalHeaderDocument != null)
            {
                portalHeaderDocument.IsPortalHeaderImage = false;
            }
            if (doc != null)
            {
                doc.IsPortalHeaderImage = true;
            }

            return doc;
        }
    }
}
