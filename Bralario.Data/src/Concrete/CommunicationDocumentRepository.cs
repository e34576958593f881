using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Project Document Repository.
    /// </summary>
    public class CommunicationDocumentRepository : ICommunicationDocumentRepository
    {
        private readonly IDatabaseUnitOfWork _db;
        private readonly IPracticeDbContext _context;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommunicationDocumentRepository" /> class.
        /// </summary>
        /// <param name="context">Practice Db Context.</param>
        /// <param name="db">Unit of work.</param>
        public CommunicationDocumentRepository(IPracticeDbContext context, IDatabaseUnitOfWork db)
        {
            _db = db;
            _context = context;
        }

        /// <summary>
        /// Gets all communication documents.
        /// </summary>
        /// <param name="organisationId">The organisation identifier.</param>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="communicationId">The communication identifier.</param>
        /// <returns>List of <see cref="CommunicationDocument" />.</returns>
        public IList<CommunicationDocument> GetAll(long organisationId, long projectId, long communicationId)
        {
            // Only organisation and communication narrow the result.
            return _context.CommunicationDocuments.Where(a => a.OrganisationId == organisationId && a.CommunicationId == communicationId).ToList();
        }

        /// <summary>
        /// Adds the specified entity.
        /// </summary>
        /// <param name="entity">Project Document to add.</param>
        /// <returns>Created Project Document.</returns>
        public CommunicationDocument Add(CommunicationDocument entity)
        {
            // Add the project document.
            var document = _context.CommunicationDocuments.Add(entity);

            // Unlike the other methods here, Add saves straight away, which also writes any other
            // changes pending on the unit of work.
            _db.SaveChanges();

            return document;
        }

        /// <summary>
        /// Updates the specified entity.
        /// </summary>
        /// <param name="entity">Document to update.</param>
        /// <returns>Updated Document.</returns>
        public CommunicationDocument Update(CommunicationDocument entity)
        {
            // Attach the document (detached/disconnected entity).
            _context.CommunicationDocuments.Attach(entity);

            // Flag the entity's state as Modified.
            _context.Entry(entity).State = EntityState.Modified;

            // Modified marks every property for update, so the entity must carry all its current
            // values. Attach throws if another instance with the same key is already tracked.
            // Nothing is written until SaveChanges.
            return entity;
        }

        /// <summary>
        /// Deletes the specified organisation identifier.
        /// </summary>
        /// <param name="organisationId">Deletes the specified organisation identifier.</param>
        /// <param name="id">The identifier.</param>
        /// <returns>True if the action succeeds or False if there are errors.</returns>
        public bool Delete(long organisationId, long id)
        {
            // The document must exist: Entity Framework's Remove throws when given null.
            var document = _context.CommunicationDocuments.Where(a => a.OrganisationId == organisationId && a.Id == id).FirstOrDefault();
            _context.CommunicationDocuments.Remove(document);
            // Returns true whenever no exception was thrown; the deletion is applied when changes
            // are saved.
            return true;
        }
    }
}
