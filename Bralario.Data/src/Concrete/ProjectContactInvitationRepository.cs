using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Every lookup filters by organisation id so one tenant never reads another's invitations.
    /// </summary>
    public class ProjectContactInvitationRepository : EfRepository<IPracticeDbContext, DocumentShare>, IProjectContactInvitationRepository
    {
        #region - Private fields -
        private IPracticeDbContext _context;
        #endregion

        #region - Constructor -
        public ProjectContactInvitationRepository(IPracticeDbContext context) : base(context)
        {
            _context = context;
        }
        #endregion

        #region - Methods -
        /// <summary>
        /// New invitations start active and tied to the organisation; the callback fills in the
        /// rest before the record is added to the context, and nothing is saved here.
        /// </summary>
        public ProjectContactInvitation Create(long organisationId, Action<ProjectContactInvitation> onCreated)
        {
            var record = new ProjectContactInvitation
            {
                OrganisationId = organisationId,
                IsActive = true
            };

            // Runs before Add, so the record is fully populated when the context starts tracking
            // it.
            onCreated(record);

            Context.ProjectContactInvitations.Add(record);

            return record;
        }

        public ProjectContactInvitation Delete(long organisationId, long Id)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Get Record by identifier
        /// </summary>
        /// <param name="organisationId">The organisation identifier</param>
        /// <param name="id">The identifier</param>
        /// <returns>A ProjectContactInvitation</returns>
        public ProjectContactInvitation GetById(long organisationId, long id)
        {
            // SingleOrDefault throws if more than one row matches; it returns null when none does.
            var record = Context.ProjectContactInvitations.Where(o => o.OrganisationId == organisationId && o.Id == id).SingleOrDefault();

            return record;
        }

        public Infrastructure.Abstract.IPagingList<ProjectContactInvitation> GetPaged(long organisationId, FilterCriteria criteria)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Update Record by identifier
        /// </summary>
        /// <param name="organisationId">The organisation identifier</param>
        /// <param name="id">The identifier</param>
        /// <param name="onUpdate">The delegate that handles updating</param>
        /// <returns>Updated ProjectContactInvitation</returns>
        public ProjectContactInvitation Update(long organisationId, long id, Action<ProjectContactInvitation> onUpdate)
        {
            // If the invitation is not found, the null record is passed straight to the callback,
            // which must then handle null.
            var record = GetById(organisationId, id);

            onUpdate(record);

            return record;
        }

        /// <summary>
        /// Get Invitations by project
        /// </summary>
        /// <param name="organisationId">The organisation identifier</param>
        /// <param name="projectId">The project id</param>
        /// <returns>The list of invitations for this project</returns>
        public List<ProjectContactInvitation> GetAllByProject(long organisationId, long projectId)
        {
            // Only active invitations are returned for a project.
            var invitationListForProject = _context.ProjectContactInvitations
                .Where(o => o.OrganisationId == organisationId && o.ProjectId == projectId && o.IsActive == true).ToList();

            return invitationListForProject.ToList();
        }

        /// <summary>
        /// Get Invitations by project and invitedBy contact Id
        /// </summary>
        /// <param name="organisationId">The organisation identifier</param>
        /// <param name="projectId">The project id</param>
        /// <param name="invitedByContactId">The contact id</param>
        /// <returns>The list of invitations for this project and invitedBy contact</returns>
        public List<ProjectContactInvitation> GetAllByProjectAndInvitedBy(long organisationId, long projectId, long invitedByContactId)
        {
            // Unlike the project-only lookup, inactive invitations are included here.
            var invitationListForProject = _context.ProjectContactInvitations
            .Where(o => o.OrganisationId == organisationId && o.ProjectId == projectId && o.InvitedByContactId == invitedByContactId)
            .ToList();

            return invitationListForProject.ToList();
        }

        /// <summary>
        /// Get Invitation by project and createdContactId
        /// </summary>
        /// <param name="organisationId">The organisation identifier</param>
        /// <param name="projectId">The project id</param>
        /// <param name="createdContactId">The created contact id</param>
        /// <param name="createdPersonnelId">The created personnel id</param>
        /// <returns>The invitation for this project and created contact</returns>
        public ProjectContactInvitation GetByProjectAndCreatedContact(long organisationId, long projectId, long createdContactId, long createdPersonnelId)
        {
            var invitation = new ProjectContactInvitation();

            // Returns null when nothing matches; the object created above is always replaced.
            // Several matches yield whichever row the database returns first.
            invitation = _context.ProjectContactInvitations
                    .Where(o => o.OrganisationId == organisationId && o.ProjectId == projectId 
                    && o.CreatedContactId == createdContactId && o.CreatedPersonnelId == createdPersonnelId)
                    .FirstOrDefault();

            return invitation;
        }
        #endregion
    }
}
