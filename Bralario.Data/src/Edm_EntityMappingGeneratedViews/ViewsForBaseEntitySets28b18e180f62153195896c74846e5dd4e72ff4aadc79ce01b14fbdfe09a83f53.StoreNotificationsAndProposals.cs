/*
 * Supplies Entity Framework with ready-made Entity SQL mapping views for fifteen store entity
 * sets, each mapping one table of the PracticeDbContext store container onto a type of the
 * CodeFirstDatabaseSchema store model. Each static GetViewN method builds a fresh DbMappingView
 * from a verbatim query string; the methods share no state and may be called in any order. Every
 * query has the same two-level shape: an inner SELECT renames each column T.X to an alias Type_X,
 * and an outer SELECT VALUE passes those aliases by position to the type's constructor. Because of
 * that, both lists must change together whenever a column is added, removed or renamed.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System;
    using System.Data.Entity.Core.Metadata.Edm;

    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : System.Data.Entity.Infrastructure.MappingViews.DbMappingViewCache
    {
        /// <summary>
        /// Returns the view for the EmailTemplates set, yielding one EmailTemplate per table row
        /// from ten columns. No WHERE clause applies, so every row in the table surfaces as an
        /// entity.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView114()
        {
            // The column From is written T.[From] because FROM is a reserved word in Entity SQL,
            // and the query would not parse unescaped. The alias EmailTemplate_From needs no
            // brackets since the prefix makes it an ordinary identifier.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing EmailTemplate
        [CodeFirstDatabaseSchema.EmailTemplate](T1.EmailTemplate_Id, T1.EmailTemplate_OrganisationId, T1.EmailTemplate_Subject, T1.EmailTemplate_From, T1.EmailTemplate_IsDefault, T1.EmailTemplate_TypeId, T1.EmailTemplate_CreatedBy, T1.EmailTemplate_CreatedDate, T1.EmailTemplate_UpdatedBy, T1.EmailTemplate_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS EmailTemplate_Id, 
            T.OrganisationId AS EmailTemplate_OrganisationId, 
            T.Subject AS EmailTemplate_Subject, 
            T.[From] AS EmailTemplate_From, 
            T.IsDefault AS EmailTemplate_IsDefault, 
            T.TypeId AS EmailTemplate_TypeId, 
            T.CreatedBy AS EmailTemplate_CreatedBy, 
            T.CreatedDate AS EmailTemplate_CreatedDate, 
            T.UpdatedBy AS EmailTemplate_UpdatedBy, 
            T.UpdatedDate AS EmailTemplate_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.EmailTemplates AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the EntityNonFollowers set, building an EntityNonFollower from ten
        /// columns per row. Here OrganisationId comes fifth, after the contact and parent-entity
        /// fields, rather than second as in most views below.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView115()
        {
            // Entity SQL binds constructor arguments by position, so the alias list must follow
            // the store type's member order exactly. For example, moving OrganisationId up to
            // second place to match neighbouring views would feed ContactId's value into the wrong
            // property.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing EntityNonFollower
        [CodeFirstDatabaseSchema.EntityNonFollower](T1.EntityNonFollower_Id, T1.EntityNonFollower_ContactId, T1.EntityNonFollower_ParentEntityType, T1.EntityNonFollower_ParentEntityId, T1.EntityNonFollower_OrganisationId, T1.EntityNonFollower_Username, T1.EntityNonFollower_CreatedBy, T1.EntityNonFollower_CreatedDate, T1.EntityNonFollower_UpdatedBy, T1.EntityNonFollower_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS EntityNonFollower_Id, 
            T.ContactId AS EntityNonFollower_ContactId, 
            T.ParentEntityType AS EntityNonFollower_ParentEntityType, 
            T.ParentEntityId AS EntityNonFollower_ParentEntityId, 
            T.OrganisationId AS EntityNonFollower_OrganisationId, 
            T.Username AS EntityNonFollower_Username, 
            T.CreatedBy AS EntityNonFollower_CreatedBy, 
            T.CreatedDate AS EntityNonFollower_CreatedDate, 
            T.UpdatedBy AS EntityNonFollower_UpdatedBy, 
            T.UpdatedDate AS EntityNonFollower_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.EntityNonFollowers AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the Leave set, building a Leave from fourteen columns. The set is
        /// named in the singular, and the name after PracticeDbContext must be the entity set name
        /// as the container declares it, not the type name.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView116()
        {
            // The StartDate and EndDate values pass through unchanged, with no condition on them.
            // A row whose EndDate precedes its StartDate still maps, so any such rule must be
            // enforced outside this view.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing Leave
        [CodeFirstDatabaseSchema.Leave](T1.Leave_Id, T1.Leave_OrganisationId, T1.Leave_ContactId, T1.Leave_StageId, T1.Leave_TaskId, T1.Leave_StatusId, T1.Leave_StartDate, T1.Leave_EndDate, T1.Leave_Comment, T1.Leave_ResourcingEstimateId, T1.Leave_CreatedBy, T1.Leave_CreatedDate, T1.Leave_UpdatedBy, T1.Leave_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS Leave_Id, 
            T.OrganisationId AS Leave_OrganisationId, 
            T.ContactId AS Leave_ContactId, 
            T.StageId AS Leave_StageId, 
            T.TaskId AS Leave_TaskId, 
            T.StatusId AS Leave_StatusId, 
            T.StartDate AS Leave_StartDate, 
            T.EndDate AS Leave_EndDate, 
            T.Comment AS Leave_Comment, 
            T.ResourcingEstimateId AS Leave_ResourcingEstimateId, 
            T.CreatedBy AS Leave_CreatedBy, 
            T.CreatedDate AS Leave_CreatedDate, 
            T.UpdatedBy AS Leave_UpdatedBy, 
            T.UpdatedDate AS Leave_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.Leave AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the NotificationRecipients set, building a NotificationRecipient
        /// from ten columns. Each row pairs a NotificationId with a Username and carries its own
        /// read state.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView117()
        {
            // IsRead and ReadDate are copied side by side with no check between them, so the view
            // reports whatever combination the table holds. Each alias carries the
            // NotificationRecipient_ prefix so it stays distinct inside T1.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing NotificationRecipient
        [CodeFirstDatabaseSchema.NotificationRecipient](T1.NotificationRecipient_Id, T1.NotificationRecipient_OrganisationId, T1.NotificationRecipient_NotificationId, T1.NotificationRecipient_Username, T1.NotificationRecipient_IsRead, T1.NotificationRecipient_ReadDate, T1.NotificationRecipient_CreatedBy, T1.NotificationRecipient_CreatedDate, T1.NotificationRecipient_UpdatedBy, T1.NotificationRecipient_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS NotificationRecipient_Id, 
            T.OrganisationId AS NotificationRecipient_OrganisationId, 
            T.NotificationId AS NotificationRecipient_NotificationId, 
            T.Username AS NotificationRecipient_Username, 
            T.IsRead AS NotificationRecipient_IsRead, 
            T.ReadDate AS NotificationRecipient_ReadDate, 
            T.CreatedBy AS NotificationRecipient_CreatedBy, 
            T.CreatedDate AS NotificationRecipient_CreatedDate, 
            T.UpdatedBy AS NotificationRecipient_UpdatedBy, 
            T.UpdatedDate AS NotificationRecipient_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.NotificationRecipients AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the Notifications set, building a Notification from nineteen
        /// columns. It is the widest of the notification-related views.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView118()
        {
            // EntityType/EntityId and ParentEntityType/ParentEntityId are passed as four separate
            // values. The view joins to no other set, so it neither resolves nor checks which rows
            // those pairs refer to.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing Notification
        [CodeFirstDatabaseSchema.Notification](T1.Notification_Id, T1.Notification_OrganisationId, T1.Notification_Text, T1.Notification_NotificationType, T1.Notification_NotificationFamily, T1.Notification_DetailInfoUrl, T1.Notification_EntityType, T1.Notification_EntityId, T1.Notification_ParentEntityType, T1.Notification_ParentEntityId, T1.Notification_ContactId, T1.Notification_Parameters, T1.Notification_ProjectId, T1.Notification_StartDate, T1.Notification_ExpiryDate, T1.Notification_CreatedBy, T1.Notification_CreatedDate, T1.Notification_UpdatedBy, T1.Notification_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS Notification_Id, 
            T.OrganisationId AS Notification_OrganisationId, 
            T.Text AS Notification_Text, 
            T.NotificationType AS Notification_NotificationType, 
            T.NotificationFamily AS Notification_NotificationFamily, 
            T.DetailInfoUrl AS Notification_DetailInfoUrl, 
            T.EntityType AS Notification_EntityType, 
            T.EntityId AS Notification_EntityId, 
            T.ParentEntityType AS Notification_ParentEntityType, 
            T.ParentEntityId AS Notification_ParentEntityId, 
            T.ContactId AS Notification_ContactId, 
            T.Parameters AS Notification_Parameters, 
            T.ProjectId AS Notification_ProjectId, 
            T.StartDate AS Notification_StartDate, 
            T.ExpiryDate AS Notification_ExpiryDate, 
            T.CreatedBy AS Notification_CreatedBy, 
            T.CreatedDate AS Notification_CreatedDate, 
            T.UpdatedBy AS Notification_UpdatedBy, 
            T.UpdatedDate AS Notification_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.Notifications AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the ODataUserPreferences set, building an ODataUserPreference from
        /// twenty-three columns per row.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView119()
        {
            // The fifteen Include flags run in a fixed sequence: six project statuses, six
            // transaction statuses, then three invoice options. Because arguments bind by
            // position, a new flag must go at the same place in both the constructor list and the
            // inner SELECT, or every later value shifts by one.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ODataUserPreference
        [CodeFirstDatabaseSchema.ODataUserPreference](T1.ODataUserPreference_Id, T1.ODataUserPreference_OrganisationId, T1.ODataUserPreference_ContactId, T1.ODataUserPreference_ProjectIncludeProposal, T1.ODataUserPreference_ProjectIncludeActive, T1.ODataUserPreference_ProjectIncludeOnHold, T1.ODataUserPreference_ProjectIncludePendingInvoice, T1.ODataUserPreference_ProjectIncludeComplete, T1.ODataUserPreference_ProjectIncludeUnsuccessful, T1.ODataUserPreference_TransactionIncludeProposal, T1.ODataUserPreference_TransactionIncludeActive, T1.ODataUserPreference_TransactionIncludeOnHold, T1.ODataUserPreference_TransactionIncludePendingInvoice, T1.ODataUserPreference_TransactionIncludeComplete, T1.ODataUserPreference_TransactionIncludeUnsuccessful, T1.ODataUserPreference_IncludeCreditNotes, T1.ODataUserPreference_IncludeWriteOffCredits, T1.ODataUserPreference_IncludeCancelledInvoices, T1.ODataUserPreference_ExportDate, T1.ODataUserPreference_CreatedBy, T1.ODataUserPreference_CreatedDate, T1.ODataUserPreference_UpdatedBy, T1.ODataUserPreference_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ODataUserPreference_Id, 
            T.OrganisationId AS ODataUserPreference_OrganisationId, 
            T.ContactId AS ODataUserPreference_ContactId, 
            T.ProjectIncludeProposal AS ODataUserPreference_ProjectIncludeProposal, 
            T.ProjectIncludeActive AS ODataUserPreference_ProjectIncludeActive, 
            T.ProjectIncludeOnHold AS ODataUserPreference_ProjectIncludeOnHold, 
            T.ProjectIncludePendingInvoice AS ODataUserPreference_ProjectIncludePendingInvoice, 
            T.ProjectIncludeComplete AS ODataUserPreference_ProjectIncludeComplete, 
            T.ProjectIncludeUnsuccessful AS ODataUserPreference_ProjectIncludeUnsuccessful, 
            T.TransactionIncludeProposal AS ODataUserPreference_TransactionIncludeProposal, 
            T.TransactionIncludeActive AS ODataUserPreference_TransactionIncludeActive, 
            T.TransactionIncludeOnHold AS ODataUserPreference_TransactionIncludeOnHold, 
            T.TransactionIncludePendingInvoice AS ODataUserPreference_TransactionIncludePendingInvoice, 
            T.TransactionIncludeComplete AS ODataUserPreference_TransactionIncludeComplete, 
            T.TransactionIncludeUnsuccessful AS ODataUserPreference_TransactionIncludeUnsuccessful, 
            T.IncludeCreditNotes AS ODataUserPreference_IncludeCreditNotes, 
            T.IncludeWriteOffCredits AS ODataUserPreference_IncludeWriteOffCredits, 
            T.IncludeCancelledInvoices AS ODataUserPreference_IncludeCancelledInvoices, 
            T.ExportDate AS ODataUserPreference_ExportDate, 
            T.CreatedBy AS ODataUserPreference_CreatedBy, 
            T.CreatedDate AS ODataUserPreference_CreatedDate, 
            T.UpdatedBy AS ODataUserPreference_UpdatedBy, 
            T.UpdatedDate AS ODataUserPreference_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.ODataUserPreferences AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the PaymentCardAudits set, building a PaymentCardAudit from seven
        /// columns. It has no OrganisationId and only the creation audit pair, CreatedBy and
        /// CreatedDate.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView120()
        {
            // With no UpdatedBy or UpdatedDate in the store type, the constructor takes exactly
            // seven arguments. Adding the shared audit columns here without adding them to the
            // type would break the view.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing PaymentCardAudit
        [CodeFirstDatabaseSchema.PaymentCardAudit](T1.PaymentCardAudit_Id, T1.PaymentCardAudit_SubscriptionId, T1.PaymentCardAudit_CustomerId, T1.PaymentCardAudit_CardLastFourDigits, T1.PaymentCardAudit_CreditCardExpires, T1.PaymentCardAudit_CreatedBy, T1.PaymentCardAudit_CreatedDate)
    FROM (
        SELECT 
            T.Id AS PaymentCardAudit_Id, 
            T.SubscriptionId AS PaymentCardAudit_SubscriptionId, 
            T.CustomerId AS PaymentCardAudit_CustomerId, 
            T.CardLastFourDigits AS PaymentCardAudit_CardLastFourDigits, 
            T.CreditCardExpires AS PaymentCardAudit_CreditCardExpires, 
            T.CreatedBy AS PaymentCardAudit_CreatedBy, 
            T.CreatedDate AS PaymentCardAudit_CreatedDate, 
            True AS _from0
        FROM PracticeDbContext.PaymentCardAudits AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the PersonnelHistory set, building a PersonnelHistory from eleven
        /// columns. Like Leave, the set name is singular and must be written that way after
        /// PracticeDbContext.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView121()
        {
            // OriginalContactName is read from its own column next to ContactId. The view does no
            // lookup against any contact set, so the name stays as stored even if the contact
            // changes.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing PersonnelHistory
        [CodeFirstDatabaseSchema.PersonnelHistory](T1.PersonnelHistory_Id, T1.PersonnelHistory_OrganisationId, T1.PersonnelHistory_ContactId, T1.PersonnelHistory_OriginalContactName, T1.PersonnelHistory_LeftDate, T1.PersonnelHistory_Note, T1.PersonnelHistory_IsActive, T1.PersonnelHistory_CreatedBy, T1.PersonnelHistory_CreatedDate, T1.PersonnelHistory_UpdatedBy, T1.PersonnelHistory_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS PersonnelHistory_Id, 
            T.OrganisationId AS PersonnelHistory_OrganisationId, 
            T.ContactId AS PersonnelHistory_ContactId, 
            T.OriginalContactName AS PersonnelHistory_OriginalContactName, 
            T.LeftDate AS PersonnelHistory_LeftDate, 
            T.Note AS PersonnelHistory_Note, 
            T.IsActive AS PersonnelHistory_IsActive, 
            T.CreatedBy AS PersonnelHistory_CreatedBy, 
            T.CreatedDate AS PersonnelHistory_CreatedDate, 
            T.UpdatedBy AS PersonnelHistory_UpdatedBy, 
            T.UpdatedDate AS PersonnelHistory_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.PersonnelHistory AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the ProjectContactInvitations set, building a
        /// ProjectContactInvitation from sixteen columns.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView122()
        {
            // The store column CompanyName is aliased ProjectContactInvitation_Company, so the
            // table column and the store type's property have different names. It is the only
            // alias in these views whose suffix differs from its column, and renaming either side
            // means editing this line.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ProjectContactInvitation
        [CodeFirstDatabaseSchema.ProjectContactInvitation](T1.ProjectContactInvitation_Id, T1.ProjectContactInvitation_OrganisationId, T1.ProjectContactInvitation_ProjectId, T1.ProjectContactInvitation_InvitedByContactId, T1.ProjectContactInvitation_Company, T1.ProjectContactInvitation_FirstName, T1.ProjectContactInvitation_LastName, T1.ProjectContactInvitation_Email, T1.ProjectContactInvitation_IsActive, T1.ProjectContactInvitation_CreatedContactId, T1.ProjectContactInvitation_CreatedPersonnelId, T1.ProjectContactInvitation_ContactCreatedDate, T1.ProjectContactInvitation_CreatedBy, T1.ProjectContactInvitation_CreatedDate, T1.ProjectContactInvitation_UpdatedBy, T1.ProjectContactInvitation_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ProjectContactInvitation_Id, 
            T.OrganisationId AS ProjectContactInvitation_OrganisationId, 
            T.ProjectId AS ProjectContactInvitation_ProjectId, 
            T.InvitedByContactId AS ProjectContactInvitation_InvitedByContactId, 
            T.CompanyName AS ProjectContactInvitation_Company, 
            T.FirstName AS ProjectContactInvitation_FirstName, 
            T.LastName AS ProjectContactInvitation_LastName, 
            T.Email AS ProjectContactInvitation_Email, 
            T.IsActive AS ProjectContactInvitation_IsActive, 
            T.CreatedContactId AS ProjectContactInvitation_CreatedContactId, 
            T.CreatedPersonnelId AS ProjectContactInvitation_CreatedPersonnelId, 
            T.ContactCreatedDate AS ProjectContactInvitation_ContactCreatedDate, 
            T.CreatedBy AS ProjectContactInvitation_CreatedBy, 
            T.CreatedDate AS ProjectContactInvitation_CreatedDate, 
            T.UpdatedBy AS ProjectContactInvitation_UpdatedBy, 
            T.UpdatedDate AS ProjectContactInvitation_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.ProjectContactInvitations AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the Proposals set, building a Proposal from sixteen columns. The
        /// set holds several contact references per row: ToContactId, AttentionContactId and
        /// DearContactId.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView123()
        {
            // Prefix, Number and ProposalNumber are read as three independent columns. The view
            // does not compose ProposalNumber from the other two, so it returns whatever the table
            // holds even if they disagree.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing Proposal
        [CodeFirstDatabaseSchema.Proposal](T1.Proposal_Id, T1.Proposal_OrganisationId, T1.Proposal_ProjectId, T1.Proposal_ToContactId, T1.Proposal_AttentionContactId, T1.Proposal_DearContactId, T1.Proposal_AddressId, T1.Proposal_DocumentId, T1.Proposal_WordTemplateId, T1.Proposal_Prefix, T1.Proposal_Number, T1.Proposal_ProposalNumber, T1.Proposal_CreatedBy, T1.Proposal_CreatedDate, T1.Proposal_UpdatedBy, T1.Proposal_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS Proposal_Id, 
            T.OrganisationId AS Proposal_OrganisationId, 
            T.ProjectId AS Proposal_ProjectId, 
            T.ToContactId AS Proposal_ToContactId, 
            T.AttentionContactId AS Proposal_AttentionContactId, 
            T.DearContactId AS Proposal_DearContactId, 
            T.AddressId AS Proposal_AddressId, 
            T.DocumentId AS Proposal_DocumentId, 
            T.WordTemplateId AS Proposal_WordTemplateId, 
            T.Prefix AS Proposal_Prefix, 
            T.Number AS Proposal_Number, 
            T.ProposalNumber AS Proposal_ProposalNumber, 
            T.CreatedBy AS Proposal_CreatedBy, 
            T.CreatedDate AS Proposal_CreatedDate, 
            T.UpdatedBy AS Proposal_UpdatedBy, 
            T.UpdatedDate AS Proposal_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.Proposals AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the ProposalStages set, building a ProposalStage from nine columns.
        /// Each row links a ProposalId to a StageId with an IncludeBudget flag.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView124()
        {
            // A duplicate ProposalId and StageId pair would come through as two separate entities.
            // The view does no grouping or de-duplication, so any uniqueness must come from the
            // table's keys or constraints.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ProposalStage
        [CodeFirstDatabaseSchema.ProposalStage](T1.ProposalStage_Id, T1.ProposalStage_OrganisationId, T1.ProposalStage_ProposalId, T1.ProposalStage_StageId, T1.ProposalStage_IncludeBudget, T1.ProposalStage_CreatedBy, T1.ProposalStage_CreatedDate, T1.ProposalStage_UpdatedBy, T1.ProposalStage_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ProposalStage_Id, 
            T.OrganisationId AS ProposalStage_OrganisationId, 
            T.ProposalId AS ProposalStage_ProposalId, 
            T.StageId AS ProposalStage_StageId, 
            T.IncludeBudget AS ProposalStage_IncludeBudget, 
            T.CreatedBy AS ProposalStage_CreatedBy, 
            T.CreatedDate AS ProposalStage_CreatedDate, 
            T.UpdatedBy AS ProposalStage_UpdatedBy, 
            T.UpdatedDate AS ProposalStage_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.ProposalStages AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the WordTemplates set, building a WordTemplate from twenty-five
        /// columns, the widest view here.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView125()
        {
            // The three PreviewGeneration columns follow the UpdatedBy and UpdatedDate audit pair
            // instead of preceding it as in other views. The constructor mirrors that order, which
            // must track the store type's member order rather than a tidy grouping.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing WordTemplate
        [CodeFirstDatabaseSchema.WordTemplate](T1.WordTemplate_Id, T1.WordTemplate_OrganisationId, T1.WordTemplate_Name, T1.WordTemplate_Description, T1.WordTemplate_DocumentType, T1.WordTemplate_DefaultName, T1.WordTemplate_DefaultFolder, T1.WordTemplate_SecurityLevelId, T1.WordTemplate_LatestVersion, T1.WordTemplate_LastVersionBy, T1.WordTemplate_Versions, T1.WordTemplate_Active, T1.WordTemplate_IsDefault, T1.WordTemplate_CopyOnNew, T1.WordTemplate_IsDraft, T1.WordTemplate_LastUsed, T1.WordTemplate_LastUsedBy, T1.WordTemplate_FileName, T1.WordTemplate_CreatedBy, T1.WordTemplate_CreatedDate, T1.WordTemplate_UpdatedBy, T1.WordTemplate_UpdatedDate, T1.WordTemplate_PreviewGenerationStatus, T1.WordTemplate_PreviewGenerationError, T1.WordTemplate_PreviewGeneratedVersion)
    FROM (
        SELECT 
            T.Id AS WordTemplate_Id, 
            T.OrganisationId AS WordTemplate_OrganisationId, 
            T.Name AS WordTemplate_Name, 
            T.Description AS WordTemplate_Description, 
            T.DocumentType AS WordTemplate_DocumentType, 
            T.DefaultName AS WordTemplate_DefaultName, 
            T.DefaultFolder AS WordTemplate_DefaultFolder, 
            T.SecurityLevelId AS WordTemplate_SecurityLevelId, 
            T.LatestVersion AS WordTemplate_LatestVersion, 
            T.LastVersionBy AS WordTemplate_LastVersionBy, 
            T.Versions AS WordTemplate_Versions, 
            T.Active AS WordTemplate_Active, 
            T.IsDefault AS WordTemplate_IsDefault, 
            T.CopyOnNew AS WordTemplate_CopyOnNew, 
            T.IsDraft AS WordTemplate_IsDraft, 
            T.LastUsed AS WordTemplate_LastUsed, 
            T.LastUsedBy AS WordTemplate_LastUsedBy, 
            T.FileName AS WordTemplate_FileName, 
            T.CreatedBy AS WordTemplate_CreatedBy, 
            T.CreatedDate AS WordTemplate_CreatedDate, 
            T.UpdatedBy AS WordTemplate_UpdatedBy, 
            T.UpdatedDate AS WordTemplate_UpdatedDate, 
            T.PreviewGenerationStatus AS WordTemplate_PreviewGenerationStatus, 
            T.PreviewGenerationError AS WordTemplate_PreviewGenerationError, 
            T.PreviewGeneratedVersion AS WordTemplate_PreviewGeneratedVersion, 
            True AS _from0
        FROM PracticeDbContext.WordTemplates AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the WordTemplateBookmarks set, building a WordTemplateBookmark from
        /// eleven columns. Each row references its template through WordTemplateId.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView126()
        {
            // Source, Prefix and Description are copied as stored. The view does not join to
            // WordTemplates, so a bookmark whose WordTemplateId matches no template still maps.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing WordTemplateBookmark
        [CodeFirstDatabaseSchema.WordTemplateBookmark](T1.WordTemplateBookmark_Id, T1.WordTemplateBookmark_OrganisationId, T1.WordTemplateBookmark_WordTemplateId, T1.WordTemplateBookmark_Name, T1.WordTemplateBookmark_Source, T1.WordTemplateBookmark_Prefix, T1.WordTemplateBookmark_Description, T1.WordTemplateBookmark_CreatedBy, T1.WordTemplateBookmark_CreatedDate, T1.WordTemplateBookmark_UpdatedBy, T1.WordTemplateBookmark_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS WordTemplateBookmark_Id, 
            T.OrganisationId AS WordTemplateBookmark_OrganisationId, 
            T.WordTemplateId AS WordTemplateBookmark_WordTemplateId, 
            T.Name AS WordTemplateBookmark_Name, 
            T.Source AS WordTemplateBookmark_Source, 
            T.Prefix AS WordTemplateBookmark_Prefix, 
            T.Description AS WordTemplateBookmark_Description, 
            T.CreatedBy AS WordTemplateBookmark_CreatedBy, 
            T.CreatedDate AS WordTemplateBookmark_CreatedDate, 
            T.UpdatedBy AS WordTemplateBookmark_UpdatedBy, 
            T.UpdatedDate AS WordTemplateBookmark_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.WordTemplateBookmarks AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the ProposalSuccessFactors set, building a ProposalSuccessFactor
        /// from ten columns.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView127()
        {
            // Factor and Decimal come from two separate columns, and the view does no conversion
            // or consistency check between them. Both values pass through exactly as the table
            // holds them.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ProposalSuccessFactor
        [CodeFirstDatabaseSchema.ProposalSuccessFactor](T1.ProposalSuccessFactor_Id, T1.ProposalSuccessFactor_OrganisationId, T1.ProposalSuccessFactor_Factor, T1.ProposalSuccessFactor_Decimal, T1.ProposalSuccessFactor_Description, T1.ProposalSuccessFactor_IsActive, T1.ProposalSuccessFactor_CreatedBy, T1.ProposalSuccessFactor_CreatedDate, T1.ProposalSuccessFactor_UpdatedBy, T1.ProposalSuccessFactor_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ProposalSuccessFactor_Id, 
            T.OrganisationId AS ProposalSuccessFactor_OrganisationId, 
            T.Factor AS ProposalSuccessFactor_Factor, 
            T.Decimal AS ProposalSuccessFactor_Decimal, 
            T.Description AS ProposalSuccessFactor_Description, 
            T.IsActive AS ProposalSuccessFactor_IsActive, 
            T.CreatedBy AS ProposalSuccessFactor_CreatedBy, 
            T.CreatedDate AS ProposalSuccessFactor_CreatedDate, 
            T.UpdatedBy AS ProposalSuccessFactor_UpdatedBy, 
            T.UpdatedDate AS ProposalSuccessFactor_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.ProposalSuccessFactors AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the view for the PurchaseHistory set, building a PurchaseHistory from seventeen
        /// columns. The set name is singular, and the only audit column is CreatedDate.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView128()
        {
            // StorageSpace, PurchasedStorageGB and FreeStorageGB are three independent columns; no
            // total is computed here. SubscriptionStatusId and SubscriptionStatus are likewise
            // both read as stored, so the view does not reconcile them.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing PurchaseHistory
        [CodeFirstDatabaseSchema.PurchaseHistory](T1.PurchaseHistory_Id, T1.PurchaseHistory_SubscriptionId, T1.PurchaseHistory_SubscriptionPaymentId, T1.PurchaseHistory_SubscriptionStatusId, T1.PurchaseHistory_SubscriptionStatus, T1.PurchaseHistory_UserName, T1.PurchaseHistory_ChartMogulProcessedDateTime, T1.PurchaseHistory_EffectiveDate, T1.PurchaseHistory_ProductId, T1.PurchaseHistory_Staff, T1.PurchaseHistory_StorageSpace, T1.PurchaseHistory_PurchasedStorageGB, T1.PurchaseHistory_FreeStorageGB, T1.PurchaseHistory_IsActive, T1.PurchaseHistory_BillingCurrencyId, T1.PurchaseHistory_PriceLineId, T1.PurchaseHistory_CreatedDate)
    FROM (
        SELECT 
            T.Id AS PurchaseHistory_Id, 
            T.SubscriptionId AS PurchaseHistory_SubscriptionId, 
            T.SubscriptionPaymentId AS PurchaseHistory_SubscriptionPaymentId, 
            T.SubscriptionStatusId AS PurchaseHistory_SubscriptionStatusId, 
            T.SubscriptionStatus AS PurchaseHistory_SubscriptionStatus, 
            T.UserName AS PurchaseHistory_UserName, 
            T.ChartMogulProcessedDateTime AS PurchaseHistory_ChartMogulProcessedDateTime, 
            T.EffectiveDate AS PurchaseHistory_EffectiveDate, 
            T.ProductId AS PurchaseHistory_ProductId, 
            T.Staff AS PurchaseHistory_Staff, 
            T.StorageSpace AS PurchaseHistory_StorageSpace, 
            T.PurchasedStorageGB AS PurchaseHistory_PurchasedStorageGB, 
            T.FreeStorageGB AS PurchaseHistory_FreeStorageGB, 
            T.IsActive AS PurchaseHistory_IsActive, 
            T.BillingCurrencyId AS PurchaseHistory_BillingCurrencyId, 
            T.PriceLineId AS PurchaseHistory_PriceLineId, 
            T.CreatedDate AS PurchaseHistory_CreatedDate, 
            True AS _from0
        FROM PracticeDbContext.PurchaseHistory AS T
    ) AS T1");
        }
    }
}
