/*
 * Base for models stored under an organisation. GetOrganisationID returns whatever the subclass's
 * OrganisationId property holds.
 */
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public abstract class BasePracticeModelWithOrganisationId : BasePracticeModel
    {

        public abstract long OrganisationId { get; set; }

        public override long GetOrganisationID()
        {
            return OrganisationId;
        }

    }
}
