using System;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// Project Status Repository Interface definition.
    /// </summary>
    public interface IProjectStatusRepository
    {
        /// <summary>
        /// Onboards a project status for organisation and/or a given industry.
        /// </summary>
        /// <param name="organisationId">The id of the organisation to onboard for.</param>
        /// <param name="industryId">THe id of the industry to onboard for.</param>
        void Onboard(long organisationId, long industryId, bool defaultOnly);

        /// <summary>
        /// Returns a list of project statuses based on the given criteria.
        /// </summary>
        /// <param name="criteria">The filter to use.</param>
        /// <returns>IList of ProjectStatus.</returns>
        IList<ProjectStatus> GetAll(ProjectStatusCriteria criteria);

        /// <summary>
        /// Returns list of project statuses based on given filters
        /// </summary>
        /// <param name="organisationId">THe id of the organisation.</param>
        /// <param name="nonBilled">Whether to get statuses that are billed or not.</param>
        /// <returns>Project Status Item.</returns>
        IList<ProjectStatus> GetByBillingType(long organisationId, bool nonBilled);
        
        /// <summary>
        /// Returns the project status based on given id
        /// </summary>
        /// <param name="organisationId">THe id of the organisation.</param>
        /// <param name="id">The id of the project status to return.</param>
        /// <returns>A Project Status.</returns>
        ProjectStatus GetById(long organisationId, long id);

        /// <summary>
        /// Create project status
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectStatus">THe project status to create</param>
        /// <returns>The project status that was created.</returns>
        ProjectStatus Create(long organisationId, ProjectStatus projectStatus);
        
        /// <summary>
        /// Create a new ProjectStatus. This one uses the named parameter 'onCreating' to indicate that any actions you want to complete
        /// against the new created record BEFORE it's persisted to the datasource.
        /// </summary>
        /// <param name="organisationId">The id of the organisation you are creating for.</param>
        /// <param name="onCreating">The delegate to perform on the project status, before saving it.</param>
        /// <returns></returns>
        ProjectStatus Create(long organisationId, Action<ProjectStatus> onCreating);

        /// <summary>
        /// Updates project status
        /// </summary>
        /// <param name="projectStatus">THe project status to update.</param>
        /// <returns>The updated project status.</returns>
        ProjectStatus Update(ProjectStatus projectStatus);
        
        /// <summary>
        /// Removes project status
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="id">THe id of the project status.</param>
        void Delete(long organisationId, long id);

        /// <summary>
        /// Determines if a project status name and type are unique
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="id">THe id of the project status.</param>
        /// <param name="statusTypeId">The project status type id.</param>
        /// <param name="name">The project status name to check.</param>
        /// <returns></returns>
        bool IsUnique(long organisationId, long id, long statusTypeId, string name);

        /// <summary>
        /// Returns a Paginated list of Project Statuss.
        /// </summary>
        /// <param name="criteria">The filter to use.</param>
        /// <returns>IPagingList of ProjectStatus</returns>
        IPagingList<ProjectStatus> GetPaged(long organisationId, ProjectStatusCriteria criteria);


        /// <summary>
        /// Determines if a project status is being used anywhere
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="id">The id of the project status.</param>
        /// <returns>Bool result of check</returns>
        bool IsUsed(long organisationId, long id);

        /// <summary>
        /// Returns a list of Project Status for a given organisation and/or status type
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="forNew">Whether to get the list for new projects or not.</param>
        /// <returns>IList of ProjectStatus.</returns>
        IList<ProjectStatus> GetAll(long organisationId, bool forNew);

        /// <summary>
        /// Return the default project status for an organisation. Uses Commit Project Status by default.
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <returns>ProjectStatus.</returns>
        ProjectStatus GetDefault(long organisationId);
    }
}
