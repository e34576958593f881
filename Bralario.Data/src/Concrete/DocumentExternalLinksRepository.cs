/*
 * Reads and changes links between documents and external records, with every query scoped to one
 * organisation and loading the linked Document along with each result. Lookups by row id or
 * external id return the first match or null. Lookups by external project, project, upload or
 * document id return lists, which may be empty. Create stamps the organisation on the new link.
 * Update and Delete find the link through GetById first, so a missing id, or one belonging to
 * another organisation, yields null or no change. No method saves the context.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Data.Entity;
using System.Linq;
using System.Collections.Generic;

namespace Bralario.Data.Concrete
{
    public class DocumentExternalLinksRepository : EfRepository<IPracticeDbContext, DocumentExternalLink>, IDocumentExternalLinksRepository
    {
        private IPracticeDbContext _context;
        private IDatabaseUnitOfWork _unitOfWork;

        public DocumentExternalLinksRepository(IPracticeDbContext context, IDatabaseUnitOfWork unitOfWork) : base(context)
        {
            _context = context;
            _unitOfWork = unitOfWork;
        }

        public DocumentExternalLink GetById(long organisationId, long documentExternalLinkId)
        {
            // Include eagerly loads the Document, so callers can read it without a further query.
            return _context.DocumentExternalLinks
                .AsQueryable()
                .Where(link => link.OrganisationId == organisationId && link.Id == documentExternalLinkId)
                .Include(link => link.Document)
                .FirstOrDefault();
        }

        public DocumentExternalLink GetByExternalId(long organisationId, string externalId)
        {
            return _context.DocumentExternalLinks
                .AsQueryable()
                .Where(link => link.OrganisationId == organisationId && link.ExternalId == externalId)
                .Include(link => link.Document)
                .FirstOrDefault();
        }

        public IList<DocumentExternalLink> GetByExternalProjectId(long organisationId, string projectId)
        {
            return _context.DocumentExternalLinks
                .AsQueryable()
                .Where(link => link.OrganisationId == organisationId && link.ExternalProjectId == projectId)
                .Include(link => link.Document)
                .ToList();
        }

        public IList<DocumentExternalLink> GetByProjectId(long organisationId, long projectId)
        {
            // Filters through the related Document's ProjectId, unlike GetByExternalProjectId,
            // which matches a string stored on the link itself.
            return _context.DocumentExternalLinks
                .AsQueryable()
                .Where(link => link.OrganisationId == organisationId && link.Document.ProjectId == projectId)
                .Include(link => link.Document)
                .ToList();
        }

        public IList<DocumentExternalLink> GetByUploadId(long organisationId, string uploadId)
        {
            return _context.DocumentExternalLinks
                .AsQueryable()
                .Where(link => link.OrganisationId == organisationId && link.UploadId == uploadId)
                .Include(link => link.Document)
                .ToList();
        }

        public IList<DocumentExternalLink> GetByDocumentId(long organisationId, long documentId)
        {
            return _context.DocumentExternalLinks
                .AsQueryable()
                .Where(link => link.OrganisationId == organisationId && link.DocumentId == documentId)
                .Include(link => link.Document)
                .ToList();
        }

        public DocumentExternalLink Create(long organisationId, DocumentExternalLink documentExternalLink)
        {
            // Overwrites any OrganisationId already set, so the link belongs to the caller's
            // organisation.
            documentExternalLink.OrganisationId = organisationId;
            _context.DocumentExternalLinks.Add(documentExternalLink);
            return documentExternalLink;
        }

        public DocumentExternalLink Update(long organisationId, long documentExternalLinkId, Action<DocumentExternalLink> onUpdating)
        {
            var link = GetById(organisationId, documentExternalLinkId);
            if (link != null)
            {
                // onUpdating edits the tracked entity in place; the edits are persisted only when
                // the context is saved.
                onUpdating(link);
            }
            return link;
        }

        public void Delete(long organisationId, long id)
        {
            var link = GetById(organisationId, id);
            // A missing id, or one from another organisation, is a no-op and raises no error.
            if(link != null)
            {
                Context.DocumentExternalLinks.Remove(link);
            }
        }
    }
}
