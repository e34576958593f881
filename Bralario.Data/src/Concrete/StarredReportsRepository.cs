/*
 * Stores per-contact stars on reports within an organisation. Unlike the other report
 * repositories, Create and Delete call SaveChanges themselves. Create does not add a second star
 * for the same organisation, report and contact.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class StarredReportsRepository : EfRepository<IPracticeDbContext, StarredReport>, IStarredReportsRepository
    {
        private IPracticeDbContext _db;
        private IDatabaseUnitOfWork _databaseUnitOfWork;

        public StarredReportsRepository(IPracticeDbContext context, IDatabaseUnitOfWork databaseUnitOfWork) : base(context) 
        {
            _db = context;
            _databaseUnitOfWork = databaseUnitOfWork;
        }

        public StarredReport Get(long organisationId, long id)
        {
            return Context.StarredReports.AsQueryable().Where(r => r.OrganisationId == organisationId && r.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// If this contact has already starred this report, the stored star is returned and nothing
        /// is added or saved.
        /// </summary>
        public StarredReport Create(long organisationId, long reportId, long contactId)
        {
            var starredReport = new StarredReport
            {
                OrganisationId = organisationId,
                ReportId = reportId,
                ContactId = contactId
            };

            var starred = _db.StarredReports.Where(s => s.OrganisationId == organisationId && s.ReportId == reportId && s.ContactId == contactId).FirstOrDefault();

            if (starred != null)
                return starred;

            var ret = _db.StarredReports.Add(starredReport);
            _db.SaveChanges();

            return ret;
        }

        /// <summary>
        /// Uses SingleOrDefault, so more than one matching star throws; changes are saved even when
        /// nothing is found, and null is returned in that case.
        /// </summary>
        public StarredReport Delete(long organisationId, long reportId, long contactId)
        {
            var starredReport = _db.StarredReports.SingleOrDefault(r => r.OrganisationId == organisationId && r.ReportId == reportId && r.ContactId == contactId);

            if (starredReport != null)
            {
                _db.StarredReports.Remove(starredReport);
            }

            _db.SaveChanges();

            return starredReport;
        }
    }
}
