namespace Bralario.Data.Concrete
{
    using Bralario.Data.Abstract;
    using Bralario.Models;
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;

    public class DocumentDownloadRepository : IDocumentDownloadRepository
    {
        private IPracticeDbContext _db;
        private IDatabaseUnitOfWork _unitOfWork;

        public DocumentDownloadRepository(IPracticeDbContext db, IDatabaseUnitOfWork unitOfWork)
        {
            _db = db;
            _unitOfWork = unitOfWork;
        }

        public DocumentDownload Create(long organisationId, Action<DocumentDownload> onCreated)
        {
            var instance = new DocumentDownload { OrganisationId = organisationId };

            onCreated(instance);

            _db.DocumentDownloads.Add(instance);

            return instance;
        }

        public IList<DocumentDownload> GetByDocumentId(long organisationId, long documentId)
        {
            return _db.DocumentDownloads.Where(t => t.OrganisationId == organisationId && t.DocumentId == documentId).ToList();
        }

        public DocumentDownload GetbyId(long organisationId, long id)
        {
            return _db.DocumentDownloads.Where(t => t.OrganisationId == organisationId && t.Id == id).FirstOrDefault();
        }

        public DocumentDownload GetExistingDownload(long organisationId, long documentId, long documentVersionId, long contactId, long? feedItemId, long? feedItemReplyId)
        {
            var query = _db.DocumentDownloads.Where(d =>
                d.OrganisationId == organisationId &&
                d.DocumentId == documentId &&
                d.DocumentVersionId == documentVersionId &&
                d.ContactId == contactId
                );

            if (feedItemId.HasValue)
            {
                query = query.Where(d => d.FeedItemId == feedItemId.Value);
            }

            if (feedItemReplyId.HasValue)
            {
                query = query.Where(d => d.FeedItemReplyId == feedItemReplyId.Value);
            }

            return query.FirstOrDefault();
        }
    }
}
