/*
 * Repository for report shares, built on the generic EF repository, that adds a delete which
 * removes a share only when both its id and its organisation match.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
	public class ReportSharesRepository : EfRepository<IPracticeDbContext, ReportShare>, IReportSharesRepository
	{
		private IDatabaseUnitOfWork _databaseUnitOfWork;

		public ReportSharesRepository(IPracticeDbContext context, IDatabaseUnitOfWork databaseUnitOfWork) : base(context)
		{
            _databaseUnitOfWork = databaseUnitOfWork;
		}

        // CUSTOM - deletes single record
        public void Delete(long id, long organisationId)
        {
            // With the organisation filter, an id that belongs to another organisation matches
            // nothing, and the call then does nothing.
            var report = Context.ReportShares
                            .Where(a => a.Id == id && a.OrganisationId == organisationId)
                            .FirstOrDefault();

            if (report != null)
            {
                // Only marks the share as removed on Context; nothing is saved here.
                Context.ReportShares.Remove(report);
            }
        }
	}
}
