/*
 * Contract to upgrade one organisation's rate groups, with an optional force flag.
 */
namespace Bralario.Business.Admin.Abstract
{
    public interface IUpgradeRateGroupsForV4OrganisationsService
    {
        void UpgradeRateGroupsFromVersion4(long organisationId, bool force = false);
    }
}
