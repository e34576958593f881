/*
 * Supplies Entity Framework with prebuilt mapping views, each an Entity SQL query describing how
 * rows of a store-side type in CodeFirstDatabaseSchema are formed from the entity and association
 * sets of PracticeDbContext. The class derives from DbMappingViewCache, and every method shown is
 * a static, parameterless factory that returns a new DbMappingView around a fixed query string.
 * Five of the six views copy one entity set column for column; the document-version view alone
 * joins an association set to fill a key column. The methods share no state, so they can be called
 * in any order.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Infrastructure.MappingViews;
    
    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
        /// <summary>
        /// Builds the view for the document version store type. A plain projection is not enough
        /// here because the comment key on each store row comes from the
        /// DocumentComment_DocumentVersions association set, not from the DocumentVersions set
        /// itself.
        /// </summary>
        private static DbMappingView GetView21()
        {
            // T1 renames each DocumentVersions column with a DocumentVersion_ prefix. T2 turns
            // each association pair into a version Id (target key) and a comment Id (source key).
            // The left outer join keeps versions with no pair, so their comment Id is null, and
            // the AND with IS NOT NULL turns that missing match into false. For example, version 5
            // paired with comment 9 gives DocumentComment_Id 9, while unpaired version 6 gives
            // null. The join emits one row per matching pair, and the 33 constructor arguments are
            // positional, so their order must match the store type's members.
            return new DbMappingView("\r\n    SELECT VALUE -- Constructing DocumentVersion\r\n        [CodeFirstDatabaseSchema.DocumentVersion](T3.DocumentVersion_Id, T3.DocumentVersion_OrganisationId, T3.DocumentVersion_DocumentId, T3.DocumentVersion_FilePath, T3.DocumentVersion_UniqueName, T3.DocumentVersion_Version, T3.DocumentVersion_Revision, T3.DocumentVersion_Description, T3.DocumentVersion_Name, T3.DocumentVersion_Extension, T3.DocumentVersion_NameWasChanged, T3.DocumentVersion_IsOnTransmittal, T3.DocumentVersion_FileSize, T3.DocumentVersion_Active, T3.DocumentVersion_EmailFromAddress, T3.DocumentVersion_EmailToAddress, T3.DocumentVersion_EmailSubject, T3.DocumentVersion_EmailAttachmentsCount, T3.DocumentVersion_EmailDate, T3.DocumentVersion_EmailDisplayName, T3.DocumentVersion_ImageReady, T3.DocumentVersion_CheckOutDate, T3.DocumentVersion_CheckInDate, T3.DocumentVersion_EmailConversationId, T3.DocumentVersion_EmailMessageId, T3.DocumentVersion_CreatedBy, T3.DocumentVersion_CreatedDate, T3.DocumentVersion_UpdatedBy, T3.DocumentVersion_UpdatedDate, T3.DocumentVersion_ThumbnailGenerationError, T3.DocumentVersion_ThumbnailGenerationStatus, T3.DocumentVersion_SharepointExportDate, T3.[DocumentVersion.DocumentComment_Id])\r\n    FROM (\r\n        SELECT T1.DocumentVersion_Id, T1.DocumentVersion_OrganisationId, T1.DocumentVersion_DocumentId, T1.DocumentVersion_FilePath, T1.DocumentVersion_UniqueName, T1.DocumentVersion_Version, T1.DocumentVersion_Revision, T1.DocumentVersion_Description, T1.DocumentVersion_Name, T1.DocumentVersion_Extension, T1.DocumentVersion_NameWasChanged, T1.DocumentVersion_IsOnTransmittal, T1.DocumentVersion_FileSize, T1.DocumentVersion_Active, T1.DocumentVersion_EmailFromAddress, T1.DocumentVersion_EmailToAddress, T1.DocumentVersion_EmailSubject, T1.DocumentVersion_EmailAttachmentsCount, T1.DocumentVersion_EmailDate, T1.DocumentVersion_EmailDisplayName, T1.DocumentVersion_ImageReady, T1.DocumentVersion_CheckOutDate, T1.DocumentVersion_CheckInDate, T1.DocumentVersion_EmailConversationId, T1.DocumentVersion_EmailMessageId, T1.DocumentVersion_CreatedBy, T1.DocumentVersion_CreatedDate, T1.DocumentVersion_UpdatedBy, T1.DocumentVersion_UpdatedDate, T1.DocumentVersion_ThumbnailGenerationError, T1.DocumentVersion_ThumbnailGenerationStatus, T1.DocumentVersion_SharepointExportDate, T2.[DocumentVersion.DocumentComment_Id], T1._from0, (T2._from1 AND T2._from1 IS NOT NULL) AS _from1\r\n        FROM  (\r\n            SELECT \r\n                T.Id AS DocumentVersion_Id, \r\n                T.OrganisationId AS DocumentVersion_OrganisationId, \r\n                T.DocumentId AS DocumentVersion_DocumentId, \r\n                T.FilePath AS DocumentVersion_FilePath, \r\n                T.UniqueName AS DocumentVersion_UniqueName, \r\n                T.Version AS DocumentVersion_Version, \r\n                T.Revision AS DocumentVersion_Revision, \r\n                T.Description AS DocumentVersion_Description, \r\n                T.Name AS DocumentVersion_Name, \r\n                T.Extension AS DocumentVersion_Extension, \r\n                T.NameWasChanged AS DocumentVersion_NameWasChanged, \r\n                T.IsOnTransmittal AS DocumentVersion_IsOnTransmittal, \r\n                T.FileSize AS DocumentVersion_FileSize, \r\n                T.Active AS DocumentVersion_Active, \r\n                T.EmailFromAddress AS DocumentVersion_EmailFromAddress, \r\n                T.EmailToAddress AS DocumentVersion_EmailToAddress, \r\n                T.EmailSubject AS DocumentVersion_EmailSubject, \r\n                T.EmailAttachmentsCount AS DocumentVersion_EmailAttachmentsCount, \r\n                T.EmailDate AS DocumentVersion_EmailDate, \r\n                T.EmailDisplayName AS DocumentVersion_EmailDisplayName, \r\n                T.ImageReady AS DocumentVersion_ImageReady, \r\n                T.CheckOutDate AS DocumentVersion_CheckOutDate, \r\n                T.CheckInDate AS DocumentVersion_CheckInDate, \r\n                T.EmailConversationId AS DocumentVersion_EmailConversationId, \r\n                T.EmailMessageId AS DocumentVersion_EmailMessageId, \r\n                T.CreatedBy AS DocumentVersion_CreatedBy, \r\n                T.CreatedDate AS DocumentVersion_CreatedDate, \r\n                T.UpdatedBy AS DocumentVersion_UpdatedBy, \r\n                T.UpdatedDate AS DocumentVersion_UpdatedDate, \r\n                T.ThumbnailGenerationError AS DocumentVersion_ThumbnailGenerationError, \r\n                T.ThumbnailGenerationStatus AS DocumentVersion_ThumbnailGenerationStatus, \r\n                T.SharepointExportDate AS DocumentVersion_SharepointExportDate, \r\n                True AS _from0\r\n            FROM PracticeDbContext.DocumentVersions AS T) AS T1\r\n            LEFT OUTER JOIN (\r\n            SELECT \r\n                Key(T.DocumentComment_DocumentVersions_Target).Id AS DocumentVersion_Id, \r\n                Key(T.DocumentComment_DocumentVersions_Source).Id AS [DocumentVersion.DocumentComment_Id], \r\n                True AS _from1\r\n            FROM PracticeDbContext.DocumentComment_DocumentVersions AS T) AS T2\r\n            ON T1.DocumentVersion_Id = T2.DocumentVersion_Id\r\n    ) AS T3");
        }
        
        /// <summary>
        /// Builds the view for the document download store type as a direct copy of the
        /// DocumentDownloads set, with no join or filter.
        /// </summary>
        private static DbMappingView GetView22()
        {
            // Each of the 11 columns is aliased with a DocumentDownload_ prefix and read back by
            // the outer constructor in the same order, because Entity SQL type constructors bind
            // arguments by position. _from0 is a constant true, so every source row passes
            // through, and an empty set gives an empty view.
            return new DbMappingView("\r\n    SELECT VALUE -- Constructing DocumentDownload\r\n        [CodeFirstDatabaseSchema.DocumentDownload](T1.DocumentDownload_Id, T1.DocumentDownload_OrganisationId, T1.DocumentDownload_DocumentId, T1.DocumentDownload_DocumentVersionId, T1.DocumentDownload_ContactId, T1.DocumentDownload_FeedItemId, T1.DocumentDownload_FeedItemReplyId, T1.DocumentDownload_CreatedBy, T1.DocumentDownload_CreatedDate, T1.DocumentDownload_UpdatedBy, T1.DocumentDownload_UpdatedDate)\r\n    FROM (\r\n        SELECT \r\n            T.Id AS DocumentDownload_Id, \r\n            T.OrganisationId AS DocumentDownload_OrganisationId, \r\n            T.DocumentId AS DocumentDownload_DocumentId, \r\n            T.DocumentVersionId AS DocumentDownload_DocumentVersionId, \r\n            T.ContactId AS DocumentDownload_ContactId, \r\n            T.FeedItemId AS DocumentDownload_FeedItemId, \r\n            T.FeedItemReplyId AS DocumentDownload_FeedItemReplyId, \r\n            T.CreatedBy AS DocumentDownload_CreatedBy, \r\n            T.CreatedDate AS DocumentDownload_CreatedDate, \r\n            T.UpdatedBy AS DocumentDownload_UpdatedBy, \r\n            T.UpdatedDate AS DocumentDownload_UpdatedDate, \r\n            True AS _from0\r\n        FROM PracticeDbContext.DocumentDownloads AS T\r\n    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for the feed item store type by projecting the FeedItems set one column
        /// to one argument.
        /// </summary>
        private static DbMappingView GetView23()
        {
            // The 12 constructor arguments, from FeedItem_Id through FeedItem_UpdatedDate, must
            // stay in the order of the store type's members. Adding or reordering a property
            // therefore means editing both the inner alias list and the outer argument list. The
            // constant _from0 flag applies no condition, so rows map one to one.
            return new DbMappingView("\r\n    SELECT VALUE -- Constructing FeedItem\r\n        [CodeFirstDatabaseSchema.FeedItem](T1.FeedItem_Id, T1.FeedItem_OrganisationId, T1.FeedItem_ProjectId, T1.FeedItem_Type, T1.FeedItem_Subject, T1.FeedItem_Message, T1.FeedItem_ContactId, T1.FeedItem_IsActive, T1.FeedItem_CreatedBy, T1.FeedItem_CreatedDate, T1.FeedItem_UpdatedBy, T1.FeedItem_UpdatedDate)\r\n    FROM (\r\n        SELECT \r\n            T.Id AS FeedItem_Id, \r\n            T.OrganisationId AS FeedItem_OrganisationId, \r\n            T.ProjectId AS FeedItem_ProjectId, \r\n            T.Type AS FeedItem_Type, \r\n            T.Subject AS FeedItem_Subject, \r\n            T.Message AS FeedItem_Message, \r\n            T.ContactId AS FeedItem_ContactId, \r\n            T.IsActive AS FeedItem_IsActive, \r\n            T.CreatedBy AS FeedItem_CreatedBy, \r\n            T.CreatedDate AS FeedItem_CreatedDate, \r\n            T.UpdatedBy AS FeedItem_UpdatedBy, \r\n            T.UpdatedDate AS FeedItem_UpdatedDate, \r\n            True AS _from0\r\n        FROM PracticeDbContext.FeedItems AS T\r\n    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for the feed document store type, a straight projection of the
        /// FeedDocuments set.
        /// </summary>
        private static DbMappingView GetView24()
        {
            // The 11 aliased columns include both FeedItemId and FeedItemReplyId, and they are
            // copied as plain scalar values rather than resolved through an association join. A
            // row therefore keeps whatever values the entity holds, null included where the column
            // allows it. Argument order in the outer constructor must follow the store type's
            // members.
            return new DbMappingView("\r\n    SELECT VALUE -- Constructing FeedDocument\r\n        [CodeFirstDatabaseSchema.FeedDocument](T1.FeedDocument_Id, T1.FeedDocument_OrganisationId, T1.FeedDocument_ProjectId, T1.FeedDocument_FeedItemId, T1.FeedDocument_FeedItemReplyId, T1.FeedDocument_DocumentId, T1.FeedDocument_DocumentVersionId, T1.FeedDocument_CreatedBy, T1.FeedDocument_CreatedDate, T1.FeedDocument_UpdatedBy, T1.FeedDocument_UpdatedDate)\r\n    FROM (\r\n        SELECT \r\n            T.Id AS FeedDocument_Id, \r\n            T.OrganisationId AS FeedDocument_OrganisationId, \r\n            T.ProjectId AS FeedDocument_ProjectId, \r\n            T.FeedItemId AS FeedDocument_FeedItemId, \r\n            T.FeedItemReplyId AS FeedDocument_FeedItemReplyId, \r\n            T.DocumentId AS FeedDocument_DocumentId, \r\n            T.DocumentVersionId AS FeedDocument_DocumentVersionId, \r\n            T.CreatedBy AS FeedDocument_CreatedBy, \r\n            T.CreatedDate AS FeedDocument_CreatedDate, \r\n            T.UpdatedBy AS FeedDocument_UpdatedBy, \r\n            T.UpdatedDate AS FeedDocument_UpdatedDate, \r\n            True AS _from0\r\n        FROM PracticeDbContext.FeedDocuments AS T\r\n    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for the feed item reply store type as a column-for-column copy of the
        /// FeedItemReplies set.
        /// </summary>
        private static DbMappingView GetView25()
        {
            // The inner query renames the 11 columns with a FeedItemReply_ prefix so the outer
            // constructor can reference them unambiguously, and it passes them in the store type's
            // positional order. FeedItemId is carried over as an ordinary column, with no join
            // back to FeedItems. _from0 is always true, so no rows are dropped.
            return new DbMappingView("\r\n    SELECT VALUE -- Constructing FeedItemReply\r\n        [CodeFirstDatabaseSchema.FeedItemReply](T1.FeedItemReply_Id, T1.FeedItemReply_OrganisationId, T1.FeedItemReply_ProjectId, T1.FeedItemReply_FeedItemId, T1.FeedItemReply_ReplyMessage, T1.FeedItemReply_IsActive, T1.FeedItemReply_ContactId, T1.FeedItemReply_CreatedBy, T1.FeedItemReply_CreatedDate, T1.FeedItemReply_UpdatedBy, T1.FeedItemReply_UpdatedDate)\r\n    FROM (\r\n        SELECT \r\n            T.Id AS FeedItemReply_Id, \r\n            T.OrganisationId AS FeedItemReply_OrganisationId, \r\n            T.ProjectId AS FeedItemReply_ProjectId, \r\n            T.FeedItemId AS FeedItemReply_FeedItemId, \r\n            T.ReplyMessage AS FeedItemReply_ReplyMessage, \r\n            T.IsActive AS FeedItemReply_IsActive, \r\n            T.ContactId AS FeedItemReply_ContactId, \r\n            T.CreatedBy AS FeedItemReply_CreatedBy, \r\n            T.CreatedDate AS FeedItemReply_CreatedDate, \r\n            T.UpdatedBy AS FeedItemReply_UpdatedBy, \r\n            T.UpdatedDate AS FeedItemReply_UpdatedDate, \r\n            True AS _from0\r\n        FROM PracticeDbContext.FeedItemReplies AS T\r\n    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for the feed item like store type, a direct projection of the
        /// FeedItemLikes set.
        /// </summary>
        private static DbMappingView GetView26()
        {
            // The outer constructor takes 10 arguments, from FeedItemLike_Id to
            // FeedItemLike_UpdatedDate, in the store type's member order. FeedItemId and
            // FeedItemReplyId are plain columns copied as stored, so a like keeps whatever pair of
            // values the entity holds. With only the constant _from0 flag and no filter, each
            // entity row yields exactly one store row, and an empty set yields none.
            return new DbMappingView("\r\n    SELECT VALUE -- Constructing FeedItemLike\r\n        [CodeFirstDatabaseSchema.FeedItemLike](T1.FeedItemLike_Id, T1.FeedItemLike_OrganisationId, T1.FeedItemLike_ProjectId, T1.FeedItemLike_FeedItemId, T1.FeedItemLike_FeedItemReplyId, T1.FeedItemLike_ContactId, T1.FeedItemLike_CreatedBy, T1.FeedItemLike_CreatedDate, T1.FeedItemLike_UpdatedBy, T1.FeedItemLike_UpdatedDate)\r\n    FROM (\r\n        SELECT \r\n            T.Id AS FeedItemLike_Id, \r\n            T.OrganisationId AS FeedItemLike_OrganisationId, \r\n            T.ProjectId AS FeedItemLike_ProjectId, \r\n            T.FeedItemId AS FeedItemLike_FeedItemId, \r\n            T.FeedItemReplyId AS FeedItemLike_FeedItemReplyId, \r\n            T.ContactId AS FeedItemLike_ContactId, \r\n            T.CreatedBy AS FeedItemLike_CreatedBy, \r\n            T.CreatedDate AS FeedItemLike_CreatedDate, \r\n            T.UpdatedBy AS FeedItemLike_UpdatedBy, \r\n            T.UpdatedDate AS FeedItemLike_UpdatedDate, \r\n            True AS _from0\r\n        FROM PracticeDbContext.FeedItemLikes AS T\r\n    ) AS T1");
        }
    }
}
