/*
 * A flat record of a task under a stage within an organisation, with active and utilised flags.
 */
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class OfficeTask : BasePracticeModelWithOrganisationId
    {
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long StageId { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public bool IsUtilised { get; set; }
    }
}
