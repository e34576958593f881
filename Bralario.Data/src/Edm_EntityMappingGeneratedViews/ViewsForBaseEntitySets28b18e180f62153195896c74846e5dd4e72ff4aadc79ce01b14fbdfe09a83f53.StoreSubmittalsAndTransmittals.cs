/*
 * Supplies Entity Framework 6 with fixed Entity SQL mapping views, so it can use them instead of
 * working them out from the model at run time. Each private static GetViewN method builds one
 * DbMappingView. Its text reads every row of one PracticeDbContext entity set and builds the
 * matching CodeFirstDatabaseSchema store type, which is the direction EF uses to turn tracked
 * entities into table rows when saving. The methods share no state and can be called in any order,
 * and each call returns a new view object. Most views copy columns one to one, while GetView71
 * also left-joins an association set to fill a foreign key column.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System.Data.Entity.Core.Metadata.Edm;
    using System.Data.Entity.Infrastructure.MappingViews;

    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
        /// <summary>
        /// Builds the view for the ProjectContact store set; with 23 constructor values it is,
        /// alongside Transmittal, the widest view here.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView63()
        {
            // The constructor values are positional and must follow the property order of
            // CodeFirstDatabaseSchema.ProjectContact, so T1.ProjectContact_IsManager, the eighth
            // value, fills the eighth store property. The inner SELECT only prefixes each property
            // name with the type name. _from0 is a constant True that the outer SELECT never
            // reads, so each ProjectContacts row yields exactly one store row.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ProjectContact
        [CodeFirstDatabaseSchema.ProjectContact](T1.ProjectContact_Id, T1.ProjectContact_OrganisationId, T1.ProjectContact_ProjectId, T1.ProjectContact_ContactId, T1.ProjectContact_PersonnelContactId, T1.ProjectContact_ContactRoleId, T1.ProjectContact_StageId, T1.ProjectContact_IsManager, T1.ProjectContact_IsStageManager, T1.ProjectContact_IsPrimary, T1.ProjectContact_IsInvoice, T1.ProjectContact_IsCareOf, T1.ProjectContact_HasPortalAccess, T1.ProjectContact_LastPortalAccessDate, T1.ProjectContact_PortalAccessLastChangedDate, T1.ProjectContact_PortalAccessLastChangedBy, T1.ProjectContact_PortalAccessLevel, T1.ProjectContact_IsActive, T1.ProjectContact_DefaultJVPercentage, T1.ProjectContact_CreatedBy, T1.ProjectContact_CreatedDate, T1.ProjectContact_UpdatedBy, T1.ProjectContact_UpdatedDate)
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
        FROM PracticeDbContext.ProjectContacts AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the view for the Role store set from PracticeDbContext.Roles.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView64()
        {
            // Twelve values, with Id first and the four audit columns last, and the flags from
            // IsActive to IsStaffDefault in model order. If a Role property is renamed in the
            // model but not in this text, EF fails when it parses the view, because the text names
            // properties literally.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing Role
        [CodeFirstDatabaseSchema.Role](T1.Role_Id, T1.Role_OrganisationId, T1.Role_Name, T1.Role_IsActive, T1.Role_IsDefault, T1.Role_IsStaff, T1.Role_IsContact, T1.Role_IsStaffDefault, T1.Role_CreatedBy, T1.Role_CreatedDate, T1.Role_UpdatedBy, T1.Role_UpdatedDate)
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
        FROM PracticeDbContext.Roles AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the view for ContactRole, whose rows pair a ContactId with a RoleId inside one
        /// OrganisationId.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView65()
        {
            // Eight values. ContactId and RoleId are plain scalar columns copied as stored, so the
            // link to Role travels as a key value here, not through an association set as it does
            // in GetView71.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ContactRole
        [CodeFirstDatabaseSchema.ContactRole](T1.ContactRole_Id, T1.ContactRole_OrganisationId, T1.ContactRole_ContactId, T1.ContactRole_RoleId, T1.ContactRole_CreatedBy, T1.ContactRole_CreatedDate, T1.ContactRole_UpdatedBy, T1.ContactRole_UpdatedDate)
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
        FROM PracticeDbContext.ContactRoles AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the view for ProjectResourcingSummary, one row per ProjectId, StaffId and RateId
        /// combination as stored.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView66()
        {
            // AllocatedHours and PercentUtilisation pass through unchanged, because the view only
            // renames and does no arithmetic. Any rounding or scaling must already be done on the
            // entity before saving, since a value of 75 in the entity is written as 75.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ProjectResourcingSummary
        [CodeFirstDatabaseSchema.ProjectResourcingSummary](T1.ProjectResourcingSummary_Id, T1.ProjectResourcingSummary_OrganisationId, T1.ProjectResourcingSummary_ProjectId, T1.ProjectResourcingSummary_StaffId, T1.ProjectResourcingSummary_RateId, T1.ProjectResourcingSummary_AllocatedHours, T1.ProjectResourcingSummary_PercentUtilisation, T1.ProjectResourcingSummary_CreatedBy, T1.ProjectResourcingSummary_CreatedDate, T1.ProjectResourcingSummary_UpdatedBy, T1.ProjectResourcingSummary_UpdatedDate)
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
        FROM PracticeDbContext.ProjectResourcingSummaries AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the view for ProjectStatusChange. Its FROM clause names the set
        /// PracticeDbContext.ProjectStatusChange, and that name has to match the set name in the
        /// container exactly or parsing fails.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView67()
        {
            // The change is stored as two type-and-status pairs: FromStatusTypeId with
            // FromStatusId, then ToStatusTypeId with ToStatusId. The constructor keeps that
            // interleaved order, so swapping two of these values would write a status into a type
            // column.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ProjectStatusChange
        [CodeFirstDatabaseSchema.ProjectStatusChange](T1.ProjectStatusChange_Id, T1.ProjectStatusChange_OrganisationId, T1.ProjectStatusChange_ProjectId, T1.ProjectStatusChange_FromStatusTypeId, T1.ProjectStatusChange_FromStatusId, T1.ProjectStatusChange_ToStatusTypeId, T1.ProjectStatusChange_ToStatusId, T1.ProjectStatusChange_CreatedBy, T1.ProjectStatusChange_CreatedDate, T1.ProjectStatusChange_UpdatedBy, T1.ProjectStatusChange_UpdatedDate)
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
        FROM PracticeDbContext.ProjectStatusChange AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the view for ProjectType from PracticeDbContext.ProjectTypes.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView68()
        {
            // Eleven values. Code and Account sit between IsActive and IsDefault because that is
            // the store type's property order, not a grouping by meaning, and they must stay in
            // that slot.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ProjectType
        [CodeFirstDatabaseSchema.ProjectType](T1.ProjectType_Id, T1.ProjectType_OrganisationId, T1.ProjectType_Name, T1.ProjectType_IsActive, T1.ProjectType_Code, T1.ProjectType_Account, T1.ProjectType_IsDefault, T1.ProjectType_CreatedBy, T1.ProjectType_CreatedDate, T1.ProjectType_UpdatedBy, T1.ProjectType_UpdatedDate)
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
        FROM PracticeDbContext.ProjectTypes AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the view for Submittal, the parent row that SubmittalDocument and SubmittalShare
        /// point to through their SubmittalId columns.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView69()
        {
            // Fourteen values. Number, Title, Note and Comments are copied verbatim, and StatusId
            // and ToId are stored key values with no join, so the view never checks that they
            // refer to existing rows.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing Submittal
        [CodeFirstDatabaseSchema.Submittal](T1.Submittal_Id, T1.Submittal_OrganisationId, T1.Submittal_ProjectId, T1.Submittal_Number, T1.Submittal_Title, T1.Submittal_Note, T1.Submittal_Comments, T1.Submittal_IsActive, T1.Submittal_StatusId, T1.Submittal_ToId, T1.Submittal_CreatedBy, T1.Submittal_CreatedDate, T1.Submittal_UpdatedBy, T1.Submittal_UpdatedDate)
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
        FROM PracticeDbContext.Submittals AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the view for SubmittalDocument, which records a DocumentId against both a
        /// ProjectId and a SubmittalId.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView70()
        {
            // Nine values. Its link to SubmittalShare is not a column in this row. That
            // association is stored on the share side, so GetView71 fills it and this view stays a
            // straight copy.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing SubmittalDocument
        [CodeFirstDatabaseSchema.SubmittalDocument](T1.SubmittalDocument_Id, T1.SubmittalDocument_OrganisationId, T1.SubmittalDocument_DocumentId, T1.SubmittalDocument_ProjectId, T1.SubmittalDocument_SubmittalId, T1.SubmittalDocument_CreatedBy, T1.SubmittalDocument_CreatedDate, T1.SubmittalDocument_UpdatedBy, T1.SubmittalDocument_UpdatedDate)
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
        FROM PracticeDbContext.SubmittalDocuments AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the view for SubmittalShare, the one view here that combines an entity set with
        /// an association set so that the store row can hold its SubmittalDocument foreign key.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView71()
        {
            // T1 copies the share's own columns, and T2 turns each
            // SubmittalDocument_SubmittalShares pair into a share key (the Target end) and a
            // document key (the Source end); the dotted alias is bracketed so it stays one
            // identifier. The outer join keeps shares with no pair. For example, share 5 paired
            // with document 12 gives 12 as the twelfth value, while an unpaired share 5 gives null
            // there, and (T2._from1 AND T2._from1 IS NOT NULL) gives False, not null.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing SubmittalShare
        [CodeFirstDatabaseSchema.SubmittalShare](T3.SubmittalShare_Id, T3.SubmittalShare_OrganisationId, T3.SubmittalShare_SetKey, T3.SubmittalShare_ContactId, T3.SubmittalShare_SubmittalId, T3.SubmittalShare_ProjectId, T3.SubmittalShare_Active, T3.SubmittalShare_CreatedBy, T3.SubmittalShare_CreatedDate, T3.SubmittalShare_UpdatedBy, T3.SubmittalShare_UpdatedDate, T3.[SubmittalShare.SubmittalDocument_Id])
    FROM (
        SELECT T1.SubmittalShare_Id, T1.SubmittalShare_OrganisationId, T1.SubmittalShare_SetKey, T1.SubmittalShare_ContactId, T1.SubmittalShare_SubmittalId, T1.SubmittalShare_ProjectId, T1.SubmittalShare_Active, T1.SubmittalShare_CreatedBy, T1.SubmittalShare_CreatedDate, T1.SubmittalShare_UpdatedBy, T1.SubmittalShare_UpdatedDate, T2.[SubmittalShare.SubmittalDocument_Id], T1._from0, (T2._from1 AND T2._from1 IS NOT NULL) AS _from1
        FROM  (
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
                True AS _from0
            FROM PracticeDbContext.SubmittalShares AS T) AS T1
            LEFT OUTER JOIN (
            SELECT 
                Key(T.SubmittalDocument_SubmittalShares_Target).Id AS SubmittalShare_Id, 
                Key(T.SubmittalDocument_SubmittalShares_Source).Id AS [SubmittalShare.SubmittalDocument_Id], 
                True AS _from1
            FROM PracticeDbContext.SubmittalDocument_SubmittalShares AS T) AS T2
            ON T1.SubmittalShare_Id = T2.SubmittalShare_Id
    ) AS T3");
        }
        /// <summary>
        /// Builds the view for FeedRead, recording which ReadByContactId read a feed entry within a
        /// project.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView72()
        {
            // Ten values. FeedItemId and FeedItemReplyId are both stored, so a row can point at an
            // item, a reply, or both, exactly as the entity holds them; the view adds no rule
            // about which one is set.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing FeedRead
        [CodeFirstDatabaseSchema.FeedRead](T1.FeedRead_Id, T1.FeedRead_OrganisationId, T1.FeedRead_ProjectId, T1.FeedRead_FeedItemId, T1.FeedRead_FeedItemReplyId, T1.FeedRead_ReadByContactId, T1.FeedRead_CreatedBy, T1.FeedRead_CreatedDate, T1.FeedRead_UpdatedBy, T1.FeedRead_UpdatedDate)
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
        FROM PracticeDbContext.FeedReads AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the view for FeedContact, which links a ProjectContactId to a FeedItemId.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView73()
        {
            // Nine values. ProjectContactId here holds the key of a ProjectContact row as built by
            // GetView63, but the view copies it as a number and does no join.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing FeedContact
        [CodeFirstDatabaseSchema.FeedContact](T1.FeedContact_Id, T1.FeedContact_OrganisationId, T1.FeedContact_ProjectId, T1.FeedContact_ProjectContactId, T1.FeedContact_FeedItemId, T1.FeedContact_CreatedBy, T1.FeedContact_CreatedDate, T1.FeedContact_UpdatedBy, T1.FeedContact_UpdatedDate)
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
        FROM PracticeDbContext.FeedContacts AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the view for FeedInvoice, which links a FeedItemId to an InvoiceId within one
        /// project.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView74()
        {
            // Nine values in the usual shape: Id, OrganisationId and ProjectId first, the two link
            // keys next, and the four audit columns last.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing FeedInvoice
        [CodeFirstDatabaseSchema.FeedInvoice](T1.FeedInvoice_Id, T1.FeedInvoice_OrganisationId, T1.FeedInvoice_ProjectId, T1.FeedInvoice_FeedItemId, T1.FeedInvoice_InvoiceId, T1.FeedInvoice_CreatedBy, T1.FeedInvoice_CreatedDate, T1.FeedInvoice_UpdatedBy, T1.FeedInvoice_UpdatedDate)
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
        FROM PracticeDbContext.FeedInvoices AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the view for Transmittal, which with 23 constructor values is as wide as
        /// ProjectContact.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView75()
        {
            // The store order puts ZipStatus, ZipDocumentId, DocumentId, PdfDocumentId and
            // IsMigrated after the audit columns. A new property must go in the position the store
            // type declares it, because the values are matched by position and a value out of
            // place lands in the wrong column.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing Transmittal
        [CodeFirstDatabaseSchema.Transmittal](T1.Transmittal_Id, T1.Transmittal_OrganisationId, T1.Transmittal_ProjectId, T1.Transmittal_ContactId, T1.Transmittal_FeedItemId, T1.Transmittal_Date, T1.Transmittal_StatusId, T1.Transmittal_Number, T1.Transmittal_DisplayNumber, T1.Transmittal_TransmittalReasonId, T1.Transmittal_IsActive, T1.Transmittal_Description, T1.Transmittal_SentDate, T1.Transmittal_ExternalName, T1.Transmittal_CreatedBy, T1.Transmittal_CreatedDate, T1.Transmittal_UpdatedBy, T1.Transmittal_UpdatedDate, T1.Transmittal_ZipStatus, T1.Transmittal_ZipDocumentId, T1.Transmittal_DocumentId, T1.Transmittal_PdfDocumentId, T1.Transmittal_IsMigrated)
    FROM (
        SELECT 
            T.Id AS Transmittal_Id, 
            T.OrganisationId AS Transmittal_OrganisationId, 
            T.ProjectId AS Transmittal_ProjectId, 
            T.ContactId AS Transmittal_ContactId, 
            T.FeedItemId AS Transmittal_FeedItemId, 
            T.Date AS Transmittal_Date, 
            T.StatusId AS Transmittal_StatusId, 
            T.Number AS Transmittal_Number, 
            T.DisplayNumber AS Transmittal_DisplayNumber, 
            T.TransmittalReasonId AS Transmittal_TransmittalReasonId, 
            T.IsActive AS Transmittal_IsActive, 
            T.Description AS Transmittal_Description, 
            T.SentDate AS Transmittal_SentDate, 
            T.ExternalName AS Transmittal_ExternalName, 
            T.CreatedBy AS Transmittal_CreatedBy, 
            T.CreatedDate AS Transmittal_CreatedDate, 
            T.UpdatedBy AS Transmittal_UpdatedBy, 
            T.UpdatedDate AS Transmittal_UpdatedDate, 
            T.ZipStatus AS Transmittal_ZipStatus, 
            T.ZipDocumentId AS Transmittal_ZipDocumentId, 
            T.DocumentId AS Transmittal_DocumentId, 
            T.PdfDocumentId AS Transmittal_PdfDocumentId, 
            T.IsMigrated AS Transmittal_IsMigrated, 
            True AS _from0
        FROM PracticeDbContext.Transmittals AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the view for TransmittalDeliveryMethod, reading the singular-named set
        /// PracticeDbContext.TransmittalDeliveryMethod, which must match the container's set name
        /// exactly.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView76()
        {
            // Eight values. Each row stores one Method against a TransmittalId, so a transmittal
            // with several delivery methods is held as several rows, each copied one to one.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing TransmittalDeliveryMethod
        [CodeFirstDatabaseSchema.TransmittalDeliveryMethod](T1.TransmittalDeliveryMethod_Id, T1.TransmittalDeliveryMethod_OrganisationId, T1.TransmittalDeliveryMethod_TransmittalId, T1.TransmittalDeliveryMethod_Method, T1.TransmittalDeliveryMethod_CreatedBy, T1.TransmittalDeliveryMethod_CreatedDate, T1.TransmittalDeliveryMethod_UpdatedBy, T1.TransmittalDeliveryMethod_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS TransmittalDeliveryMethod_Id, 
            T.OrganisationId AS TransmittalDeliveryMethod_OrganisationId, 
            T.TransmittalId AS TransmittalDeliveryMethod_TransmittalId, 
            T.Method AS TransmittalDeliveryMethod_Method, 
            T.CreatedBy AS TransmittalDeliveryMethod_CreatedBy, 
            T.CreatedDate AS TransmittalDeliveryMethod_CreatedDate, 
            T.UpdatedBy AS TransmittalDeliveryMethod_UpdatedBy, 
            T.UpdatedDate AS TransmittalDeliveryMethod_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.TransmittalDeliveryMethod AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the view for TransmittalReason, the lookup that Transmittal references through
        /// TransmittalReasonId.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView77()
        {
            // Nine values. Code and Description are copied as strings with no trimming or case
            // change, and IsActive is stored as given.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing TransmittalReason
        [CodeFirstDatabaseSchema.TransmittalReason](T1.TransmittalReason_Id, T1.TransmittalReason_OrganisationId, T1.TransmittalReason_Code, T1.TransmittalReason_Description, T1.TransmittalReason_IsActive, T1.TransmittalReason_CreatedBy, T1.TransmittalReason_CreatedDate, T1.TransmittalReason_UpdatedBy, T1.TransmittalReason_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS TransmittalReason_Id, 
            T.OrganisationId AS TransmittalReason_OrganisationId, 
            T.Code AS TransmittalReason_Code, 
            T.Description AS TransmittalReason_Description, 
            T.IsActive AS TransmittalReason_IsActive, 
            T.CreatedBy AS TransmittalReason_CreatedBy, 
            T.CreatedDate AS TransmittalReason_CreatedDate, 
            T.UpdatedBy AS TransmittalReason_UpdatedBy, 
            T.UpdatedDate AS TransmittalReason_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.TransmittalReasons AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the view for DocumentEmailAddress, keyed to a DocumentVersionId.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView78()
        {
            // Only seven values: unlike every other view here, this type carries no CreatedBy,
            // CreatedDate, UpdatedBy or UpdatedDate columns. ToAddress and CCAddress are copied
            // next to Email and DisplayName with no check on their combination.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing DocumentEmailAddress
        [CodeFirstDatabaseSchema.DocumentEmailAddress](T1.DocumentEmailAddress_Id, T1.DocumentEmailAddress_OrganisationId, T1.DocumentEmailAddress_DocumentVersionId, T1.DocumentEmailAddress_ToAddress, T1.DocumentEmailAddress_CCAddress, T1.DocumentEmailAddress_Email, T1.DocumentEmailAddress_DisplayName)
    FROM (
        SELECT 
            T.Id AS DocumentEmailAddress_Id, 
            T.OrganisationId AS DocumentEmailAddress_OrganisationId, 
            T.DocumentVersionId AS DocumentEmailAddress_DocumentVersionId, 
            T.ToAddress AS DocumentEmailAddress_ToAddress, 
            T.CCAddress AS DocumentEmailAddress_CCAddress, 
            T.Email AS DocumentEmailAddress_Email, 
            T.DisplayName AS DocumentEmailAddress_DisplayName, 
            True AS _from0
        FROM PracticeDbContext.DocumentEmailAddresses AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the view for TransmittalDrawing, tying a DocumentId and DocumentVersionId to a
        /// TransmittalId.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView79()
        {
            // The organisation column is spelled OrganisationsId on both the model and store side,
            // so a rename has to change both spellings in this text at once. The thirteen values
            // include ClientNumber, ModifiedDate and Active, which are written to the store
            // exactly as the entity holds them.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing TransmittalDrawing
        [CodeFirstDatabaseSchema.TransmittalDrawing](T1.TransmittalDrawing_Id, T1.TransmittalDrawing_OrganisationsId, T1.TransmittalDrawing_TransmittalId, T1.TransmittalDrawing_DocumentId, T1.TransmittalDrawing_DocumentVersionId, T1.TransmittalDrawing_Description, T1.TransmittalDrawing_ClientNumber, T1.TransmittalDrawing_ModifiedDate, T1.TransmittalDrawing_Active, T1.TransmittalDrawing_CreatedBy, T1.TransmittalDrawing_CreatedDate, T1.TransmittalDrawing_UpdatedBy, T1.TransmittalDrawing_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS TransmittalDrawing_Id, 
            T.OrganisationsId AS TransmittalDrawing_OrganisationsId, 
            T.TransmittalId AS TransmittalDrawing_TransmittalId, 
            T.DocumentId AS TransmittalDrawing_DocumentId, 
            T.DocumentVersionId AS TransmittalDrawing_DocumentVersionId, 
            T.Description AS TransmittalDrawing_Description, 
            T.ClientNumber AS TransmittalDrawing_ClientNumber, 
            T.ModifiedDate AS TransmittalDrawing_ModifiedDate, 
            T.Active AS TransmittalDrawing_Active, 
            T.CreatedBy AS TransmittalDrawing_CreatedBy, 
            T.CreatedDate AS TransmittalDrawing_CreatedDate, 
            T.UpdatedBy AS TransmittalDrawing_UpdatedBy, 
            T.UpdatedDate AS TransmittalDrawing_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.TransmittalDrawings AS T
    ) AS T1");
        }
    }
}
