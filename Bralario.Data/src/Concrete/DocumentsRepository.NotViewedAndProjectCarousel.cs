/*
 * Builds Entity Framework queries over one organisation's documents for three reads. The first is
 * a paged list of document shares that have not yet been downloaded. The second is a name-ordered
 * list of active documents with their versions and shares. The third is a set of carousel image
 * entries for one project. Each query starts from the context, is narrowed to the organisation and
 * then to one owner scope, and runs only at the end through ToList or ToPagingList.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public partial class DocumentsRepository : EfRepository<IPracticeDbContext, Document>, IDocumentsRepository
    {
        /// <summary>
        /// Returns one page of shares whose recipient has never downloaded the document. A share
        /// matches only when IsDownloaded is false and LastDownloadedVersion is unset. The
        /// organisation is checked on both the share and its document.
        /// </summary>
        public IPagingList<DocumentShare> GetNotViewedPagedDocuments(DocumentsCriteria criteria,
            List<string> userEmails)
        {
            // Any exception while building or running the query is caught, and the caller gets
            // null instead of a page, so callers must handle a null result.
            try
            {
                var documents = Context.DocumentShares
                    .Include(o => o.Contact)
                    .Include(o => o.Document)
                    .Where(dc => dc.Document.OrganisationId == criteria.OrganisationId)
                    .Where(o => o.OrganisationId == criteria.OrganisationId &&
                                o.IsDownloaded == false &&
                                o.LastDownloadedVersion == null);

                // A null ActiveId counts as 1 and keeps only active documents, and 0 keeps only
                // inactive ones. Any other value, such as 2, applies no activity filter and
                // returns both.
                if ((criteria.ActiveId ?? 1) == 1)
                    documents = documents.Where(x => x.Document.IsActive == true);
                else if ((criteria.ActiveId ?? 1) == 0)
                    documents = documents.Where(x => x.Document.IsActive == false);


                // Only the first owner id that is set is used, in the order project, contact,
                // staff. With ProjectId 5 and ContactId 3, the contact id is ignored. When none is
                // set, only documents with no project, contact or staff owner match.
                if (criteria.ProjectId != null)
                    documents = documents.Where(o => o.Document.ProjectId == criteria.ProjectId);
                else if (criteria.ContactId != null)
                    documents = documents.Where(o => o.Document.ContactId == criteria.ContactId);
                else if (criteria.StaffId != null)
                    documents = documents.Where(o => o.Document.StaffId == criteria.StaffId);
                else
                    documents = documents.Where(o => o.Document.ProjectId == null && o.Document.ContactId == null && o.Document.StaffId == null);

                // The named cases sort on a Document column reached through the share, and any
                // other field name is passed as a raw string to OrderByField along with the
                // direction. With no field, the newest CreatedDate comes first and Id breaks ties,
                // which keeps the order deterministic across pages.
                if (!string.IsNullOrEmpty(criteria.OrderByField))
                {
                    if (criteria.OrderByField == "Name")
                    {
                        if (criteria.OrderByFieldAscending)
                        {
                            documents =
                                documents.OrderBy(s => s.Document.Name).AsQueryable();
                        }
                        else
                        {
                            documents =
                                documents.OrderByDescending(s => s.Document.Name).AsQueryable();
                        }
                    }
                    else if (criteria.OrderByField == "Extension")
                    {
                        if (criteria.OrderByFieldAscending)
                        {
                            documents = documents.OrderBy(s => s.Document.Extension).AsQueryable();
                        }
                        else
                        {
                            documents =
                                documents.OrderByDescending(s => s.Document.Extension)
                                    .AsQueryable();
                        }
                    }
                    else if (criteria.OrderByField == "FileSize")
                    {
                        if (criteria.OrderByFieldAscending)
                        {
                            documents = documents.OrderBy(s => s.Document.Extension).AsQueryable();
                        }
                        else
                        {
                            documents =
                                documents.OrderByDescending(s => s.Document.Extension)
                                    .AsQueryable();
                        }
                    }
                    else if (criteria.OrderByField == "Version")
                    {
                        if (criteria.OrderByFieldAscending)
                        {
                            documents = documents.OrderBy(s => s.Document.Extension).AsQueryable();
                        }
                        else
                        {
                            documents =
                                documents.OrderByDescending(s => s.Document.Extension)
                                    .AsQueryable();
                        }
                    }
                    else
                    {
                        documents = documents.OrderByField(criteria.OrderByField, criteria.OrderByFieldAscending);
                    }
                }
                else
                    documents = documents.OrderByDescending(c => c.CreatedDate).ThenBy(c => c.Id);
                
                return documents.ToPagingList(criteria, true);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Loads every matching active document in one unpaged query, together with its versions,
        /// its shares and each share's contact.
        /// </summary>
        public IList<Document> GetAll(DocumentsCriteria criteria)
        {
            var documents = Context.Documents
                .Include(o => o.DocumentVersions)
                .Include(o => o.DocumentShares)
                .Include(o => o.DocumentShares.Select(s => s.Contact))
                .Where(o => o.OrganisationId == criteria.OrganisationId && o.IsActive == true);

            // Owner precedence here is project, then contact. Unlike the paged query, the staff id
            // is never consulted, and the fallback only requires project and contact to be unset.
            if (criteria.ProjectId != null)
                documents = documents.Where(o => o.ProjectId == criteria.ProjectId);
            else if (criteria.ContactId != null)
                documents = documents.Where(o => o.ContactId == criteria.ContactId);
            else
                documents = documents.Where(o => o.ProjectId == null && o.ContactId == null);

            // Search is a case-insensitive substring match against either the name or the
            // extension. Null, empty or whitespace-only text leaves the list unfiltered.
            if (!string.IsNullOrWhiteSpace(criteria.Search))
                documents = documents.Where(r =>
                    r.Name.ToLower().Contains(criteria.Search.ToLower()) ||
                    r.Extension.ToLower().Contains(criteria.Search.ToLower()));

            documents = documents.OrderBy(x => x.Name);
            
            return documents.ToList();
        }

        /// <summary>
        /// Produces one carousel entry per active, carousel-flagged document that belongs directly
        /// to the project, and not to a contact or staff member.
        /// </summary>
        public IList<CarouselImage> GetProjectCarouselDocuments(long organisationId, long projectId)
        {
            // The latest version of each document is its active version with the highest Id, and
            // it is chosen inside the query. The organisation's Slug becomes BlobContainerName,
            // paired with that version's UniqueName.
            var documents = Context.Documents.Where(d =>
                    d.OrganisationId == organisationId &&
                    d.ProjectId == projectId &&
                    d.ContactId == null &&
                    d.StaffId == null &&
                    d.IsActive == true &&
                    d.IsCarouselImage == true)
                .Select(d => new
                {
                    d, latestVersion = d.DocumentVersions.Where(sl => sl.Active == true)
                        .OrderByDescending(sl => sl.Id).FirstOrDefault()
                })
                .Select(h => new CarouselImage
                {
                    BlobContainerName = h.d.Organisation.Slug,
                    UniqueName = h.latestVersion.UniqueName,
                    Name = h.d.Name,
                    ProjectId = h.d.ProjectId,
                    ContactId = h.d.ContactId,
                    StaffId = h.d.StaffId
                });

            return documents.ToList();
        }
    }
}
