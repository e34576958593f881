/*
 * Builds project pick-lists for an organisation and supplies default project values through the
 * Projects data set. GetProjectListByDefault hands off to GetProjectListByStatus, which assembles
 * one deferred query, narrows it, and only runs it at the final ToList.
 */
using Bralario.Models;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Security.Cryptography;
using Bralario.Business.Admin.Abstract;
using L10n = Bralario.L10n.Strings;
using Bralario.Business.Practice.Models;
using Bralario.Business.Practice.Abstract;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;

namespace Bralario.Business.Practice.Concrete
{
    public partial class ProjectsService : BaseSecurityService, IProjectsService
    {
        public Project GetProjectDefaults(long organisationId, long userId)
        {
            // Hands the organisation and user ids to the Defaults call on the Projects set and
            // returns its result unchanged.
            return _db.Projects.Defaults(organisationId, userId);
        }
        public List<UserOrganisationProject> GetProjectListByDefault(long organisationId, bool includeOffice)
        {
            // No part stores a per-user default project, so there is never a last selection.
            Project lastSelection = null;
            // A null lastSelection makes the null-conditional name check true, so the branch
            // without a selection id runs.
            List<UserOrganisationProject> userOrganisationProjects = string.IsNullOrEmpty(lastSelection?.Name) || lastSelection.Name == "Internal"
                ? GetProjectListByStatus(organisationId, includeOffice) 
                : GetProjectListByStatus(organisationId, includeOffice, lastSelection.Id);
            return userOrganisationProjects;
        }

        public List<UserOrganisationProject> GetProjectListByStatus(long organisationId, bool includeOffice, long? lastSelectionId = null)
        {
            // Keeps only status type 10 or 20 and projects just the fields the list needs.
            var projects = _db.Projects.AllQueryable(organisationId)
                .Where(p => p.StatusTypeId == 20 || p.StatusTypeId == 10)
                .OrderBy(p => p.Name)
                .Select(p => new
                {
                    p.Id,
                    p.Name,
                    p.Number,
                    p.IsOfficeProject,
                });
            // Office projects are dropped only when includeOffice is false; the query is still
            // unexecuted here.
            if (!includeOffice)
            {
                projects = projects.Where(p => p.IsOfficeProject == false);
            }
            // Example: Beta, Internal, Alpha become Internal (group 0), then Alpha, Beta (group
            // 1).
            return projects
                .Select(p => new UserOrganisationProject
                {
                    Id = p.Id,
                    Name = p.Name,
                    Number = p.Number,
                    GroupId = (p.Name == "Internal" ? 0 : 1),
                    Group = (p.Name == "Internal" ? Bralario.L10n.Strings.InternalProjectGroupBanner : Bralario.L10n.Strings.Project)
                })
                .OrderBy(x => x.GroupId)
                .ThenBy(x => x.Name)
                .ToList();
        }
    }
}
