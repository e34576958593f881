/*
 * Gives Entity Framework 6 a fixed mapping view for each of sixteen entity sets of
 * PracticeDbContext. Each view is an Entity SQL query that builds rows of the matching
 * store-schema type (CodeFirstDatabaseSchema) from that set. Every method is private and static,
 * reads no shared state, and returns a new DbMappingView that wraps one string, so the methods can
 * run in any order and any number of times. Fifteen views copy columns one-to-one through an inner
 * projection. The CommunicationDocument view also left-joins an association set to fill in a
 * foreign key column. EF parses these strings as they stand, so they must stay in step with the
 * model and the store schema.
 */
namespace Edm_EntityMappingGeneratedViews
{
    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : System.Data.Entity.Infrastructure.MappingViews.DbMappingViewCache
    {
        /// <summary>
        /// Maps the AnnouncementRecipients set onto the AnnouncementRecipient store type. It copies
        /// 11 properties with no filter, join or conversion, so each entity in the set yields
        /// exactly one store row.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView98()
        {
            // Entity SQL type constructor arguments are positional. The eleven T1 columns must
            // appear in the store type's declared property order. If IsRead and SentInEmail were
            // swapped, and both share a type, each value would land in the other's column without
            // an error. The inner _from0 column is always True and is never passed to the
            // constructor; it only marks the single source of every row.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing AnnouncementRecipient
        [CodeFirstDatabaseSchema.AnnouncementRecipient](T1.AnnouncementRecipient_Id, T1.AnnouncementRecipient_AnnouncementId, T1.AnnouncementRecipient_Username, T1.AnnouncementRecipient_IsRead, T1.AnnouncementRecipient_ReadDate, T1.AnnouncementRecipient_SentInEmail, T1.AnnouncementRecipient_SentDate, T1.AnnouncementRecipient_CreatedBy, T1.AnnouncementRecipient_CreatedDate, T1.AnnouncementRecipient_UpdatedBy, T1.AnnouncementRecipient_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS AnnouncementRecipient_Id, 
            T.AnnouncementId AS AnnouncementRecipient_AnnouncementId, 
            T.Username AS AnnouncementRecipient_Username, 
            T.IsRead AS AnnouncementRecipient_IsRead, 
            T.ReadDate AS AnnouncementRecipient_ReadDate, 
            T.SentInEmail AS AnnouncementRecipient_SentInEmail, 
            T.SentDate AS AnnouncementRecipient_SentDate, 
            T.CreatedBy AS AnnouncementRecipient_CreatedBy, 
            T.CreatedDate AS AnnouncementRecipient_CreatedDate, 
            T.UpdatedBy AS AnnouncementRecipient_UpdatedBy, 
            T.UpdatedDate AS AnnouncementRecipient_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.AnnouncementRecipients AS T
    ) AS T1");
        }
        /// <summary>
        /// Announcement view: copies 15 properties from PracticeDbContext.Announcements, giving one
        /// store row per entity. It has the same two-level shape as the other single-table views
        /// here.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView99()
        {
            // Subject, Text and Link are carried through unchanged. The view applies no rule
            // between StartDate, ExpiryDate and PublishedDate, and it does not filter on IsActive
            // or IsPublished. Inactive or unpublished announcements therefore map just like active
            // ones.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing Announcement
        [CodeFirstDatabaseSchema.Announcement](T1.Announcement_Id, T1.Announcement_Subject, T1.Announcement_Text, T1.Announcement_Type, T1.Announcement_StartDate, T1.Announcement_ExpiryDate, T1.Announcement_IsActive, T1.Announcement_IsPublished, T1.Announcement_OpenInNewPage, T1.Announcement_Link, T1.Announcement_PublishedDate, T1.Announcement_CreatedBy, T1.Announcement_CreatedDate, T1.Announcement_UpdatedBy, T1.Announcement_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS Announcement_Id, 
            T.Subject AS Announcement_Subject, 
            T.Text AS Announcement_Text, 
            T.Type AS Announcement_Type, 
            T.StartDate AS Announcement_StartDate, 
            T.ExpiryDate AS Announcement_ExpiryDate, 
            T.IsActive AS Announcement_IsActive, 
            T.IsPublished AS Announcement_IsPublished, 
            T.OpenInNewPage AS Announcement_OpenInNewPage, 
            T.Link AS Announcement_Link, 
            T.PublishedDate AS Announcement_PublishedDate, 
            T.CreatedBy AS Announcement_CreatedBy, 
            T.CreatedDate AS Announcement_CreatedDate, 
            T.UpdatedBy AS Announcement_UpdatedBy, 
            T.UpdatedDate AS Announcement_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.Announcements AS T
    ) AS T1");
        }
        /// <summary>
        /// CommunicationCategory view: copies 9 properties from the CommunicationCategories set,
        /// with one store row per entity and no conversion.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView100()
        {
            // IsDefault and IsActive pass straight through. The view itself sets no limit on how
            // many categories for one OrganisationId carry IsDefault = true.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing CommunicationCategory
        [CodeFirstDatabaseSchema.CommunicationCategory](T1.CommunicationCategory_Id, T1.CommunicationCategory_OrganisationId, T1.CommunicationCategory_Name, T1.CommunicationCategory_IsDefault, T1.CommunicationCategory_IsActive, T1.CommunicationCategory_CreatedBy, T1.CommunicationCategory_CreatedDate, T1.CommunicationCategory_UpdatedBy, T1.CommunicationCategory_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS CommunicationCategory_Id, 
            T.OrganisationId AS CommunicationCategory_OrganisationId, 
            T.Name AS CommunicationCategory_Name, 
            T.IsDefault AS CommunicationCategory_IsDefault, 
            T.IsActive AS CommunicationCategory_IsActive, 
            T.CreatedBy AS CommunicationCategory_CreatedBy, 
            T.CreatedDate AS CommunicationCategory_CreatedDate, 
            T.UpdatedBy AS CommunicationCategory_UpdatedBy, 
            T.UpdatedDate AS CommunicationCategory_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.CommunicationCategories AS T
    ) AS T1");
        }
        /// <summary>
        /// CommunicationConversation view: copies 10 scalar properties. Its link to documents is
        /// not a column here; that association is mapped from the document side in GetView104.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView101()
        {
            // SenderId and ResponderId are plain scalar copies, and no contact set is joined. A
            // null or dangling id reaches the store column unchanged. IsFinalResponse is likewise
            // copied with no check against other conversations of the same CommunicationId.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing CommunicationConversation
        [CodeFirstDatabaseSchema.CommunicationConversation](T1.CommunicationConversation_Id, T1.CommunicationConversation_CommunicationId, T1.CommunicationConversation_SenderId, T1.CommunicationConversation_ResponderId, T1.CommunicationConversation_ConversationText, T1.CommunicationConversation_IsFinalResponse, T1.CommunicationConversation_CreatedBy, T1.CommunicationConversation_CreatedDate, T1.CommunicationConversation_UpdatedBy, T1.CommunicationConversation_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS CommunicationConversation_Id, 
            T.CommunicationId AS CommunicationConversation_CommunicationId, 
            T.SenderId AS CommunicationConversation_SenderId, 
            T.ResponderId AS CommunicationConversation_ResponderId, 
            T.ConversationText AS CommunicationConversation_ConversationText, 
            T.IsFinalResponse AS CommunicationConversation_IsFinalResponse, 
            T.CreatedBy AS CommunicationConversation_CreatedBy, 
            T.CreatedDate AS CommunicationConversation_CreatedDate, 
            T.UpdatedBy AS CommunicationConversation_UpdatedBy, 
            T.UpdatedDate AS CommunicationConversation_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.CommunicationConversations AS T
    ) AS T1");
        }
        /// <summary>
        /// Communication view: the widest in this group, copying all 28 properties of the
        /// Communications set into one store row per entity. Several of them (ProjectId, StageId,
        /// CommunicationCategoryId, FromContactId, ParentCommunicationId, NumberingId, ContractId)
        /// are ids carried as plain columns.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView102()
        {
            // Worked count: arguments 1 to 24 run from Id to UpdatedDate, then CommunicationOrder,
            // Number, FileCount and Tags follow as 25 to 28, after the audit columns. The order
            // follows the store type's declared property order, not any grouping by meaning. A new
            // property must go at its store position in both the constructor list and the inner
            // SELECT. ParentCommunicationId is a scalar copy, so the self-reference needs no join.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing Communication
        [CodeFirstDatabaseSchema.Communication](T1.Communication_Id, T1.Communication_OrganisationId, T1.Communication_ProjectId, T1.Communication_StageId, T1.Communication_CommunicationCategoryId, T1.Communication_FromContactId, T1.Communication_ParentCommunicationId, T1.Communication_NumberingId, T1.Communication_ContractId, T1.Communication_IsInbound, T1.Communication_Status, T1.Communication_ReferenceNumber, T1.Communication_Subject, T1.Communication_Text, T1.Communication_Response, T1.Communication_IssuedDate, T1.Communication_ResponseRequiredByDate, T1.Communication_InitialResponseDate, T1.Communication_LatestResponseDate, T1.Communication_IsActive, T1.Communication_CreatedBy, T1.Communication_CreatedDate, T1.Communication_UpdatedBy, T1.Communication_UpdatedDate, T1.Communication_CommunicationOrder, T1.Communication_Number, T1.Communication_FileCount, T1.Communication_Tags)
    FROM (
        SELECT 
            T.Id AS Communication_Id, 
            T.OrganisationId AS Communication_OrganisationId, 
            T.ProjectId AS Communication_ProjectId, 
            T.StageId AS Communication_StageId, 
            T.CommunicationCategoryId AS Communication_CommunicationCategoryId, 
            T.FromContactId AS Communication_FromContactId, 
            T.ParentCommunicationId AS Communication_ParentCommunicationId, 
            T.NumberingId AS Communication_NumberingId, 
            T.ContractId AS Communication_ContractId, 
            T.IsInbound AS Communication_IsInbound, 
            T.Status AS Communication_Status, 
            T.ReferenceNumber AS Communication_ReferenceNumber, 
            T.Subject AS Communication_Subject, 
            T.Text AS Communication_Text, 
            T.Response AS Communication_Response, 
            T.IssuedDate AS Communication_IssuedDate, 
            T.ResponseRequiredByDate AS Communication_ResponseRequiredByDate, 
            T.InitialResponseDate AS Communication_InitialResponseDate, 
            T.LatestResponseDate AS Communication_LatestResponseDate, 
            T.IsActive AS Communication_IsActive, 
            T.CreatedBy AS Communication_CreatedBy, 
            T.CreatedDate AS Communication_CreatedDate, 
            T.UpdatedBy AS Communication_UpdatedBy, 
            T.UpdatedDate AS Communication_UpdatedDate, 
            T.CommunicationOrder AS Communication_CommunicationOrder, 
            T.Number AS Communication_Number, 
            T.FileCount AS Communication_FileCount, 
            T.Tags AS Communication_Tags, 
            True AS _from0
        FROM PracticeDbContext.Communications AS T
    ) AS T1");
        }
        /// <summary>
        /// CommunicationRecipient view: copies 7 properties, the fewest in this group. Each row
        /// pairs one CommunicationId with one ContactId plus the four audit columns.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView103()
        {
            // No grouping or DISTINCT is applied. Two recipient entities with the same
            // CommunicationId and ContactId produce two separate store rows, each keyed by its own
            // Id.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing CommunicationRecipient
        [CodeFirstDatabaseSchema.CommunicationRecipient](T1.CommunicationRecipient_Id, T1.CommunicationRecipient_CommunicationId, T1.CommunicationRecipient_ContactId, T1.CommunicationRecipient_CreatedBy, T1.CommunicationRecipient_CreatedDate, T1.CommunicationRecipient_UpdatedBy, T1.CommunicationRecipient_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS CommunicationRecipient_Id, 
            T.CommunicationId AS CommunicationRecipient_CommunicationId, 
            T.ContactId AS CommunicationRecipient_ContactId, 
            T.CreatedBy AS CommunicationRecipient_CreatedBy, 
            T.CreatedDate AS CommunicationRecipient_CreatedDate, 
            T.UpdatedBy AS CommunicationRecipient_UpdatedBy, 
            T.UpdatedDate AS CommunicationRecipient_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.CommunicationRecipients AS T
    ) AS T1");
        }
        /// <summary>
        /// CommunicationDocument view: the one view here built from two sources. The expression
        /// (T2._from1 AND T2._from1 IS NOT NULL) turns the null flag of an unmatched join row into
        /// false. For example, a document with no link row gets _from0 = true, _from1 = false and a
        /// null conversation id. A linked document gets _from1 = true and its conversation's Id.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView104()
        {
            // T1 gives one row per document with its nine scalar properties. T2 gives one row per
            // association entry: the document id comes from the Target end and the conversation id
            // from the Source end, both read through Key(...).Id. The LEFT OUTER JOIN keeps
            // documents that have no conversation, so the constructor always receives ten
            // arguments, nine from T1 and one from T2. The column name is bracketed because it
            // contains a dot.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing CommunicationDocument
        [CodeFirstDatabaseSchema.CommunicationDocument](T3.CommunicationDocument_Id, T3.CommunicationDocument_OrganisationId, T3.CommunicationDocument_CommunicationId, T3.CommunicationDocument_DocumentVersionId, T3.CommunicationDocument_IsActive, T3.CommunicationDocument_CreatedBy, T3.CommunicationDocument_CreatedDate, T3.CommunicationDocument_UpdatedBy, T3.CommunicationDocument_UpdatedDate, T3.[CommunicationDocument.CommunicationConversation_Id])
    FROM (
        SELECT T1.CommunicationDocument_Id, T1.CommunicationDocument_OrganisationId, T1.CommunicationDocument_CommunicationId, T1.CommunicationDocument_DocumentVersionId, T1.CommunicationDocument_IsActive, T1.CommunicationDocument_CreatedBy, T1.CommunicationDocument_CreatedDate, T1.CommunicationDocument_UpdatedBy, T1.CommunicationDocument_UpdatedDate, T2.[CommunicationDocument.CommunicationConversation_Id], T1._from0, (T2._from1 AND T2._from1 IS NOT NULL) AS _from1
        FROM  (
            SELECT 
                T.Id AS CommunicationDocument_Id, 
                T.OrganisationId AS CommunicationDocument_OrganisationId, 
                T.CommunicationId AS CommunicationDocument_CommunicationId, 
                T.DocumentVersionId AS CommunicationDocument_DocumentVersionId, 
                T.IsActive AS CommunicationDocument_IsActive, 
                T.CreatedBy AS CommunicationDocument_CreatedBy, 
                T.CreatedDate AS CommunicationDocument_CreatedDate, 
                T.UpdatedBy AS CommunicationDocument_UpdatedBy, 
                T.UpdatedDate AS CommunicationDocument_UpdatedDate, 
                True AS _from0
            FROM PracticeDbContext.CommunicationDocuments AS T) AS T1
            LEFT OUTER JOIN (
            SELECT 
                Key(T.CommunicationConversation_ConversationDocuments_Target).Id AS CommunicationDocument_Id, 
                Key(T.CommunicationConversation_ConversationDocuments_Source).Id AS [CommunicationDocument.CommunicationConversation_Id], 
                True AS _from1
            FROM PracticeDbContext.CommunicationConversation_ConversationDocuments AS T) AS T2
            ON T1.CommunicationDocument_Id = T2.CommunicationDocument_Id
    ) AS T3");
        }
        /// <summary>
        /// ConnectHistory view: copies 12 properties. The source set is named ConnectHistory,
        /// singular, and is used under that name.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView105()
        {
            // ConnectSettingsId is the last argument, after the audit columns, because constructor
            // order follows the store type. ConnectData, RecordsTransferred and SecondsTaken are
            // copied without conversion, so their format and units are whatever the entity holds.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ConnectHistory
        [CodeFirstDatabaseSchema.ConnectHistory](T1.ConnectHistory_Id, T1.ConnectHistory_OrganisationId, T1.ConnectHistory_ConnectDateTime, T1.ConnectHistory_SyncDateTime, T1.ConnectHistory_ConnectData, T1.ConnectHistory_RecordsTransferred, T1.ConnectHistory_SecondsTaken, T1.ConnectHistory_CreatedBy, T1.ConnectHistory_CreatedDate, T1.ConnectHistory_UpdatedBy, T1.ConnectHistory_UpdatedDate, T1.ConnectHistory_ConnectSettingsId)
    FROM (
        SELECT 
            T.Id AS ConnectHistory_Id, 
            T.OrganisationId AS ConnectHistory_OrganisationId, 
            T.ConnectDateTime AS ConnectHistory_ConnectDateTime, 
            T.SyncDateTime AS ConnectHistory_SyncDateTime, 
            T.ConnectData AS ConnectHistory_ConnectData, 
            T.RecordsTransferred AS ConnectHistory_RecordsTransferred, 
            T.SecondsTaken AS ConnectHistory_SecondsTaken, 
            T.CreatedBy AS ConnectHistory_CreatedBy, 
            T.CreatedDate AS ConnectHistory_CreatedDate, 
            T.UpdatedBy AS ConnectHistory_UpdatedBy, 
            T.UpdatedDate AS ConnectHistory_UpdatedDate, 
            T.ConnectSettingsId AS ConnectHistory_ConnectSettingsId, 
            True AS _from0
        FROM PracticeDbContext.ConnectHistory AS T
    ) AS T1");
        }
        /// <summary>
        /// ConnectSettings view: copies 14 properties from the ConnectSettings set into one store
        /// row per entity.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView106()
        {
            // Settings, StatusMessage, IsProcessing, LastConnected and ContactReportRun are copied
            // as they are. The view adds no check that ties IsProcessing to LastConnected, so
            // these columns are only as consistent as the code that writes the entity.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ConnectSettings
        [CodeFirstDatabaseSchema.ConnectSettings](T1.ConnectSettings_Id, T1.ConnectSettings_OrganisationId, T1.ConnectSettings_RemoteProviderId, T1.ConnectSettings_RemoteCompanyIdentifier, T1.ConnectSettings_RemoteCompanyName, T1.ConnectSettings_Settings, T1.ConnectSettings_LastConnected, T1.ConnectSettings_IsProcessing, T1.ConnectSettings_StatusMessage, T1.ConnectSettings_ContactReportRun, T1.ConnectSettings_CreatedBy, T1.ConnectSettings_CreatedDate, T1.ConnectSettings_UpdatedBy, T1.ConnectSettings_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ConnectSettings_Id, 
            T.OrganisationId AS ConnectSettings_OrganisationId, 
            T.RemoteProviderId AS ConnectSettings_RemoteProviderId, 
            T.RemoteCompanyIdentifier AS ConnectSettings_RemoteCompanyIdentifier, 
            T.RemoteCompanyName AS ConnectSettings_RemoteCompanyName, 
            T.Settings AS ConnectSettings_Settings, 
            T.LastConnected AS ConnectSettings_LastConnected, 
            T.IsProcessing AS ConnectSettings_IsProcessing, 
            T.StatusMessage AS ConnectSettings_StatusMessage, 
            T.ContactReportRun AS ConnectSettings_ContactReportRun, 
            T.CreatedBy AS ConnectSettings_CreatedBy, 
            T.CreatedDate AS ConnectSettings_CreatedDate, 
            T.UpdatedBy AS ConnectSettings_UpdatedBy, 
            T.UpdatedDate AS ConnectSettings_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.ConnectSettings AS T
    ) AS T1");
        }
        /// <summary>
        /// ConnectImportContactMappings view: copies 10 properties. The entity set and the store
        /// type are both named in the plural and are used under those names.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView107()
        {
            // ContactId, ExternalId and ContactType sit side by side as plain columns, and no
            // settings or contact set is joined. The view does not require ExternalId to be unique
            // per ConnectSettingsId or OrganisationId.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ConnectImportContactMappings
        [CodeFirstDatabaseSchema.ConnectImportContactMappings](T1.ConnectImportContactMappings_Id, T1.ConnectImportContactMappings_OrganisationId, T1.ConnectImportContactMappings_ContactId, T1.ConnectImportContactMappings_ExternalId, T1.ConnectImportContactMappings_ContactType, T1.ConnectImportContactMappings_ConnectSettingsId, T1.ConnectImportContactMappings_CreatedBy, T1.ConnectImportContactMappings_CreatedDate, T1.ConnectImportContactMappings_UpdatedBy, T1.ConnectImportContactMappings_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ConnectImportContactMappings_Id, 
            T.OrganisationId AS ConnectImportContactMappings_OrganisationId, 
            T.ContactId AS ConnectImportContactMappings_ContactId, 
            T.ExternalId AS ConnectImportContactMappings_ExternalId, 
            T.ContactType AS ConnectImportContactMappings_ContactType, 
            T.ConnectSettingsId AS ConnectImportContactMappings_ConnectSettingsId, 
            T.CreatedBy AS ConnectImportContactMappings_CreatedBy, 
            T.CreatedDate AS ConnectImportContactMappings_CreatedDate, 
            T.UpdatedBy AS ConnectImportContactMappings_UpdatedBy, 
            T.UpdatedDate AS ConnectImportContactMappings_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.ConnectImportContactMappings AS T
    ) AS T1");
        }
        /// <summary>
        /// ContactRelation view: copies 8 properties, one store row per relation entity.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView108()
        {
            // ParentContactId is a plain copy with no join back to contacts. A relation whose
            // ParentContactId is null, or equals its own ContactId, passes through unchanged, and
            // the view does not look for cycles.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ContactRelation
        [CodeFirstDatabaseSchema.ContactRelation](T1.ContactRelation_Id, T1.ContactRelation_OrganisationId, T1.ContactRelation_ContactId, T1.ContactRelation_ParentContactId, T1.ContactRelation_CreatedBy, T1.ContactRelation_CreatedDate, T1.ContactRelation_UpdatedBy, T1.ContactRelation_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ContactRelation_Id, 
            T.OrganisationId AS ContactRelation_OrganisationId, 
            T.ContactId AS ContactRelation_ContactId, 
            T.ParentContactId AS ContactRelation_ParentContactId, 
            T.CreatedBy AS ContactRelation_CreatedBy, 
            T.CreatedDate AS ContactRelation_CreatedDate, 
            T.UpdatedBy AS ContactRelation_UpdatedBy, 
            T.UpdatedDate AS ContactRelation_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.ContactRelations AS T
    ) AS T1");
        }
        /// <summary>
        /// CustomFieldOption view: copies 11 properties from the CustomFieldOptions set.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView109()
        {
            // Sort is passed through as stored and AccountCode is copied as it is. The view has no
            // ORDER BY, and an Entity SQL set carries no order, so sorting options by Sort is left
            // to whoever reads them.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing CustomFieldOption
        [CodeFirstDatabaseSchema.CustomFieldOption](T1.CustomFieldOption_Id, T1.CustomFieldOption_OrganisationId, T1.CustomFieldOption_CustomFieldId, T1.CustomFieldOption_Name, T1.CustomFieldOption_AccountCode, T1.CustomFieldOption_IsActive, T1.CustomFieldOption_Sort, T1.CustomFieldOption_CreatedBy, T1.CustomFieldOption_CreatedDate, T1.CustomFieldOption_UpdatedBy, T1.CustomFieldOption_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS CustomFieldOption_Id, 
            T.OrganisationId AS CustomFieldOption_OrganisationId, 
            T.CustomFieldId AS CustomFieldOption_CustomFieldId, 
            T.Name AS CustomFieldOption_Name, 
            T.AccountCode AS CustomFieldOption_AccountCode, 
            T.IsActive AS CustomFieldOption_IsActive, 
            T.Sort AS CustomFieldOption_Sort, 
            T.CreatedBy AS CustomFieldOption_CreatedBy, 
            T.CreatedDate AS CustomFieldOption_CreatedDate, 
            T.UpdatedBy AS CustomFieldOption_UpdatedBy, 
            T.UpdatedDate AS CustomFieldOption_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.CustomFieldOptions AS T
    ) AS T1");
        }
        /// <summary>
        /// CustomField view: copies 20 properties, the second-widest view here, including the alert
        /// settings.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView110()
        {
            // Worked count: IsActive is 9th, DecimalPlaces 10th and Sort 11th. The alert group
            // AlertAfterDays, AlertMessage, AlertBefore, AlertBeforeDays, AlertBeforeMessage fills
            // positions 12 to 16, before CreatedBy at 17 and UpdatedDate at 20. DataTypeId and
            // DecimalPlaces are copied as numbers, with no check that they agree.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing CustomField
        [CodeFirstDatabaseSchema.CustomField](T1.CustomField_Id, T1.CustomField_OrganisationId, T1.CustomField_Name, T1.CustomField_Description, T1.CustomField_ParentTypeId, T1.CustomField_DataTypeId, T1.CustomField_IsMandatory, T1.CustomField_IsAlert, T1.CustomField_IsActive, T1.CustomField_DecimalPlaces, T1.CustomField_Sort, T1.CustomField_AlertAfterDays, T1.CustomField_AlertMessage, T1.CustomField_AlertBefore, T1.CustomField_AlertBeforeDays, T1.CustomField_AlertBeforeMessage, T1.CustomField_CreatedBy, T1.CustomField_CreatedDate, T1.CustomField_UpdatedBy, T1.CustomField_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS CustomField_Id, 
            T.OrganisationId AS CustomField_OrganisationId, 
            T.Name AS CustomField_Name, 
            T.Description AS CustomField_Description, 
            T.ParentTypeId AS CustomField_ParentTypeId, 
            T.DataTypeId AS CustomField_DataTypeId, 
            T.IsMandatory AS CustomField_IsMandatory, 
            T.IsAlert AS CustomField_IsAlert, 
            T.IsActive AS CustomField_IsActive, 
            T.DecimalPlaces AS CustomField_DecimalPlaces, 
            T.Sort AS CustomField_Sort, 
            T.AlertAfterDays AS CustomField_AlertAfterDays, 
            T.AlertMessage AS CustomField_AlertMessage, 
            T.AlertBefore AS CustomField_AlertBefore, 
            T.AlertBeforeDays AS CustomField_AlertBeforeDays, 
            T.AlertBeforeMessage AS CustomField_AlertBeforeMessage, 
            T.CreatedBy AS CustomField_CreatedBy, 
            T.CreatedDate AS CustomField_CreatedDate, 
            T.UpdatedBy AS CustomField_UpdatedBy, 
            T.UpdatedDate AS CustomField_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.CustomFields AS T
    ) AS T1");
        }
        /// <summary>
        /// CustomFieldValueSelection view: copies 8 properties, linking a stored custom field value
        /// to a chosen option.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView111()
        {
            // Each row pairs one CustomFieldValueId with one CustomFieldOptionId. The view places
            // no limit on how many rows share a value id. It also does not check that the option
            // belongs to the same custom field as the value.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing CustomFieldValueSelection
        [CodeFirstDatabaseSchema.CustomFieldValueSelection](T1.CustomFieldValueSelection_Id, T1.CustomFieldValueSelection_OrganisationId, T1.CustomFieldValueSelection_CustomFieldValueId, T1.CustomFieldValueSelection_CustomFieldOptionId, T1.CustomFieldValueSelection_CreatedBy, T1.CustomFieldValueSelection_CreatedDate, T1.CustomFieldValueSelection_UpdatedBy, T1.CustomFieldValueSelection_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS CustomFieldValueSelection_Id, 
            T.OrganisationId AS CustomFieldValueSelection_OrganisationId, 
            T.CustomFieldValueId AS CustomFieldValueSelection_CustomFieldValueId, 
            T.CustomFieldOptionId AS CustomFieldValueSelection_CustomFieldOptionId, 
            T.CreatedBy AS CustomFieldValueSelection_CreatedBy, 
            T.CreatedDate AS CustomFieldValueSelection_CreatedDate, 
            T.UpdatedBy AS CustomFieldValueSelection_UpdatedBy, 
            T.UpdatedDate AS CustomFieldValueSelection_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.CustomFieldValueSelections AS T
    ) AS T1");
        }
        /// <summary>
        /// CustomFieldValue view: copies 15 properties, including three value columns and the
        /// alert-clearing fields.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView112()
        {
            // Value is written T.[Value] because VALUE is an Entity SQL keyword, as in SELECT
            // VALUE; without the brackets the inner query would not parse. Value, DateValue and
            // NumericValue are all copied, so the view does not choose one by the field's data
            // type. ParentId and ParentTypeId are likewise copied with no join.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing CustomFieldValue
        [CodeFirstDatabaseSchema.CustomFieldValue](T1.CustomFieldValue_Id, T1.CustomFieldValue_OrganisationId, T1.CustomFieldValue_ParentId, T1.CustomFieldValue_ParentTypeId, T1.CustomFieldValue_CustomFieldId, T1.CustomFieldValue_Value, T1.CustomFieldValue_DateValue, T1.CustomFieldValue_NumericValue, T1.CustomFieldValue_AlertActive, T1.CustomFieldValue_AlertClearedBy, T1.CustomFieldValue_AlertClearedDate, T1.CustomFieldValue_CreatedBy, T1.CustomFieldValue_CreatedDate, T1.CustomFieldValue_UpdatedBy, T1.CustomFieldValue_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS CustomFieldValue_Id, 
            T.OrganisationId AS CustomFieldValue_OrganisationId, 
            T.ParentId AS CustomFieldValue_ParentId, 
            T.ParentTypeId AS CustomFieldValue_ParentTypeId, 
            T.CustomFieldId AS CustomFieldValue_CustomFieldId, 
            T.[Value] AS CustomFieldValue_Value, 
            T.DateValue AS CustomFieldValue_DateValue, 
            T.NumericValue AS CustomFieldValue_NumericValue, 
            T.AlertActive AS CustomFieldValue_AlertActive, 
            T.AlertClearedBy AS CustomFieldValue_AlertClearedBy, 
            T.AlertClearedDate AS CustomFieldValue_AlertClearedDate, 
            T.CreatedBy AS CustomFieldValue_CreatedBy, 
            T.CreatedDate AS CustomFieldValue_CreatedDate, 
            T.UpdatedBy AS CustomFieldValue_UpdatedBy, 
            T.UpdatedDate AS CustomFieldValue_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.CustomFieldValues AS T
    ) AS T1");
        }
        /// <summary>
        /// DashboardPanel view: copies 11 properties. The source set is named DashboardPanel,
        /// singular, and is used under that name.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView113()
        {
            // Position and IsVisible pass through unchanged, and the view does not check that
            // positions are unique per ContactId. Preferences is copied as a single value with no
            // parsing.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing DashboardPanel
        [CodeFirstDatabaseSchema.DashboardPanel](T1.DashboardPanel_Id, T1.DashboardPanel_OrganisationId, T1.DashboardPanel_ContactId, T1.DashboardPanel_DashboardPanelTypeId, T1.DashboardPanel_Position, T1.DashboardPanel_IsVisible, T1.DashboardPanel_Preferences, T1.DashboardPanel_CreatedBy, T1.DashboardPanel_CreatedDate, T1.DashboardPanel_UpdatedBy, T1.DashboardPanel_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS DashboardPanel_Id, 
            T.OrganisationId AS DashboardPanel_OrganisationId, 
            T.ContactId AS DashboardPanel_ContactId, 
            T.DashboardPanelTypeId AS DashboardPanel_DashboardPanelTypeId, 
            T.Position AS DashboardPanel_Position, 
            T.IsVisible AS DashboardPanel_IsVisible, 
            T.Preferences AS DashboardPanel_Preferences, 
            T.CreatedBy AS DashboardPanel_CreatedBy, 
            T.CreatedDate AS DashboardPanel_CreatedDate, 
            T.UpdatedBy AS DashboardPanel_UpdatedBy, 
            T.UpdatedDate AS DashboardPanel_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.DashboardPanel AS T
    ) AS T1");
        }
    }
}
