/*
 * Adds, finds, pages and removes the documents attached to submittals. Every query here filters on
 * an organisation id as well, so the other ids alone never match another organisation's rows.
 * Removals only mark rows in the context and the caller must save. DeleteByProjectId reuses
 * DeleteSubmittalDocument for each document in a project.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Models;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;


namespace Bralario.Data.Concrete
{
    public class SubmittalDocumentRepository : EfRepository<IPracticeDbContext, SubmittalDocument>, ISubmittalDocumentRepository
   
    {
        private IPracticeDbContext _context;
        private IDatabaseUnitOfWork _unitOfWork;

        public SubmittalDocumentRepository(IPracticeDbContext context, IDatabaseUnitOfWork unitOfWork)
            : base(context)
        {
            this._context = context;
            this._unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Matches on organisation, submittal and document together and does nothing if no row
        /// matches; SingleOrDefault throws if more than one row shares those three ids.
        /// </summary>
        public void DeleteSubmittalDocument(long organisationId, long submittalId, long documentId)
        {

            var docToRemove = _context.SubmittalDocuments.Where(o => o.OrganisationId == organisationId && o.DocumentId == documentId && o.SubmittalId == submittalId).SingleOrDefault();
            if (docToRemove != null)
            {
                _context.SubmittalDocuments.Remove(docToRemove);
            }
        }

        public void DeleteByProjectId(long organisationId, long projectId)
        {
            // ToList reads all of the project's rows before any are removed, then each one is
            // looked up again by its three ids and removed.
            _context.SubmittalDocuments.Where(s => s.OrganisationId == organisationId && s.ProjectId == projectId).ToList()
                .ForEach(s => this.DeleteSubmittalDocument(s.OrganisationId, s.SubmittalId, s.DocumentId));
        }

        public SubmittalDocument Create(SubmittalDocument submittalDocument)
        {
            return _context.SubmittalDocuments.Add(submittalDocument);
        }

        public SubmittalDocument GetById(long organisationId, long id)
        {
            return _context.SubmittalDocuments.Where(o => o.OrganisationId == organisationId && o.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// The documents of one submittal, in the order they were added.
        /// </summary>
        public IPagingList<SubmittalDocument> GetPaged(long organisationId, long submittalId, FilterCriteria criteria)
        {
            return _context.SubmittalDocuments.Where(o => o.OrganisationId == organisationId && o.SubmittalId == submittalId)
                .OrderBy(o => o.Id)
                .ToPagingList(criteria);
        }
    }
}
