/*
 * Declares per-contact records of report template runs within an organisation.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    public interface IReportTemplateRunsRepository
    {
        IList<ReportTemplateRun> All(long organisationId, long contactId);
        /// <summary>
        /// Identifies the run by organisation, contact and template ids, and returns nothing.
        /// </summary>
        void Update(long organisationId, long contactId, long reportTemplateId);
    }
}
