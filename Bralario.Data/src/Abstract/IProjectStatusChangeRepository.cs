using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using Bralario.Models.Projects;
using System;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// Contract for the status change history of projects. GetDistinctProjectIdsByDateRange returns
    /// each project id at most once for changes between dateFrom and dateTo.
    /// </summary>
    public interface IProjectStatusChangeRepository
    {
        /// <summary>
        /// Returns a Project Status Change by the Primary Key.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        ProjectStatusChange GetById(long organisationId, long id);
        /// <summary>
        /// Creates an Entry for status change.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="projectStatusChange"></param>
        /// <returns></returns>
        ProjectStatusChange Create(long organisationId, ProjectStatusChange projectStatusChange);

        /// <summary>
        /// Gets a Paginated list of Project Status Change.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="criteria"></param>
        /// <returns></returns>
        IPagingList<ProjectStatusChange> GetPaged(long organisationId, StatusChangeCriteria criteria);

        /// <summary>
        /// Returns project status history based export filter.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        IEnumerable<ProjectStatusChange> GetAllForExport(long organisationId);

      
      


        /// <summary>
        /// Returns project status history based on dateFrom and dateto.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        List<long> GetDistinctProjectIdsByDateRange(long organisationId, DateTime dateFrom, DateTime dateTo);
    }
}
