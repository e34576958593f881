/*
 * Carries one transaction's date, project and units with the project name, scoped to an
 * organisation through the base class.
 */
using System;

namespace Bralario.Models
{
    public class TransactionHoursSummary : BasePracticeModelWithOrganisationId
    {
        public long Id { get; set; }
        public DateTime Date { get; set; }
        public long ProjectId { get; set; }
        public decimal Units { get; set; }
        public string ProjectName { get; set; }
        /// <summary>
        /// Overrides the base class OrganisationId with a plain settable property.
        /// </summary>
        public override long OrganisationId { get; set; }
    }
}
