/*
 * Report run options for one organisation and report, with flags that change how the results are
 * built.
 */
using Bralario.Infrastructure.Concrete;
using Bralario.Models.Abstract;

namespace Bralario.Models.Reports
{
    public class ReportCriteria : IReportCriteria
    {
        public long OrganisationId { get; set; }
        public long ReportId { get; set; }
        public bool ForceActualCosts { get; set; }
        public bool ForceNoMerge { get; set; }
        public bool ForPreview { get; set; }
        public bool ForceShowRows { get; set; }
        public bool IsStaffExpenseReport { get; set; } = false;
        /// <summary>
        /// Starts at 40000 when a caller does not set it.
        /// </summary>
        public int ReportResultLimit { get; set; } = 40000;
    }
}
