/*
 * Deletes one report template share by Id, matching the organisation through the share's template;
 * the removal is staged on the context and only takes effect when the caller saves.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Handles report template shares, with every lookup limited to the caller's organisation.
    /// </summary>
    public class ReportTemplateSharesRepository : EfRepository<IPracticeDbContext, ReportTemplateShare>, IReportTemplateSharesRepository
    {
        private IDatabaseUnitOfWork _databaseUnitOfWork;

        public ReportTemplateSharesRepository(IPracticeDbContext context, IDatabaseUnitOfWork databaseUnitOfWork) : base(context)
        {
            _databaseUnitOfWork = databaseUnitOfWork;
        }

        // CUSTOM - deletes single record
        public void Delete(long id, long organisationId)
        {
            // The organisation is checked on the related template, so a share whose template
            // belongs to another organisation is not found.
            var report = Context.ReportTemplateShares
                            .Where(a => a.Id == id && a.ReportTemplate.OrganisationId == organisationId)
                            .FirstOrDefault();

            // When nothing matches, the method returns quietly without raising an error.
            if (report != null)
            {
                Context.ReportTemplateShares.Remove(report);
            }
        }
    }
}
