/*
 * Supplies Entity Framework 6 with ready-made mapping views: one static method per entity set or
 * association set, each returning a DbMappingView that wraps an Entity SQL query. Each query reads
 * a single store table from the CodeFirstDatabase container. An inner SELECT renames every column
 * to an Entity_Property alias, and an outer SELECT VALUE passes those aliases by position into a
 * type constructor. The SubmittalShare view and the SubmittalDocument_SubmittalShares view both
 * read the SubmittalDocument_Id column, so the two must change together. The methods share no
 * state and need no call order.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System.Data.Entity.Core.Metadata.Edm;
    
    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : System.Data.Entity.Infrastructure.MappingViews.DbMappingViewCache
    {
        /// <summary>
        /// Builds the query-side view for ResourcingEstimate entities. DbMappingView only holds the
        /// Entity SQL text and EF parses it when it uses the view, so a misspelt column or type
        /// name here fails at runtime rather than at build time.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView221()
        {
            // The type constructor takes the inner aliases by position, so their order must match
            // the property order EF holds for the type. For example, T.Percent becomes
            // ResourcingEstimate_Percent and is the sixth argument, after Id, OrganisationId,
            // ProjectId, StageId and RateId. StageResourcingSummaryId is read as a plain scalar
            // with no WITH RELATIONSHIP clause, so its link to a summary row lives only in that
            // property value.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ResourcingEstimates
        [Bralario.Data.Concrete.ResourcingEstimate](T1.ResourcingEstimate_Id, T1.ResourcingEstimate_OrganisationId, T1.ResourcingEstimate_ProjectId, T1.ResourcingEstimate_StageId, T1.ResourcingEstimate_RateId, T1.ResourcingEstimate_Percent, T1.ResourcingEstimate_Hours, T1.ResourcingEstimate_CreatedBy, T1.ResourcingEstimate_CreatedDate, T1.ResourcingEstimate_UpdatedBy, T1.ResourcingEstimate_UpdatedDate, T1.ResourcingEstimate_IsCustom, T1.ResourcingEstimate_StaffId, T1.ResourcingEstimate_StaffPercent, T1.ResourcingEstimate_StaffHoursPerDay, T1.ResourcingEstimate_StartDate, T1.ResourcingEstimate_EndDate, T1.ResourcingEstimate_StageResourcingSummaryId)
    FROM (
        SELECT 
            T.Id AS ResourcingEstimate_Id, 
            T.OrganisationId AS ResourcingEstimate_OrganisationId, 
            T.ProjectId AS ResourcingEstimate_ProjectId, 
            T.StageId AS ResourcingEstimate_StageId, 
            T.RateId AS ResourcingEstimate_RateId, 
            T.Percent AS ResourcingEstimate_Percent, 
            T.Hours AS ResourcingEstimate_Hours, 
            T.CreatedBy AS ResourcingEstimate_CreatedBy, 
            T.CreatedDate AS ResourcingEstimate_CreatedDate, 
            T.UpdatedBy AS ResourcingEstimate_UpdatedBy, 
            T.UpdatedDate AS ResourcingEstimate_UpdatedDate, 
            T.IsCustom AS ResourcingEstimate_IsCustom, 
            T.StaffId AS ResourcingEstimate_StaffId, 
            T.StaffPercent AS ResourcingEstimate_StaffPercent, 
            T.StaffHoursPerDay AS ResourcingEstimate_StaffHoursPerDay, 
            T.StartDate AS ResourcingEstimate_StartDate, 
            T.EndDate AS ResourcingEstimate_EndDate, 
            T.StageResourcingSummaryId AS ResourcingEstimate_StageResourcingSummaryId, 
            True AS _from0
        FROM CodeFirstDatabase.ResourcingEstimate AS T
    ) AS T1");
        }
        /// <summary>
        /// Maps the StageResourcingSummary table to its entity by a straight column copy. There is
        /// no WHERE clause, so every row in the table becomes an entity in the set, whatever its
        /// OrganisationId.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView222()
        {
            // The StageId, StaffId and RateId values are copied as scalars. AllocatedHours and
            // PercentUtilisation pass through unchanged, so the view does no arithmetic and any
            // totals or rounding come only from the stored values.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing StageResourcingSummaries
        [Bralario.Data.Concrete.StageResourcingSummary](T1.StageResourcingSummary_Id, T1.StageResourcingSummary_OrganisationId, T1.StageResourcingSummary_ProjectId, T1.StageResourcingSummary_StageId, T1.StageResourcingSummary_StaffId, T1.StageResourcingSummary_RateId, T1.StageResourcingSummary_AllocatedHours, T1.StageResourcingSummary_PercentUtilisation, T1.StageResourcingSummary_CreatedBy, T1.StageResourcingSummary_CreatedDate, T1.StageResourcingSummary_UpdatedBy, T1.StageResourcingSummary_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS StageResourcingSummary_Id, 
            T.OrganisationId AS StageResourcingSummary_OrganisationId, 
            T.ProjectId AS StageResourcingSummary_ProjectId, 
            T.StageId AS StageResourcingSummary_StageId, 
            T.StaffId AS StageResourcingSummary_StaffId, 
            T.RateId AS StageResourcingSummary_RateId, 
            T.AllocatedHours AS StageResourcingSummary_AllocatedHours, 
            T.PercentUtilisation AS StageResourcingSummary_PercentUtilisation, 
            T.CreatedBy AS StageResourcingSummary_CreatedBy, 
            T.CreatedDate AS StageResourcingSummary_CreatedDate, 
            T.UpdatedBy AS StageResourcingSummary_UpdatedBy, 
            T.UpdatedDate AS StageResourcingSummary_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.StageResourcingSummary AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the StageEstimatedProgress view. Like every method here it depends only on its
        /// own query text, so it can be edited without touching the others.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView223()
        {
            // The eleven aliases reach the constructor in this order: Id, OrganisationId,
            // ProjectId, StageId, Progress, StaffId, Note, then the Created and Updated columns.
            // Swapping Progress and StaffId in the constructor list would give each property the
            // other's value, or be rejected where the two column types differ.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing StageEstimatedProgresses
        [Bralario.Data.Concrete.StageEstimatedProgress](T1.StageEstimatedProgress_Id, T1.StageEstimatedProgress_OrganisationId, T1.StageEstimatedProgress_ProjectId, T1.StageEstimatedProgress_StageId, T1.StageEstimatedProgress_Progress, T1.StageEstimatedProgress_StaffId, T1.StageEstimatedProgress_Note, T1.StageEstimatedProgress_CreatedBy, T1.StageEstimatedProgress_CreatedDate, T1.StageEstimatedProgress_UpdatedBy, T1.StageEstimatedProgress_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS StageEstimatedProgress_Id, 
            T.OrganisationId AS StageEstimatedProgress_OrganisationId, 
            T.ProjectId AS StageEstimatedProgress_ProjectId, 
            T.StageId AS StageEstimatedProgress_StageId, 
            T.Progress AS StageEstimatedProgress_Progress, 
            T.StaffId AS StageEstimatedProgress_StaffId, 
            T.Note AS StageEstimatedProgress_Note, 
            T.CreatedBy AS StageEstimatedProgress_CreatedBy, 
            T.CreatedDate AS StageEstimatedProgress_CreatedDate, 
            T.UpdatedBy AS StageEstimatedProgress_UpdatedBy, 
            T.UpdatedDate AS StageEstimatedProgress_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.StageEstimatedProgress AS T
    ) AS T1");
        }
        /// <summary>
        /// Provides the ProjectContact view. It is the widest view in this file, with twenty-three
        /// constructor arguments, so it is the one most exposed to an ordering slip when a property
        /// is added or removed.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView224()
        {
            // Every flag is read as stored, including IsManager, IsPrimary, HasPortalAccess and
            // IsActive. With no WHERE clause, rows with IsActive or HasPortalAccess false are
            // still part of the set, so any filtering on those columns happens only in the queries
            // that use the set. The four portal columns sit between HasPortalAccess and IsActive,
            // as constructor positions 14 to 17.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ProjectContacts
        [Bralario.Data.Concrete.ProjectContact](T1.ProjectContact_Id, T1.ProjectContact_OrganisationId, T1.ProjectContact_ProjectId, T1.ProjectContact_ContactId, T1.ProjectContact_PersonnelContactId, T1.ProjectContact_ContactRoleId, T1.ProjectContact_StageId, T1.ProjectContact_IsManager, T1.ProjectContact_IsStageManager, T1.ProjectContact_IsPrimary, T1.ProjectContact_IsInvoice, T1.ProjectContact_IsCareOf, T1.ProjectContact_HasPortalAccess, T1.ProjectContact_LastPortalAccessDate, T1.ProjectContact_PortalAccessLastChangedDate, T1.ProjectContact_PortalAccessLastChangedBy, T1.ProjectContact_PortalAccessLevel, T1.ProjectContact_IsActive, T1.ProjectContact_DefaultJVPercentage, T1.ProjectContact_CreatedBy, T1.ProjectContact_CreatedDate, T1.ProjectContact_UpdatedBy, T1.ProjectContact_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ProjectContact_Id, 
            T.OrganisationId AS ProjectContact_OrganisationId, 
            T.ProjectId AS ProjectContact_ProjectId, 
            T.ContactId AS ProjectContact_ContactId, 
            T.PersonnelContactId AS ProjectContact_PersonnelContactId, 
            T.ContactRoleId AS ProjectContact_ContactRoleId, 
            T.StageId AS ProjectContact_StageId, 
            T.IsManager AS ProjectContact_IsManager, 
            T.IsStageManager AS ProjectContact_IsStageManager, 
            T.IsPrimary AS ProjectContact_IsPrimary, 
            T.IsInvoice AS ProjectContact_IsInvoice, 
            T.IsCareOf AS ProjectContact_IsCareOf, 
            T.HasPortalAccess AS ProjectContact_HasPortalAccess, 
            T.LastPortalAccessDate AS ProjectContact_LastPortalAccessDate, 
            T.PortalAccessLastChangedDate AS ProjectContact_PortalAccessLastChangedDate, 
            T.PortalAccessLastChangedBy AS ProjectContact_PortalAccessLastChangedBy, 
            T.PortalAccessLevel AS ProjectContact_PortalAccessLevel, 
            T.IsActive AS ProjectContact_IsActive, 
            T.DefaultJVPercentage AS ProjectContact_DefaultJVPercentage, 
            T.CreatedBy AS ProjectContact_CreatedBy, 
            T.CreatedDate AS ProjectContact_CreatedDate, 
            T.UpdatedBy AS ProjectContact_UpdatedBy, 
            T.UpdatedDate AS ProjectContact_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.ProjectContact AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the Role view. A role is mapped on its own, with no relationship clause.
        /// ContactRole rows refer to a role only through their scalar RoleId.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView225()
        {
            // IsDefault, IsStaff, IsContact and IsStaffDefault are passed through independently.
            // Nothing in this view limits how many rows with one OrganisationId have IsDefault or
            // IsStaffDefault set to true.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing Roles
        [Bralario.Data.Concrete.Role](T1.Role_Id, T1.Role_OrganisationId, T1.Role_Name, T1.Role_IsActive, T1.Role_IsDefault, T1.Role_IsStaff, T1.Role_IsContact, T1.Role_IsStaffDefault, T1.Role_CreatedBy, T1.Role_CreatedDate, T1.Role_UpdatedBy, T1.Role_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS Role_Id, 
            T.OrganisationId AS Role_OrganisationId, 
            T.Name AS Role_Name, 
            T.IsActive AS Role_IsActive, 
            T.IsDefault AS Role_IsDefault, 
            T.IsStaff AS Role_IsStaff, 
            T.IsContact AS Role_IsContact, 
            T.IsStaffDefault AS Role_IsStaffDefault, 
            T.CreatedBy AS Role_CreatedBy, 
            T.CreatedDate AS Role_CreatedDate, 
            T.UpdatedBy AS Role_UpdatedBy, 
            T.UpdatedDate AS Role_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.Role AS T
    ) AS T1");
        }
        /// <summary>
        /// Provides the ContactRole view. Apart from its Id and the Created and Updated columns,
        /// this entity holds only a ContactId and a RoleId, both as scalars.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView226()
        {
            // The query has no DISTINCT or grouping, so a ContactId and RoleId pair stored in
            // several rows comes back once per row rather than being merged.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ContactRoles
        [Bralario.Data.Concrete.ContactRole](T1.ContactRole_Id, T1.ContactRole_OrganisationId, T1.ContactRole_ContactId, T1.ContactRole_RoleId, T1.ContactRole_CreatedBy, T1.ContactRole_CreatedDate, T1.ContactRole_UpdatedBy, T1.ContactRole_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ContactRole_Id, 
            T.OrganisationId AS ContactRole_OrganisationId, 
            T.ContactId AS ContactRole_ContactId, 
            T.RoleId AS ContactRole_RoleId, 
            T.CreatedBy AS ContactRole_CreatedBy, 
            T.CreatedDate AS ContactRole_CreatedDate, 
            T.UpdatedBy AS ContactRole_UpdatedBy, 
            T.UpdatedDate AS ContactRole_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.ContactRole AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the ProjectResourcingSummary view. Its column layout is the
        /// StageResourcingSummary layout without StageId, so the two views differ only in table
        /// name, alias prefix and that one column.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView227()
        {
            // Because the constructor is positional, StaffId is the fourth argument here but the
            // fifth in the stage view. Copying a constructor list from one view to the other would
            // shift every later column by one place.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ProjectResourcingSummaries
        [Bralario.Data.Concrete.ProjectResourcingSummary](T1.ProjectResourcingSummary_Id, T1.ProjectResourcingSummary_OrganisationId, T1.ProjectResourcingSummary_ProjectId, T1.ProjectResourcingSummary_StaffId, T1.ProjectResourcingSummary_RateId, T1.ProjectResourcingSummary_AllocatedHours, T1.ProjectResourcingSummary_PercentUtilisation, T1.ProjectResourcingSummary_CreatedBy, T1.ProjectResourcingSummary_CreatedDate, T1.ProjectResourcingSummary_UpdatedBy, T1.ProjectResourcingSummary_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ProjectResourcingSummary_Id, 
            T.OrganisationId AS ProjectResourcingSummary_OrganisationId, 
            T.ProjectId AS ProjectResourcingSummary_ProjectId, 
            T.StaffId AS ProjectResourcingSummary_StaffId, 
            T.RateId AS ProjectResourcingSummary_RateId, 
            T.AllocatedHours AS ProjectResourcingSummary_AllocatedHours, 
            T.PercentUtilisation AS ProjectResourcingSummary_PercentUtilisation, 
            T.CreatedBy AS ProjectResourcingSummary_CreatedBy, 
            T.CreatedDate AS ProjectResourcingSummary_CreatedDate, 
            T.UpdatedBy AS ProjectResourcingSummary_UpdatedBy, 
            T.UpdatedDate AS ProjectResourcingSummary_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.ProjectResourcingSummary AS T
    ) AS T1");
        }
        /// <summary>
        /// Maps each ProjectStatusChange row as stored. The view adds no ordering, so rows come
        /// back in whatever order the store returns unless a query sorts them, for example by
        /// CreatedDate.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView228()
        {
            // Each change keeps two pairs of ids, passed as arguments 4 to 7 in this order:
            // FromStatusTypeId, FromStatusId, ToStatusTypeId, ToStatusId. The view does not check
            // that the from and to values differ, so a row whose two pairs are equal still maps.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ProjectStatusChange
        [Bralario.Data.Concrete.ProjectStatusChange](T1.ProjectStatusChange_Id, T1.ProjectStatusChange_OrganisationId, T1.ProjectStatusChange_ProjectId, T1.ProjectStatusChange_FromStatusTypeId, T1.ProjectStatusChange_FromStatusId, T1.ProjectStatusChange_ToStatusTypeId, T1.ProjectStatusChange_ToStatusId, T1.ProjectStatusChange_CreatedBy, T1.ProjectStatusChange_CreatedDate, T1.ProjectStatusChange_UpdatedBy, T1.ProjectStatusChange_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ProjectStatusChange_Id, 
            T.OrganisationId AS ProjectStatusChange_OrganisationId, 
            T.ProjectId AS ProjectStatusChange_ProjectId, 
            T.FromStatusTypeId AS ProjectStatusChange_FromStatusTypeId, 
            T.FromStatusId AS ProjectStatusChange_FromStatusId, 
            T.ToStatusTypeId AS ProjectStatusChange_ToStatusTypeId, 
            T.ToStatusId AS ProjectStatusChange_ToStatusId, 
            T.CreatedBy AS ProjectStatusChange_CreatedBy, 
            T.CreatedDate AS ProjectStatusChange_CreatedDate, 
            T.UpdatedBy AS ProjectStatusChange_UpdatedBy, 
            T.UpdatedDate AS ProjectStatusChange_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.ProjectStatusChange AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the ProjectType view, which copies Name, Code and Account as stored for each
        /// row, alongside its OrganisationId.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView229()
        {
            // IsActive is the fourth argument and IsDefault the seventh, right after Account. As
            // with Role, nothing here limits how many rows have IsDefault set to true.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ProjectTypes
        [Bralario.Data.Concrete.ProjectType](T1.ProjectType_Id, T1.ProjectType_OrganisationId, T1.ProjectType_Name, T1.ProjectType_IsActive, T1.ProjectType_Code, T1.ProjectType_Account, T1.ProjectType_IsDefault, T1.ProjectType_CreatedBy, T1.ProjectType_CreatedDate, T1.ProjectType_UpdatedBy, T1.ProjectType_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ProjectType_Id, 
            T.OrganisationId AS ProjectType_OrganisationId, 
            T.Name AS ProjectType_Name, 
            T.IsActive AS ProjectType_IsActive, 
            T.Code AS ProjectType_Code, 
            T.Account AS ProjectType_Account, 
            T.IsDefault AS ProjectType_IsDefault, 
            T.CreatedBy AS ProjectType_CreatedBy, 
            T.CreatedDate AS ProjectType_CreatedDate, 
            T.UpdatedBy AS ProjectType_UpdatedBy, 
            T.UpdatedDate AS ProjectType_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.ProjectType AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the Submittal view. A submittal's documents and shares are not attached here,
        /// because the SubmittalDocument and SubmittalShare tables each hold a SubmittalId pointing
        /// back to the submittal.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView230()
        {
            // StatusId and ToId are copied as scalar values, and Number is taken as stored, so the
            // view neither assigns nor checks submittal numbers. Two rows with the same Number in
            // one project come back as two entities.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing Submittals
        [Bralario.Data.Concrete.Submittal](T1.Submittal_Id, T1.Submittal_OrganisationId, T1.Submittal_ProjectId, T1.Submittal_Number, T1.Submittal_Title, T1.Submittal_Note, T1.Submittal_Comments, T1.Submittal_IsActive, T1.Submittal_StatusId, T1.Submittal_ToId, T1.Submittal_CreatedBy, T1.Submittal_CreatedDate, T1.Submittal_UpdatedBy, T1.Submittal_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS Submittal_Id, 
            T.OrganisationId AS Submittal_OrganisationId, 
            T.ProjectId AS Submittal_ProjectId, 
            T.Number AS Submittal_Number, 
            T.Title AS Submittal_Title, 
            T.Note AS Submittal_Note, 
            T.Comments AS Submittal_Comments, 
            T.IsActive AS Submittal_IsActive, 
            T.StatusId AS Submittal_StatusId, 
            T.ToId AS Submittal_ToId, 
            T.CreatedBy AS Submittal_CreatedBy, 
            T.CreatedDate AS Submittal_CreatedDate, 
            T.UpdatedBy AS Submittal_UpdatedBy, 
            T.UpdatedDate AS Submittal_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.Submittal AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the SubmittalDocument view. This set is also what the CreateRef calls in the
        /// next two views point into: they locate a document from a share's SubmittalDocument_Id
        /// value, so those values have to line up with the document keys.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView231()
        {
            // The entity carries DocumentId, ProjectId and SubmittalId as scalars and has no
            // relationship clause of its own. The link between a document and its shares is
            // expressed only from the share side.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing SubmittalDocuments
        [Bralario.Data.Concrete.SubmittalDocument](T1.SubmittalDocument_Id, T1.SubmittalDocument_OrganisationId, T1.SubmittalDocument_DocumentId, T1.SubmittalDocument_ProjectId, T1.SubmittalDocument_SubmittalId, T1.SubmittalDocument_CreatedBy, T1.SubmittalDocument_CreatedDate, T1.SubmittalDocument_UpdatedBy, T1.SubmittalDocument_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS SubmittalDocument_Id, 
            T.OrganisationId AS SubmittalDocument_OrganisationId, 
            T.DocumentId AS SubmittalDocument_DocumentId, 
            T.ProjectId AS SubmittalDocument_ProjectId, 
            T.SubmittalId AS SubmittalDocument_SubmittalId, 
            T.CreatedBy AS SubmittalDocument_CreatedBy, 
            T.CreatedDate AS SubmittalDocument_CreatedDate, 
            T.UpdatedBy AS SubmittalDocument_UpdatedBy, 
            T.UpdatedDate AS SubmittalDocument_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.SubmittalDocument AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the SubmittalShare view. It is the only entity view here with a WITH RELATIONSHIP
        /// clause, because the share's link to a document is held in the store column
        /// SubmittalDocument_Id, which is not among the entity's constructor arguments.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView232()
        {
            // The inner SELECT reads SubmittalDocument_Id under a dotted alias. The outer part
            // wraps it in CREATEREF over the SubmittalDocuments set and attaches it through the
            // SubmittalDocument_SubmittalShares association, with the share as the Target end and
            // the document as the Source end. For example, a row with Id 7 and
            // SubmittalDocument_Id 3 becomes a share whose relationship points at document 3.
            // Renaming that column requires changing both this view and the association view
            // below.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing SubmittalShares
        [Bralario.Data.Concrete.SubmittalShare](T1.SubmittalShare_Id, T1.SubmittalShare_OrganisationId, T1.SubmittalShare_SetKey, T1.SubmittalShare_ContactId, T1.SubmittalShare_SubmittalId, T1.SubmittalShare_ProjectId, T1.SubmittalShare_Active, T1.SubmittalShare_CreatedBy, T1.SubmittalShare_CreatedDate, T1.SubmittalShare_UpdatedBy, T1.SubmittalShare_UpdatedDate) WITH 
        RELATIONSHIP(CREATEREF(PracticeDbContext.SubmittalDocuments, ROW(T1.[SubmittalDocument_SubmittalShares.SubmittalDocument_SubmittalShares_Source.Id]),[Bralario.Data.Concrete.SubmittalDocument]),[Bralario.Data.Concrete.SubmittalDocument_SubmittalShares],SubmittalDocument_SubmittalShares_Target,SubmittalDocument_SubmittalShares_Source) 
    FROM (
        SELECT 
            T.Id AS SubmittalShare_Id, 
            T.OrganisationId AS SubmittalShare_OrganisationId, 
            T.SetKey AS SubmittalShare_SetKey, 
            T.ContactId AS SubmittalShare_ContactId, 
            T.SubmittalId AS SubmittalShare_SubmittalId, 
            T.ProjectId AS SubmittalShare_ProjectId, 
            T.Active AS SubmittalShare_Active, 
            T.CreatedBy AS SubmittalShare_CreatedBy, 
            T.CreatedDate AS SubmittalShare_CreatedDate, 
            T.UpdatedBy AS SubmittalShare_UpdatedBy, 
            T.UpdatedDate AS SubmittalShare_UpdatedDate, 
            True AS _from0, 
            T.SubmittalDocument_Id AS [SubmittalDocument_SubmittalShares.SubmittalDocument_SubmittalShares_Source.Id]
        FROM CodeFirstDatabase.SubmittalShare AS T
    ) AS T1");
        }
        /// <summary>
        /// Supplies the view for the SubmittalDocument_SubmittalShares association set. It is built
        /// from the same SubmittalShare table, so each association row corresponds to exactly one
        /// share row.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView233()
        {
            // The query works from the inside out. T1 takes each share's SubmittalDocument_Id and
            // Id, keeping only rows where SubmittalDocument_Id is not null. T2 turns the share Id
            // into a SubmittalShares reference for the Target end, and T3 turns the document id
            // into a SubmittalDocuments reference for the Source end. The outer SELECT VALUE then
            // builds the association from Source, then Target. A share with Id 7 and
            // SubmittalDocument_Id 3 yields one pair (document 3, share 7); a share with a null
            // document id yields no pair.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing SubmittalDocument_SubmittalShares
        [Bralario.Data.Concrete.SubmittalDocument_SubmittalShares](T3.[SubmittalDocument_SubmittalShares.SubmittalDocument_SubmittalShares_Source], T3.[SubmittalDocument_SubmittalShares.SubmittalDocument_SubmittalShares_Target])
    FROM (
        SELECT -- Constructing SubmittalDocument_SubmittalShares_Source
            CreateRef(PracticeDbContext.SubmittalDocuments, row(T2.[SubmittalDocument_SubmittalShares.SubmittalDocument_SubmittalShares_Source.Id]), [Bralario.Data.Concrete.SubmittalDocument]) AS [SubmittalDocument_SubmittalShares.SubmittalDocument_SubmittalShares_Source], 
            T2.[SubmittalDocument_SubmittalShares.SubmittalDocument_SubmittalShares_Target]
        FROM (
            SELECT -- Constructing SubmittalDocument_SubmittalShares_Target
                T1.[SubmittalDocument_SubmittalShares.SubmittalDocument_SubmittalShares_Source.Id], 
                CreateRef(PracticeDbContext.SubmittalShares, row(T1.[SubmittalDocument_SubmittalShares.SubmittalDocument_SubmittalShares_Target.Id]), [Bralario.Data.Concrete.SubmittalShare]) AS [SubmittalDocument_SubmittalShares.SubmittalDocument_SubmittalShares_Target]
            FROM (
                SELECT 
                    T.SubmittalDocument_Id AS [SubmittalDocument_SubmittalShares.SubmittalDocument_SubmittalShares_Source.Id], 
                    T.Id AS [SubmittalDocument_SubmittalShares.SubmittalDocument_SubmittalShares_Target.Id], 
                    True AS _from0
                FROM CodeFirstDatabase.SubmittalShare AS T
                WHERE T.SubmittalDocument_Id IS NOT NULL
            ) AS T1
        ) AS T2
    ) AS T3");
        }
        /// <summary>
        /// Returns the FeedRead view. It maps each stored row with FeedItemId, FeedItemReplyId and
        /// ReadByContactId as scalar values and no relationship clause.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView234()
        {
            // FeedItemId and FeedItemReplyId are arguments 4 and 5. The view places no rule on
            // which of them is set, so whatever combination the table holds reaches the entity
            // unchanged. With no DISTINCT, repeated rows for one contact and one item are not
            // merged.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing FeedReads
        [Bralario.Data.Concrete.FeedRead](T1.FeedRead_Id, T1.FeedRead_OrganisationId, T1.FeedRead_ProjectId, T1.FeedRead_FeedItemId, T1.FeedRead_FeedItemReplyId, T1.FeedRead_ReadByContactId, T1.FeedRead_CreatedBy, T1.FeedRead_CreatedDate, T1.FeedRead_UpdatedBy, T1.FeedRead_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS FeedRead_Id, 
            T.OrganisationId AS FeedRead_OrganisationId, 
            T.ProjectId AS FeedRead_ProjectId, 
            T.FeedItemId AS FeedRead_FeedItemId, 
            T.FeedItemReplyId AS FeedRead_FeedItemReplyId, 
            T.ReadByContactId AS FeedRead_ReadByContactId, 
            T.CreatedBy AS FeedRead_CreatedBy, 
            T.CreatedDate AS FeedRead_CreatedDate, 
            T.UpdatedBy AS FeedRead_UpdatedBy, 
            T.UpdatedDate AS FeedRead_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.FeedRead AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the FeedContact view. It refers to a project contact only by the scalar
        /// ProjectContactId, with no relationship clause.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView235()
        {
            // The constructor order is Id, OrganisationId, ProjectId, ProjectContactId,
            // FeedItemId, then the Created and Updated columns. Swapping ProjectContactId and
            // FeedItemId would quietly exchange two id values wherever their types match.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing FeedContacts
        [Bralario.Data.Concrete.FeedContact](T1.FeedContact_Id, T1.FeedContact_OrganisationId, T1.FeedContact_ProjectId, T1.FeedContact_ProjectContactId, T1.FeedContact_FeedItemId, T1.FeedContact_CreatedBy, T1.FeedContact_CreatedDate, T1.FeedContact_UpdatedBy, T1.FeedContact_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS FeedContact_Id, 
            T.OrganisationId AS FeedContact_OrganisationId, 
            T.ProjectId AS FeedContact_ProjectId, 
            T.ProjectContactId AS FeedContact_ProjectContactId, 
            T.FeedItemId AS FeedContact_FeedItemId, 
            T.CreatedBy AS FeedContact_CreatedBy, 
            T.CreatedDate AS FeedContact_CreatedDate, 
            T.UpdatedBy AS FeedContact_UpdatedBy, 
            T.UpdatedDate AS FeedContact_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.FeedContact AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the FeedInvoice view. Each row pairs a feed item with an invoice through the
        /// scalar ids FeedItemId and InvoiceId.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView236()
        {
            // FeedItemId is the fourth argument and InvoiceId the fifth. The view has no filter or
            // grouping, so a feed item stored with several invoices, or an invoice with several
            // feed items, comes back as one entity per stored row.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing FeedInvoices
        [Bralario.Data.Concrete.FeedInvoice](T1.FeedInvoice_Id, T1.FeedInvoice_OrganisationId, T1.FeedInvoice_ProjectId, T1.FeedInvoice_FeedItemId, T1.FeedInvoice_InvoiceId, T1.FeedInvoice_CreatedBy, T1.FeedInvoice_CreatedDate, T1.FeedInvoice_UpdatedBy, T1.FeedInvoice_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS FeedInvoice_Id, 
            T.OrganisationId AS FeedInvoice_OrganisationId, 
            T.ProjectId AS FeedInvoice_ProjectId, 
            T.FeedItemId AS FeedInvoice_FeedItemId, 
            T.InvoiceId AS FeedInvoice_InvoiceId, 
            T.CreatedBy AS FeedInvoice_CreatedBy, 
            T.CreatedDate AS FeedInvoice_CreatedDate, 
            T.UpdatedBy AS FeedInvoice_UpdatedBy, 
            T.UpdatedDate AS FeedInvoice_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.FeedInvoice AS T
    ) AS T1");
        }
    }
}
