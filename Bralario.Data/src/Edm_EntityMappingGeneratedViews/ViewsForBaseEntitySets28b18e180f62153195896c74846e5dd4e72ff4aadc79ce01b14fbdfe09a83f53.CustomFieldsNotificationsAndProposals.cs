/*
 * Supplies Entity Framework with ready-made query views for sixteen entity sets. Each view is an
 * Entity SQL query that reads one store table from the CodeFirstDatabase container and builds the
 * matching entity type from it. Every private static method takes no arguments, keeps no state and
 * needs no call order; it simply returns a new DbMappingView wrapping one fixed query string. All
 * the queries have two layers: an inner SELECT renames each store column to an alias prefixed with
 * the entity name, and an outer SELECT VALUE passes those aliases by position to the entity type's
 * constructor. None of them joins, filters or sorts.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Infrastructure.MappingViews;
    
    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
        /// <summary>
        /// Builds the view for CustomFieldOption: each row of the CustomFieldOption table becomes
        /// one entity carrying eleven values, from Id through UpdatedDate. Calling it twice gives
        /// two separate view objects that hold the same query text.
        /// </summary>
        private static global::System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView272()
        {
            // SELECT VALUE returns the constructed entities themselves rather than rows wrapped in
            // a record. The bracketed type name followed by parentheses is an Entity SQL type
            // constructor, and its arguments are positional, so their order must follow the
            // properties of CustomFieldOption rather than the table's column order. For example, a
            // row with Id 7 and Sort 3 leaves the inner query as CustomFieldOption_Id 7 and
            // CustomFieldOption_Sort 3, and the outer query passes 7 as the first argument and 3
            // as the seventh.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing CustomFieldOptions
        [Bralario.Data.Concrete.CustomFieldOption](T1.CustomFieldOption_Id, T1.CustomFieldOption_OrganisationId, T1.CustomFieldOption_CustomFieldId, T1.CustomFieldOption_Name, T1.CustomFieldOption_AccountCode, T1.CustomFieldOption_IsActive, T1.CustomFieldOption_Sort, T1.CustomFieldOption_CreatedBy, T1.CustomFieldOption_CreatedDate, T1.CustomFieldOption_UpdatedBy, T1.CustomFieldOption_UpdatedDate)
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
        FROM CodeFirstDatabase.CustomFieldOption AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for CustomField, twenty values per entity. The alert settings (IsAlert,
        /// AlertAfterDays, AlertMessage, AlertBefore, AlertBeforeDays, AlertBeforeMessage) are read
        /// straight from same-named columns with nothing computed. With no WHERE clause, rows are
        /// returned whatever their IsActive value.
        /// </summary>
        private static global::System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView273()
        {
            // The entity-name prefix on every alias keeps the names inside T1 distinct and tells
            // the reader which property each column feeds. If a property is added to CustomField,
            // a line is needed in the inner list and an argument at the matching position in the
            // constructor. Counting from Id as 1, AlertBeforeMessage is argument 16 and
            // UpdatedDate is 20.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing CustomFields
        [Bralario.Data.Concrete.CustomField](T1.CustomField_Id, T1.CustomField_OrganisationId, T1.CustomField_Name, T1.CustomField_Description, T1.CustomField_ParentTypeId, T1.CustomField_DataTypeId, T1.CustomField_IsMandatory, T1.CustomField_IsAlert, T1.CustomField_IsActive, T1.CustomField_DecimalPlaces, T1.CustomField_Sort, T1.CustomField_AlertAfterDays, T1.CustomField_AlertMessage, T1.CustomField_AlertBefore, T1.CustomField_AlertBeforeDays, T1.CustomField_AlertBeforeMessage, T1.CustomField_CreatedBy, T1.CustomField_CreatedDate, T1.CustomField_UpdatedBy, T1.CustomField_UpdatedDate)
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
        FROM CodeFirstDatabase.CustomField AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for CustomFieldValueSelection, eight values per entity.
        /// CustomFieldValueId and CustomFieldOptionId are read as plain column values. The query
        /// joins no other table, so it never consults the rows those ids point to.
        /// </summary>
        private static global::System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView274()
        {
            // The shape repeats the pattern above with the shortest column list among the
            // custom-field views. As a traced case, CustomFieldOptionId is the fourth store column
            // selected and becomes the fourth constructor argument, immediately after
            // CustomFieldValueId.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing CustomFieldValueSelections
        [Bralario.Data.Concrete.CustomFieldValueSelection](T1.CustomFieldValueSelection_Id, T1.CustomFieldValueSelection_OrganisationId, T1.CustomFieldValueSelection_CustomFieldValueId, T1.CustomFieldValueSelection_CustomFieldOptionId, T1.CustomFieldValueSelection_CreatedBy, T1.CustomFieldValueSelection_CreatedDate, T1.CustomFieldValueSelection_UpdatedBy, T1.CustomFieldValueSelection_UpdatedDate)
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
        FROM CodeFirstDatabase.CustomFieldValueSelection AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for CustomFieldValue, fifteen values per entity. A stored value can sit
        /// in three columns, Value, DateValue and NumericValue, and the view passes all three
        /// through. Which one is meaningful for a given row is decided outside this query.
        /// </summary>
        private static global::System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView275()
        {
            // Value is written as T.[Value] because VALUE is an Entity SQL keyword, the same one
            // used in SELECT VALUE above. The brackets make the parser treat it as a column name;
            // without them the query would not parse. The column arrives as the sixth constructor
            // argument, between CustomFieldId and DateValue.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing CustomFieldValues
        [Bralario.Data.Concrete.CustomFieldValue](T1.CustomFieldValue_Id, T1.CustomFieldValue_OrganisationId, T1.CustomFieldValue_ParentId, T1.CustomFieldValue_ParentTypeId, T1.CustomFieldValue_CustomFieldId, T1.CustomFieldValue_Value, T1.CustomFieldValue_DateValue, T1.CustomFieldValue_NumericValue, T1.CustomFieldValue_AlertActive, T1.CustomFieldValue_AlertClearedBy, T1.CustomFieldValue_AlertClearedDate, T1.CustomFieldValue_CreatedBy, T1.CustomFieldValue_CreatedDate, T1.CustomFieldValue_UpdatedBy, T1.CustomFieldValue_UpdatedDate)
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
        FROM CodeFirstDatabase.CustomFieldValue AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for DashboardPanel, eleven values per entity. There is no filter on
        /// IsVisible, so hidden panels come back as well, with the flag set as stored.
        /// </summary>
        private static global::System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView276()
        {
            // Position is passed through unchanged and the query has no ORDER BY, so any ordering
            // of panels must be applied by whatever query reads this set. The free-form
            // Preferences column is also copied as-is. It is the seventh argument, just before the
            // four audit columns shared by most views here.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing DashboardPanel
        [Bralario.Data.Concrete.DashboardPanel](T1.DashboardPanel_Id, T1.DashboardPanel_OrganisationId, T1.DashboardPanel_ContactId, T1.DashboardPanel_DashboardPanelTypeId, T1.DashboardPanel_Position, T1.DashboardPanel_IsVisible, T1.DashboardPanel_Preferences, T1.DashboardPanel_CreatedBy, T1.DashboardPanel_CreatedDate, T1.DashboardPanel_UpdatedBy, T1.DashboardPanel_UpdatedDate)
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
        FROM CodeFirstDatabase.DashboardPanel AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for EmailTemplate, ten values per entity. Every template row is included
        /// whatever its IsDefault value, and TypeId is passed as a plain value.
        /// </summary>
        private static global::System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView277()
        {
            // From is written as T.[From] because FROM is an Entity SQL keyword. Without the
            // brackets the parser would take it as the start of a FROM clause. The alias
            // EmailTemplate_From carries no brackets because the prefix already stops it from
            // matching the keyword. It is the fourth constructor argument.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing EmailTemplates
        [Bralario.Data.Concrete.EmailTemplate](T1.EmailTemplate_Id, T1.EmailTemplate_OrganisationId, T1.EmailTemplate_Subject, T1.EmailTemplate_From, T1.EmailTemplate_IsDefault, T1.EmailTemplate_TypeId, T1.EmailTemplate_CreatedBy, T1.EmailTemplate_CreatedDate, T1.EmailTemplate_UpdatedBy, T1.EmailTemplate_UpdatedDate)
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
        FROM CodeFirstDatabase.EmailTemplate AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for EntityNonFollower, ten values per entity. Here OrganisationId is the
        /// fifth argument, after ContactId, ParentEntityType and ParentEntityId, while the other
        /// views place it second. That is because the order follows this type's own property list.
        /// </summary>
        private static global::System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView278()
        {
            // A worked trace: a row is read, its Username column is renamed to
            // EntityNonFollower_Username, and that alias is passed as the sixth constructor
            // argument. If the properties of EntityNonFollower were reordered, this argument list
            // would have to be reordered the same way.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing EntityNonFollowers
        [Bralario.Data.Concrete.EntityNonFollower](T1.EntityNonFollower_Id, T1.EntityNonFollower_ContactId, T1.EntityNonFollower_ParentEntityType, T1.EntityNonFollower_ParentEntityId, T1.EntityNonFollower_OrganisationId, T1.EntityNonFollower_Username, T1.EntityNonFollower_CreatedBy, T1.EntityNonFollower_CreatedDate, T1.EntityNonFollower_UpdatedBy, T1.EntityNonFollower_UpdatedDate)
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
        FROM CodeFirstDatabase.EntityNonFollower AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for Leave, fourteen values per entity. StartDate and EndDate are copied
        /// as stored; nothing here checks that one precedes the other. StageId, TaskId, StatusId
        /// and ResourcingEstimateId are read as plain values with no join.
        /// </summary>
        private static global::System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView279()
        {
            // The text after -- on the first line of the query is an Entity SQL line comment and
            // has no effect. Only the bracketed type name decides what gets built, and only the
            // FROM clause decides which table is read.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing Leave
        [Bralario.Data.Concrete.Leave](T1.Leave_Id, T1.Leave_OrganisationId, T1.Leave_ContactId, T1.Leave_StageId, T1.Leave_TaskId, T1.Leave_StatusId, T1.Leave_StartDate, T1.Leave_EndDate, T1.Leave_Comment, T1.Leave_ResourcingEstimateId, T1.Leave_CreatedBy, T1.Leave_CreatedDate, T1.Leave_UpdatedBy, T1.Leave_UpdatedDate)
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
        FROM CodeFirstDatabase.Leave AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for NotificationRecipient, ten values per entity. Read and unread rows
        /// are both included; IsRead and ReadDate are passed as stored.
        /// </summary>
        private static global::System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView280()
        {
            // A worked trace: IsRead is the fifth store column selected and the fifth constructor
            // argument, with ReadDate sixth. Keeping the two lists in the same order is what lines
            // each column up with its property.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing NotificationRecipients
        [Bralario.Data.Concrete.NotificationRecipient](T1.NotificationRecipient_Id, T1.NotificationRecipient_OrganisationId, T1.NotificationRecipient_NotificationId, T1.NotificationRecipient_Username, T1.NotificationRecipient_IsRead, T1.NotificationRecipient_ReadDate, T1.NotificationRecipient_CreatedBy, T1.NotificationRecipient_CreatedDate, T1.NotificationRecipient_UpdatedBy, T1.NotificationRecipient_UpdatedDate)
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
        FROM CodeFirstDatabase.NotificationRecipient AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for Notification, nineteen values per entity, the widest list here apart
        /// from CustomField and ODataUserPreference. StartDate and ExpiryDate are passed through
        /// without filtering, so rows past their expiry still appear in the set.
        /// </summary>
        private static global::System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView281()
        {
            // The outer query refers only to T1 aliases, never to store column names. If a store
            // column were renamed, only its line in the inner SELECT would need changing, for
            // example to read the new column AS Notification_Text. Counting from Id as 1,
            // ContactId is argument 11 and ProjectId is 13.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing Notifications
        [Bralario.Data.Concrete.Notification](T1.Notification_Id, T1.Notification_OrganisationId, T1.Notification_Text, T1.Notification_NotificationType, T1.Notification_NotificationFamily, T1.Notification_DetailInfoUrl, T1.Notification_EntityType, T1.Notification_EntityId, T1.Notification_ParentEntityType, T1.Notification_ParentEntityId, T1.Notification_ContactId, T1.Notification_Parameters, T1.Notification_ProjectId, T1.Notification_StartDate, T1.Notification_ExpiryDate, T1.Notification_CreatedBy, T1.Notification_CreatedDate, T1.Notification_UpdatedBy, T1.Notification_UpdatedDate)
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
        FROM CodeFirstDatabase.Notification AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for ODataUserPreference, twenty-three values per entity: three
        /// identifiers, six project inclusion flags, six transaction inclusion flags, three
        /// invoice-related flags, ExportDate and the four audit columns.
        /// </summary>
        private static global::System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView282()
        {
            // The two runs of six similarly named flags are where a position slip is easiest,
            // because a swap would pass each column to the other property. As a traced case,
            // TransactionIncludeOnHold is argument 12: three identifiers, then six project flags
            // end at 9, and TransactionIncludeProposal, Active and OnHold follow as 10, 11 and 12.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ODataUserPreferences
        [Bralario.Data.Concrete.ODataUserPreference](T1.ODataUserPreference_Id, T1.ODataUserPreference_OrganisationId, T1.ODataUserPreference_ContactId, T1.ODataUserPreference_ProjectIncludeProposal, T1.ODataUserPreference_ProjectIncludeActive, T1.ODataUserPreference_ProjectIncludeOnHold, T1.ODataUserPreference_ProjectIncludePendingInvoice, T1.ODataUserPreference_ProjectIncludeComplete, T1.ODataUserPreference_ProjectIncludeUnsuccessful, T1.ODataUserPreference_TransactionIncludeProposal, T1.ODataUserPreference_TransactionIncludeActive, T1.ODataUserPreference_TransactionIncludeOnHold, T1.ODataUserPreference_TransactionIncludePendingInvoice, T1.ODataUserPreference_TransactionIncludeComplete, T1.ODataUserPreference_TransactionIncludeUnsuccessful, T1.ODataUserPreference_IncludeCreditNotes, T1.ODataUserPreference_IncludeWriteOffCredits, T1.ODataUserPreference_IncludeCancelledInvoices, T1.ODataUserPreference_ExportDate, T1.ODataUserPreference_CreatedBy, T1.ODataUserPreference_CreatedDate, T1.ODataUserPreference_UpdatedBy, T1.ODataUserPreference_UpdatedDate)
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
        FROM CodeFirstDatabase.ODataUserPreference AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for PaymentCardAudit, seven values per entity. Unlike every other view
        /// here, it reads no OrganisationId, UpdatedBy or UpdatedDate column, and its constructor
        /// takes exactly the seven columns selected.
        /// </summary>
        private static global::System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView283()
        {
            // CardLastFourDigits and CreditCardExpires are the fourth and fifth arguments, after
            // SubscriptionId and CustomerId. They are copied as stored, and the query does not
            // reformat or validate either value.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing PaymentCardAudits
        [Bralario.Data.Concrete.PaymentCardAudit](T1.PaymentCardAudit_Id, T1.PaymentCardAudit_SubscriptionId, T1.PaymentCardAudit_CustomerId, T1.PaymentCardAudit_CardLastFourDigits, T1.PaymentCardAudit_CreditCardExpires, T1.PaymentCardAudit_CreatedBy, T1.PaymentCardAudit_CreatedDate)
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
        FROM CodeFirstDatabase.PaymentCardAudit AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for PersonnelHistory, eleven values per entity. OriginalContactName,
        /// LeftDate and Note are copied from the table alongside ContactId. Rows are included
        /// whatever their IsActive value.
        /// </summary>
        private static global::System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView284()
        {
            // A worked trace: LeftDate is the fifth store column selected and becomes the fifth
            // constructor argument. IsActive is seventh, directly before the four audit columns.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing PersonnelHistory
        [Bralario.Data.Concrete.PersonnelHistory](T1.PersonnelHistory_Id, T1.PersonnelHistory_OrganisationId, T1.PersonnelHistory_ContactId, T1.PersonnelHistory_OriginalContactName, T1.PersonnelHistory_LeftDate, T1.PersonnelHistory_Note, T1.PersonnelHistory_IsActive, T1.PersonnelHistory_CreatedBy, T1.PersonnelHistory_CreatedDate, T1.PersonnelHistory_UpdatedBy, T1.PersonnelHistory_UpdatedDate)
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
        FROM CodeFirstDatabase.PersonnelHistory AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for ProjectContactInvitation, sixteen values per entity. It carries two
        /// different creation dates: ContactCreatedDate is argument 12, and the audit CreatedDate
        /// is argument 14.
        /// </summary>
        private static global::System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView285()
        {
            // T.Company AS ProjectContactInvitation_CompanyName is the one line in these views
            // where the store column name differs from the property name. The alias is what maps
            // the Company column to the CompanyName property, so renaming either side means
            // editing this line. CreatedContactId and CreatedPersonnelId follow IsActive as
            // arguments 10 and 11.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ProjectContactInvitations
        [Bralario.Data.Concrete.ProjectContactInvitation](T1.ProjectContactInvitation_Id, T1.ProjectContactInvitation_OrganisationId, T1.ProjectContactInvitation_ProjectId, T1.ProjectContactInvitation_InvitedByContactId, T1.ProjectContactInvitation_CompanyName, T1.ProjectContactInvitation_FirstName, T1.ProjectContactInvitation_LastName, T1.ProjectContactInvitation_Email, T1.ProjectContactInvitation_IsActive, T1.ProjectContactInvitation_CreatedContactId, T1.ProjectContactInvitation_CreatedPersonnelId, T1.ProjectContactInvitation_ContactCreatedDate, T1.ProjectContactInvitation_CreatedBy, T1.ProjectContactInvitation_CreatedDate, T1.ProjectContactInvitation_UpdatedBy, T1.ProjectContactInvitation_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ProjectContactInvitation_Id, 
            T.OrganisationId AS ProjectContactInvitation_OrganisationId, 
            T.ProjectId AS ProjectContactInvitation_ProjectId, 
            T.InvitedByContactId AS ProjectContactInvitation_InvitedByContactId, 
            T.Company AS ProjectContactInvitation_CompanyName, 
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
        FROM CodeFirstDatabase.ProjectContactInvitation AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for Proposal, sixteen values per entity. The contact references
        /// ToContactId, AttentionContactId and DearContactId, along with AddressId, DocumentId and
        /// WordTemplateId, are read as plain values without joins.
        /// </summary>
        private static global::System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView286()
        {
            // Prefix, Number and ProposalNumber are three separate stored columns, passed as
            // arguments 10, 11 and 12. The view does not combine them, so ProposalNumber holds
            // whatever the table stores, not a value built from the other two.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing Proposals
        [Bralario.Data.Concrete.Proposal](T1.Proposal_Id, T1.Proposal_OrganisationId, T1.Proposal_ProjectId, T1.Proposal_ToContactId, T1.Proposal_AttentionContactId, T1.Proposal_DearContactId, T1.Proposal_AddressId, T1.Proposal_DocumentId, T1.Proposal_WordTemplateId, T1.Proposal_Prefix, T1.Proposal_Number, T1.Proposal_ProposalNumber, T1.Proposal_CreatedBy, T1.Proposal_CreatedDate, T1.Proposal_UpdatedBy, T1.Proposal_UpdatedDate)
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
        FROM CodeFirstDatabase.Proposal AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view for ProposalStage, nine values per entity. ProposalId and StageId are
        /// read as plain values, and IncludeBudget is copied as stored.
        /// </summary>
        private static global::System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView287()
        {
            // A worked trace: IncludeBudget is the fifth store column selected and the fifth
            // constructor argument, after StageId. The closing T1 alias names the inner result
            // that the outer SELECT VALUE reads from.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ProposalStages
        [Bralario.Data.Concrete.ProposalStage](T1.ProposalStage_Id, T1.ProposalStage_OrganisationId, T1.ProposalStage_ProposalId, T1.ProposalStage_StageId, T1.ProposalStage_IncludeBudget, T1.ProposalStage_CreatedBy, T1.ProposalStage_CreatedDate, T1.ProposalStage_UpdatedBy, T1.ProposalStage_UpdatedDate)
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
        FROM CodeFirstDatabase.ProposalStage AS T
    ) AS T1");
        }
    }
}
