/*
 * Keeps a per-organisation history of recently opened projects for each login, using the shared
 * practice database context. Lookups by record id also require the organisation to match, and
 * adds, updates and removals only mark entities on the context, which the caller must save.
 * Reading a user's history briefly switches off the context's template-project filter, so history
 * rows that point at template projects still load with their project details. Bulk deletes load
 * their matches into a list before the private removal helper removes them.
 */
using Bralario.Infrastructure.Concrete;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Models;
using System.Data.Entity;
using Bralario.L10n;
using Bralario.Resources;


namespace Bralario.Data.Concrete
{
    public class RecentProjectRepository : IRecentProjectRepository
    {
        private IPracticeDbContext _context;
        public RecentProjectRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Throws KeyNotFoundException when no row matches both the organisation and the id; Update
        /// depends on this.
        /// </summary>
        public RecentProject GetById(long organisationId, long id)
        {
            // retrieve database record
            RecentProject dbRecentProject = this._context.RecentProject.AsQueryable()
                .Where(i => i.OrganisationId == organisationId && i.Id == id).FirstOrDefault();

            // check that the record exists
            if (dbRecentProject == null)
                throw new KeyNotFoundException(Strings.RecordNotFound);

            return dbRecentProject;
        }

        public void AddHistory(RecentProject RecentProject)
        {
            _context.RecentProject.Add(RecentProject);
        }

        /// <summary>
        /// Removes every recent-project row of the organisation, across all logins.
        /// </summary>
        public void ClearHistoryForOrganisation(long organisationId, long SynergyLoginId)
        {
            var staleHistory = from x in this._context.RecentProject where x.OrganisationId == organisationId select x;
            var staleHistoryList = staleHistory.ToList();

            foreach (RecentProject x in staleHistoryList)
            {
                this._context.RecentProject.Remove(x);
            }
        }

        //this method gets list of recent projects for current user, including relevant info like Project, ProjectStatus and Organisation
        public IList<RecentProject> FindForCurrentUser(long organisationId, long SynergyLoginId)
        {

            // Turned off so the Project includes are not hidden when the project is a template;
            // this changes the shared context, so the filter is turned back on below.
            _context.DisableGlobalFilter("HideTemplateProjects");

            // ToList runs the query now, while the filter is still off; a deferred query would
            // only run after the filter is re-enabled.
            var allUsersRecentHistory = this._context.RecentProject.AsQueryable()
                                .Where(i => i.OrganisationId == organisationId && i.SynergyLoginId == SynergyLoginId)
                                .Include(i => i.Project)
                                .Include(i => i.Project.Status)
                                .Include(i => i.Project.Organisation)
                                .ToList();

            // Restores the filter for every later query on the same context.
            _context.EnableGlobalFilter("HideTemplateProjects");

            return allUsersRecentHistory;
        }

        /// <summary>
        /// Reads the stored row via GetById, so a missing id throws, then copies ProjectId and
        /// Sequence onto it and returns the tracked entity.
        /// </summary>
        public RecentProject Update(RecentProject RecentProject)
        {
            //update the recent project
            var recentProjectDb = this.GetById(RecentProject.OrganisationId, RecentProject.Id);
            recentProjectDb.ProjectId = RecentProject.ProjectId;
            recentProjectDb.Sequence = RecentProject.Sequence;
            recentProjectDb.Sequence = RecentProject.Sequence;
            return recentProjectDb;
        }

        /// <summary>
        /// A missing record is ignored here rather than raising an error.
        /// </summary>
        public void Delete(long organisationId, long id)
        {
            RecentProject RecentProject = this._context.RecentProject.AsQueryable()
                .Where(i => i.OrganisationId == organisationId && i.Id == id).FirstOrDefault();
            if (RecentProject != null)
            {
                this._context.RecentProject.Remove(RecentProject);
            }
        }

        public void DeleteUser(long SynergyLoginId)
        {
            var history = from x in this._context.RecentProject where x.SynergyLoginId == SynergyLoginId select x;
            var historyList = history.ToList();
            DeleteHistoryCollection(historyList);
        }

        public void DeleteUser(string UserName)
        {
            var history = from x in this._context.RecentProject where x.UserName == UserName select x;
            var historyList = history.ToList();
            DeleteHistoryCollection(historyList);
        }

        private void DeleteHistoryCollection(List<RecentProject> RecentProjects)
        {
            foreach (RecentProject x in RecentProjects)
            {
                this._context.RecentProject.Remove(x);
            }
        }

        public void DeleteHistoryByProjectId(long OrganisationId, long ProjectId)
        {
            var history = from x in this._context.RecentProject where x.OrganisationId == OrganisationId && x.ProjectId == ProjectId select x;
            var historyList = history.ToList();
            DeleteHistoryCollection(historyList);
        }

    }
}
