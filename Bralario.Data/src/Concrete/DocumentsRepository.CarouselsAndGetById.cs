/*
 * Reads one organisation's documents from the Entity Framework context and either shapes them into
 * carousel image records or returns whole documents. The four carousel queries differ only in
 * which of the project, contact and staff links must be set and which must be empty. Each query
 * pairs a document with its newest active version, chosen by highest Id, and takes the blob
 * container name from the organisation slug. Only the project query passes its results through
 * OrderByRandom. GetById and GetMultipleByIds eager-load related collections so callers can read
 * them once the query has run.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public partial class DocumentsRepository : EfRepository<IPracticeDbContext, Document>, IDocumentsRepository
    {
        public IList<CarouselImage> GetRandomProjectCarouselDocuments(long organisationId)
        {
            // Keeps active, carousel-flagged documents that are tied to a project and to no
            // contact or staff member. latestVersion is the active version with the largest Id, or
            // null when the document has no active version.
            var documentVersions = from d in Context.Documents
                where d.OrganisationId == organisationId
                      && d.ProjectId != null
                      && d.ContactId == null
                      && d.StaffId == null
                      && (d.IsActive == true)
                      && (d.IsCarouselImage == true)
                select new { d = d, latestVersion = d.DocumentVersions.Where(sl => sl.Active==true).OrderByDescending(sl => sl.Id).FirstOrDefault() };

            // ProjectId, StaffId and ContactId are copied only in this method. Given the filter
            // above, StaffId and ContactId are always null here. OrderByRandom is applied before
            // ToList.
            return documentVersions.Select(r =>
                    new CarouselImage
                    {
                        BlobContainerName = r.d.Organisation.Slug, UniqueName = r.latestVersion.UniqueName, Name = r.d.Name
                        ,ProjectId = r.d.ProjectId, StaffId = r.d.StaffId, ContactId = r.d.ContactId
                    }).OrderByRandom().ToList();
        }

        public IList<CarouselImage> GetOrganisationCarouselDocuments(long organisationId)
        {
            // Organisation-wide images need all three links empty, so any image attached to a
            // project, contact or staff member is left out.
            var documentVersions = from d in Context.Documents
                where d.OrganisationId == organisationId && (d.IsActive == true) 
                                                         && (d.IsCarouselImage == true)
                                                         && d.ProjectId == null 
                                                         && d.ContactId == null 
                                                         && d.StaffId == null
                select new { d = d, latestVersion = d.DocumentVersions.Where(sl => sl.Active==true).OrderByDescending(sl => sl.Id).FirstOrDefault() };

            return documentVersions.Select(r =>
                new CarouselImage{BlobContainerName = r.d.Organisation.Slug, UniqueName = r.latestVersion.UniqueName, Name = r.d.Name}).ToList();
        }

        public IList<CarouselImage> GetContactCarouselDocuments(long organisationId, long contactId)
        {
            // Because the project link must be null here and the project query needs a null
            // contact link, an image tied to both a contact and a project is returned by neither
            // query.
            var documentVersions = from d in Context.Documents
                where d.OrganisationId == organisationId && (d.IsActive == true) 
                                                         && (d.IsCarouselImage == true)
                                                         && d.ProjectId == null 
                                                         && d.ContactId == contactId
                                                         && d.StaffId == null
                select new { d = d, latestVersion = d.DocumentVersions.Where(sl => sl.Active==true).OrderByDescending(sl => sl.Id).FirstOrDefault() };

            return documentVersions.Select(r =>
                new CarouselImage{BlobContainerName = r.d.Organisation.Slug, UniqueName = r.latestVersion.UniqueName, Name = r.d.Name}).ToList();
        }

        public IList<CarouselImage> GetStaffCarouselDocuments(long organisationId, long staffId)
        {
            // This has the same shape as the contact query, but the staff link must match and the
            // contact link must be empty.
            var documentVersions = from d in Context.Documents
                where d.OrganisationId == organisationId && (d.IsActive == true) 
                                                         && (d.IsCarouselImage == true)
                                                         && d.ProjectId == null 
                                                         && d.ContactId == null
                                                         && d.StaffId == staffId
                select new { d = d, latestVersion = d.DocumentVersions.Where(sl => sl.Active==true).OrderByDescending(sl => sl.Id).FirstOrDefault() };

            return documentVersions.Select(r =>
                new CarouselImage{BlobContainerName = r.d.Organisation.Slug, UniqueName = r.latestVersion.UniqueName, Name = r.d.Name}).ToList();
        }

        public Document GetById(long organisationId, long id)
        {
            // The filter checks organisationId as well as id, so an id from another organisation
            // returns null, just like an unknown id.
            return Context.Documents.Include(o => o.DocumentShares)
                .Include(o => o.DocumentVersions)
                .Where(o => o.OrganisationId == organisationId && o.Id == id)
                .FirstOrDefault();
        }

        public List<Document> GetMultipleByIds(long organisationId, List<long> documentIds)
        {
            // Ids that are not found or that belong to another organisation are dropped without
            // error. An empty id list gives an empty result, and results come back in database
            // order, not in the order of documentIds.
            return Context.Documents.Include(eachDocument => eachDocument.DocumentVersions)
                .Where(eachDocument => eachDocument.OrganisationId == organisationId && documentIds.Contains(eachDocument.Id) == true)
                .ToList();
        }
    }
}
