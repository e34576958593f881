using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
	/// <summary>
	/// Invitations that add contacts to projects. Every method is scoped by organisation id, so ids
	/// from another organisation should not match.
	/// </summary>
	public interface IProjectContactInvitationRepository
	{

		/// <summary>
		/// Returns the first matching project contact invitation
		/// for a given project and created contact, calibrated by permission
		/// or null if no  match.
		/// </summary>
		/// <param name="organisationId"></param>
		/// <param name="projectId"></param>
		/// <param name="createdContactId"></param>
		/// <param name="createdPersonnelId"></param>
		/// <returns></returns>
		ProjectContactInvitation GetByProjectAndCreatedContact(long organisationId, long projectId, long createdContactId, long createdPersonnelId);


        /// <summary>
        /// Gets a list of project contact invitation, per user based on
        /// whatever criteria are supplied.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="criteria"></param>
        IPagingList<ProjectContactInvitation> GetPaged(long organisationId, FilterCriteria criteria);

		/// <summary>
        /// Creates a new project contact invitation.
        /// </summary>
        /// <param name="organisationId"></param>
		/// <param name="onCreated">Called when the item is created to add/modify data, but before the save</param>
		ProjectContactInvitation Create(long organisationId, Action<ProjectContactInvitation> onCreated);
        
		/// <summary>
        /// Fetches the project contact invitaion item by it's Id.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="id">The project contact invitation id</param>
        /// <returns></returns>
        ProjectContactInvitation GetById(long organisationId, long id);
        
		/// <summary>
		/// Updates a project contact invitation item.
		/// </summary>
		/// <param name="organisationId"></param>
		/// <param name="id">The project contact invitation id</param>
		/// <param name="onUpdate">Called when the item is updated to add/modify data, but before the save</param>
		/// <returns></returns>
		ProjectContactInvitation Update(long organisationId, long id, Action<ProjectContactInvitation> onUpdate);
        
        /// <summary>
        /// Deletes a project contact invitation.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="Id">The project contact invitation id</param>
        ProjectContactInvitation Delete(long organisationId, long Id);
  

		/// <summary>
		///  Return all invitations for a project
		/// </summary>
		/// <param name="organisationId"></param>
		/// <param name="projectId"></param>
		/// <returns></returns>
		List<ProjectContactInvitation> GetAllByProject(long organisationId, long projectId);

		/// <summary>
		///  Return all invitations for a project sent by a specific user
		/// </summary>
		/// <param name="organisationId"></param>
		/// <param name="projectId"></param>
		/// <returns></returns>
		List<ProjectContactInvitation> GetAllByProjectAndInvitedBy(long organisationId, long projectId, long invitedByContactId);
		
	}
}
