/*
 * Removes one proposal stage belonging to an organisation, using the context passed in, which the
 * base repository also receives.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class ProposalStagesRepository : EfRepository<IPracticeDbContext, ProposalStage>,  IProposalStagesRepository
    {
        private readonly IPracticeDbContext _db;

        public ProposalStagesRepository(IPracticeDbContext context)
            : base(context)
        {
            _db = context;
        }

        public void Delete(long organisationId, long id)
        {
            // Filtering on organisation as well as id means an id from another organisation finds
            // nothing. A missing stage is ignored, and Remove only marks the stage deleted until
            // the context is saved.
            var proposalStage = _db.ProposalStages.Where(p => p.OrganisationId == organisationId && p.Id == id).FirstOrDefault();
            if (proposalStage != null)
            {
                _db.ProposalStages.Remove(proposalStage);
            }
        }

    }
}
