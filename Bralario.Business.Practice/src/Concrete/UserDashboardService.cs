/*
 * Serves dashboard data about users, holding a unit of work, the current user and an identity
 * service. The current user's last-accessed organisation slug is looked up through the identity
 * service and cached under a key built from the user name. Project lists are read for a user name
 * passed in by the caller, not necessarily the current user, as a page shaped by the given
 * criteria.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Business.Practice.Concrete
{
    public class UserDashboardService : IUserDashboardService
    {
        private IDatabaseUnitOfWork _db;
        private ICurrentUser _currentUser;
        private IUserIdentityService _identityService;
        public UserDashboardService(IDatabaseUnitOfWork db, ICurrentUser currentUser, IUserIdentityService identityService)
        {
            _db = db;
            _currentUser = currentUser;
            _identityService = identityService;
        }

        public UserLastAccess GetCurrentUserLastAccessedOrganisation()
        {
            // Only the date part is kept, taken before the cache lookup; it is used only if the
            // factory below runs.
            DateTime now = _currentUser.UserNow.Date;
            // The key holds only the user name, so any cached entry for that user is returned
            // whatever the day.
            return ApplicationDataCache.GetOrAdd<UserLastAccess>(string.Format("user_service_last_accessed_{0}", _currentUser.UserName), () =>
            {
                var organisation = _identityService.GetUserLastAccessSlug(_currentUser.UserName);
                return new UserLastAccess
                {
                    UserName = _currentUser.UserName,
                    OrganisationSlug = organisation,
                    LastAccessDate = now
                };
            });
        }

        public IPagingList<ProjectDetail> GetUserProjects(string userName, UserProjectsCriteria criteria)
        {
            // Paging and filtering are left to the projects repository, using both the criteria
            // and the user name.
            var result = _db.Projects.GetPagedUserProjects(criteria, userName);

            UpdateProjectDocuments(result.Items);
            return result;
        }
        private void UpdateProjectDocuments(IList<ProjectDetail> projects)
        {

        }

        public IPagingList<ProjectDetail> GetUserPortals(string userName, UserProjectsCriteria criteria)
        {
            return null;
        }
    }
}
