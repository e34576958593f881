/*
 * Supplies Entity Framework 6 with ready-made mapping views so it does not have to build them from
 * the model at runtime. The class derives from DbMappingViewCache, and each private static
 * GetViewN method wraps one Entity SQL query in a DbMappingView. Each query reads every row of one
 * entity set in the PracticeDbContext container and builds a matching CodeFirstDatabaseSchema
 * store type from its columns. The methods share no state and may run in any order. If an entity
 * or its column list changes, the query text must be changed to match, or the view no longer fits
 * the model.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Infrastructure.MappingViews;

    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
        /// <summary>
        /// Builds the view for the RecentContact set. The inner SELECT renames each column with a
        /// RecentContact_ prefix, and the outer constructor reads those aliases back through T1. A
        /// column renamed in one place must be renamed in the other, or the query text no longer
        /// resolves.
        /// </summary>
        private static DbMappingView GetView129()
        {
            // SELECT VALUE returns each constructed RecentContact itself, not a one-column row
            // that holds it. The text after -- on the next line is an Entity SQL line comment
            // inside the query and is not read as part of it.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing RecentContact
        [CodeFirstDatabaseSchema.RecentContact](T1.RecentContact_Id, T1.RecentContact_OrganisationId, T1.RecentContact_SynergyLoginId, T1.RecentContact_UserName, T1.RecentContact_ContactId, T1.RecentContact_Sequence, T1.RecentContact_CreatedBy, T1.RecentContact_CreatedDate, T1.RecentContact_UpdatedBy, T1.RecentContact_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS RecentContact_Id, 
            T.OrganisationId AS RecentContact_OrganisationId, 
            T.SynergyLoginId AS RecentContact_SynergyLoginId, 
            T.UserName AS RecentContact_UserName, 
            T.ContactId AS RecentContact_ContactId, 
            T.Sequence AS RecentContact_Sequence, 
            T.CreatedBy AS RecentContact_CreatedBy, 
            T.CreatedDate AS RecentContact_CreatedDate, 
            T.UpdatedBy AS RecentContact_UpdatedBy, 
            T.UpdatedDate AS RecentContact_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.RecentContact AS T
    ) AS T1");
        }

        /// <summary>
        /// Same shape as GetView129, with ProjectId where that view has ContactId. The constructor
        /// takes its ten arguments by position, so they must follow the store type's member order.
        /// Here Id is first and ProjectId is fifth, after OrganisationId, SynergyLoginId and
        /// UserName.
        /// </summary>
        private static DbMappingView GetView130()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing RecentProject
        [CodeFirstDatabaseSchema.RecentProject](T1.RecentProject_Id, T1.RecentProject_OrganisationId, T1.RecentProject_SynergyLoginId, T1.RecentProject_UserName, T1.RecentProject_ProjectId, T1.RecentProject_Sequence, T1.RecentProject_CreatedBy, T1.RecentProject_CreatedDate, T1.RecentProject_UpdatedBy, T1.RecentProject_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS RecentProject_Id, 
            T.OrganisationId AS RecentProject_OrganisationId, 
            T.SynergyLoginId AS RecentProject_SynergyLoginId, 
            T.UserName AS RecentProject_UserName, 
            T.ProjectId AS RecentProject_ProjectId, 
            T.Sequence AS RecentProject_Sequence, 
            T.CreatedBy AS RecentProject_CreatedBy, 
            T.CreatedDate AS RecentProject_CreatedDate, 
            T.UpdatedBy AS RecentProject_UpdatedBy, 
            T.UpdatedDate AS RecentProject_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.RecentProject AS T
    ) AS T1");
        }

        /// <summary>
        /// Builds the ReportLayout view from the plural set name ReportLayouts, while the two
        /// Recent views above read singular set names. Each FROM must spell the entity set exactly
        /// as the container names it, whatever the entity type is called. Eight columns are read
        /// and passed on in the same order.
        /// </summary>
        private static DbMappingView GetView131()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing ReportLayout
        [CodeFirstDatabaseSchema.ReportLayout](T1.ReportLayout_Id, T1.ReportLayout_OrganisationId, T1.ReportLayout_ReportId, T1.ReportLayout_Layout, T1.ReportLayout_CreatedBy, T1.ReportLayout_CreatedDate, T1.ReportLayout_UpdatedBy, T1.ReportLayout_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ReportLayout_Id, 
            T.OrganisationId AS ReportLayout_OrganisationId, 
            T.ReportId AS ReportLayout_ReportId, 
            T.Layout AS ReportLayout_Layout, 
            T.CreatedBy AS ReportLayout_CreatedBy, 
            T.CreatedDate AS ReportLayout_CreatedDate, 
            T.UpdatedBy AS ReportLayout_UpdatedBy, 
            T.UpdatedDate AS ReportLayout_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.ReportLayouts AS T
    ) AS T1");
        }

        /// <summary>
        /// Report is the widest report view here, with thirteen constructor arguments. The
        /// SecurityLevelId, IsShared, IsActive, Tables and LayoutId columns come between
        /// Description and the four audit columns. Adding a column means adding it both to the
        /// inner projection and, in the right position, to the constructor list.
        /// </summary>
        private static DbMappingView GetView132()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Report
        [CodeFirstDatabaseSchema.Report](T1.Report_Id, T1.Report_OrganisationId, T1.Report_Title, T1.Report_Description, T1.Report_SecurityLevelId, T1.Report_IsShared, T1.Report_IsActive, T1.Report_Tables, T1.Report_LayoutId, T1.Report_CreatedBy, T1.Report_CreatedDate, T1.Report_UpdatedBy, T1.Report_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS Report_Id, 
            T.OrganisationId AS Report_OrganisationId, 
            T.Title AS Report_Title, 
            T.Description AS Report_Description, 
            T.SecurityLevelId AS Report_SecurityLevelId, 
            T.IsShared AS Report_IsShared, 
            T.IsActive AS Report_IsActive, 
            T.Tables AS Report_Tables, 
            T.LayoutId AS Report_LayoutId, 
            T.CreatedBy AS Report_CreatedBy, 
            T.CreatedDate AS Report_CreatedDate, 
            T.UpdatedBy AS Report_UpdatedBy, 
            T.UpdatedDate AS Report_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.Reports AS T
    ) AS T1");
        }

        /// <summary>
        /// Reads ReportRuns. ReportId and ContactId sit in the third and fourth positions and Count
        /// is fifth, so nine arguments reach the ReportRun constructor. Count is a column alias in
        /// the inner query, and the outer query uses only its prefixed name, ReportRun_Count.
        /// </summary>
        private static DbMappingView GetView133()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing ReportRun
        [CodeFirstDatabaseSchema.ReportRun](T1.ReportRun_Id, T1.ReportRun_OrganisationId, T1.ReportRun_ReportId, T1.ReportRun_ContactId, T1.ReportRun_Count, T1.ReportRun_CreatedBy, T1.ReportRun_CreatedDate, T1.ReportRun_UpdatedBy, T1.ReportRun_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ReportRun_Id, 
            T.OrganisationId AS ReportRun_OrganisationId, 
            T.ReportId AS ReportRun_ReportId, 
            T.ContactId AS ReportRun_ContactId, 
            T.Count AS ReportRun_Count, 
            T.CreatedBy AS ReportRun_CreatedBy, 
            T.CreatedDate AS ReportRun_CreatedDate, 
            T.UpdatedBy AS ReportRun_UpdatedBy, 
            T.UpdatedDate AS ReportRun_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.ReportRuns AS T
    ) AS T1");
        }

        /// <summary>
        /// Reads ReportShares and passes both SecurityLevelId and BaseSecurityLevelId, fifth and
        /// sixth, followed by IsReadOnly. Because the two security columns share a type, swapping
        /// their order in the constructor would still resolve but would store each value in the
        /// other's field.
        /// </summary>
        private static DbMappingView GetView134()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing ReportShare
        [CodeFirstDatabaseSchema.ReportShare](T1.ReportShare_Id, T1.ReportShare_OrganisationId, T1.ReportShare_ReportId, T1.ReportShare_ContactId, T1.ReportShare_SecurityLevelId, T1.ReportShare_BaseSecurityLevelId, T1.ReportShare_IsReadOnly, T1.ReportShare_CreatedBy, T1.ReportShare_CreatedDate, T1.ReportShare_UpdatedBy, T1.ReportShare_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ReportShare_Id, 
            T.OrganisationId AS ReportShare_OrganisationId, 
            T.ReportId AS ReportShare_ReportId, 
            T.ContactId AS ReportShare_ContactId, 
            T.SecurityLevelId AS ReportShare_SecurityLevelId, 
            T.BaseSecurityLevelId AS ReportShare_BaseSecurityLevelId, 
            T.IsReadOnly AS ReportShare_IsReadOnly, 
            T.CreatedBy AS ReportShare_CreatedBy, 
            T.CreatedDate AS ReportShare_CreatedDate, 
            T.UpdatedBy AS ReportShare_UpdatedBy, 
            T.UpdatedDate AS ReportShare_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.ReportShares AS T
    ) AS T1");
        }

        /// <summary>
        /// StarredReport has only the ReportId and ContactId links plus the shared Id,
        /// OrganisationId and four audit columns, so it takes eight arguments. It follows the same
        /// inner-alias and outer-constructor pattern as every other view here.
        /// </summary>
        private static DbMappingView GetView135()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing StarredReport
        [CodeFirstDatabaseSchema.StarredReport](T1.StarredReport_Id, T1.StarredReport_OrganisationId, T1.StarredReport_ReportId, T1.StarredReport_ContactId, T1.StarredReport_CreatedBy, T1.StarredReport_CreatedDate, T1.StarredReport_UpdatedBy, T1.StarredReport_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS StarredReport_Id, 
            T.OrganisationId AS StarredReport_OrganisationId, 
            T.ReportId AS StarredReport_ReportId, 
            T.ContactId AS StarredReport_ContactId, 
            T.CreatedBy AS StarredReport_CreatedBy, 
            T.CreatedDate AS StarredReport_CreatedDate, 
            T.UpdatedBy AS StarredReport_UpdatedBy, 
            T.UpdatedDate AS StarredReport_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.StarredReports AS T
    ) AS T1");
        }

        /// <summary>
        /// ReportTemplateLayout has no OrganisationId, unlike ReportLayout. Its seven arguments run
        /// Id, ReportTemplateId, Layout, then the four audit columns. Copying a constructor list
        /// from ReportLayout would add an argument the store type does not take, and the query
        /// would fail.
        /// </summary>
        private static DbMappingView GetView136()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing ReportTemplateLayout
        [CodeFirstDatabaseSchema.ReportTemplateLayout](T1.ReportTemplateLayout_Id, T1.ReportTemplateLayout_ReportTemplateId, T1.ReportTemplateLayout_Layout, T1.ReportTemplateLayout_CreatedBy, T1.ReportTemplateLayout_CreatedDate, T1.ReportTemplateLayout_UpdatedBy, T1.ReportTemplateLayout_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ReportTemplateLayout_Id, 
            T.ReportTemplateId AS ReportTemplateLayout_ReportTemplateId, 
            T.Layout AS ReportTemplateLayout_Layout, 
            T.CreatedBy AS ReportTemplateLayout_CreatedBy, 
            T.CreatedDate AS ReportTemplateLayout_CreatedDate, 
            T.UpdatedBy AS ReportTemplateLayout_UpdatedBy, 
            T.UpdatedDate AS ReportTemplateLayout_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.ReportTemplateLayouts AS T
    ) AS T1");
        }

        /// <summary>
        /// Reads ReportTemplates into an eleven-argument constructor. Tags, IsPopular and IsActive
        /// come between Title and Description, so Description is seventh here, while it is fourth
        /// in the Report view. Keep each list in its own type's order rather than aligning them
        /// with one another.
        /// </summary>
        private static DbMappingView GetView137()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing ReportTemplate
        [CodeFirstDatabaseSchema.ReportTemplate](T1.ReportTemplate_Id, T1.ReportTemplate_OrganisationId, T1.ReportTemplate_Title, T1.ReportTemplate_Tags, T1.ReportTemplate_IsPopular, T1.ReportTemplate_IsActive, T1.ReportTemplate_Description, T1.ReportTemplate_CreatedBy, T1.ReportTemplate_CreatedDate, T1.ReportTemplate_UpdatedBy, T1.ReportTemplate_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ReportTemplate_Id, 
            T.OrganisationId AS ReportTemplate_OrganisationId, 
            T.Title AS ReportTemplate_Title, 
            T.Tags AS ReportTemplate_Tags, 
            T.IsPopular AS ReportTemplate_IsPopular, 
            T.IsActive AS ReportTemplate_IsActive, 
            T.Description AS ReportTemplate_Description, 
            T.CreatedBy AS ReportTemplate_CreatedBy, 
            T.CreatedDate AS ReportTemplate_CreatedDate, 
            T.UpdatedBy AS ReportTemplate_UpdatedBy, 
            T.UpdatedDate AS ReportTemplate_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.ReportTemplates AS T
    ) AS T1");
        }

        /// <summary>
        /// ReportTemplateShare carries only ReportTemplateId and BaseSecurityLevelId beyond Id and
        /// the audit columns, giving seven arguments. It has no OrganisationId, ContactId or
        /// SecurityLevelId, unlike ReportShare.
        /// </summary>
        private static DbMappingView GetView138()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing ReportTemplateShare
        [CodeFirstDatabaseSchema.ReportTemplateShare](T1.ReportTemplateShare_Id, T1.ReportTemplateShare_ReportTemplateId, T1.ReportTemplateShare_BaseSecurityLevelId, T1.ReportTemplateShare_CreatedBy, T1.ReportTemplateShare_CreatedDate, T1.ReportTemplateShare_UpdatedBy, T1.ReportTemplateShare_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ReportTemplateShare_Id, 
            T.ReportTemplateId AS ReportTemplateShare_ReportTemplateId, 
            T.BaseSecurityLevelId AS ReportTemplateShare_BaseSecurityLevelId, 
            T.CreatedBy AS ReportTemplateShare_CreatedBy, 
            T.CreatedDate AS ReportTemplateShare_CreatedDate, 
            T.UpdatedBy AS ReportTemplateShare_UpdatedBy, 
            T.UpdatedDate AS ReportTemplateShare_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.ReportTemplateShares AS T
    ) AS T1");
        }

        /// <summary>
        /// Parallels GetView133 with ReportTemplateId in place of ReportId. The nine arguments keep
        /// the same positions, with OrganisationId second, ContactId fourth and Count fifth.
        /// </summary>
        private static DbMappingView GetView139()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing ReportTemplateRun
        [CodeFirstDatabaseSchema.ReportTemplateRun](T1.ReportTemplateRun_Id, T1.ReportTemplateRun_OrganisationId, T1.ReportTemplateRun_ReportTemplateId, T1.ReportTemplateRun_ContactId, T1.ReportTemplateRun_Count, T1.ReportTemplateRun_CreatedBy, T1.ReportTemplateRun_CreatedDate, T1.ReportTemplateRun_UpdatedBy, T1.ReportTemplateRun_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ReportTemplateRun_Id, 
            T.OrganisationId AS ReportTemplateRun_OrganisationId, 
            T.ReportTemplateId AS ReportTemplateRun_ReportTemplateId, 
            T.ContactId AS ReportTemplateRun_ContactId, 
            T.Count AS ReportTemplateRun_Count, 
            T.CreatedBy AS ReportTemplateRun_CreatedBy, 
            T.CreatedDate AS ReportTemplateRun_CreatedDate, 
            T.UpdatedBy AS ReportTemplateRun_UpdatedBy, 
            T.UpdatedDate AS ReportTemplateRun_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.ReportTemplateRuns AS T
    ) AS T1");
        }

        /// <summary>
        /// SentNotificationLog has a Username column, with a lowercase n, where the Recent views
        /// use UserName. Identifiers must match the model's property names, so the casing is kept
        /// as written in both the projection and the constructor. LastDailyNotificationSentTime is
        /// fifth of nine arguments.
        /// </summary>
        private static DbMappingView GetView140()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing SentNotificationLog
        [CodeFirstDatabaseSchema.SentNotificationLog](T1.SentNotificationLog_Id, T1.SentNotificationLog_Username, T1.SentNotificationLog_NotificationId, T1.SentNotificationLog_AnnouncementId, T1.SentNotificationLog_LastDailyNotificationSentTime, T1.SentNotificationLog_CreatedBy, T1.SentNotificationLog_CreatedDate, T1.SentNotificationLog_UpdatedBy, T1.SentNotificationLog_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS SentNotificationLog_Id, 
            T.Username AS SentNotificationLog_Username, 
            T.NotificationId AS SentNotificationLog_NotificationId, 
            T.AnnouncementId AS SentNotificationLog_AnnouncementId, 
            T.LastDailyNotificationSentTime AS SentNotificationLog_LastDailyNotificationSentTime, 
            T.CreatedBy AS SentNotificationLog_CreatedBy, 
            T.CreatedDate AS SentNotificationLog_CreatedDate, 
            T.UpdatedBy AS SentNotificationLog_UpdatedBy, 
            T.UpdatedDate AS SentNotificationLog_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.SentNotificationLogs AS T
    ) AS T1");
        }

        /// <summary>
        /// Reads ShareSetDocuments into twelve arguments. ProjectId, ShareSetId, DocumentId and
        /// DocumentVersionId follow OrganisationId, and Notify and IsActive come before the audit
        /// columns. All four Id columns pass through unchanged; the query filters and joins
        /// nothing.
        /// </summary>
        private static DbMappingView GetView141()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing ShareSetDocument
        [CodeFirstDatabaseSchema.ShareSetDocument](T1.ShareSetDocument_Id, T1.ShareSetDocument_OrganisationId, T1.ShareSetDocument_ProjectId, T1.ShareSetDocument_ShareSetId, T1.ShareSetDocument_DocumentId, T1.ShareSetDocument_DocumentVersionId, T1.ShareSetDocument_Notify, T1.ShareSetDocument_IsActive, T1.ShareSetDocument_CreatedBy, T1.ShareSetDocument_CreatedDate, T1.ShareSetDocument_UpdatedBy, T1.ShareSetDocument_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ShareSetDocument_Id, 
            T.OrganisationId AS ShareSetDocument_OrganisationId, 
            T.ProjectId AS ShareSetDocument_ProjectId, 
            T.ShareSetId AS ShareSetDocument_ShareSetId, 
            T.DocumentId AS ShareSetDocument_DocumentId, 
            T.DocumentVersionId AS ShareSetDocument_DocumentVersionId, 
            T.Notify AS ShareSetDocument_Notify, 
            T.IsActive AS ShareSetDocument_IsActive, 
            T.CreatedBy AS ShareSetDocument_CreatedBy, 
            T.CreatedDate AS ShareSetDocument_CreatedDate, 
            T.UpdatedBy AS ShareSetDocument_UpdatedBy, 
            T.UpdatedDate AS ShareSetDocument_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.ShareSetDocuments AS T
    ) AS T1");
        }

        /// <summary>
        /// Builds ShareSet rows from the ShareSets set. IsSharedWithAll and IsActive are the sixth
        /// and seventh arguments, so eleven values reach the constructor. Every row of the set is
        /// read, because the view has no WHERE clause.
        /// </summary>
        private static DbMappingView GetView142()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing ShareSet
        [CodeFirstDatabaseSchema.ShareSet](T1.ShareSet_Id, T1.ShareSet_OrganisationId, T1.ShareSet_ProjectId, T1.ShareSet_Title, T1.ShareSet_Description, T1.ShareSet_IsSharedWithAll, T1.ShareSet_IsActive, T1.ShareSet_CreatedBy, T1.ShareSet_CreatedDate, T1.ShareSet_UpdatedBy, T1.ShareSet_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ShareSet_Id, 
            T.OrganisationId AS ShareSet_OrganisationId, 
            T.ProjectId AS ShareSet_ProjectId, 
            T.Title AS ShareSet_Title, 
            T.Description AS ShareSet_Description, 
            T.IsSharedWithAll AS ShareSet_IsSharedWithAll, 
            T.IsActive AS ShareSet_IsActive, 
            T.CreatedBy AS ShareSet_CreatedBy, 
            T.CreatedDate AS ShareSet_CreatedDate, 
            T.UpdatedBy AS ShareSet_UpdatedBy, 
            T.UpdatedDate AS ShareSet_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.ShareSets AS T
    ) AS T1");
        }

        /// <summary>
        /// ShareSetProjectContact carries Email and SentDate between ProjectContactId and IsActive,
        /// for twelve arguments in all. As in the other views, each inner column is copied once
        /// under its prefixed alias and no value is computed.
        /// </summary>
        private static DbMappingView GetView143()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing ShareSetProjectContact
        [CodeFirstDatabaseSchema.ShareSetProjectContact](T1.ShareSetProjectContact_Id, T1.ShareSetProjectContact_OrganisationId, T1.ShareSetProjectContact_ProjectId, T1.ShareSetProjectContact_ShareSetId, T1.ShareSetProjectContact_ProjectContactId, T1.ShareSetProjectContact_Email, T1.ShareSetProjectContact_SentDate, T1.ShareSetProjectContact_IsActive, T1.ShareSetProjectContact_CreatedBy, T1.ShareSetProjectContact_CreatedDate, T1.ShareSetProjectContact_UpdatedBy, T1.ShareSetProjectContact_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ShareSetProjectContact_Id, 
            T.OrganisationId AS ShareSetProjectContact_OrganisationId, 
            T.ProjectId AS ShareSetProjectContact_ProjectId, 
            T.ShareSetId AS ShareSetProjectContact_ShareSetId, 
            T.ProjectContactId AS ShareSetProjectContact_ProjectContactId, 
            T.Email AS ShareSetProjectContact_Email, 
            T.SentDate AS ShareSetProjectContact_SentDate, 
            T.IsActive AS ShareSetProjectContact_IsActive, 
            T.CreatedBy AS ShareSetProjectContact_CreatedBy, 
            T.CreatedDate AS ShareSetProjectContact_CreatedDate, 
            T.UpdatedBy AS ShareSetProjectContact_UpdatedBy, 
            T.UpdatedDate AS ShareSetProjectContact_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.ShareSetProjectContacts AS T
    ) AS T1");
        }

        /// <summary>
        /// Reads from the singular set name StageStatusChange. The status columns come in the pairs
        /// FromStatusTypeId with FromStatusId and ToStatusTypeId with ToStatusId, fifth to eighth.
        /// Keeping each pair together and in order is what maps From values to From fields.
        /// </summary>
        private static DbMappingView GetView144()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing StageStatusChange
        [CodeFirstDatabaseSchema.StageStatusChange](T1.StageStatusChange_Id, T1.StageStatusChange_OrganisationId, T1.StageStatusChange_ProjectId, T1.StageStatusChange_StageId, T1.StageStatusChange_FromStatusTypeId, T1.StageStatusChange_FromStatusId, T1.StageStatusChange_ToStatusTypeId, T1.StageStatusChange_ToStatusId, T1.StageStatusChange_CreatedBy, T1.StageStatusChange_CreatedDate, T1.StageStatusChange_UpdatedBy, T1.StageStatusChange_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS StageStatusChange_Id, 
            T.OrganisationId AS StageStatusChange_OrganisationId, 
            T.ProjectId AS StageStatusChange_ProjectId, 
            T.StageId AS StageStatusChange_StageId, 
            T.FromStatusTypeId AS StageStatusChange_FromStatusTypeId, 
            T.FromStatusId AS StageStatusChange_FromStatusId, 
            T.ToStatusTypeId AS StageStatusChange_ToStatusTypeId, 
            T.ToStatusId AS StageStatusChange_ToStatusId, 
            T.CreatedBy AS StageStatusChange_CreatedBy, 
            T.CreatedDate AS StageStatusChange_CreatedDate, 
            T.UpdatedBy AS StageStatusChange_UpdatedBy, 
            T.UpdatedDate AS StageStatusChange_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.StageStatusChange AS T
    ) AS T1");
        }

        private static DbMappingView GetView145()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing ToDoLink
        [CodeFirstDatabaseSchema.ToDoLink](T1.ToDoLink_Id, T1.ToDoLink_OrganisationId, T1.ToDoLink_ToDoId, T1.ToDoLink_IsPrimary, T1.ToDoLink_ProjectId, T1.ToDoLink_StageId, T1.ToDoLink_TaskId, T1.ToDoLink_NoteId, T1.ToDoLink_ContactId, T1.ToDoLink_StaffId, T1.ToDoLink_InvoiceId, T1.ToDoLink_TransactionId, T1.ToDoLink_CreatedBy, T1.ToDoLink_CreatedDate, T1.ToDoLink_UpdatedBy, T1.ToDoLink_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ToDoLink_Id, 
            T.OrganisationId AS ToDoLink_OrganisationId, 
            T.ToDoId AS ToDoLink_ToDoId, 
            T.IsPrimary AS ToDoLink_IsPrimary, 
            T.ProjectId AS ToDoLink_ProjectId, 
            T.StageId AS ToDoLink_StageId, 
            T.TaskId AS ToDoLink_TaskId, 
            T.NoteId AS ToDoLink_NoteId, 
            T.ContactId AS ToDoLink_ContactId, 
            T.StaffId AS ToDoLink_StaffId, 
            T.InvoiceId AS ToDoLink_InvoiceId, 
            T.TransactionId AS ToDoLink_TransactionId, 
            T.CreatedBy AS ToDoLink_CreatedBy, 
            T.CreatedDate AS ToDoLink_CreatedDate, 
            T.UpdatedBy AS ToDoLink_UpdatedBy, 
            T.UpdatedDate AS ToDoLink_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.ToDoLinks AS T
    ) AS T1");
        }
    }
}
