/*
 * Declares dashboard reads: the current user's last accessed organisation, and paged projects or
 * portals for a user name.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IUserDashboardService
    {
        UserLastAccess GetCurrentUserLastAccessedOrganisation();
        IPagingList<ProjectDetail> GetUserProjects(string userName, UserProjectsCriteria criteria);
        IPagingList<ProjectDetail> GetUserPortals(string userName, UserProjectsCriteria criteria);
    }
}
