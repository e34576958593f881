/*
 * Counts how many times each contact in an organisation has run each report template, using the
 * generic EF repository. Update works as an upsert keyed by organisation, contact and template,
 * All lists one contact's counters, and Delete removes a single run record by id within an
 * organisation. Neither Delete nor Update saves, so their changes wait on the context until it is
 * saved.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class ReportTemplateRunsRepository : EfRepository<IPracticeDbContext, ReportTemplateRun>, IReportTemplateRunsRepository
    {
        private IDatabaseUnitOfWork _databaseUnitOfWork;

        public ReportTemplateRunsRepository(IPracticeDbContext context, IDatabaseUnitOfWork databaseUnitOfWork) : base(context)
        {
            _databaseUnitOfWork = databaseUnitOfWork;
        }

        // CUSTOM - deletes single record
        public void Delete(long id, long organisationId)
        {
            // A record in another organisation is not found, so the call then removes nothing.
            var report = Context.ReportTemplateRuns
                            .Where(a => a.Id == id && a.OrganisationId == organisationId)
                            .FirstOrDefault();

            if (report != null)
            {
                Context.ReportTemplateRuns.Remove(report);
            }
        }


        public IList<ReportTemplateRun> All(long organisationId, long contactId)
        {
            // ToList runs the query here; a contact with no runs gets an empty list, not null.
            return Context.ReportTemplateRuns
                .Where(a => a.OrganisationId == organisationId
                    && a.ContactId == contactId)
                .ToList();
        }

        // CUSTOM - update single record
        public void Update(long organisationId, long contactId, long reportTemplateId)
        {
            // FirstOrDefault picks one row if several share the same three keys.
            var reportTemplateRun = Context.ReportTemplateRuns
                .Where(a => a.OrganisationId == organisationId
                && a.ReportTemplateId == reportTemplateId
                && a.ContactId == contactId)
                .FirstOrDefault();
            if(reportTemplateRun != null)
            {
                // The counter already exists, so it goes up by one; for example, Count 4 becomes
                // 5.
                reportTemplateRun.Count = reportTemplateRun.Count + 1;
            }
            else
            {
                // This is the first run for this key, so a new row starts at Count 1, and the next
                // call that finds it makes it 2.
                var newReportTemplateRun = new ReportTemplateRun()
                {
                    OrganisationId = organisationId,
                    ContactId = contactId,
                    ReportTemplateId = reportTemplateId,
                    Count = 1
                };
                Context.ReportTemplateRuns.Add(newReportTemplateRun);
            }
        }
    }
}
