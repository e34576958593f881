/*
 * Seeds and reads the security levels of each organisation through the shared database context.
 * Onboard stages a fixed ladder of seven levels for a new organisation, and
 * AddAssistantAdminSecurityLevel stages level 8 only when none exists. The query methods filter by
 * organisation and pick levels by their BaseAccessLevel number or admin flag. Adds are only staged
 * on the context, and no method here saves changes.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class SecurityLevelRepository : ISecurityLevelRepository
    {
        private IPracticeDbContext _db;

        public SecurityLevelRepository(IPracticeDbContext db)
        {
            _db = db;
        }

        #region ISecurityLevelRepository Members

        #region New Onboard method

        public void Onboard(Organisation organisation)
        {
            TraceLogger.LogTrace("OnBoarding - SecurityLevelRepository.Onboard - step 1");
            // The lookups below find levels by these numbers (0 not allowed, 1 user, 5 assistant
            // project manager, 8 assistant administrator), so changing a number here changes what
            // they return. Only System Administrator sets IsAdmin.
            var securityLevels = new List<SecurityLevel>()
            {
                new SecurityLevel { Name = "Not Allowed", BaseAccessLevel = 0, },
                new SecurityLevel { Name = "User", BaseAccessLevel = 1 },
                new SecurityLevel { Name = "Assistant Project Manager", BaseAccessLevel = 5,},
                new SecurityLevel { Name = "Project Manager", BaseAccessLevel = 6 },
                new SecurityLevel { Name = "Director Access", BaseAccessLevel = 7},
                new SecurityLevel { Name = "Assistant Administrator", BaseAccessLevel = 8},
                new SecurityLevel { Name = "System Administrator", IsAdmin=true, BaseAccessLevel = 9,}
            };

            securityLevels.ForEach(s =>
            {
                s.IsActive = true;
                // Links through the navigation property rather than OrganisationId.
                s.Organisation = organisation;
                _db.SecurityLevels.Add(s);
            });
            TraceLogger.LogTrace("OnBoarding - SecurityLevelRepository.Onboard - step 2");
        }

        #endregion

        public List<SecurityLevel> All(long organisationId)
        {
            // Level 0 (Not Allowed) is included and sorts first; levels with equal BaseAccessLevel
            // are ordered by name.
            return _db.SecurityLevels.Where(a => a.OrganisationId == organisationId && a.IsActive == true).OrderBy(a => a.BaseAccessLevel).ThenBy(a => a.Name).ToList();
        }

        public SecurityLevel GetAdminSecurityLevel(long organisationId)
        {
            // Returns null when the organisation has no active admin level. With several matches,
            // there is no ordering to decide which one comes back.
            return _db.SecurityLevels.Where(a => a.OrganisationId == organisationId && a.IsActive == true && a.IsAdmin == true).FirstOrDefault();
        }

        public SecurityLevel GetById(long organisationId, long id)
        {
            // There is no IsActive filter, so inactive levels are returned too. The organisation
            // check means an id belonging to another organisation gives null.
            return _db.SecurityLevels.Where(a => a.OrganisationId == organisationId && a.Id == id).FirstOrDefault();
        }


        public SecurityLevel GetUserSecurityLevel(long organisationId)
        {
            return _db.SecurityLevels.Where(a => a.OrganisationId == organisationId && a.IsActive == true && a.BaseAccessLevel == 1).FirstOrDefault();
        }

        public SecurityLevel GetAssistantProjectManagerSecurityLevel(long organisationId)
        {
            return _db.SecurityLevels.Where(a => a.OrganisationId == organisationId && a.IsActive == true && a.BaseAccessLevel == 5).FirstOrDefault();
        }


        public List<SecurityLevel> GetAccessLevelsOnly(long organisationId)
        {
            // Same as All but with level 0 left out.
            return _db.SecurityLevels.Where(a => a.OrganisationId == organisationId && a.IsActive == true && a.BaseAccessLevel > 0).OrderBy(a => a.BaseAccessLevel).ThenBy(a => a.Name).ToList();
        }

        public SecurityLevel GetNotAllowedSecurityLevel(long organisationId)
        {
            return _db.SecurityLevels.Where(a => a.OrganisationId == organisationId && a.IsActive == true && a.BaseAccessLevel == 0).FirstOrDefault();
        }

        public void AddAssistantAdminSecurityLevel(long organisationId)
        {
            var securityLevelAssistantAdmin = new SecurityLevel()
            {
                OrganisationId = organisationId,
                Name = "Assistant Administrator",
                BaseAccessLevel = 8,
                IsActive = true
            };

            // This check ignores IsActive, so an existing inactive level 8 also stops the add.
            var s = _db.SecurityLevels.Where(sl => sl.OrganisationId == organisationId && sl.BaseAccessLevel == 8).FirstOrDefault();

            if (s == null)
            {
                _db.SecurityLevels.Add(securityLevelAssistantAdmin);
            }
        }

        #endregion
    }
}
