/*
 * Supplies Entity Framework with precomputed mapping views. Each view is an Entity SQL query that
 * reads one store table of the CodeFirstDatabase container and builds conceptual objects from its
 * columns. Every private static GetView method wraps one query string in a DbMappingView. Because
 * the methods are private, only this DbMappingViewCache subclass can reach them, and it hands them
 * to Entity Framework in place of views it would otherwise work out from the mapping. Most methods
 * map one table straight onto an entity type, but the CommunicationDocument table feeds two views:
 * the document entities and the association rows that link documents to conversations. The methods
 * share no state and can run in any order.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Infrastructure.MappingViews;
    
    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
        /// <summary>
        /// Builds the view for the Reminders set. It has no WHERE clause and no type test, so each
        /// row of the Reminder table becomes exactly one Reminder entity. The link columns StaffId,
        /// NoteId, ContactId, ProjectId and InvoiceId are passed through as plain scalar
        /// properties, not as relationship references.
        /// </summary>
        private static DbMappingView GetView255()
        {
            // The inner query renames each store column T.X to Reminder_X, and the outer type
            // constructor reads those aliases back. Entity SQL matches constructor arguments to
            // the entity's properties by position, so the argument list must follow the model's
            // property order. Renaming an alias means changing it in both places.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Reminders
        [Bralario.Data.Concrete.Reminder](T1.Reminder_Id, T1.Reminder_OrganisationId, T1.Reminder_Date, T1.Reminder_Text, T1.Reminder_Notified, T1.Reminder_StaffId, T1.Reminder_NoteId, T1.Reminder_ContactId, T1.Reminder_ProjectId, T1.Reminder_InvoiceId, T1.Reminder_IsActive, T1.Reminder_CreatedBy, T1.Reminder_CreatedDate, T1.Reminder_UpdatedBy, T1.Reminder_UpdatedDate)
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
        FROM CodeFirstDatabase.Reminder AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Maps the Salutation table onto Salutation entities, one entity per row, with eight
        /// scalar properties and no relationships carried in the view.
        /// </summary>
        private static DbMappingView GetView256()
        {
            // Uses the same two-level shape as the other views: the inner SELECT only renames
            // columns, and the outer SELECT VALUE builds the typed object. Swapping two arguments
            // of matching type, such as CreatedDate and UpdatedDate, would still form a valid
            // query but would load each value into the other property.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Salutations
        [Bralario.Data.Concrete.Salutation](T1.Salutation_Id, T1.Salutation_OrganisationId, T1.Salutation_Name, T1.Salutation_IsActive, T1.Salutation_CreatedBy, T1.Salutation_CreatedDate, T1.Salutation_UpdatedBy, T1.Salutation_UpdatedDate)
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
        FROM CodeFirstDatabase.Salutation AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Maps the StaffCost table onto StaffCost entities. The view copies stored figures such as
        /// SuperTotal, InsuranceTotal and Cost straight from their columns and does no arithmetic,
        /// so any relation between a rate and its total is whatever the row already holds.
        /// </summary>
        private static DbMappingView GetView257()
        {
            // The End column is written T.[End] because END is a reserved word in Entity SQL and
            // would not parse bare; Start needs no brackets. The alias StaffCost_End needs no
            // quoting, because the prefix makes it an ordinary identifier. The constructor takes
            // 25 arguments, one for each renamed store column.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing StaffCosts
        [Bralario.Data.Concrete.StaffCost](T1.StaffCost_Id, T1.StaffCost_OrganisationId, T1.StaffCost_ContactId, T1.StaffCost_StaffTypeId, T1.StaffCost_Start, T1.StaffCost_End, T1.StaffCost_CalculateBy, T1.StaffCost_AnnualPackage, T1.StaffCost_AnnualBase, T1.StaffCost_CostPerHour, T1.StaffCost_AnnualExtras, T1.StaffCost_SuperRate, T1.StaffCost_SuperTotal, T1.StaffCost_InsuranceRate, T1.StaffCost_InsuranceTotal, T1.StaffCost_AnnualHours, T1.StaffCost_Availability, T1.StaffCost_Utilisation, T1.StaffCost_Cost, T1.StaffCost_SetCost, T1.StaffCost_OverheadAdjustment, T1.StaffCost_CreatedBy, T1.StaffCost_CreatedDate, T1.StaffCost_UpdatedBy, T1.StaffCost_UpdatedDate)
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
        FROM CodeFirstDatabase.StaffCost AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Maps the StaffOffice table onto StaffOffice entities, linking a contact to an office
        /// through the ContactId and OfficeId values, which are held as scalars. Unlike most views
        /// here, it carries no CreatedBy or UpdatedBy audit columns, so the constructor takes just
        /// five arguments.
        /// </summary>
        private static DbMappingView GetView258()
        {
            // OrganisationId comes after OfficeId in the argument list. This follows the entity's
            // own property order, not the Id-then-OrganisationId order most other views use.
            // Moving it would shift every later value into the wrong property.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing StaffOffices
        [Bralario.Data.Concrete.StaffOffice](T1.StaffOffice_Id, T1.StaffOffice_ContactId, T1.StaffOffice_OfficeId, T1.StaffOffice_OrganisationId, T1.StaffOffice_IsDefault)
    FROM (
        SELECT 
            T.Id AS StaffOffice_Id, 
            T.ContactId AS StaffOffice_ContactId, 
            T.OfficeId AS StaffOffice_OfficeId, 
            T.OrganisationId AS StaffOffice_OrganisationId, 
            T.IsDefault AS StaffOffice_IsDefault, 
            True AS _from0
        FROM CodeFirstDatabase.StaffOffice AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Maps the StaffOvertime table onto StaffOvertime entities, pairing a contact with an
        /// overtime record through ContactId and OvertimeId. The view applies no filter, so every
        /// row is included whatever its IsDefault value.
        /// </summary>
        private static DbMappingView GetView259()
        {
            // Nine arguments map nine renamed columns one to one. IsDefault is read as stored; the
            // view neither checks nor derives it.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing StaffOvertimes
        [Bralario.Data.Concrete.StaffOvertime](T1.StaffOvertime_Id, T1.StaffOvertime_OrganisationId, T1.StaffOvertime_ContactId, T1.StaffOvertime_OvertimeId, T1.StaffOvertime_IsDefault, T1.StaffOvertime_CreatedBy, T1.StaffOvertime_CreatedDate, T1.StaffOvertime_UpdatedBy, T1.StaffOvertime_UpdatedDate)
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
        FROM CodeFirstDatabase.StaffOvertime AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Maps the AnnouncementRecipient table onto AnnouncementRecipient entities. AnnouncementId
        /// links to an announcement only as a scalar value, and the recipient is identified by a
        /// Username column rather than a contact id column.
        /// </summary>
        private static DbMappingView GetView260()
        {
            // Read and email-delivery state (IsRead, ReadDate, SentInEmail, SentDate) is loaded
            // exactly as stored. The view does not tie a flag to its date, so each column comes
            // back with whatever the table holds.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing AnnouncementRecipients
        [Bralario.Data.Concrete.AnnouncementRecipient](T1.AnnouncementRecipient_Id, T1.AnnouncementRecipient_AnnouncementId, T1.AnnouncementRecipient_Username, T1.AnnouncementRecipient_IsRead, T1.AnnouncementRecipient_ReadDate, T1.AnnouncementRecipient_SentInEmail, T1.AnnouncementRecipient_SentDate, T1.AnnouncementRecipient_CreatedBy, T1.AnnouncementRecipient_CreatedDate, T1.AnnouncementRecipient_UpdatedBy, T1.AnnouncementRecipient_UpdatedDate)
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
        FROM CodeFirstDatabase.AnnouncementRecipient AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Maps the Announcement table onto Announcement entities. Unlike most views here, it has
        /// no OrganisationId column. Every row is returned whatever its StartDate, ExpiryDate,
        /// IsActive or IsPublished values, since the mapping does no visibility filtering.
        /// </summary>
        private static DbMappingView GetView261()
        {
            // Fifteen arguments are listed in property order. Type, Link and OpenInNewPage pass
            // straight through, so the view places no limit on their values beyond the store
            // column types.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Announcements
        [Bralario.Data.Concrete.Announcement](T1.Announcement_Id, T1.Announcement_Subject, T1.Announcement_Text, T1.Announcement_Type, T1.Announcement_StartDate, T1.Announcement_ExpiryDate, T1.Announcement_IsActive, T1.Announcement_IsPublished, T1.Announcement_OpenInNewPage, T1.Announcement_Link, T1.Announcement_PublishedDate, T1.Announcement_CreatedBy, T1.Announcement_CreatedDate, T1.Announcement_UpdatedBy, T1.Announcement_UpdatedDate)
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
        FROM CodeFirstDatabase.Announcement AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Maps the CommunicationCategory table onto CommunicationCategory entities, one per row,
        /// with IsDefault and IsActive read as stored flags.
        /// </summary>
        private static DbMappingView GetView262()
        {
            // As in the other simple views, the inner SELECT exists only to give each column an
            // EntityName_Property alias. Adding a property to the entity needs a new aliased
            // column here and a matching argument at the same position in the outer constructor.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing CommunicationCategories
        [Bralario.Data.Concrete.CommunicationCategory](T1.CommunicationCategory_Id, T1.CommunicationCategory_OrganisationId, T1.CommunicationCategory_Name, T1.CommunicationCategory_IsDefault, T1.CommunicationCategory_IsActive, T1.CommunicationCategory_CreatedBy, T1.CommunicationCategory_CreatedDate, T1.CommunicationCategory_UpdatedBy, T1.CommunicationCategory_UpdatedDate)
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
        FROM CodeFirstDatabase.CommunicationCategory AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Maps the CommunicationConversation table onto CommunicationConversation entities. The
        /// documents attached to a conversation are not read here; that link lives on the
        /// CommunicationDocument table and is built by the CommunicationDocument views further
        /// down.
        /// </summary>
        private static DbMappingView GetView263()
        {
            // SenderId, ResponderId and CommunicationId are kept as scalar properties, not
            // references, so no relationship to a communication or person is declared in this
            // view. IsFinalResponse is loaded as stored, with no check on how many final responses
            // one communication has.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing CommunicationConversations
        [Bralario.Data.Concrete.CommunicationConversation](T1.CommunicationConversation_Id, T1.CommunicationConversation_CommunicationId, T1.CommunicationConversation_SenderId, T1.CommunicationConversation_ResponderId, T1.CommunicationConversation_ConversationText, T1.CommunicationConversation_IsFinalResponse, T1.CommunicationConversation_CreatedBy, T1.CommunicationConversation_CreatedDate, T1.CommunicationConversation_UpdatedBy, T1.CommunicationConversation_UpdatedDate)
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
        FROM CodeFirstDatabase.CommunicationConversation AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Maps the Communication table onto Communication entities; at 28 properties, this is the
        /// widest view in this class. ParentCommunicationId is a plain value, so this view does not
        /// express the threading of communications as a relationship.
        /// </summary>
        private static DbMappingView GetView264()
        {
            // CommunicationOrder, Number, FileCount and Tags come after the audit columns because
            // positional construction follows the model's property order, not any logical
            // grouping. FileCount is read from its column; it is not counted from
            // CommunicationDocument rows.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Communications
        [Bralario.Data.Concrete.Communication](T1.Communication_Id, T1.Communication_OrganisationId, T1.Communication_ProjectId, T1.Communication_StageId, T1.Communication_CommunicationCategoryId, T1.Communication_FromContactId, T1.Communication_ParentCommunicationId, T1.Communication_NumberingId, T1.Communication_ContractId, T1.Communication_IsInbound, T1.Communication_Status, T1.Communication_ReferenceNumber, T1.Communication_Subject, T1.Communication_Text, T1.Communication_Response, T1.Communication_IssuedDate, T1.Communication_ResponseRequiredByDate, T1.Communication_InitialResponseDate, T1.Communication_LatestResponseDate, T1.Communication_IsActive, T1.Communication_CreatedBy, T1.Communication_CreatedDate, T1.Communication_UpdatedBy, T1.Communication_UpdatedDate, T1.Communication_CommunicationOrder, T1.Communication_Number, T1.Communication_FileCount, T1.Communication_Tags)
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
        FROM CodeFirstDatabase.Communication AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Maps the CommunicationRecipient table onto CommunicationRecipient entities, pairing a
        /// communication with a contact through two scalar ids. Nothing here groups rows, so
        /// duplicate pairs in the table would come back as separate entities.
        /// </summary>
        private static DbMappingView GetView265()
        {
            // Seven arguments match seven aliased columns; this entity has no IsActive or
            // OrganisationId.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing CommunicationRecipients
        [Bralario.Data.Concrete.CommunicationRecipient](T1.CommunicationRecipient_Id, T1.CommunicationRecipient_CommunicationId, T1.CommunicationRecipient_ContactId, T1.CommunicationRecipient_CreatedBy, T1.CommunicationRecipient_CreatedDate, T1.CommunicationRecipient_UpdatedBy, T1.CommunicationRecipient_UpdatedDate)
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
        FROM CodeFirstDatabase.CommunicationRecipient AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Maps the CommunicationDocument table onto CommunicationDocument entities and also
        /// attaches each document's end of the CommunicationConversation_ConversationDocuments
        /// association. The table's CommunicationConversation_Id column is not an entity property;
        /// it feeds only the relationship.
        /// </summary>
        private static DbMappingView GetView266()
        {
            // WITH RELATIONSHIP uses CREATEREF to build a reference into the
            // PracticeDbContext.CommunicationConversations set from the conversation id column.
            // This ties the document to its conversation, which the association view below names
            // as the Source end. The key sits in a single column on the document row, so each
            // document points to at most one conversation. The long dotted alias is bracketed
            // because a bare dot would be read as member access.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing CommunicationDocuments
        [Bralario.Data.Concrete.CommunicationDocument](T1.CommunicationDocument_Id, T1.CommunicationDocument_OrganisationId, T1.CommunicationDocument_CommunicationId, T1.CommunicationDocument_DocumentVersionId, T1.CommunicationDocument_IsActive, T1.CommunicationDocument_CreatedBy, T1.CommunicationDocument_CreatedDate, T1.CommunicationDocument_UpdatedBy, T1.CommunicationDocument_UpdatedDate) WITH 
        RELATIONSHIP(CREATEREF(PracticeDbContext.CommunicationConversations, ROW(T1.[CommunicationConversation_ConversationDocuments.CommunicationConversation_ConversationDocuments_Source.Id]),[Bralario.Data.Concrete.CommunicationConversation]),[Bralario.Data.Concrete.CommunicationConversation_ConversationDocuments],CommunicationConversation_ConversationDocuments_Target,CommunicationConversation_ConversationDocuments_Source) 
    FROM (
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
            True AS _from0, 
            T.CommunicationConversation_Id AS [CommunicationConversation_ConversationDocuments.CommunicationConversation_ConversationDocuments_Source.Id]
        FROM CodeFirstDatabase.CommunicationDocument AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the rows of the CommunicationConversation_ConversationDocuments association set
        /// from the same CommunicationDocument table, one row per document whose
        /// CommunicationConversation_Id is not null. For example, a row with Id 7 and
        /// CommunicationConversation_Id 3 yields one pair, conversation 3 as Source and document 7
        /// as Target. A row with a null conversation id yields no pair.
        /// </summary>
        private static DbMappingView GetView267()
        {
            // Each nesting level adds one piece. T1 renames the two id columns and drops rows with
            // no conversation, T2 turns the document Id into a reference into
            // CommunicationDocuments, and T3 turns the conversation id into a reference into
            // CommunicationConversations. The outer SELECT VALUE then builds the association from
            // the two references. The WHERE keeps null conversation ids out, so no pair is formed
            // with a null conversation key.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing CommunicationConversation_ConversationDocuments
        [Bralario.Data.Concrete.CommunicationConversation_ConversationDocuments](T3.[CommunicationConversation_ConversationDocuments.CommunicationConversation_ConversationDocuments_Source], T3.[CommunicationConversation_ConversationDocuments.CommunicationConversation_ConversationDocuments_Target])
    FROM (
        SELECT -- Constructing CommunicationConversation_ConversationDocuments_Source
            CreateRef(PracticeDbContext.CommunicationConversations, row(T2.[CommunicationConversation_ConversationDocuments.CommunicationConversation_ConversationDocuments_Source.Id]), [Bralario.Data.Concrete.CommunicationConversation]) AS [CommunicationConversation_ConversationDocuments.CommunicationConversation_ConversationDocuments_Source], 
            T2.[CommunicationConversation_ConversationDocuments.CommunicationConversation_ConversationDocuments_Target]
        FROM (
            SELECT -- Constructing CommunicationConversation_ConversationDocuments_Target
                T1.[CommunicationConversation_ConversationDocuments.CommunicationConversation_ConversationDocuments_Source.Id], 
                CreateRef(PracticeDbContext.CommunicationDocuments, row(T1.[CommunicationConversation_ConversationDocuments.CommunicationConversation_ConversationDocuments_Target.Id]), [Bralario.Data.Concrete.CommunicationDocument]) AS [CommunicationConversation_ConversationDocuments.CommunicationConversation_ConversationDocuments_Target]
            FROM (
                SELECT 
                    T.CommunicationConversation_Id AS [CommunicationConversation_ConversationDocuments.CommunicationConversation_ConversationDocuments_Source.Id], 
                    T.Id AS [CommunicationConversation_ConversationDocuments.CommunicationConversation_ConversationDocuments_Target.Id], 
                    True AS _from0
                FROM CodeFirstDatabase.CommunicationDocument AS T
                WHERE T.CommunicationConversation_Id IS NOT NULL
            ) AS T1
        ) AS T2
    ) AS T3");
        }
        
        /// <summary>
        /// Maps the ConnectHistory table onto ConnectHistory entities, one per row.
        /// RecordsTransferred and SecondsTaken are read as stored values, not measured here.
        /// </summary>
        private static DbMappingView GetView268()
        {
            // ConnectSettingsId is the last constructor argument, after the audit fields, because
            // the arguments follow the entity's property order. ConnectData passes through
            // unchanged; the view does not parse it.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing ConnectHistory
        [Bralario.Data.Concrete.ConnectHistory](T1.ConnectHistory_Id, T1.ConnectHistory_OrganisationId, T1.ConnectHistory_ConnectDateTime, T1.ConnectHistory_SyncDateTime, T1.ConnectHistory_ConnectData, T1.ConnectHistory_RecordsTransferred, T1.ConnectHistory_SecondsTaken, T1.ConnectHistory_CreatedBy, T1.ConnectHistory_CreatedDate, T1.ConnectHistory_UpdatedBy, T1.ConnectHistory_UpdatedDate, T1.ConnectHistory_ConnectSettingsId)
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
        FROM CodeFirstDatabase.ConnectHistory AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Maps the ConnectSettings table onto ConnectSettings entities. IsProcessing,
        /// StatusMessage and LastConnected are loaded as stored, so the view shows whatever state
        /// the last write left.
        /// </summary>
        private static DbMappingView GetView269()
        {
            // Settings is passed through as a single column value and is not split into parts.
            // RemoteProviderId, RemoteCompanyIdentifier and RemoteCompanyName are likewise plain
            // scalars, and this view declares no relationship to other sets.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing ConnectSettings
        [Bralario.Data.Concrete.ConnectSettings](T1.ConnectSettings_Id, T1.ConnectSettings_OrganisationId, T1.ConnectSettings_RemoteProviderId, T1.ConnectSettings_RemoteCompanyIdentifier, T1.ConnectSettings_RemoteCompanyName, T1.ConnectSettings_Settings, T1.ConnectSettings_LastConnected, T1.ConnectSettings_IsProcessing, T1.ConnectSettings_StatusMessage, T1.ConnectSettings_ContactReportRun, T1.ConnectSettings_CreatedBy, T1.ConnectSettings_CreatedDate, T1.ConnectSettings_UpdatedBy, T1.ConnectSettings_UpdatedDate)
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
        FROM CodeFirstDatabase.ConnectSettings AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Maps the ConnectImportContactMappings table onto entities of the same name, each pairing
        /// a local ContactId with an ExternalId and a ConnectSettingsId. Here the entity type and
        /// table share a plural name, unlike the singular names used elsewhere.
        /// </summary>
        private static DbMappingView GetView270()
        {
            // The view imposes no uniqueness: two rows with the same ExternalId and
            // ConnectSettingsId would load as two separate entities.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing ConnectImportContactMappings
        [Bralario.Data.Concrete.ConnectImportContactMappings](T1.ConnectImportContactMappings_Id, T1.ConnectImportContactMappings_OrganisationId, T1.ConnectImportContactMappings_ContactId, T1.ConnectImportContactMappings_ExternalId, T1.ConnectImportContactMappings_ContactType, T1.ConnectImportContactMappings_ConnectSettingsId, T1.ConnectImportContactMappings_CreatedBy, T1.ConnectImportContactMappings_CreatedDate, T1.ConnectImportContactMappings_UpdatedBy, T1.ConnectImportContactMappings_UpdatedDate)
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
        FROM CodeFirstDatabase.ConnectImportContactMappings AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Maps the ContactRelation table onto ContactRelation entities, each linking a ContactId
        /// to a ParentContactId as scalar values. The view does not follow the chain of parents, so
        /// each row describes a single parent-child step and deeper hierarchies are not expanded
        /// here.
        /// </summary>
        private static DbMappingView GetView271()
        {
            // Eight arguments are listed in property order. The view applies no check, so a row
            // whose ContactId equals its ParentContactId loads like any other.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing ContactRelations
        [Bralario.Data.Concrete.ContactRelation](T1.ContactRelation_Id, T1.ContactRelation_OrganisationId, T1.ContactRelation_ContactId, T1.ContactRelation_ParentContactId, T1.ContactRelation_CreatedBy, T1.ContactRelation_CreatedDate, T1.ContactRelation_UpdatedBy, T1.ContactRelation_UpdatedDate)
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
        FROM CodeFirstDatabase.ContactRelation AS T
    ) AS T1");
        }
    }
}
