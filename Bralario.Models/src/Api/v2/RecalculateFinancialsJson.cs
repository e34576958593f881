/*
 * Defines three request shapes for recalculating financials: organisation-wide, per-project
 * invoices, and per-project financials with skip flags for each recalculation kind.
 */
namespace Bralario.Models.Api.v2
{
    public class RecalculateFinancialsJson
    {
        public long OrganisationId { get; set; }

        public bool OnlyActiveProjects { get; set; }

        public bool SkipResourceRecalc { get; set; }

        public bool SkipForecastRecalc { get; set; }

        /// <summary>
        /// Nullable here, unlike the plain bool on the project request, so a missing value stays
        /// distinguishable from false.
        /// </summary>
        public bool? SkipInvoiceRecalc { get; set; }
    }

    public class RecalculateInvoicesJson
    {
        public long OrganisationId { get; set; }

        public long ProjectId { get; set; }

        public long StageId { get; set; }
    }

    public class RecalculateProjectFinancialsJson
    {
        public long OrganisationId { get; set; }

        public long ProjectId { get; set; }

        public bool SkipResourceRecalc { get; set; }

        public bool SkipForecastRecalc { get; set; }

        public bool SkipInvoiceRecalc { get; set; }

    }
}
