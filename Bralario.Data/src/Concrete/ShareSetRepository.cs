/*
 * Looks up, creates, changes and removes share sets through the Entity Framework context, and each
 * query filters on organisation id as well as record id. Create and Update pass the entity to the
 * caller's callback to set its fields. Delete removes a set's documents and contacts before the
 * set itself. No method here saves the context, so changes stay pending until other code saves it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.L10n;
using System.Data.Entity;

namespace Bralario.Data.Concrete
{
    public class ShareSetRepository : IShareSetRepository
    {
        IPracticeDbContext _db;
        ITableUnitOfWork _tableUnitOfWork;
        IDatabaseUnitOfWork _unitOfWork;
        IPracticeBlobContext _blobs;

        public ShareSetRepository(IPracticeDbContext db,
                                IDatabaseUnitOfWork unitOfWork,
                                ITableUnitOfWork tableUnitOfWork,
                                IPracticeBlobContext blobs
            )
        {
            _db = db;
            _tableUnitOfWork = tableUnitOfWork;
            _blobs = blobs;
            _unitOfWork = unitOfWork;
        }

        public List<ShareSet> GetByProjectId(Int64 organisationId, Int64 projectId)
        {
            // Contacts and documents are loaded eagerly with each share set, which GetById below
            // does not do.
            return _db.ShareSets.Where(t => t.OrganisationId == organisationId && t.ProjectId == projectId).Include(t => t.ShareSetProjectContacts).Include(t => t.ShareSetDocuments).ToList();
        }

        public List<ShareSetDocument> GetSharesByDocumentId(Int64 organisationId, Int64 documentId)
        {
            return _db.ShareSetDocuments
                .Where(s => s.OrganisationId == organisationId && s.DocumentId == documentId)
                .Include(s => s.ShareSet)
                .Include(s => s.ShareSet.ShareSetProjectContacts).ToList();
        }

        public ShareSet GetById(Int64 organisationId, Int64 id)
        {
            var result = _db.ShareSets.Where(t => t.OrganisationId == organisationId && t.Id == id).FirstOrDefault();

            return result;
        }

        public ShareSet Create(Int64 organisationId, Int64 projectId, Action<ShareSet> onCreated)
        {


            // An id that names no project in this organisation leaves Project null, but the share
            // set is still created with the given ProjectId.
            var project = _db.Projects.Where(p => p.OrganisationId == organisationId && p.Id == projectId).FirstOrDefault();
            var entity = new ShareSet() { OrganisationId = organisationId, ProjectId = projectId, Project = project, IsActive = true };
            // The callback runs before the entity is added to the set, so it can fill fields
            // first.
            onCreated(entity);

            _db.ShareSets.Add(entity);
            return entity;

        }

        public ShareSet Update(Int64 organisationId, Int64 id, Action<ShareSet> onUpdate)
        {
            ShareSet entity = this.GetById(organisationId, id); ;
            // A missing record, including one that belongs to another organisation, throws before
            // onUpdate runs.
            if (entity == null) { throw new ValidationException(Strings.RecordNotFound); }

            onUpdate(entity);
            return entity;
        }

        public void Delete(Int64 organisationId, Int64 id)
        {
            // SingleOrDefault throws if more than one row matches, unlike FirstOrDefault in
            // GetById.
            var entity = _db.ShareSets.Where(x => x.OrganisationId == organisationId && x.Id == id).SingleOrDefault();
            if (entity == null) { throw new ValidationException(Strings.RecordNotFound); }

            // Each collection is copied with ToList so that removing items does not alter the
            // collection being iterated.
            entity.ShareSetDocuments.ToList().ForEach(d => _db.ShareSetDocuments.Remove(d));
            entity.ShareSetProjectContacts.ToList().ForEach(d => _db.ShareSetProjectContacts.Remove(d));


            _db.ShareSets.Remove(entity);
        }
    }
}
