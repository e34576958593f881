/*
 * Supplies fixed Entity SQL views that tell Entity Framework 6 how to read document, share,
 * comment, version, download and feed entities from the tables of CodeFirstDatabase. Each private
 * static method builds a new DbMappingView from a constant query string, so the methods share no
 * state and can be called in any order. Most views copy one table into one entity type, column by
 * column. The DocumentVersion view also attaches a link to a DocumentComment, and a separate view
 * builds that same link as association instances, so the two must stay consistent.
 */
namespace Edm_EntityMappingGeneratedViews
{
    
    
    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : System.Data.Entity.Infrastructure.MappingViews.DbMappingViewCache
    {
        
        /// <summary>
        /// Query view for the DocumentShares set: every DocumentShare row becomes one DocumentShare
        /// entity, with no WHERE clause, so rows whose Active flag is false are still returned and
        /// any filtering on it must happen in the caller's query.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView174()
        {
            // The inner SELECT renames each column with a DocumentShare_ prefix, and SELECT VALUE
            // passes those values by position to the entity type constructor. The argument order
            // must therefore match the order of the entity's properties in the model. Adding,
            // removing or reordering a property without changing this list breaks the view.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing DocumentShares
        [Bralario.Data.Concrete.DocumentShare](T1.DocumentShare_Id, T1.DocumentShare_OrganisationId, T1.DocumentShare_SharedBy, T1.DocumentShare_SharedOn, T1.DocumentShare_Title, T1.DocumentShare_SetKey, T1.DocumentShare_Comment, T1.DocumentShare_LastDownloadedVersion, T1.DocumentShare_LastDownloaded, T1.DocumentShare_DocumentId, T1.DocumentShare_ContactId, T1.DocumentShare_IsDownloaded, T1.DocumentShare_Active, T1.DocumentShare_CreatedBy, T1.DocumentShare_CreatedDate, T1.DocumentShare_UpdatedBy, T1.DocumentShare_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS DocumentShare_Id, 
            T.OrganisationId AS DocumentShare_OrganisationId, 
            T.SharedBy AS DocumentShare_SharedBy, 
            T.SharedOn AS DocumentShare_SharedOn, 
            T.Title AS DocumentShare_Title, 
            T.SetKey AS DocumentShare_SetKey, 
            T.Comment AS DocumentShare_Comment, 
            T.LastDownloadedVersion AS DocumentShare_LastDownloadedVersion, 
            T.LastDownloaded AS DocumentShare_LastDownloaded, 
            T.DocumentId AS DocumentShare_DocumentId, 
            T.ContactId AS DocumentShare_ContactId, 
            T.IsDownloaded AS DocumentShare_IsDownloaded, 
            T.Active AS DocumentShare_Active, 
            T.CreatedBy AS DocumentShare_CreatedBy, 
            T.CreatedDate AS DocumentShare_CreatedDate, 
            T.UpdatedBy AS DocumentShare_UpdatedBy, 
            T.UpdatedDate AS DocumentShare_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.DocumentShare AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Query view for the Documents set, mapping each Document row to one Document entity.
        /// ContactId, ProjectId, StaffId, StageId, TaskId, FolderId and the type, size, scale and
        /// prefix ids are carried only as scalar values. There is no RELATIONSHIP clause, so no
        /// references are built from them here.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView175()
        {
            // The constructor is positional, so, for example, Document_Name, the 11th argument
            // after Id, OrganisationId, ContactId, ProjectId, StaffId, StageId, TaskId,
            // FolderName, FolderId and VersionsToKeep, must line up with the 11th property of
            // Document. There is no filter on IsActive, IsLocked or IsCheckedOut, so inactive,
            // locked and checked-out documents are all returned.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing Documents
        [Bralario.Data.Concrete.Document](T1.Document_Id, T1.Document_OrganisationId, T1.Document_ContactId, T1.Document_ProjectId, T1.Document_StaffId, T1.Document_StageId, T1.Document_TaskId, T1.Document_FolderName, T1.Document_FolderId, T1.Document_VersionsToKeep, T1.Document_Name, T1.Document_ClientNumber, T1.Document_Description, T1.Document_Extension, T1.Document_Versions, T1.Document_FileSize, T1.Document_SecurityLevelId, T1.Document_DocumentFileTypeId, T1.Document_DocumentTypeId, T1.Document_DocumentSizeId, T1.Document_DocumentScaleId, T1.Document_DocumentPrefixId, T1.Document_IsDrawing, T1.Document_DrawingNumber, T1.Document_Number, T1.Document_IsCheckedOut, T1.Document_CheckedOutUserName, T1.Document_IsLocked, T1.Document_Progress, T1.Document_IsActive, T1.Document_IsCarouselImage, T1.Document_IsPortalHeaderImage, T1.Document_FileCreatedDate, T1.Document_FileUpdatedDate, T1.Document_EmailId, T1.Document_EmailHeader, T1.Document_CreatedBy, T1.Document_CreatedDate, T1.Document_UpdatedBy, T1.Document_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS Document_Id, 
            T.OrganisationId AS Document_OrganisationId, 
            T.ContactId AS Document_ContactId, 
            T.ProjectId AS Document_ProjectId, 
            T.StaffId AS Document_StaffId, 
            T.StageId AS Document_StageId, 
            T.TaskId AS Document_TaskId, 
            T.FolderName AS Document_FolderName, 
            T.FolderId AS Document_FolderId, 
            T.VersionsToKeep AS Document_VersionsToKeep, 
            T.Name AS Document_Name, 
            T.ClientNumber AS Document_ClientNumber, 
            T.Description AS Document_Description, 
            T.Extension AS Document_Extension, 
            T.Versions AS Document_Versions, 
            T.FileSize AS Document_FileSize, 
            T.SecurityLevelId AS Document_SecurityLevelId, 
            T.DocumentFileTypeId AS Document_DocumentFileTypeId, 
            T.DocumentTypeId AS Document_DocumentTypeId, 
            T.DocumentSizeId AS Document_DocumentSizeId, 
            T.DocumentScaleId AS Document_DocumentScaleId, 
            T.DocumentPrefixId AS Document_DocumentPrefixId, 
            T.IsDrawing AS Document_IsDrawing, 
            T.DrawingNumber AS Document_DrawingNumber, 
            T.Number AS Document_Number, 
            T.IsCheckedOut AS Document_IsCheckedOut, 
            T.CheckedOutUserName AS Document_CheckedOutUserName, 
            T.IsLocked AS Document_IsLocked, 
            T.Progress AS Document_Progress, 
            T.IsActive AS Document_IsActive, 
            T.IsCarouselImage AS Document_IsCarouselImage, 
            T.IsPortalHeaderImage AS Document_IsPortalHeaderImage, 
            T.FileCreatedDate AS Document_FileCreatedDate, 
            T.FileUpdatedDate AS Document_FileUpdatedDate, 
            T.EmailId AS Document_EmailId, 
            T.EmailHeader AS Document_EmailHeader, 
            T.CreatedBy AS Document_CreatedBy, 
            T.CreatedDate AS Document_CreatedDate, 
            T.UpdatedBy AS Document_UpdatedBy, 
            T.UpdatedDate AS Document_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.Document AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Query view for the DocumentComments set. DocumentVersionId is read only as a scalar
        /// property. The comment-to-version link is held in the DocumentVersion table's
        /// DocumentComment_Id column, not here, so this view attaches no relationship.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView176()
        {
            // Straight projection of every DocumentComment row. The prefixed aliases keep each
            // intermediate column name distinct, and their order must match the DocumentComment
            // property order expected by the positional constructor.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing DocumentComments
        [Bralario.Data.Concrete.DocumentComment](T1.DocumentComment_Id, T1.DocumentComment_OrganisationId, T1.DocumentComment_DocumentId, T1.DocumentComment_DocumentVersionId, T1.DocumentComment_Description, T1.DocumentComment_VersionNumber, T1.DocumentComment_CreatedBy, T1.DocumentComment_CreatedDate, T1.DocumentComment_UpdatedBy, T1.DocumentComment_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS DocumentComment_Id, 
            T.OrganisationId AS DocumentComment_OrganisationId, 
            T.DocumentId AS DocumentComment_DocumentId, 
            T.DocumentVersionId AS DocumentComment_DocumentVersionId, 
            T.Description AS DocumentComment_Description, 
            T.VersionNumber AS DocumentComment_VersionNumber, 
            T.CreatedBy AS DocumentComment_CreatedBy, 
            T.CreatedDate AS DocumentComment_CreatedDate, 
            T.UpdatedBy AS DocumentComment_UpdatedBy, 
            T.UpdatedDate AS DocumentComment_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.DocumentComment AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Query view for the DocumentVersions set. Besides the scalar properties, each version
        /// carries a reference to the DocumentComment named in its DocumentComment_Id column, so
        /// the link is loaded from this one table without a join.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView177()
        {
            // DocumentComment_Id is not a property of DocumentVersion, so it is not passed to the
            // constructor. It is read under a dotted bracketed alias and wrapped by CREATEREF into
            // a reference into PracticeDbContext.DocumentComments. WITH RELATIONSHIP then attaches
            // it through DocumentComment_DocumentVersions, with this version at the Target end and
            // the comment at the Source end. Example: a row with Id 7 and DocumentComment_Id 3
            // yields version 7 related to comment key 3. The end names and the relationship type
            // must match the association built by the association-set view.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing DocumentVersions
        [Bralario.Data.Concrete.DocumentVersion](T1.DocumentVersion_Id, T1.DocumentVersion_OrganisationId, T1.DocumentVersion_DocumentId, T1.DocumentVersion_FilePath, T1.DocumentVersion_UniqueName, T1.DocumentVersion_Version, T1.DocumentVersion_Revision, T1.DocumentVersion_Description, T1.DocumentVersion_Name, T1.DocumentVersion_Extension, T1.DocumentVersion_NameWasChanged, T1.DocumentVersion_IsOnTransmittal, T1.DocumentVersion_FileSize, T1.DocumentVersion_Active, T1.DocumentVersion_EmailFromAddress, T1.DocumentVersion_EmailToAddress, T1.DocumentVersion_EmailSubject, T1.DocumentVersion_EmailAttachmentsCount, T1.DocumentVersion_EmailDate, T1.DocumentVersion_EmailDisplayName, T1.DocumentVersion_ImageReady, T1.DocumentVersion_CheckOutDate, T1.DocumentVersion_CheckInDate, T1.DocumentVersion_EmailConversationId, T1.DocumentVersion_EmailMessageId, T1.DocumentVersion_CreatedBy, T1.DocumentVersion_CreatedDate, T1.DocumentVersion_UpdatedBy, T1.DocumentVersion_UpdatedDate, T1.DocumentVersion_ThumbnailGenerationError, T1.DocumentVersion_ThumbnailGenerationStatus, T1.DocumentVersion_SharepointExportDate) WITH 
        RELATIONSHIP(CREATEREF(PracticeDbContext.DocumentComments, ROW(T1.[DocumentComment_DocumentVersions.DocumentComment_DocumentVersions_Source.Id]),[Bralario.Data.Concrete.DocumentComment]),[Bralario.Data.Concrete.DocumentComment_DocumentVersions],DocumentComment_DocumentVersions_Target,DocumentComment_DocumentVersions_Source) 
    FROM (
        SELECT 
            T.Id AS DocumentVersion_Id, 
            T.OrganisationId AS DocumentVersion_OrganisationId, 
            T.DocumentId AS DocumentVersion_DocumentId, 
            T.FilePath AS DocumentVersion_FilePath, 
            T.UniqueName AS DocumentVersion_UniqueName, 
            T.Version AS DocumentVersion_Version, 
            T.Revision AS DocumentVersion_Revision, 
            T.Description AS DocumentVersion_Description, 
            T.Name AS DocumentVersion_Name, 
            T.Extension AS DocumentVersion_Extension, 
            T.NameWasChanged AS DocumentVersion_NameWasChanged, 
            T.IsOnTransmittal AS DocumentVersion_IsOnTransmittal, 
            T.FileSize AS DocumentVersion_FileSize, 
            T.Active AS DocumentVersion_Active, 
            T.EmailFromAddress AS DocumentVersion_EmailFromAddress, 
            T.EmailToAddress AS DocumentVersion_EmailToAddress, 
            T.EmailSubject AS DocumentVersion_EmailSubject, 
            T.EmailAttachmentsCount AS DocumentVersion_EmailAttachmentsCount, 
            T.EmailDate AS DocumentVersion_EmailDate, 
            T.EmailDisplayName AS DocumentVersion_EmailDisplayName, 
            T.ImageReady AS DocumentVersion_ImageReady, 
            T.CheckOutDate AS DocumentVersion_CheckOutDate, 
            T.CheckInDate AS DocumentVersion_CheckInDate, 
            T.EmailConversationId AS DocumentVersion_EmailConversationId, 
            T.EmailMessageId AS DocumentVersion_EmailMessageId, 
            T.CreatedBy AS DocumentVersion_CreatedBy, 
            T.CreatedDate AS DocumentVersion_CreatedDate, 
            T.UpdatedBy AS DocumentVersion_UpdatedBy, 
            T.UpdatedDate AS DocumentVersion_UpdatedDate, 
            T.ThumbnailGenerationError AS DocumentVersion_ThumbnailGenerationError, 
            T.ThumbnailGenerationStatus AS DocumentVersion_ThumbnailGenerationStatus, 
            T.SharepointExportDate AS DocumentVersion_SharepointExportDate, 
            True AS _from0, 
            T.DocumentComment_Id AS [DocumentComment_DocumentVersions.DocumentComment_DocumentVersions_Source.Id]
        FROM CodeFirstDatabase.DocumentVersion AS T
    ) AS T1");
        }
        
        /// <summary>
        /// View for the DocumentComment_DocumentVersions association set, which is built from the
        /// DocumentVersion table because that table holds the foreign key column. Only versions
        /// whose DocumentComment_Id is not null produce an association instance. A version without
        /// a comment therefore has no link rather than a link to a missing key.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView178()
        {
            // The nesting builds one end per level. T1 selects the two key columns from qualifying
            // rows, T2 turns the version Id into a reference into DocumentVersions, and T3 turns
            // the comment id into a reference into DocumentComments. The outer constructor takes
            // Source first and then Target. Example: rows (Id 7, DocumentComment_Id 3) and (Id 8,
            // DocumentComment_Id null) give one association, comment 3 as Source and version 7 as
            // Target, and nothing for version 8.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing DocumentComment_DocumentVersions
        [Bralario.Data.Concrete.DocumentComment_DocumentVersions](T3.[DocumentComment_DocumentVersions.DocumentComment_DocumentVersions_Source], T3.[DocumentComment_DocumentVersions.DocumentComment_DocumentVersions_Target])
    FROM (
        SELECT -- Constructing DocumentComment_DocumentVersions_Source
            CreateRef(PracticeDbContext.DocumentComments, row(T2.[DocumentComment_DocumentVersions.DocumentComment_DocumentVersions_Source.Id]), [Bralario.Data.Concrete.DocumentComment]) AS [DocumentComment_DocumentVersions.DocumentComment_DocumentVersions_Source], 
            T2.[DocumentComment_DocumentVersions.DocumentComment_DocumentVersions_Target]
        FROM (
            SELECT -- Constructing DocumentComment_DocumentVersions_Target
                T1.[DocumentComment_DocumentVersions.DocumentComment_DocumentVersions_Source.Id], 
                CreateRef(PracticeDbContext.DocumentVersions, row(T1.[DocumentComment_DocumentVersions.DocumentComment_DocumentVersions_Target.Id]), [Bralario.Data.Concrete.DocumentVersion]) AS [DocumentComment_DocumentVersions.DocumentComment_DocumentVersions_Target]
            FROM (
                SELECT 
                    T.DocumentComment_Id AS [DocumentComment_DocumentVersions.DocumentComment_DocumentVersions_Source.Id], 
                    T.Id AS [DocumentComment_DocumentVersions.DocumentComment_DocumentVersions_Target.Id], 
                    True AS _from0
                FROM CodeFirstDatabase.DocumentVersion AS T
                WHERE T.DocumentComment_Id IS NOT NULL
            ) AS T1
        ) AS T2
    ) AS T3");
        }
        
        /// <summary>
        /// Query view for the DocumentDownloads set, one entity per DocumentDownload row.
        /// DocumentId, DocumentVersionId, ContactId, FeedItemId and FeedItemReplyId are plain
        /// scalar values here, with no references or relationships built from them.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView179()
        {
            // A positional constructor is fed from prefixed aliases, so the column list and the
            // DocumentDownload property order must change together. There is no filter, so every
            // download row in the table is returned.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing DocumentDownloads
        [Bralario.Data.Concrete.DocumentDownload](T1.DocumentDownload_Id, T1.DocumentDownload_OrganisationId, T1.DocumentDownload_DocumentId, T1.DocumentDownload_DocumentVersionId, T1.DocumentDownload_ContactId, T1.DocumentDownload_FeedItemId, T1.DocumentDownload_FeedItemReplyId, T1.DocumentDownload_CreatedBy, T1.DocumentDownload_CreatedDate, T1.DocumentDownload_UpdatedBy, T1.DocumentDownload_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS DocumentDownload_Id, 
            T.OrganisationId AS DocumentDownload_OrganisationId, 
            T.DocumentId AS DocumentDownload_DocumentId, 
            T.DocumentVersionId AS DocumentDownload_DocumentVersionId, 
            T.ContactId AS DocumentDownload_ContactId, 
            T.FeedItemId AS DocumentDownload_FeedItemId, 
            T.FeedItemReplyId AS DocumentDownload_FeedItemReplyId, 
            T.CreatedBy AS DocumentDownload_CreatedBy, 
            T.CreatedDate AS DocumentDownload_CreatedDate, 
            T.UpdatedBy AS DocumentDownload_UpdatedBy, 
            T.UpdatedDate AS DocumentDownload_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.DocumentDownload AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Query view for the FeedItems set, mapping each FeedItem row to one FeedItem entity.
        /// ProjectId and ContactId stay scalar, and Type is copied as stored, with no conversion in
        /// the view.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView180()
        {
            // No condition is applied to IsActive, so inactive feed items come back alongside
            // active ones. Callers that show only live items must filter on it themselves.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing FeedItems
        [Bralario.Data.Concrete.FeedItem](T1.FeedItem_Id, T1.FeedItem_OrganisationId, T1.FeedItem_ProjectId, T1.FeedItem_Type, T1.FeedItem_Subject, T1.FeedItem_Message, T1.FeedItem_ContactId, T1.FeedItem_IsActive, T1.FeedItem_CreatedBy, T1.FeedItem_CreatedDate, T1.FeedItem_UpdatedBy, T1.FeedItem_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS FeedItem_Id, 
            T.OrganisationId AS FeedItem_OrganisationId, 
            T.ProjectId AS FeedItem_ProjectId, 
            T.Type AS FeedItem_Type, 
            T.Subject AS FeedItem_Subject, 
            T.Message AS FeedItem_Message, 
            T.ContactId AS FeedItem_ContactId, 
            T.IsActive AS FeedItem_IsActive, 
            T.CreatedBy AS FeedItem_CreatedBy, 
            T.CreatedDate AS FeedItem_CreatedDate, 
            T.UpdatedBy AS FeedItem_UpdatedBy, 
            T.UpdatedDate AS FeedItem_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.FeedItem AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Query view for the FeedDocuments set, one entity per FeedDocument row. It carries both
        /// FeedItemId and FeedItemReplyId together with the document and version ids. All of them
        /// are scalar values, and this view builds no relationship from any of them.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView181()
        {
            // Prefixed aliases feed the positional constructor, so the order of the 11 selected
            // columns must match the order of the FeedDocument properties. The table is read
            // unfiltered.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing FeedDocuments
        [Bralario.Data.Concrete.FeedDocument](T1.FeedDocument_Id, T1.FeedDocument_OrganisationId, T1.FeedDocument_ProjectId, T1.FeedDocument_FeedItemId, T1.FeedDocument_FeedItemReplyId, T1.FeedDocument_DocumentId, T1.FeedDocument_DocumentVersionId, T1.FeedDocument_CreatedBy, T1.FeedDocument_CreatedDate, T1.FeedDocument_UpdatedBy, T1.FeedDocument_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS FeedDocument_Id, 
            T.OrganisationId AS FeedDocument_OrganisationId, 
            T.ProjectId AS FeedDocument_ProjectId, 
            T.FeedItemId AS FeedDocument_FeedItemId, 
            T.FeedItemReplyId AS FeedDocument_FeedItemReplyId, 
            T.DocumentId AS FeedDocument_DocumentId, 
            T.DocumentVersionId AS FeedDocument_DocumentVersionId, 
            T.CreatedBy AS FeedDocument_CreatedBy, 
            T.CreatedDate AS FeedDocument_CreatedDate, 
            T.UpdatedBy AS FeedDocument_UpdatedBy, 
            T.UpdatedDate AS FeedDocument_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.FeedDocument AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Query view for the FeedItemReplies set, mapping each FeedItemReply row to one
        /// FeedItemReply entity. The parent FeedItemId is kept as a scalar, so navigating from a
        /// reply to its item is not set up by this view.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView182()
        {
            // As with FeedItems, IsActive is copied and not filtered, so inactive replies are
            // included and any hiding of them happens in the queries built on this view.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing FeedItemReplies
        [Bralario.Data.Concrete.FeedItemReply](T1.FeedItemReply_Id, T1.FeedItemReply_OrganisationId, T1.FeedItemReply_ProjectId, T1.FeedItemReply_FeedItemId, T1.FeedItemReply_ReplyMessage, T1.FeedItemReply_IsActive, T1.FeedItemReply_ContactId, T1.FeedItemReply_CreatedBy, T1.FeedItemReply_CreatedDate, T1.FeedItemReply_UpdatedBy, T1.FeedItemReply_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS FeedItemReply_Id, 
            T.OrganisationId AS FeedItemReply_OrganisationId, 
            T.ProjectId AS FeedItemReply_ProjectId, 
            T.FeedItemId AS FeedItemReply_FeedItemId, 
            T.ReplyMessage AS FeedItemReply_ReplyMessage, 
            T.IsActive AS FeedItemReply_IsActive, 
            T.ContactId AS FeedItemReply_ContactId, 
            T.CreatedBy AS FeedItemReply_CreatedBy, 
            T.CreatedDate AS FeedItemReply_CreatedDate, 
            T.UpdatedBy AS FeedItemReply_UpdatedBy, 
            T.UpdatedDate AS FeedItemReply_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.FeedItemReply AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Query view for the FeedItemLikes set, one entity per FeedItemLike row. FeedItemId and
        /// FeedItemReplyId are both carried as scalars, so a single entity shape covers both
        /// columns without any relationship being built here.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView183()
        {
            // Straight, unfiltered projection whose prefixed column list must stay in the same
            // order as the FeedItemLike properties. It reads the same CodeFirstDatabase schema as
            // every other view in this class.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing FeedItemLikes
        [Bralario.Data.Concrete.FeedItemLike](T1.FeedItemLike_Id, T1.FeedItemLike_OrganisationId, T1.FeedItemLike_ProjectId, T1.FeedItemLike_FeedItemId, T1.FeedItemLike_FeedItemReplyId, T1.FeedItemLike_ContactId, T1.FeedItemLike_CreatedBy, T1.FeedItemLike_CreatedDate, T1.FeedItemLike_UpdatedBy, T1.FeedItemLike_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS FeedItemLike_Id, 
            T.OrganisationId AS FeedItemLike_OrganisationId, 
            T.ProjectId AS FeedItemLike_ProjectId, 
            T.FeedItemId AS FeedItemLike_FeedItemId, 
            T.FeedItemReplyId AS FeedItemLike_FeedItemReplyId, 
            T.ContactId AS FeedItemLike_ContactId, 
            T.CreatedBy AS FeedItemLike_CreatedBy, 
            T.CreatedDate AS FeedItemLike_CreatedDate, 
            T.UpdatedBy AS FeedItemLike_UpdatedBy, 
            T.UpdatedDate AS FeedItemLike_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.FeedItemLike AS T
    ) AS T1");
        }
    }
}
