/*
 * Carries one transaction's date, project number, units and utilised flag, scoped to an
 * organisation through the base class.
 */
using System;

namespace Bralario.Models
{
    public class TransactionProjectUtilisationSummary : BasePracticeModelWithOrganisationId
    {
        public long Id { get; set; }
        public DateTime Date { get; set; }
        public long ProjectId { get; set; }
        public string ProjectNumber { get; set; }
        public decimal Units { get; set; }
        public bool IsUtilised { get; set; }
        public override long OrganisationId { get; set; }
    }
}
