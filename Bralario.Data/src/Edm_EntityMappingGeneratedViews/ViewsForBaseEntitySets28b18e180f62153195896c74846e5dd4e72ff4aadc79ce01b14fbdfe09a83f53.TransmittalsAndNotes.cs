/*
 * Supplies Entity Framework with prebuilt query views for a group of transmittal, document,
 * folder, security-level and note entity sets, so that each set's mapping from store table to
 * entity type is read from an Entity SQL string rather than worked out from the model. Every
 * method here is private and static and returns a new DbMappingView whose text reads one
 * CodeFirstDatabase table, with no join or filter. An inner SELECT renames each store column with
 * the entity name as a prefix, and an outer SELECT VALUE passes those aliases by position to the
 * entity type's constructor. The methods share no state and can run in any order, and each call
 * builds a fresh view object.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System.Data.Entity;
    using System.Data.Entity.Core.Mapping;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Infrastructure.MappingViews;
    
    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
        /// <summary>
        /// Reads every row of CodeFirstDatabase.Transmittal and yields one Transmittal per row,
        /// with 23 constructor arguments taken from the 23 prefixed aliases of the inner query.
        /// Adding a column takes three matching edits: a T.Column AS Transmittal_Column line, a
        /// T1.Transmittal_Column argument at the right position, and the matching property on the
        /// entity type. Because the query is a string, a mistake in any of these shows up only when
        /// Entity Framework parses the view at run time, not when this code compiles.
        /// </summary>
        private static DbMappingView GetView237()
        {
            // The arguments to the [Bralario.Data.Concrete.Transmittal] constructor are
            // positional, so their order must follow the property order Entity Framework holds for
            // the type, not the column order of the table. Swapping two arguments of the same
            // store type, such as SentDate and CreatedDate or ZipDocumentId and PdfDocumentId,
            // still parses but silently loads each value into the other property. The inner _from0
            // column is always True and is not passed to the constructor, so it has no effect on
            // the result. It stays so the shape matches the rest of the set.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Transmittals
        [Bralario.Data.Concrete.Transmittal](T1.Transmittal_Id, T1.Transmittal_OrganisationId, T1.Transmittal_ProjectId, T1.Transmittal_ContactId, T1.Transmittal_FeedItemId, T1.Transmittal_Date, T1.Transmittal_StatusId, T1.Transmittal_Number, T1.Transmittal_DisplayNumber, T1.Transmittal_TransmittalReasonId, T1.Transmittal_IsActive, T1.Transmittal_Description, T1.Transmittal_SentDate, T1.Transmittal_ExternalName, T1.Transmittal_CreatedBy, T1.Transmittal_CreatedDate, T1.Transmittal_UpdatedBy, T1.Transmittal_UpdatedDate, T1.Transmittal_ZipStatus, T1.Transmittal_ZipDocumentId, T1.Transmittal_DocumentId, T1.Transmittal_PdfDocumentId, T1.Transmittal_IsMigrated)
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
        FROM CodeFirstDatabase.Transmittal AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for TransmittalDeliveryMethod, with 8 columns in and 8 constructor
        /// arguments out. Its label after -- is singular, unlike the plural labels of the other
        /// views, but in Entity SQL that text is a comment, so it has no effect on the result.
        /// </summary>
        private static DbMappingView GetView238()
        {
            // TransmittalId comes through as a plain scalar. The query has no join to the
            // Transmittal table, so it neither checks that the transmittal exists nor drops rows
            // whose TransmittalId matches nothing. Method sits between TransmittalId and CreatedBy
            // in the argument list, matching its place in the inner SELECT.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing TransmittalDeliveryMethod
        [Bralario.Data.Concrete.TransmittalDeliveryMethod](T1.TransmittalDeliveryMethod_Id, T1.TransmittalDeliveryMethod_OrganisationId, T1.TransmittalDeliveryMethod_TransmittalId, T1.TransmittalDeliveryMethod_Method, T1.TransmittalDeliveryMethod_CreatedBy, T1.TransmittalDeliveryMethod_CreatedDate, T1.TransmittalDeliveryMethod_UpdatedBy, T1.TransmittalDeliveryMethod_UpdatedDate)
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
        FROM CodeFirstDatabase.TransmittalDeliveryMethod AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for TransmittalReason with 9 arguments: Id, OrganisationId, Code,
        /// Description and IsActive, followed by the four audit columns CreatedBy, CreatedDate,
        /// UpdatedBy and UpdatedDate.
        /// </summary>
        private static DbMappingView GetView239()
        {
            // No WHERE clause tests IsActive or OrganisationId, so this view returns inactive
            // reasons and reasons of every organisation alike as entities.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing TransmittalReasons
        [Bralario.Data.Concrete.TransmittalReason](T1.TransmittalReason_Id, T1.TransmittalReason_OrganisationId, T1.TransmittalReason_Code, T1.TransmittalReason_Description, T1.TransmittalReason_IsActive, T1.TransmittalReason_CreatedBy, T1.TransmittalReason_CreatedDate, T1.TransmittalReason_UpdatedBy, T1.TransmittalReason_UpdatedDate)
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
        FROM CodeFirstDatabase.TransmittalReason AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for DocumentEmailAddress. Unlike its neighbours, it has no CreatedBy,
        /// CreatedDate, UpdatedBy or UpdatedDate columns, so its constructor takes only 7
        /// arguments.
        /// </summary>
        private static DbMappingView GetView240()
        {
            // Links to a document version only through DocumentVersionId. Unlike
            // TransmittalDrawing and DocumentExternalLink, the row has no DocumentId column to
            // pass.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing DocumentEmailAddresses
        [Bralario.Data.Concrete.DocumentEmailAddress](T1.DocumentEmailAddress_Id, T1.DocumentEmailAddress_OrganisationId, T1.DocumentEmailAddress_DocumentVersionId, T1.DocumentEmailAddress_ToAddress, T1.DocumentEmailAddress_CCAddress, T1.DocumentEmailAddress_Email, T1.DocumentEmailAddress_DisplayName)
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
        FROM CodeFirstDatabase.DocumentEmailAddress AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for TransmittalDrawing with 13 arguments. The organisation column is
        /// spelled OrganisationsId and the flag is Active rather than IsActive. The inner SELECT
        /// must use these exact names, because each T.X reference is resolved against the columns
        /// of CodeFirstDatabase.TransmittalDrawing.
        /// </summary>
        private static DbMappingView GetView241()
        {
            // TransmittalId, DocumentId and DocumentVersionId are passed side by side as scalars,
            // and none of them is joined, so the view does not check that the referenced rows
            // exist. ModifiedDate is a separate argument from UpdatedDate: it comes before Active,
            // while UpdatedDate is last.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing TransmittalDrawings
        [Bralario.Data.Concrete.TransmittalDrawing](T1.TransmittalDrawing_Id, T1.TransmittalDrawing_OrganisationsId, T1.TransmittalDrawing_TransmittalId, T1.TransmittalDrawing_DocumentId, T1.TransmittalDrawing_DocumentVersionId, T1.TransmittalDrawing_Description, T1.TransmittalDrawing_ClientNumber, T1.TransmittalDrawing_ModifiedDate, T1.TransmittalDrawing_Active, T1.TransmittalDrawing_CreatedBy, T1.TransmittalDrawing_CreatedDate, T1.TransmittalDrawing_UpdatedBy, T1.TransmittalDrawing_UpdatedDate)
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
        FROM CodeFirstDatabase.TransmittalDrawing AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for DocumentExternalLink with 14 arguments. The three External* columns,
        /// followed by UploadId, UploadStatus and IsOldVersionAlert, sit between DocumentVersionId
        /// and the audit columns, and the constructor expects them in exactly that order.
        /// </summary>
        private static DbMappingView GetView242()
        {
            // Every row of CodeFirstDatabase.DocumentExternalLink becomes one entity. With no
            // filter or grouping, several rows that share a DocumentVersionId yield several
            // entities, one per Id.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing DocumentExternalLinks
        [Bralario.Data.Concrete.DocumentExternalLink](T1.DocumentExternalLink_Id, T1.DocumentExternalLink_OrganisationId, T1.DocumentExternalLink_DocumentId, T1.DocumentExternalLink_DocumentVersionId, T1.DocumentExternalLink_ExternalId, T1.DocumentExternalLink_ExternalProjectId, T1.DocumentExternalLink_ExternalRevisionNumber, T1.DocumentExternalLink_UploadId, T1.DocumentExternalLink_UploadStatus, T1.DocumentExternalLink_IsOldVersionAlert, T1.DocumentExternalLink_CreatedBy, T1.DocumentExternalLink_CreatedDate, T1.DocumentExternalLink_UpdatedBy, T1.DocumentExternalLink_UpdatedDate)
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
        FROM CodeFirstDatabase.DocumentExternalLink AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for DocumentFileType. This view and the next three, for DocumentScale,
        /// DocumentSize and DocumentType, share one 8-argument shape: Id, OrganisationId,
        /// Description and IsActive, then the four audit columns.
        /// </summary>
        private static DbMappingView GetView243()
        {
            // When copying one of these four views to make another, three names must change
            // together: the entity type in brackets, every alias prefix, and the table after FROM.
            // A FROM name left unchanged would load one lookup table's rows as another type.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing DocumentFileTypes
        [Bralario.Data.Concrete.DocumentFileType](T1.DocumentFileType_Id, T1.DocumentFileType_OrganisationId, T1.DocumentFileType_Description, T1.DocumentFileType_IsActive, T1.DocumentFileType_CreatedBy, T1.DocumentFileType_CreatedDate, T1.DocumentFileType_UpdatedBy, T1.DocumentFileType_UpdatedDate)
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
        FROM CodeFirstDatabase.DocumentFileType AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for DocumentScale, with the same 8 columns in the same order as
        /// DocumentFileType but read from CodeFirstDatabase.DocumentScale.
        /// </summary>
        private static DbMappingView GetView244()
        {
            // The DocumentScale_ prefix only has to match between the inner SELECT and the
            // constructor arguments. A typo in just one of the two places makes the outer query
            // refer to an alias that the inner query never defines, and parsing fails.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing DocumentScales
        [Bralario.Data.Concrete.DocumentScale](T1.DocumentScale_Id, T1.DocumentScale_OrganisationId, T1.DocumentScale_Description, T1.DocumentScale_IsActive, T1.DocumentScale_CreatedBy, T1.DocumentScale_CreatedDate, T1.DocumentScale_UpdatedBy, T1.DocumentScale_UpdatedDate)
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
        FROM CodeFirstDatabase.DocumentScale AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for DocumentSize with 8 arguments, yielding one entity per row of
        /// CodeFirstDatabase.DocumentSize.
        /// </summary>
        private static DbMappingView GetView245()
        {
            // As in the other lookup views, IsActive is passed through unchanged, and rows where
            // it is false are still returned because nothing here filters on it.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing DocumentSizes
        [Bralario.Data.Concrete.DocumentSize](T1.DocumentSize_Id, T1.DocumentSize_OrganisationId, T1.DocumentSize_Description, T1.DocumentSize_IsActive, T1.DocumentSize_CreatedBy, T1.DocumentSize_CreatedDate, T1.DocumentSize_UpdatedBy, T1.DocumentSize_UpdatedDate)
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
        FROM CodeFirstDatabase.DocumentSize AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for DocumentType, the last of the four 8-column lookup views.
        /// </summary>
        private static DbMappingView GetView246()
        {
            // Each of the eight T1 aliases passed here is used exactly once in the constructor
            // call. An alias that is defined but not passed is simply ignored, while an argument
            // that names an undefined alias fails when the Entity SQL is parsed.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing DocumentTypes
        [Bralario.Data.Concrete.DocumentType](T1.DocumentType_Id, T1.DocumentType_OrganisationId, T1.DocumentType_Description, T1.DocumentType_IsActive, T1.DocumentType_CreatedBy, T1.DocumentType_CreatedDate, T1.DocumentType_UpdatedBy, T1.DocumentType_UpdatedDate)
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
        FROM CodeFirstDatabase.DocumentType AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for Folder with 17 arguments. Like TransmittalDrawing, it uses
        /// OrganisationsId. ParentFolderId is passed as a plain scalar with no self-join, so
        /// however rows refer to one another, each row loads as one flat entity.
        /// </summary>
        private static DbMappingView GetView247()
        {
            // Here the four audit columns come before the four Is...Folder flags instead of at the
            // end, as in most views in this class. As a result, the last four constructor
            // arguments are the flags, ending with IsTransmittalsFolder, and not UpdatedDate.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Folder
        [Bralario.Data.Concrete.Folder](T1.Folder_Id, T1.Folder_OrganisationsId, T1.Folder_ParentFolderId, T1.Folder_Name, T1.Folder_ProjectId, T1.Folder_ContactId, T1.Folder_StaffId, T1.Folder_SecurityStaffId, T1.Folder_SecurityLevelId, T1.Folder_CreatedBy, T1.Folder_CreatedDate, T1.Folder_UpdatedBy, T1.Folder_UpdatedDate, T1.Folder_IsInvoiceFolder, T1.Folder_IsPortalDocumentsFolder, T1.Folder_IsDefaultEmailFolder, T1.Folder_IsTransmittalsFolder)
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
        FROM CodeFirstDatabase.Folder AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for SecurityLevel with 11 arguments. PermissionsOverride follows
        /// UpdatedDate, so it is the last argument, coming after the audit columns.
        /// </summary>
        private static DbMappingView GetView248()
        {
            // IsAdmin, Name, BaseAccessLevel and PermissionsOverride are copied exactly as stored.
            // The view derives no access rule from them, so any precedence among IsAdmin,
            // BaseAccessLevel and PermissionsOverride is not decided here.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing SecurityLevels
        [Bralario.Data.Concrete.SecurityLevel](T1.SecurityLevel_Id, T1.SecurityLevel_OrganisationId, T1.SecurityLevel_IsAdmin, T1.SecurityLevel_Name, T1.SecurityLevel_BaseAccessLevel, T1.SecurityLevel_IsActive, T1.SecurityLevel_CreatedBy, T1.SecurityLevel_CreatedDate, T1.SecurityLevel_UpdatedBy, T1.SecurityLevel_UpdatedDate, T1.SecurityLevel_PermissionsOverride)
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
        FROM CodeFirstDatabase.SecurityLevel AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for NoteComment with 12 arguments. IsActive is last, after the audit
        /// columns, whereas in Note and NoteNotification it comes earlier.
        /// </summary>
        private static DbMappingView GetView249()
        {
            // UserEmail and UserFullName are stored on the comment row next to ContactId. The view
            // returns them as written rather than looking them up, so a comment keeps whatever
            // values were saved with it.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing NoteComments
        [Bralario.Data.Concrete.NoteComment](T1.NoteComment_Id, T1.NoteComment_OrganisationId, T1.NoteComment_NoteId, T1.NoteComment_ContactId, T1.NoteComment_UserEmail, T1.NoteComment_UserFullName, T1.NoteComment_Text, T1.NoteComment_CreatedBy, T1.NoteComment_CreatedDate, T1.NoteComment_UpdatedBy, T1.NoteComment_UpdatedDate, T1.NoteComment_IsActive)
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
        FROM CodeFirstDatabase.NoteComment AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for Note with 16 arguments. The meeting and phone fields sit alongside
        /// Subject, Url and Text in one table, and NoteType is an ordinary column. There is no type
        /// test choosing a subtype, so every row maps to the same Note type.
        /// </summary>
        private static DbMappingView GetView250()
        {
            // The Note row has no ProjectId, TaskId or similar link columns. Those columns appear
            // on NoteLink, whose view reads a separate table, so loading a Note through this view
            // brings in none of them.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Notes
        [Bralario.Data.Concrete.Note](T1.Note_Id, T1.Note_OrganisationId, T1.Note_Subject, T1.Note_Url, T1.Note_Text, T1.Note_ContactId, T1.Note_IsActive, T1.Note_IsPublic, T1.Note_MeetingPurpose, T1.Note_MeetingAgenda, T1.Note_PhoneNumber, T1.Note_NoteType, T1.Note_CreatedBy, T1.Note_CreatedDate, T1.Note_UpdatedBy, T1.Note_UpdatedDate)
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
        FROM CodeFirstDatabase.Note AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for NoteDocument with 12 arguments: NoteId and NoteCommentId, then
        /// LatestVersion, Name, Extension and FileSize, ahead of the audit columns.
        /// </summary>
        private static DbMappingView GetView251()
        {
            // FileSize and LatestVersion are passed through untouched. The view does not compute
            // them from any other table, so they are only as current as the stored row.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing NoteDocuments
        [Bralario.Data.Concrete.NoteDocument](T1.NoteDocument_Id, T1.NoteDocument_OrganisationId, T1.NoteDocument_NoteId, T1.NoteDocument_NoteCommentId, T1.NoteDocument_LatestVersion, T1.NoteDocument_Name, T1.NoteDocument_Extension, T1.NoteDocument_FileSize, T1.NoteDocument_CreatedBy, T1.NoteDocument_CreatedDate, T1.NoteDocument_UpdatedBy, T1.NoteDocument_UpdatedDate)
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
        FROM CodeFirstDatabase.NoteDocument AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for NoteLike with 9 arguments, carrying NoteId, NoteCommentId and
        /// ContactId side by side.
        /// </summary>
        private static DbMappingView GetView252()
        {
            // Nothing here removes duplicates: two NoteLike rows with the same NoteId and
            // ContactId yield two entities, told apart only by Id.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing NoteLikes
        [Bralario.Data.Concrete.NoteLike](T1.NoteLike_Id, T1.NoteLike_OrganisationId, T1.NoteLike_NoteId, T1.NoteLike_NoteCommentId, T1.NoteLike_ContactId, T1.NoteLike_CreatedBy, T1.NoteLike_CreatedDate, T1.NoteLike_UpdatedBy, T1.NoteLike_UpdatedDate)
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
        FROM CodeFirstDatabase.NoteLike AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for NoteLink, the widest of the note views at 21 arguments. The Id
        /// columns from ProjectId through TransactionId are each a separate argument in one fixed
        /// sequence. The flags IsPrimary, Follow and IsRead are placed among them rather than
        /// grouped together.
        /// </summary>
        private static DbMappingView GetView253()
        {
            // To check an edit, pair the 21 aliases of the inner SELECT with the 21 arguments by
            // position. For example, the sixteenth of each must be ShareSetId and the seventeenth
            // TransactionId, with the four audit columns last.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing NoteLinks
        [Bralario.Data.Concrete.NoteLink](T1.NoteLink_Id, T1.NoteLink_OrganisationId, T1.NoteLink_NoteId, T1.NoteLink_IsPrimary, T1.NoteLink_ProjectId, T1.NoteLink_StageId, T1.NoteLink_TaskId, T1.NoteLink_ContactId, T1.NoteLink_InvoiceId, T1.NoteLink_StaffId, T1.NoteLink_PortalId, T1.NoteLink_Follow, T1.NoteLink_ChatId, T1.NoteLink_ChatContactId, T1.NoteLink_IsRead, T1.NoteLink_ShareSetId, T1.NoteLink_TransactionId, T1.NoteLink_CreatedBy, T1.NoteLink_CreatedDate, T1.NoteLink_UpdatedBy, T1.NoteLink_UpdatedDate)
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
        FROM CodeFirstDatabase.NoteLink AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for NoteNotification with 9 arguments: Id, OrganisationId, NoteId,
        /// ContactId and IsActive, followed by the audit columns.
        /// </summary>
        private static DbMappingView GetView254()
        {
            // As with the other views, every row of CodeFirstDatabase.NoteNotification becomes an
            // entity whatever its IsActive value, because this view neither filters nor sorts.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing NoteNotifications
        [Bralario.Data.Concrete.NoteNotification](T1.NoteNotification_Id, T1.NoteNotification_OrganisationId, T1.NoteNotification_NoteId, T1.NoteNotification_ContactId, T1.NoteNotification_IsActive, T1.NoteNotification_CreatedBy, T1.NoteNotification_CreatedDate, T1.NoteNotification_UpdatedBy, T1.NoteNotification_UpdatedDate)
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
        FROM CodeFirstDatabase.NoteNotification AS T
    ) AS T1");
        }
    }
}
