/*
 * Pairs an addon type id with a total licence count, without a key of its own.
 */
namespace Bralario.Models
{
    public class SubscriptionLicenseByAddon : NoOrganisationID
    {
        public long AddonTypeId { get; set; }
        public long TotalAddonLicenses { get; set; }

    }
}
