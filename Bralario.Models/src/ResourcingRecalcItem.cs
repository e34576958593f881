/*
 * Pair a target for resourcing recalculation, either one Stage object or an organisation id, with
 * the recalculation source value from the shared constants.
 */
namespace Bralario.Models
{
    using Bralario.Infrastructure;
    using Bralario.Models;

    public class ResourcingRecalcItem
    {
        public Stage Stage { get; set; }
        public WellKnownConstants.ResourcingRecalculationSource RecalcSource { get; set; }
    }

    public class OrgResourcingRecalcItem
    {
        public long OrganisationId { get; set; }
        public WellKnownConstants.ResourcingRecalculationSource RecalcSource { get; set; }
    }
}
