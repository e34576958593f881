/*
 * Supplies precomputed Entity SQL mapping views for the UserJobQueue entity set as part of an
 * Entity Framework DbMappingViewCache, so the views need not be built from the mapping at runtime.
 * One method maps the conceptual set PracticeDbContext.UserJobQueues to store rows of
 * CodeFirstDatabaseSchema.UserJobQueue (the update direction). The other maps the store table
 * CodeFirstDatabase.UserJobQueue back to Bralario.Data.Concrete.UserJobQueue entities (the query
 * direction). Both strings must match the current model mapping, so any change to the entity or
 * its table needs the views regenerated.
 */
using System.Data.Entity.Infrastructure.MappingViews;

namespace Edm_EntityMappingGeneratedViews
{
    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
        /// <summary>
        /// Update view: builds each store-side CodeFirstDatabaseSchema.UserJobQueue row from an
        /// entity in PracticeDbContext.UserJobQueues, casting the JobType and Status enum
        /// properties to Edm.Int32 so they are written as integers.
        /// </summary>
        private static DbMappingView GetView368()
        {
            // Constructor arguments are positional: the eighteen UserJobQueue_ aliases are passed
            // in the store type's column order, and only those eighteen, not the constant _from0
            // column, reach the constructor.
            return new DbMappingView("\r\n    SELECT VALUE -- Constructing UserJobQueue\r\n        [CodeFirstDatabaseSchema.UserJobQueue](T1.UserJobQueue_Id, T1.UserJobQueue_OrganisationId, T1.UserJobQueue_Username, T1.UserJobQueue_JobType, T1.UserJobQueue_ReportsProgress, T1.UserJobQueue_PercentageComplete, T1.UserJobQueue_EstimatedTime, T1.UserJobQueue_MessageText, T1.UserJobQueue_ParentObjectType, T1.UserJobQueue_ParentObjectId, T1.UserJobQueue_Status, T1.UserJobQueue_CompletedAt, T1.UserJobQueue_Result, T1.UserJobQueue_Closed, T1.UserJobQueue_CreatedBy, T1.UserJobQueue_CreatedDate, T1.UserJobQueue_UpdatedBy, T1.UserJobQueue_UpdatedDate)\r\n    FROM (\r\n        SELECT \r\n            T.Id AS UserJobQueue_Id, \r\n            T.OrganisationId AS UserJobQueue_OrganisationId, \r\n            T.Username AS UserJobQueue_Username, \r\n            CAST(T.JobType AS [Edm.Int32]) AS UserJobQueue_JobType, \r\n            T.ReportsProgress AS UserJobQueue_ReportsProgress, \r\n            T.PercentageComplete AS UserJobQueue_PercentageComplete, \r\n            T.EstimatedTime AS UserJobQueue_EstimatedTime, \r\n            T.MessageText AS UserJobQueue_MessageText, \r\n            T.ParentObjectType AS UserJobQueue_ParentObjectType, \r\n            T.ParentObjectId AS UserJobQueue_ParentObjectId, \r\n            CAST(T.Status AS [Edm.Int32]) AS UserJobQueue_Status, \r\n            T.CompletedAt AS UserJobQueue_CompletedAt, \r\n            T.Result AS UserJobQueue_Result, \r\n            T.Closed AS UserJobQueue_Closed, \r\n            T.CreatedBy AS UserJobQueue_CreatedBy, \r\n            T.CreatedDate AS UserJobQueue_CreatedDate, \r\n            T.UpdatedBy AS UserJobQueue_UpdatedBy, \r\n            T.UpdatedDate AS UserJobQueue_UpdatedDate, \r\n            True AS _from0\r\n        FROM PracticeDbContext.UserJobQueues AS T\r\n    ) AS T1");
        }

        /// <summary>
        /// Counterpart view building Bralario.Data.Concrete.UserJobQueue from the code-first store
        /// table. JobType and Status are cast to the UserQueueJobTypes and UserQueueJobStatus
        /// enums, so renaming or moving those enums breaks this string. The _from0 column is always
        /// True, marking that every row comes from the single source table.
        /// </summary>
        private static DbMappingView GetView369()
        {
            // Mirror of GetView368 with source and target swapped. Both strings list the same
            // eighteen columns in the same order, so a property added, removed or renamed on
            // UserJobQueue must change both, at matching positions.
            return new DbMappingView("\r\n    SELECT VALUE -- Constructing UserJobQueues\r\n        [Bralario.Data.Concrete.UserJobQueue](T1.UserJobQueue_Id, T1.UserJobQueue_OrganisationId, T1.UserJobQueue_Username, T1.UserJobQueue_JobType, T1.UserJobQueue_ReportsProgress, T1.UserJobQueue_PercentageComplete, T1.UserJobQueue_EstimatedTime, T1.UserJobQueue_MessageText, T1.UserJobQueue_ParentObjectType, T1.UserJobQueue_ParentObjectId, T1.UserJobQueue_Status, T1.UserJobQueue_CompletedAt, T1.UserJobQueue_Result, T1.UserJobQueue_Closed, T1.UserJobQueue_CreatedBy, T1.UserJobQueue_CreatedDate, T1.UserJobQueue_UpdatedBy, T1.UserJobQueue_UpdatedDate)\r\n    FROM (\r\n        SELECT \r\n            T.Id AS UserJobQueue_Id, \r\n            T.OrganisationId AS UserJobQueue_OrganisationId, \r\n            T.Username AS UserJobQueue_Username, \r\n            CAST(T.JobType AS [Bralario.Data.Concrete.UserQueueJobTypes]) AS UserJobQueue_JobType, \r\n            T.ReportsProgress AS UserJobQueue_ReportsProgress, \r\n            T.PercentageComplete AS UserJobQueue_PercentageComplete, \r\n            T.EstimatedTime AS UserJobQueue_EstimatedTime, \r\n            T.MessageText AS UserJobQueue_MessageText, \r\n            T.ParentObjectType AS UserJobQueue_ParentObjectType, \r\n            T.ParentObjectId AS UserJobQueue_ParentObjectId, \r\n            CAST(T.Status AS [Bralario.Data.Concrete.UserQueueJobStatus]) AS UserJobQueue_Status, \r\n            T.CompletedAt AS UserJobQueue_CompletedAt, \r\n            T.Result AS UserJobQueue_Result, \r\n            T.Closed AS UserJobQueue_Closed, \r\n            T.CreatedBy AS UserJobQueue_CreatedBy, \r\n            T.CreatedDate AS UserJobQueue_CreatedDate, \r\n            T.UpdatedBy AS UserJobQueue_UpdatedBy, \r\n            T.UpdatedDate AS UserJobQueue_UpdatedDate, \r\n            True AS _from0\r\n        FROM CodeFirstDatabase.UserJobQueue AS T\r\n    ) AS T1");
        }
    }
}
