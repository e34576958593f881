/*
 * Declares storage for TaskRateStaff rows, scoped by organisation and read by project, stage or
 * for export. Create, its migration and no-project-tracking variants, and Update take callbacks
 * over the entity instead of a ready object.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface ITaskRateStaffRepository
    {
        TaskRateStaff GetById(long organisationId, long id);
        TaskRateStaff Create(long organisationId, System.Action<TaskRateStaff> onCreated);
        TaskRateStaff CreateForMigration(long organisationId, System.Action<TaskRateStaff> onCreated);
        TaskRateStaff Update(long organisationId, long id, System.Action<TaskRateStaff> onUpdate);
        List<TaskRateStaff> GetByProjectId(long organisationId, long projectId);
        /// <summary>
        /// Returns a map from long keys to int counts for one project.
        /// </summary>
        Dictionary<long,int> GetTasksBudgetCountByProjectId(long organisationId, long projectId);
        void Delete(long organisationId, long id);
        List<TaskRateStaff> GetAllForExport(long organisationId);

        List<TaskRateStaff> GetByStageId(long organisationId, long stageId);
        TaskRateStaff CreateNoProjectTracking(long organisationId, System.Action<TaskRateStaff> onCreated);
        List<TaskRateStaff> GetUnassignedBudgetLines(long organisationId, long stageId);
        
        void UpdateOfficeId(long organisationId, long projectId, long officeId);
    }
}
