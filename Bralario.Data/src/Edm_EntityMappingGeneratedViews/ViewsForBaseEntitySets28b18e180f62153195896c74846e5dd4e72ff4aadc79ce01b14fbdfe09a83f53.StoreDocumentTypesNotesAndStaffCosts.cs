/*
 * Supplies Entity Framework 6 mapping views through eighteen static methods, GetView80 to
 * GetView97. Each method returns a DbMappingView whose Entity SQL builds one store-schema type
 * (CodeFirstDatabaseSchema) from the matching entity set of PracticeDbContext, column for column.
 * Every query has two layers. An inner SELECT reads each property of the set under an alias
 * prefixed with the type name and adds a constant True column. An outer SELECT VALUE then passes
 * those aliases to the store type's constructor. The methods take no input and share no state,
 * each call wraps a string literal in a new view object, and no query filters or joins, so each
 * row of a set yields one store row.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System.Data.Entity.Infrastructure.MappingViews;

    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
        /// <summary>
        /// Maps the DocumentExternalLinks set to the DocumentExternalLink store type with fourteen
        /// values: Id first, then the document, external and upload columns, with the four audit
        /// columns (CreatedBy, CreatedDate, UpdatedBy, UpdatedDate) last. Entity SQL type
        /// constructors take their arguments by position, so this order must follow the store
        /// type's member order. Adding a property means adding it to the inner SELECT and, at the
        /// matching position, to the constructor list.
        /// </summary>
        private static DbMappingView GetView80()
        {
            // The inner query renames each T.X to DocumentExternalLink_X, and the outer
            // constructor reaches those names through T1. A misspelt alias leaves the constructor
            // naming a column T1 does not have, and the query is rejected.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing DocumentExternalLink
        [CodeFirstDatabaseSchema.DocumentExternalLink](T1.DocumentExternalLink_Id, T1.DocumentExternalLink_OrganisationId, T1.DocumentExternalLink_DocumentId, T1.DocumentExternalLink_DocumentVersionId, T1.DocumentExternalLink_ExternalId, T1.DocumentExternalLink_ExternalProjectId, T1.DocumentExternalLink_ExternalRevisionNumber, T1.DocumentExternalLink_UploadId, T1.DocumentExternalLink_UploadStatus, T1.DocumentExternalLink_IsOldVersionAlert, T1.DocumentExternalLink_CreatedBy, T1.DocumentExternalLink_CreatedDate, T1.DocumentExternalLink_UpdatedBy, T1.DocumentExternalLink_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS DocumentExternalLink_Id, 
            T.OrganisationId AS DocumentExternalLink_OrganisationId, 
            T.DocumentId AS DocumentExternalLink_DocumentId, 
            T.DocumentVersionId AS DocumentExternalLink_DocumentVersionId, 
            T.ExternalId AS DocumentExternalLink_ExternalId, 
            T.ExternalProjectId AS DocumentExternalLink_ExternalProjectId, 
            T.ExternalRevisionNumber AS DocumentExternalLink_ExternalRevisionNumber, 
            T.UploadId AS DocumentExternalLink_UploadId, 
            T.UploadStatus AS DocumentExternalLink_UploadStatus, 
            T.IsOldVersionAlert AS DocumentExternalLink_IsOldVersionAlert, 
            T.CreatedBy AS DocumentExternalLink_CreatedBy, 
            T.CreatedDate AS DocumentExternalLink_CreatedDate, 
            T.UpdatedBy AS DocumentExternalLink_UpdatedBy, 
            T.UpdatedDate AS DocumentExternalLink_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.DocumentExternalLinks AS T
    ) AS T1");
        }

        /// <summary>
        /// DocumentFileType, DocumentScale, DocumentSize and DocumentType (GetView81 to GetView84)
        /// share one eight-value shape: Id, OrganisationId, Description, IsActive, then the four
        /// audit columns. Only the type name, the alias prefix and the source set differ between
        /// them.
        /// </summary>
        private static DbMappingView GetView81()
        {
            // The source is the DocumentFileTypes set. The name after PracticeDbContext must match
            // the context's entity set name exactly, or the view cannot be resolved.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing DocumentFileType
        [CodeFirstDatabaseSchema.DocumentFileType](T1.DocumentFileType_Id, T1.DocumentFileType_OrganisationId, T1.DocumentFileType_Description, T1.DocumentFileType_IsActive, T1.DocumentFileType_CreatedBy, T1.DocumentFileType_CreatedDate, T1.DocumentFileType_UpdatedBy, T1.DocumentFileType_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS DocumentFileType_Id, 
            T.OrganisationId AS DocumentFileType_OrganisationId, 
            T.Description AS DocumentFileType_Description, 
            T.IsActive AS DocumentFileType_IsActive, 
            T.CreatedBy AS DocumentFileType_CreatedBy, 
            T.CreatedDate AS DocumentFileType_CreatedDate, 
            T.UpdatedBy AS DocumentFileType_UpdatedBy, 
            T.UpdatedDate AS DocumentFileType_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.DocumentFileTypes AS T
    ) AS T1");
        }

        /// <summary>
        /// Same shape as GetView81, reading DocumentScales. A change to the shared columns must be
        /// repeated by hand in each of the four views of this shape, since nothing links their
        /// strings.
        /// </summary>
        private static DbMappingView GetView82()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing DocumentScale
        [CodeFirstDatabaseSchema.DocumentScale](T1.DocumentScale_Id, T1.DocumentScale_OrganisationId, T1.DocumentScale_Description, T1.DocumentScale_IsActive, T1.DocumentScale_CreatedBy, T1.DocumentScale_CreatedDate, T1.DocumentScale_UpdatedBy, T1.DocumentScale_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS DocumentScale_Id, 
            T.OrganisationId AS DocumentScale_OrganisationId, 
            T.Description AS DocumentScale_Description, 
            T.IsActive AS DocumentScale_IsActive, 
            T.CreatedBy AS DocumentScale_CreatedBy, 
            T.CreatedDate AS DocumentScale_CreatedDate, 
            T.UpdatedBy AS DocumentScale_UpdatedBy, 
            T.UpdatedDate AS DocumentScale_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.DocumentScales AS T
    ) AS T1");
        }

        /// <summary>
        /// Same eight-value shape, over DocumentSizes, building the DocumentSize store type.
        /// </summary>
        private static DbMappingView GetView83()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing DocumentSize
        [CodeFirstDatabaseSchema.DocumentSize](T1.DocumentSize_Id, T1.DocumentSize_OrganisationId, T1.DocumentSize_Description, T1.DocumentSize_IsActive, T1.DocumentSize_CreatedBy, T1.DocumentSize_CreatedDate, T1.DocumentSize_UpdatedBy, T1.DocumentSize_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS DocumentSize_Id, 
            T.OrganisationId AS DocumentSize_OrganisationId, 
            T.Description AS DocumentSize_Description, 
            T.IsActive AS DocumentSize_IsActive, 
            T.CreatedBy AS DocumentSize_CreatedBy, 
            T.CreatedDate AS DocumentSize_CreatedDate, 
            T.UpdatedBy AS DocumentSize_UpdatedBy, 
            T.UpdatedDate AS DocumentSize_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.DocumentSizes AS T
    ) AS T1");
        }

        /// <summary>
        /// Last of the four views of this shape, over DocumentTypes. The Description column sits
        /// third, between OrganisationId and IsActive, as in the other three.
        /// </summary>
        private static DbMappingView GetView84()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing DocumentType
        [CodeFirstDatabaseSchema.DocumentType](T1.DocumentType_Id, T1.DocumentType_OrganisationId, T1.DocumentType_Description, T1.DocumentType_IsActive, T1.DocumentType_CreatedBy, T1.DocumentType_CreatedDate, T1.DocumentType_UpdatedBy, T1.DocumentType_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS DocumentType_Id, 
            T.OrganisationId AS DocumentType_OrganisationId, 
            T.Description AS DocumentType_Description, 
            T.IsActive AS DocumentType_IsActive, 
            T.CreatedBy AS DocumentType_CreatedBy, 
            T.CreatedDate AS DocumentType_CreatedDate, 
            T.UpdatedBy AS DocumentType_UpdatedBy, 
            T.UpdatedDate AS DocumentType_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.DocumentTypes AS T
    ) AS T1");
        }

        /// <summary>
        /// Builds Folder from seventeen values. Here the audit columns sit in the middle, after
        /// SecurityLevelId, and the four Is…Folder flags come after them. The argument order
        /// therefore follows this store type's own members and not a template shared with the other
        /// views. Keep new columns in step with that order.
        /// </summary>
        private static DbMappingView GetView85()
        {
            // The column is OrganisationsId, not OrganisationId as in the other views, and the
            // source set is PracticeDbContext.Folder in the singular. Both must match the model's
            // names as they stand, so renaming either one to fit the pattern would break the view.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Folder
        [CodeFirstDatabaseSchema.Folder](T1.Folder_Id, T1.Folder_OrganisationsId, T1.Folder_ParentFolderId, T1.Folder_Name, T1.Folder_ProjectId, T1.Folder_ContactId, T1.Folder_StaffId, T1.Folder_SecurityStaffId, T1.Folder_SecurityLevelId, T1.Folder_CreatedBy, T1.Folder_CreatedDate, T1.Folder_UpdatedBy, T1.Folder_UpdatedDate, T1.Folder_IsInvoiceFolder, T1.Folder_IsPortalDocumentsFolder, T1.Folder_IsDefaultEmailFolder, T1.Folder_IsTransmittalsFolder)
    FROM (
        SELECT 
            T.Id AS Folder_Id, 
            T.OrganisationsId AS Folder_OrganisationsId, 
            T.ParentFolderId AS Folder_ParentFolderId, 
            T.Name AS Folder_Name, 
            T.ProjectId AS Folder_ProjectId, 
            T.ContactId AS Folder_ContactId, 
            T.StaffId AS Folder_StaffId, 
            T.SecurityStaffId AS Folder_SecurityStaffId, 
            T.SecurityLevelId AS Folder_SecurityLevelId, 
            T.CreatedBy AS Folder_CreatedBy, 
            T.CreatedDate AS Folder_CreatedDate, 
            T.UpdatedBy AS Folder_UpdatedBy, 
            T.UpdatedDate AS Folder_UpdatedDate, 
            T.IsInvoiceFolder AS Folder_IsInvoiceFolder, 
            T.IsPortalDocumentsFolder AS Folder_IsPortalDocumentsFolder, 
            T.IsDefaultEmailFolder AS Folder_IsDefaultEmailFolder, 
            T.IsTransmittalsFolder AS Folder_IsTransmittalsFolder, 
            True AS _from0
        FROM PracticeDbContext.Folder AS T
    ) AS T1");
        }

        /// <summary>
        /// Builds SecurityLevel from eleven values. IsAdmin and BaseAccessLevel come before
        /// IsActive, and PermissionsOverride comes last, after the audit columns. Its position in
        /// the constructor list must stay last to match the store type.
        /// </summary>
        private static DbMappingView GetView86()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing SecurityLevel
        [CodeFirstDatabaseSchema.SecurityLevel](T1.SecurityLevel_Id, T1.SecurityLevel_OrganisationId, T1.SecurityLevel_IsAdmin, T1.SecurityLevel_Name, T1.SecurityLevel_BaseAccessLevel, T1.SecurityLevel_IsActive, T1.SecurityLevel_CreatedBy, T1.SecurityLevel_CreatedDate, T1.SecurityLevel_UpdatedBy, T1.SecurityLevel_UpdatedDate, T1.SecurityLevel_PermissionsOverride)
    FROM (
        SELECT 
            T.Id AS SecurityLevel_Id, 
            T.OrganisationId AS SecurityLevel_OrganisationId, 
            T.IsAdmin AS SecurityLevel_IsAdmin, 
            T.Name AS SecurityLevel_Name, 
            T.BaseAccessLevel AS SecurityLevel_BaseAccessLevel, 
            T.IsActive AS SecurityLevel_IsActive, 
            T.CreatedBy AS SecurityLevel_CreatedBy, 
            T.CreatedDate AS SecurityLevel_CreatedDate, 
            T.UpdatedBy AS SecurityLevel_UpdatedBy, 
            T.UpdatedDate AS SecurityLevel_UpdatedDate, 
            T.PermissionsOverride AS SecurityLevel_PermissionsOverride, 
            True AS _from0
        FROM PracticeDbContext.SecurityLevels AS T
    ) AS T1");
        }

        /// <summary>
        /// Builds NoteComment from twelve values: identity and organisation, NoteId and ContactId,
        /// then UserEmail, UserFullName and Text. The audit columns follow, and IsActive comes
        /// after them, unlike the lookup views above, where IsActive precedes the audit columns.
        /// </summary>
        private static DbMappingView GetView87()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing NoteComment
        [CodeFirstDatabaseSchema.NoteComment](T1.NoteComment_Id, T1.NoteComment_OrganisationId, T1.NoteComment_NoteId, T1.NoteComment_ContactId, T1.NoteComment_UserEmail, T1.NoteComment_UserFullName, T1.NoteComment_Text, T1.NoteComment_CreatedBy, T1.NoteComment_CreatedDate, T1.NoteComment_UpdatedBy, T1.NoteComment_UpdatedDate, T1.NoteComment_IsActive)
    FROM (
        SELECT 
            T.Id AS NoteComment_Id, 
            T.OrganisationId AS NoteComment_OrganisationId, 
            T.NoteId AS NoteComment_NoteId, 
            T.ContactId AS NoteComment_ContactId, 
            T.UserEmail AS NoteComment_UserEmail, 
            T.UserFullName AS NoteComment_UserFullName, 
            T.Text AS NoteComment_Text, 
            T.CreatedBy AS NoteComment_CreatedBy, 
            T.CreatedDate AS NoteComment_CreatedDate, 
            T.UpdatedBy AS NoteComment_UpdatedBy, 
            T.UpdatedDate AS NoteComment_UpdatedDate, 
            T.IsActive AS NoteComment_IsActive, 
            True AS _from0
        FROM PracticeDbContext.NoteComments AS T
    ) AS T1");
        }

        /// <summary>
        /// Builds Note from sixteen values. Subject, Url and Text come first, then ContactId, the
        /// IsActive and IsPublic flags, the meeting and phone columns and NoteType, with the audit
        /// columns last.
        /// </summary>
        private static DbMappingView GetView88()
        {
            // Every property of the Notes set is projected unchanged. No conversion or default is
            // applied here, so null values in the set reach the store row as they are.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Note
        [CodeFirstDatabaseSchema.Note](T1.Note_Id, T1.Note_OrganisationId, T1.Note_Subject, T1.Note_Url, T1.Note_Text, T1.Note_ContactId, T1.Note_IsActive, T1.Note_IsPublic, T1.Note_MeetingPurpose, T1.Note_MeetingAgenda, T1.Note_PhoneNumber, T1.Note_NoteType, T1.Note_CreatedBy, T1.Note_CreatedDate, T1.Note_UpdatedBy, T1.Note_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS Note_Id, 
            T.OrganisationId AS Note_OrganisationId, 
            T.Subject AS Note_Subject, 
            T.Url AS Note_Url, 
            T.Text AS Note_Text, 
            T.ContactId AS Note_ContactId, 
            T.IsActive AS Note_IsActive, 
            T.IsPublic AS Note_IsPublic, 
            T.MeetingPurpose AS Note_MeetingPurpose, 
            T.MeetingAgenda AS Note_MeetingAgenda, 
            T.PhoneNumber AS Note_PhoneNumber, 
            T.NoteType AS Note_NoteType, 
            T.CreatedBy AS Note_CreatedBy, 
            T.CreatedDate AS Note_CreatedDate, 
            T.UpdatedBy AS Note_UpdatedBy, 
            T.UpdatedDate AS Note_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.Notes AS T
    ) AS T1");
        }

        /// <summary>
        /// Builds NoteDocument from twelve values, carrying both NoteId and NoteCommentId, then
        /// LatestVersion, Name, Extension and FileSize before the audit columns.
        /// </summary>
        private static DbMappingView GetView89()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing NoteDocument
        [CodeFirstDatabaseSchema.NoteDocument](T1.NoteDocument_Id, T1.NoteDocument_OrganisationId, T1.NoteDocument_NoteId, T1.NoteDocument_NoteCommentId, T1.NoteDocument_LatestVersion, T1.NoteDocument_Name, T1.NoteDocument_Extension, T1.NoteDocument_FileSize, T1.NoteDocument_CreatedBy, T1.NoteDocument_CreatedDate, T1.NoteDocument_UpdatedBy, T1.NoteDocument_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS NoteDocument_Id, 
            T.OrganisationId AS NoteDocument_OrganisationId, 
            T.NoteId AS NoteDocument_NoteId, 
            T.NoteCommentId AS NoteDocument_NoteCommentId, 
            T.LatestVersion AS NoteDocument_LatestVersion, 
            T.Name AS NoteDocument_Name, 
            T.Extension AS NoteDocument_Extension, 
            T.FileSize AS NoteDocument_FileSize, 
            T.CreatedBy AS NoteDocument_CreatedBy, 
            T.CreatedDate AS NoteDocument_CreatedDate, 
            T.UpdatedBy AS NoteDocument_UpdatedBy, 
            T.UpdatedDate AS NoteDocument_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.NoteDocuments AS T
    ) AS T1");
        }

        /// <summary>
        /// Builds NoteLike from nine values: Id, OrganisationId, NoteId, NoteCommentId and
        /// ContactId, then the four audit columns. It has no IsActive column, unlike NoteComment
        /// and NoteNotification.
        /// </summary>
        private static DbMappingView GetView90()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing NoteLike
        [CodeFirstDatabaseSchema.NoteLike](T1.NoteLike_Id, T1.NoteLike_OrganisationId, T1.NoteLike_NoteId, T1.NoteLike_NoteCommentId, T1.NoteLike_ContactId, T1.NoteLike_CreatedBy, T1.NoteLike_CreatedDate, T1.NoteLike_UpdatedBy, T1.NoteLike_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS NoteLike_Id, 
            T.OrganisationId AS NoteLike_OrganisationId, 
            T.NoteId AS NoteLike_NoteId, 
            T.NoteCommentId AS NoteLike_NoteCommentId, 
            T.ContactId AS NoteLike_ContactId, 
            T.CreatedBy AS NoteLike_CreatedBy, 
            T.CreatedDate AS NoteLike_CreatedDate, 
            T.UpdatedBy AS NoteLike_UpdatedBy, 
            T.UpdatedDate AS NoteLike_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.NoteLikes AS T
    ) AS T1");
        }

        /// <summary>
        /// Builds NoteLink, the widest of the note views with twenty-one values. After NoteId and
        /// IsPrimary come eight id columns (ProjectId through PortalId), then Follow, ChatId,
        /// ChatContactId, IsRead, ShareSetId and TransactionId, with the audit columns last. With
        /// this many positional arguments, a column inserted at the wrong place in the constructor
        /// list shifts every later value.
        /// </summary>
        private static DbMappingView GetView91()
        {
            // The alias list in the inner SELECT is in the same order as the constructor list.
            // That keeps the two easy to compare line by line, though only the constructor order
            // matters to the result.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing NoteLink
        [CodeFirstDatabaseSchema.NoteLink](T1.NoteLink_Id, T1.NoteLink_OrganisationId, T1.NoteLink_NoteId, T1.NoteLink_IsPrimary, T1.NoteLink_ProjectId, T1.NoteLink_StageId, T1.NoteLink_TaskId, T1.NoteLink_ContactId, T1.NoteLink_InvoiceId, T1.NoteLink_StaffId, T1.NoteLink_PortalId, T1.NoteLink_Follow, T1.NoteLink_ChatId, T1.NoteLink_ChatContactId, T1.NoteLink_IsRead, T1.NoteLink_ShareSetId, T1.NoteLink_TransactionId, T1.NoteLink_CreatedBy, T1.NoteLink_CreatedDate, T1.NoteLink_UpdatedBy, T1.NoteLink_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS NoteLink_Id, 
            T.OrganisationId AS NoteLink_OrganisationId, 
            T.NoteId AS NoteLink_NoteId, 
            T.IsPrimary AS NoteLink_IsPrimary, 
            T.ProjectId AS NoteLink_ProjectId, 
            T.StageId AS NoteLink_StageId, 
            T.TaskId AS NoteLink_TaskId, 
            T.ContactId AS NoteLink_ContactId, 
            T.InvoiceId AS NoteLink_InvoiceId, 
            T.StaffId AS NoteLink_StaffId, 
            T.PortalId AS NoteLink_PortalId, 
            T.Follow AS NoteLink_Follow, 
            T.ChatId AS NoteLink_ChatId, 
            T.ChatContactId AS NoteLink_ChatContactId, 
            T.IsRead AS NoteLink_IsRead, 
            T.ShareSetId AS NoteLink_ShareSetId, 
            T.TransactionId AS NoteLink_TransactionId, 
            T.CreatedBy AS NoteLink_CreatedBy, 
            T.CreatedDate AS NoteLink_CreatedDate, 
            T.UpdatedBy AS NoteLink_UpdatedBy, 
            T.UpdatedDate AS NoteLink_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.NoteLinks AS T
    ) AS T1");
        }

        /// <summary>
        /// Builds NoteNotification from nine values: Id, OrganisationId, NoteId, ContactId and
        /// IsActive, followed by the audit columns.
        /// </summary>
        private static DbMappingView GetView92()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing NoteNotification
        [CodeFirstDatabaseSchema.NoteNotification](T1.NoteNotification_Id, T1.NoteNotification_OrganisationId, T1.NoteNotification_NoteId, T1.NoteNotification_ContactId, T1.NoteNotification_IsActive, T1.NoteNotification_CreatedBy, T1.NoteNotification_CreatedDate, T1.NoteNotification_UpdatedBy, T1.NoteNotification_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS NoteNotification_Id, 
            T.OrganisationId AS NoteNotification_OrganisationId, 
            T.NoteId AS NoteNotification_NoteId, 
            T.ContactId AS NoteNotification_ContactId, 
            T.IsActive AS NoteNotification_IsActive, 
            T.CreatedBy AS NoteNotification_CreatedBy, 
            T.CreatedDate AS NoteNotification_CreatedDate, 
            T.UpdatedBy AS NoteNotification_UpdatedBy, 
            T.UpdatedDate AS NoteNotification_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.NoteNotifications AS T
    ) AS T1");
        }

        /// <summary>
        /// Builds Reminder from fifteen values. Date, Text and Notified come first, then StaffId,
        /// NoteId, ContactId, ProjectId and InvoiceId, then IsActive and the audit columns.
        /// </summary>
        private static DbMappingView GetView93()
        {
            // T.Date is read without brackets, while StaffCost needs them for End. Any property
            // whose name Entity SQL treats as reserved must be written as T.[Name] in the inner
            // SELECT.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Reminder
        [CodeFirstDatabaseSchema.Reminder](T1.Reminder_Id, T1.Reminder_OrganisationId, T1.Reminder_Date, T1.Reminder_Text, T1.Reminder_Notified, T1.Reminder_StaffId, T1.Reminder_NoteId, T1.Reminder_ContactId, T1.Reminder_ProjectId, T1.Reminder_InvoiceId, T1.Reminder_IsActive, T1.Reminder_CreatedBy, T1.Reminder_CreatedDate, T1.Reminder_UpdatedBy, T1.Reminder_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS Reminder_Id, 
            T.OrganisationId AS Reminder_OrganisationId, 
            T.Date AS Reminder_Date, 
            T.Text AS Reminder_Text, 
            T.Notified AS Reminder_Notified, 
            T.StaffId AS Reminder_StaffId, 
            T.NoteId AS Reminder_NoteId, 
            T.ContactId AS Reminder_ContactId, 
            T.ProjectId AS Reminder_ProjectId, 
            T.InvoiceId AS Reminder_InvoiceId, 
            T.IsActive AS Reminder_IsActive, 
            T.CreatedBy AS Reminder_CreatedBy, 
            T.CreatedDate AS Reminder_CreatedDate, 
            T.UpdatedBy AS Reminder_UpdatedBy, 
            T.UpdatedDate AS Reminder_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.Reminders AS T
    ) AS T1");
        }

        /// <summary>
        /// Builds Salutation from eight values. It has the same layout as the document lookup
        /// views, except that the text column is Name rather than Description.
        /// </summary>
        private static DbMappingView GetView94()
        {
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Salutation
        [CodeFirstDatabaseSchema.Salutation](T1.Salutation_Id, T1.Salutation_OrganisationId, T1.Salutation_Name, T1.Salutation_IsActive, T1.Salutation_CreatedBy, T1.Salutation_CreatedDate, T1.Salutation_UpdatedBy, T1.Salutation_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS Salutation_Id, 
            T.OrganisationId AS Salutation_OrganisationId, 
            T.Name AS Salutation_Name, 
            T.IsActive AS Salutation_IsActive, 
            T.CreatedBy AS Salutation_CreatedBy, 
            T.CreatedDate AS Salutation_CreatedDate, 
            T.UpdatedBy AS Salutation_UpdatedBy, 
            T.UpdatedDate AS Salutation_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.Salutations AS T
    ) AS T1");
        }

        /// <summary>
        /// Builds StaffCost, the widest view here with twenty-five values. After ContactId and
        /// StaffTypeId come Start and End, CalculateBy, then the annual package, base, hourly-cost,
        /// extras, super, insurance, hours, availability, utilisation and cost columns, with
        /// OverheadAdjustment last before the audit columns. Each value passes through unchanged,
        /// so no figure is computed in this view.
        /// </summary>
        private static DbMappingView GetView95()
        {
            // The inner SELECT reads T.[End] in brackets because END is a keyword in Entity SQL;
            // without them the query does not parse. The alias StaffCost_End needs no brackets,
            // and the constructor refers to it as T1.StaffCost_End.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing StaffCost
        [CodeFirstDatabaseSchema.StaffCost](T1.StaffCost_Id, T1.StaffCost_OrganisationId, T1.StaffCost_ContactId, T1.StaffCost_StaffTypeId, T1.StaffCost_Start, T1.StaffCost_End, T1.StaffCost_CalculateBy, T1.StaffCost_AnnualPackage, T1.StaffCost_AnnualBase, T1.StaffCost_CostPerHour, T1.StaffCost_AnnualExtras, T1.StaffCost_SuperRate, T1.StaffCost_SuperTotal, T1.StaffCost_InsuranceRate, T1.StaffCost_InsuranceTotal, T1.StaffCost_AnnualHours, T1.StaffCost_Availability, T1.StaffCost_Utilisation, T1.StaffCost_Cost, T1.StaffCost_SetCost, T1.StaffCost_OverheadAdjustment, T1.StaffCost_CreatedBy, T1.StaffCost_CreatedDate, T1.StaffCost_UpdatedBy, T1.StaffCost_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS StaffCost_Id, 
            T.OrganisationId AS StaffCost_OrganisationId, 
            T.ContactId AS StaffCost_ContactId, 
            T.StaffTypeId AS StaffCost_StaffTypeId, 
            T.Start AS StaffCost_Start, 
            T.[End] AS StaffCost_End, 
            T.CalculateBy AS StaffCost_CalculateBy, 
            T.AnnualPackage AS StaffCost_AnnualPackage, 
            T.AnnualBase AS StaffCost_AnnualBase, 
            T.CostPerHour AS StaffCost_CostPerHour, 
            T.AnnualExtras AS StaffCost_AnnualExtras, 
            T.SuperRate AS StaffCost_SuperRate, 
            T.SuperTotal AS StaffCost_SuperTotal, 
            T.InsuranceRate AS StaffCost_InsuranceRate, 
            T.InsuranceTotal AS StaffCost_InsuranceTotal, 
            T.AnnualHours AS StaffCost_AnnualHours, 
            T.Availability AS StaffCost_Availability, 
            T.Utilisation AS StaffCost_Utilisation, 
            T.Cost AS StaffCost_Cost, 
            T.SetCost AS StaffCost_SetCost, 
            T.OverheadAdjustment AS StaffCost_OverheadAdjustment, 
            T.CreatedBy AS StaffCost_CreatedBy, 
            T.CreatedDate AS StaffCost_CreatedDate, 
            T.UpdatedBy AS StaffCost_UpdatedBy, 
            T.UpdatedDate AS StaffCost_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.StaffCosts AS T
    ) AS T1");
        }

        /// <summary>
        /// Builds StaffOffice from only five values and has no audit columns. OrganisationId comes
        /// after ContactId and OfficeId instead of second as elsewhere. The constructor list must
        /// keep that order because the arguments bind by position.
        /// </summary>
        private static DbMappingView GetView96()
        {
            // The inner SELECT lists the columns in the same order as the constructor. IsDefault
            // is the last argument.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing StaffOffice
        [CodeFirstDatabaseSchema.StaffOffice](T1.StaffOffice_Id, T1.StaffOffice_ContactId, T1.StaffOffice_OfficeId, T1.StaffOffice_OrganisationId, T1.StaffOffice_IsDefault)
    FROM (
        SELECT 
            T.Id AS StaffOffice_Id, 
            T.ContactId AS StaffOffice_ContactId, 
            T.OfficeId AS StaffOffice_OfficeId, 
            T.OrganisationId AS StaffOffice_OrganisationId, 
            T.IsDefault AS StaffOffice_IsDefault, 
            True AS _from0
        FROM PracticeDbContext.StaffOffices AS T
    ) AS T1");
        }

        /// <summary>
        /// Builds StaffOvertime from nine values: Id, OrganisationId, ContactId, OvertimeId and
        /// IsDefault, then the four audit columns. Unlike StaffOffice, it places OrganisationId
        /// second and includes the audit columns.
        /// </summary>
        private static DbMappingView GetView97()
        {
            // As in every view here, the inner query reads the whole StaffOvertimes set with no
            // WHERE clause. Each row becomes one StaffOvertime store value.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing StaffOvertime
        [CodeFirstDatabaseSchema.StaffOvertime](T1.StaffOvertime_Id, T1.StaffOvertime_OrganisationId, T1.StaffOvertime_ContactId, T1.StaffOvertime_OvertimeId, T1.StaffOvertime_IsDefault, T1.StaffOvertime_CreatedBy, T1.StaffOvertime_CreatedDate, T1.StaffOvertime_UpdatedBy, T1.StaffOvertime_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS StaffOvertime_Id, 
            T.OrganisationId AS StaffOvertime_OrganisationId, 
            T.ContactId AS StaffOvertime_ContactId, 
            T.OvertimeId AS StaffOvertime_OvertimeId, 
            T.IsDefault AS StaffOvertime_IsDefault, 
            T.CreatedBy AS StaffOvertime_CreatedBy, 
            T.CreatedDate AS StaffOvertime_CreatedDate, 
            T.UpdatedBy AS StaffOvertime_UpdatedBy, 
            T.UpdatedDate AS StaffOvertime_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.StaffOvertimes AS T
    ) AS T1");
        }
    }
}
