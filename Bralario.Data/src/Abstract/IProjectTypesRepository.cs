using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// Project Type Repository Contract.
    /// </summary>
    public interface IProjectTypesRepository
    {
        /// <summary>
        /// Onboards a project type based on the given organisation id and an optional industry id.
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="industryId">THe id of the industry.</param>
        void Onboard(long organisationId, long industryId);
        
        /// <summary>
        /// Returns a project type by its id
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="id">THe id of the project type</param>
        /// <returns>ProjectType.</returns>
        ProjectType GetById(long organisationId, long id);

        /// <summary>
        /// Returns a list of project types based on the given organisation id.
        /// </summary>
        /// <param name="organisationId">THe id of the organisation.</param>
        /// <returns>IList of ProjectType.</returns>
        IList<ProjectType> GetAll(long organisationId);

        /// <summary>
        /// Returns a list of project types based on the given organisation id with paging enabled. 
        /// </summary>
        /// <param name="organisationId">THe id of the organisation.</param>
        /// <param name="criteria">The criteria to filter with</param>
        /// <returns>IPagingList of ProjectType.</returns>
        IPagingList<ProjectType> GetPaged(long organisationId, FilterCriteria criteria);

        /// <summary>
        /// Get all active Project Type items
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <returns>List of ListItems</returns>
        IList<ListItem> GetActiveItems(long organisationId);

        /// <summary>
        /// Get active Project Types
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <returns>IList of Project Type.</returns>
        IList<ProjectType> GetActive(long organisationId);

        /// <summary>
        /// Creates a project type for the given organisation.
        /// </summary>
        /// <param name="entry">The project type entry to create.</param>
        void Create(ProjectType entry);

        /// <summary>
        /// Updates a project type for a given organisation.
        /// </summary>
        /// <param name="entry">The project type to update.</param>
        void Update(ProjectType entry);

        /// <summary>
        /// Deletes a project type for a given organisation.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="id">The id of the Project Type.</param>
        void Delete(long organisationId, long id);

        /// <summary>
        /// Determine if a project type is in use
        /// </summary>
        /// <param name="organisationId">THe id of the organisation.</param>
        /// <param name="id">The of the project type to check</param>
        /// <returns>Bool result of check.</returns>
        bool IsUsed(long organisationId, long id);

        /// <summary>
        /// Determines if a given project type name and ID is unique across the organisation
        /// </summary>
        /// <param name="item">The entry to check</param>
        /// <returns>Bool result of check.</returns>
        bool SameNameExist(ProjectType item);

        /// <summary>
        /// Determines if a project type code is unique for a given organisation.
        /// </summary>
        /// <param name="organisationId">THe id of the orgnisation.</param>
        /// <param name="Id">The id of the project type to check.</param>
        /// <param name="code">THe code to check.</param>
        bool IsUniqueCode(long organisationId, long Id, string code);


        /// <summary>
        /// Determines if a project type name is unique for a given organisation.
        /// </summary>
        /// <param name="organisationId">THe id of the orgnisation.</param>
        /// <param name="Id">The id of the project type to check.</param>
        /// <param name="name">THe name to check.</param>
        bool IsUniqueName(long organisationId, long Id, string name);

        /// <summary>
        /// Return default project type for an organisation with tracking off.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <returns>ProjectType.</returns>
        ProjectType GetDefaultNoTracking(long organisationId);

        /// <summary>
        /// Return first active project type.
        /// </summary>
        /// <param name="organisationId">The id of the organihsation.</param>
        /// <returns>ProjectType.</returns>
        ProjectType GetFirstActive(long organisationId);
    }
}
