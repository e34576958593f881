/*
 * Supplies Entity Framework with ready-made mapping views, each an Entity SQL expression that
 * reads one table of CodeFirstDatabase and builds the matching entity or association rows in the
 * PracticeDbContext container. Every GetView method here is private, static and stateless: it
 * wraps a fixed verbatim string in a new DbMappingView and returns it, and the methods share no
 * fields. Entity views rename each column to a Type_Column alias in an inner SELECT and pass those
 * aliases by position to the entity type constructor. The Staff view also assembles a Phones
 * complex value and attaches three relationships, and three further views turn Staff's nullable
 * foreign-key columns into Staff_Address, Staff_BusinessAddress and Staff_ReportTo rows.
 */
namespace Edm_EntityMappingGeneratedViews
{
    /// <summary>
    /// Holds compiled store generated views.
    /// </summary>
    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : System.Data.Entity.Infrastructure.MappingViews.DbMappingViewCache
    {
        /// <summary>
        /// Returns the ShareSetProjectContacts view; each call allocates a fresh DbMappingView, so
        /// this method hands out no shared instance.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView306()
        {
            // The string is Entity SQL that EF parses at run time, so a misspelt column or
            // property shows up as a runtime error rather than a build error. The constructor
            // takes its twelve values by position in the entity's property order, so swapping two
            // aliases of the same type, such as CreatedDate and UpdatedDate, would silently swap
            // their values.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ShareSetProjectContacts
        [Bralario.Data.Concrete.ShareSetProjectContact](T1.ShareSetProjectContact_Id, T1.ShareSetProjectContact_OrganisationId, T1.ShareSetProjectContact_ProjectId, T1.ShareSetProjectContact_ShareSetId, T1.ShareSetProjectContact_ProjectContactId, T1.ShareSetProjectContact_Email, T1.ShareSetProjectContact_SentDate, T1.ShareSetProjectContact_IsActive, T1.ShareSetProjectContact_CreatedBy, T1.ShareSetProjectContact_CreatedDate, T1.ShareSetProjectContact_UpdatedBy, T1.ShareSetProjectContact_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ShareSetProjectContact_Id, 
            T.OrganisationId AS ShareSetProjectContact_OrganisationId, 
            T.ProjectId AS ShareSetProjectContact_ProjectId, 
            T.ShareSetId AS ShareSetProjectContact_ShareSetId, 
            T.ProjectContactId AS ShareSetProjectContact_ProjectContactId, 
            T.Email AS ShareSetProjectContact_Email, 
            T.SentDate AS ShareSetProjectContact_SentDate, 
            T.IsActive AS ShareSetProjectContact_IsActive, 
            T.CreatedBy AS ShareSetProjectContact_CreatedBy, 
            T.CreatedDate AS ShareSetProjectContact_CreatedDate, 
            T.UpdatedBy AS ShareSetProjectContact_UpdatedBy, 
            T.UpdatedDate AS ShareSetProjectContact_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.ShareSetProjectContact AS T
    ) AS T1");
        }

        /// <summary>
        /// Returns the StageStatusChanges view, a plain read of the StageStatusChange table with no
        /// WHERE clause, so every stored row becomes an entity.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView307()
        {
            // The From and To status type and status ids are four separate columns copied straight
            // across, so a row with FromStatusId 3 and ToStatusId 4 reaches the entity with
            // exactly those values; twelve arguments in all.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing StageStatusChange
        [Bralario.Data.Concrete.StageStatusChange](T1.StageStatusChange_Id, T1.StageStatusChange_OrganisationId, T1.StageStatusChange_ProjectId, T1.StageStatusChange_StageId, T1.StageStatusChange_FromStatusTypeId, T1.StageStatusChange_FromStatusId, T1.StageStatusChange_ToStatusTypeId, T1.StageStatusChange_ToStatusId, T1.StageStatusChange_CreatedBy, T1.StageStatusChange_CreatedDate, T1.StageStatusChange_UpdatedBy, T1.StageStatusChange_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS StageStatusChange_Id, 
            T.OrganisationId AS StageStatusChange_OrganisationId, 
            T.ProjectId AS StageStatusChange_ProjectId, 
            T.StageId AS StageStatusChange_StageId, 
            T.FromStatusTypeId AS StageStatusChange_FromStatusTypeId, 
            T.FromStatusId AS StageStatusChange_FromStatusId, 
            T.ToStatusTypeId AS StageStatusChange_ToStatusTypeId, 
            T.ToStatusId AS StageStatusChange_ToStatusId, 
            T.CreatedBy AS StageStatusChange_CreatedBy, 
            T.CreatedDate AS StageStatusChange_CreatedDate, 
            T.UpdatedBy AS StageStatusChange_UpdatedBy, 
            T.UpdatedDate AS StageStatusChange_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.StageStatusChange AS T
    ) AS T1");
        }

        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView308()
        {
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ToDoLinks
        [Bralario.Data.Concrete.ToDoLink](T1.ToDoLink_Id, T1.ToDoLink_OrganisationId, T1.ToDoLink_ToDoId, T1.ToDoLink_IsPrimary, T1.ToDoLink_ProjectId, T1.ToDoLink_StageId, T1.ToDoLink_TaskId, T1.ToDoLink_NoteId, T1.ToDoLink_ContactId, T1.ToDoLink_StaffId, T1.ToDoLink_InvoiceId, T1.ToDoLink_TransactionId, T1.ToDoLink_CreatedBy, T1.ToDoLink_CreatedDate, T1.ToDoLink_UpdatedBy, T1.ToDoLink_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ToDoLink_Id, 
            T.OrganisationId AS ToDoLink_OrganisationId, 
            T.ToDoId AS ToDoLink_ToDoId, 
            T.IsPrimary AS ToDoLink_IsPrimary, 
            T.ProjectId AS ToDoLink_ProjectId, 
            T.StageId AS ToDoLink_StageId, 
            T.TaskId AS ToDoLink_TaskId, 
            T.NoteId AS ToDoLink_NoteId, 
            T.ContactId AS ToDoLink_ContactId, 
            T.StaffId AS ToDoLink_StaffId, 
            T.InvoiceId AS ToDoLink_InvoiceId, 
            T.TransactionId AS ToDoLink_TransactionId, 
            T.CreatedBy AS ToDoLink_CreatedBy, 
            T.CreatedDate AS ToDoLink_CreatedDate, 
            T.UpdatedBy AS ToDoLink_UpdatedBy, 
            T.UpdatedDate AS ToDoLink_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.ToDoLink AS T
    ) AS T1");
        }

        /// <summary>
        /// Returns the Staffs view, which nests three queries: the innermost renames columns, the
        /// middle one folds the contact columns into a Phones value, and the outer one constructs
        /// Staff and attaches its relationships.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView309()
        {
            // Phones is the 29th of 35 arguments and is built from Mobile, Phone, Phone2 to
            // Phone6, SkypeName, Twitter and LinkedIn, while Staff's own Mobile and Phone come
            // from the Mobile1 and Phone1 columns; a row with Mobile 'a' and Mobile1 'b' therefore
            // gives Phones.Mobile 'a' and Staff.Mobile 'b'. The three RELATIONSHIP clauses make
            // references from Address_Id, BusinessAddress_Id and ReportTo_Id, which the inner
            // queries carry under bracketed dotted aliases.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing Staffs
        [Bralario.Data.Concrete.Staff](T2.Staff_Id, T2.Staff_Name, T2.Staff_UserName, T2.Staff_OrganisationId, T2.Staff_ProfileFirstName, T2.Staff_ProfileLastName, T2.Staff_IsAdmin, T2.Staff_IsOwner, T2.Staff_ReportsToId, T2.Staff_ContactTypeId, T2.Staff_RatesString, T2.Staff_DefaultRateName, T2.Staff_PrimaryRateId, T2.Staff_SecurityLevelId, T2.Staff_SecurityLevelName, T2.Staff_BaseAccessLevel, T2.Staff_UseBusinessAddress, T2.Staff_CostPerHour, T2.Staff_RemunerationTypeId, T2.Staff_Tags, T2.Staff_FirstName, T2.Staff_LastName, T2.Staff_Email, T2.Staff_Website, T2.Staff_Salutation, T2.Staff_SalutationId, T2.Staff_FormalTitle, T2.Staff_CardId, T2.Staff_Phones, T2.Staff_IsActive, T2.Staff_DateCreated, T2.Staff_DateEmployment, T2.Staff_DateTermination, T2.Staff_Mobile, T2.Staff_Phone) WITH 
        RELATIONSHIP(CREATEREF(PracticeDbContext.Addresses, ROW(T2.[Staff_Address.Staff_Address_Target.Id]),[Bralario.Data.Concrete.Address]),[Bralario.Data.Concrete.Staff_Address],Staff_Address_Source,Staff_Address_Target) 
        RELATIONSHIP(CREATEREF(PracticeDbContext.Addresses, ROW(T2.[Staff_BusinessAddress.Staff_BusinessAddress_Target.Id]),[Bralario.Data.Concrete.Address]),[Bralario.Data.Concrete.Staff_BusinessAddress],Staff_BusinessAddress_Source,Staff_BusinessAddress_Target) 
        RELATIONSHIP(CREATEREF(PracticeDbContext.Staffs, ROW(T2.[Staff_ReportTo.Staff_ReportTo_Target.Id]),[Bralario.Data.Concrete.Staff]),[Bralario.Data.Concrete.Staff_ReportTo],Staff_ReportTo_Source,Staff_ReportTo_Target) 
    FROM (
        SELECT -- Constructing Phones
            T1.Staff_Id, 
            T1.Staff_Name, 
            T1.Staff_UserName, 
            T1.Staff_OrganisationId, 
            T1.Staff_ProfileFirstName, 
            T1.Staff_ProfileLastName, 
            T1.Staff_IsAdmin, 
            T1.Staff_IsOwner, 
            T1.Staff_ReportsToId, 
            T1.Staff_ContactTypeId, 
            T1.Staff_RatesString, 
            T1.Staff_DefaultRateName, 
            T1.Staff_PrimaryRateId, 
            T1.Staff_SecurityLevelId, 
            T1.Staff_SecurityLevelName, 
            T1.Staff_BaseAccessLevel, 
            T1.Staff_UseBusinessAddress, 
            T1.Staff_CostPerHour, 
            T1.Staff_RemunerationTypeId, 
            T1.Staff_Tags, 
            T1.Staff_FirstName, 
            T1.Staff_LastName, 
            T1.Staff_Email, 
            T1.Staff_Website, 
            T1.Staff_Salutation, 
            T1.Staff_SalutationId, 
            T1.Staff_FormalTitle, 
            T1.Staff_CardId, 
            [Bralario.Data.Concrete.Phones](T1.Staff_Phones_Mobile, T1.Staff_Phones_Phone, T1.Staff_Phones_Phone2, T1.Staff_Phones_Phone3, T1.Staff_Phones_Phone4, T1.Staff_Phones_Phone5, T1.Staff_Phones_Phone6, T1.Staff_Phones_SkypeName, T1.Staff_Phones_Twitter, T1.Staff_Phones_LinkedIn) AS Staff_Phones, 
            T1.Staff_IsActive, 
            T1.Staff_DateCreated, 
            T1.Staff_DateEmployment, 
            T1.Staff_DateTermination, 
            T1.Staff_Mobile, 
            T1.Staff_Phone, 
            T1.[Staff_Address.Staff_Address_Target.Id], 
            T1.[Staff_BusinessAddress.Staff_BusinessAddress_Target.Id], 
            T1.[Staff_ReportTo.Staff_ReportTo_Target.Id]
        FROM (
            SELECT 
                T.Id AS Staff_Id, 
                T.Name AS Staff_Name, 
                T.UserName AS Staff_UserName, 
                T.OrganisationId AS Staff_OrganisationId, 
                T.ProfileFirstName AS Staff_ProfileFirstName, 
                T.ProfileLastName AS Staff_ProfileLastName, 
                T.IsAdmin AS Staff_IsAdmin, 
                T.IsOwner AS Staff_IsOwner, 
                T.ReportsToId AS Staff_ReportsToId, 
                T.ContactTypeId AS Staff_ContactTypeId, 
                T.RatesString AS Staff_RatesString, 
                T.DefaultRateName AS Staff_DefaultRateName, 
                T.PrimaryRateId AS Staff_PrimaryRateId, 
                T.SecurityLevelId AS Staff_SecurityLevelId, 
                T.SecurityLevelName AS Staff_SecurityLevelName, 
                T.BaseAccessLevel AS Staff_BaseAccessLevel, 
                T.UseBusinessAddress AS Staff_UseBusinessAddress, 
                T.CostPerHour AS Staff_CostPerHour, 
                T.RemunerationTypeId AS Staff_RemunerationTypeId, 
                T.Tags AS Staff_Tags, 
                T.FirstName AS Staff_FirstName, 
                T.LastName AS Staff_LastName, 
                T.Email AS Staff_Email, 
                T.Website AS Staff_Website, 
                T.Salutation AS Staff_Salutation, 
                T.SalutationId AS Staff_SalutationId, 
                T.FormalTitle AS Staff_FormalTitle, 
                T.CardId AS Staff_CardId, 
                T.Mobile AS Staff_Phones_Mobile, 
                T.Phone AS Staff_Phones_Phone, 
                T.Phone2 AS Staff_Phones_Phone2, 
                T.Phone3 AS Staff_Phones_Phone3, 
                T.Phone4 AS Staff_Phones_Phone4, 
                T.Phone5 AS Staff_Phones_Phone5, 
                T.Phone6 AS Staff_Phones_Phone6, 
                T.SkypeName AS Staff_Phones_SkypeName, 
                T.Twitter AS Staff_Phones_Twitter, 
                T.LinkedIn AS Staff_Phones_LinkedIn, 
                T.IsActive AS Staff_IsActive, 
                T.DateCreated AS Staff_DateCreated, 
                T.DateEmployment AS Staff_DateEmployment, 
                T.DateTermination AS Staff_DateTermination, 
                T.Mobile1 AS Staff_Mobile, 
                T.Phone1 AS Staff_Phone, 
                True AS _from0, 
                T.Address_Id AS [Staff_Address.Staff_Address_Target.Id], 
                T.BusinessAddress_Id AS [Staff_BusinessAddress.Staff_BusinessAddress_Target.Id], 
                T.ReportTo_Id AS [Staff_ReportTo.Staff_ReportTo_Target.Id]
            FROM CodeFirstDatabase.Staff AS T
        ) AS T1
    ) AS T2");
        }

        /// <summary>
        /// Returns the Staff_Address association view: one row for each Staff whose Address_Id is
        /// set, pairing a reference to that Staff with a reference to the Address.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView310()
        {
            // Example: Staff Id 5 with Address_Id 9 becomes the pair (Staffs key 5, Addresses key
            // 9), while Address_Id NULL is dropped by the WHERE clause, leaving that Staff without
            // a Staff_Address row. The two CreateRef steps build references from key values alone,
            // with no join to the Address table.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing Staff_Address
        [Bralario.Data.Concrete.Staff_Address](T3.[Staff_Address.Staff_Address_Source], T3.[Staff_Address.Staff_Address_Target])
    FROM (
        SELECT -- Constructing Staff_Address_Source
            CreateRef(PracticeDbContext.Staffs, row(T2.[Staff_Address.Staff_Address_Source.Id]), [Bralario.Data.Concrete.Staff]) AS [Staff_Address.Staff_Address_Source], 
            T2.[Staff_Address.Staff_Address_Target]
        FROM (
            SELECT -- Constructing Staff_Address_Target
                T1.[Staff_Address.Staff_Address_Source.Id], 
                CreateRef(PracticeDbContext.Addresses, row(T1.[Staff_Address.Staff_Address_Target.Id]), [Bralario.Data.Concrete.Address]) AS [Staff_Address.Staff_Address_Target]
            FROM (
                SELECT 
                    T.Id AS [Staff_Address.Staff_Address_Source.Id], 
                    T.Address_Id AS [Staff_Address.Staff_Address_Target.Id], 
                    True AS _from0
                FROM CodeFirstDatabase.Staff AS T
                WHERE T.Address_Id IS NOT NULL
            ) AS T1
        ) AS T2
    ) AS T3");
        }

        /// <summary>
        /// Returns the Staff_BusinessAddress view, built like Staff_Address but from
        /// BusinessAddress_Id, so a Staff's two addresses are read from separate columns and either
        /// may be absent.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView311()
        {
            // The IS NOT NULL filter keeps the association optional: a Staff with
            // BusinessAddress_Id NULL adds no row here but still appears in the Staffs view. That
            // view's WITH RELATIONSHIP clause reads the same BusinessAddress_Id column, so the two
            // views stay consistent only while both use it.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing Staff_BusinessAddress
        [Bralario.Data.Concrete.Staff_BusinessAddress](T3.[Staff_BusinessAddress.Staff_BusinessAddress_Source], T3.[Staff_BusinessAddress.Staff_BusinessAddress_Target])
    FROM (
        SELECT -- Constructing Staff_BusinessAddress_Source
            CreateRef(PracticeDbContext.Staffs, row(T2.[Staff_BusinessAddress.Staff_BusinessAddress_Source.Id]), [Bralario.Data.Concrete.Staff]) AS [Staff_BusinessAddress.Staff_BusinessAddress_Source], 
            T2.[Staff_BusinessAddress.Staff_BusinessAddress_Target]
        FROM (
            SELECT -- Constructing Staff_BusinessAddress_Target
                T1.[Staff_BusinessAddress.Staff_BusinessAddress_Source.Id], 
                CreateRef(PracticeDbContext.Addresses, row(T1.[Staff_BusinessAddress.Staff_BusinessAddress_Target.Id]), [Bralario.Data.Concrete.Address]) AS [Staff_BusinessAddress.Staff_BusinessAddress_Target]
            FROM (
                SELECT 
                    T.Id AS [Staff_BusinessAddress.Staff_BusinessAddress_Source.Id], 
                    T.BusinessAddress_Id AS [Staff_BusinessAddress.Staff_BusinessAddress_Target.Id], 
                    True AS _from0
                FROM CodeFirstDatabase.Staff AS T
                WHERE T.BusinessAddress_Id IS NOT NULL
            ) AS T1
        ) AS T2
    ) AS T3");
        }

        /// <summary>
        /// Returns the Staff_ReportTo view, a self-referencing association whose source and target
        /// both point into PracticeDbContext.Staffs.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView312()
        {
            // Example: Staff Id 7 with ReportTo_Id 2 yields (Staff 7 as source, Staff 2 as
            // target). The target comes from ReportTo_Id, not from ReportsToId, which the Staffs
            // view passes as an ordinary scalar, so the two values are read independently.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing Staff_ReportTo
        [Bralario.Data.Concrete.Staff_ReportTo](T3.[Staff_ReportTo.Staff_ReportTo_Source], T3.[Staff_ReportTo.Staff_ReportTo_Target])
    FROM (
        SELECT -- Constructing Staff_ReportTo_Source
            CreateRef(PracticeDbContext.Staffs, row(T2.[Staff_ReportTo.Staff_ReportTo_Source.Id]), [Bralario.Data.Concrete.Staff]) AS [Staff_ReportTo.Staff_ReportTo_Source], 
            T2.[Staff_ReportTo.Staff_ReportTo_Target]
        FROM (
            SELECT -- Constructing Staff_ReportTo_Target
                T1.[Staff_ReportTo.Staff_ReportTo_Source.Id], 
                CreateRef(PracticeDbContext.Staffs, row(T1.[Staff_ReportTo.Staff_ReportTo_Target.Id]), [Bralario.Data.Concrete.Staff]) AS [Staff_ReportTo.Staff_ReportTo_Target]
            FROM (
                SELECT 
                    T.Id AS [Staff_ReportTo.Staff_ReportTo_Source.Id], 
                    T.ReportTo_Id AS [Staff_ReportTo.Staff_ReportTo_Target.Id], 
                    True AS _from0
                FROM CodeFirstDatabase.Staff AS T
                WHERE T.ReportTo_Id IS NOT NULL
            ) AS T1
        ) AS T2
    ) AS T3");
        }

        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView313()
        {
            // ContactId and AssignedContactId are two separate columns of the same kind, so only
            // their positions, fifth and seventh of twelve, keep them apart in the constructor
            // call.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ToDos
        [Bralario.Data.Concrete.ToDo](T1.ToDo_Id, T1.ToDo_OrganisationId, T1.ToDo_Subject, T1.ToDo_Text, T1.ToDo_ContactId, T1.ToDo_DueDate, T1.ToDo_AssignedContactId, T1.ToDo_Completed, T1.ToDo_CreatedBy, T1.ToDo_CreatedDate, T1.ToDo_UpdatedBy, T1.ToDo_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ToDo_Id, 
            T.OrganisationId AS ToDo_OrganisationId, 
            T.Subject AS ToDo_Subject, 
            T.Text AS ToDo_Text, 
            T.ContactId AS ToDo_ContactId, 
            T.DueDate AS ToDo_DueDate, 
            T.AssignedContactId AS ToDo_AssignedContactId, 
            T.Completed AS ToDo_Completed, 
            T.CreatedBy AS ToDo_CreatedBy, 
            T.CreatedDate AS ToDo_CreatedDate, 
            T.UpdatedBy AS ToDo_UpdatedBy, 
            T.UpdatedDate AS ToDo_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.ToDo AS T
    ) AS T1");
        }

        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView314()
        {
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ToDoNotifications
        [Bralario.Data.Concrete.ToDoNotification](T1.ToDoNotification_Id, T1.ToDoNotification_OrganisationId, T1.ToDoNotification_ToDoId, T1.ToDoNotification_ContactId, T1.ToDoNotification_IsActive, T1.ToDoNotification_CreatedBy, T1.ToDoNotification_CreatedDate, T1.ToDoNotification_UpdatedBy, T1.ToDoNotification_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ToDoNotification_Id, 
            T.OrganisationId AS ToDoNotification_OrganisationId, 
            T.ToDoId AS ToDoNotification_ToDoId, 
            T.ContactId AS ToDoNotification_ContactId, 
            T.IsActive AS ToDoNotification_IsActive, 
            T.CreatedBy AS ToDoNotification_CreatedBy, 
            T.CreatedDate AS ToDoNotification_CreatedDate, 
            T.UpdatedBy AS ToDoNotification_UpdatedBy, 
            T.UpdatedDate AS ToDoNotification_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.ToDoNotification AS T
    ) AS T1");
        }

        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView315()
        {
            // Nine arguments; Text is passed through unchanged, with no length or null handling in
            // the view, so whatever the table holds reaches the entity.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing ToDoReplies
        [Bralario.Data.Concrete.ToDoReply](T1.ToDoReply_Id, T1.ToDoReply_OrganisationId, T1.ToDoReply_ToDoId, T1.ToDoReply_ContactId, T1.ToDoReply_Text, T1.ToDoReply_CreatedBy, T1.ToDoReply_CreatedDate, T1.ToDoReply_UpdatedBy, T1.ToDoReply_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ToDoReply_Id, 
            T.OrganisationId AS ToDoReply_OrganisationId, 
            T.ToDoId AS ToDoReply_ToDoId, 
            T.ContactId AS ToDoReply_ContactId, 
            T.Text AS ToDoReply_Text, 
            T.CreatedBy AS ToDoReply_CreatedBy, 
            T.CreatedDate AS ToDoReply_CreatedDate, 
            T.UpdatedBy AS ToDoReply_UpdatedBy, 
            T.UpdatedDate AS ToDoReply_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.ToDoReply AS T
    ) AS T1");
        }

        /// <summary>
        /// Returns the TransmittalMethods view, a flat nine-column read of the TransmittalMethod
        /// table that carries OrganisationId, like every entity view here.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView316()
        {
            // Code and Description are separate columns, and the view neither joins nor filters,
            // so two rows with the same Code in one organisation would both appear as entities.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing TransmittalMethods
        [Bralario.Data.Concrete.TransmittalMethod](T1.TransmittalMethod_Id, T1.TransmittalMethod_OrganisationId, T1.TransmittalMethod_Code, T1.TransmittalMethod_Description, T1.TransmittalMethod_IsActive, T1.TransmittalMethod_CreatedBy, T1.TransmittalMethod_CreatedDate, T1.TransmittalMethod_UpdatedBy, T1.TransmittalMethod_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS TransmittalMethod_Id, 
            T.OrganisationId AS TransmittalMethod_OrganisationId, 
            T.Code AS TransmittalMethod_Code, 
            T.Description AS TransmittalMethod_Description, 
            T.IsActive AS TransmittalMethod_IsActive, 
            T.CreatedBy AS TransmittalMethod_CreatedBy, 
            T.CreatedDate AS TransmittalMethod_CreatedDate, 
            T.UpdatedBy AS TransmittalMethod_UpdatedBy, 
            T.UpdatedDate AS TransmittalMethod_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.TransmittalMethod AS T
    ) AS T1");
        }

        /// <summary>
        /// Returns the WorkbreakdownMilestoneTemplates view; the entity and table names spell
        /// Workbreakdown with a lower-case b while the column WorkBreakdownTemplateId uses an
        /// upper-case B, and the text quotes each spelling as it stands.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView317()
        {
            // Eleven columns; Sort is passed through as stored and the view has no ORDER BY, so
            // ordering milestones by Sort is left to the queries that use the set.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing WorkbreakdownMilestoneTemplates
        [Bralario.Data.Concrete.WorkbreakdownMilestoneTemplate](T1.WorkbreakdownMilestoneTemplate_Id, T1.WorkbreakdownMilestoneTemplate_OrganisationId, T1.WorkbreakdownMilestoneTemplate_WorkBreakdownTemplateId, T1.WorkbreakdownMilestoneTemplate_Name, T1.WorkbreakdownMilestoneTemplate_Description, T1.WorkbreakdownMilestoneTemplate_Sort, T1.WorkbreakdownMilestoneTemplate_IsActive, T1.WorkbreakdownMilestoneTemplate_CreatedBy, T1.WorkbreakdownMilestoneTemplate_CreatedDate, T1.WorkbreakdownMilestoneTemplate_UpdatedBy, T1.WorkbreakdownMilestoneTemplate_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS WorkbreakdownMilestoneTemplate_Id, 
            T.OrganisationId AS WorkbreakdownMilestoneTemplate_OrganisationId, 
            T.WorkBreakdownTemplateId AS WorkbreakdownMilestoneTemplate_WorkBreakdownTemplateId, 
            T.Name AS WorkbreakdownMilestoneTemplate_Name, 
            T.Description AS WorkbreakdownMilestoneTemplate_Description, 
            T.Sort AS WorkbreakdownMilestoneTemplate_Sort, 
            T.IsActive AS WorkbreakdownMilestoneTemplate_IsActive, 
            T.CreatedBy AS WorkbreakdownMilestoneTemplate_CreatedBy, 
            T.CreatedDate AS WorkbreakdownMilestoneTemplate_CreatedDate, 
            T.UpdatedBy AS WorkbreakdownMilestoneTemplate_UpdatedBy, 
            T.UpdatedDate AS WorkbreakdownMilestoneTemplate_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.WorkbreakdownMilestoneTemplate AS T
    ) AS T1");
        }

        /// <summary>
        /// Returns the WorkbreakdownTaskTemplates view, which links a task template to a work
        /// breakdown template, a stage template and a milestone template through three scalar id
        /// columns rather than relationships.
        /// </summary>
        private static System.Data.Entity.Infrastructure.MappingViews.DbMappingView GetView318()
        {
            // Sixteen arguments in property order, with RateId, BudgetUnits and Color read as
            // stored and the three template ids third to fifth; as with every view here, adding a
            // property to the entity means adding its column to both the inner SELECT and the
            // constructor at the matching position.
            return new System.Data.Entity.Infrastructure.MappingViews.DbMappingView(@"
    SELECT VALUE -- Constructing WorkbreakdownTaskTemplates
        [Bralario.Data.Concrete.WorkbreakdownTaskTemplate](T1.WorkbreakdownTaskTemplate_Id, T1.WorkbreakdownTaskTemplate_OrganisationId, T1.WorkbreakdownTaskTemplate_WorkBreakdownTemplateId, T1.WorkbreakdownTaskTemplate_WorkBreakdownStageTemplateId, T1.WorkbreakdownTaskTemplate_WorkBreakdownMilestoneTemplateId, T1.WorkbreakdownTaskTemplate_Name, T1.WorkbreakdownTaskTemplate_Description, T1.WorkbreakdownTaskTemplate_RateId, T1.WorkbreakdownTaskTemplate_BudgetUnits, T1.WorkbreakdownTaskTemplate_Color, T1.WorkbreakdownTaskTemplate_Sort, T1.WorkbreakdownTaskTemplate_IsActive, T1.WorkbreakdownTaskTemplate_CreatedBy, T1.WorkbreakdownTaskTemplate_CreatedDate, T1.WorkbreakdownTaskTemplate_UpdatedBy, T1.WorkbreakdownTaskTemplate_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS WorkbreakdownTaskTemplate_Id, 
            T.OrganisationId AS WorkbreakdownTaskTemplate_OrganisationId, 
            T.WorkBreakdownTemplateId AS WorkbreakdownTaskTemplate_WorkBreakdownTemplateId, 
            T.WorkBreakdownStageTemplateId AS WorkbreakdownTaskTemplate_WorkBreakdownStageTemplateId, 
            T.WorkBreakdownMilestoneTemplateId AS WorkbreakdownTaskTemplate_WorkBreakdownMilestoneTemplateId, 
            T.Name AS WorkbreakdownTaskTemplate_Name, 
            T.Description AS WorkbreakdownTaskTemplate_Description, 
            T.RateId AS WorkbreakdownTaskTemplate_RateId, 
            T.BudgetUnits AS WorkbreakdownTaskTemplate_BudgetUnits, 
            T.Color AS WorkbreakdownTaskTemplate_Color, 
            T.Sort AS WorkbreakdownTaskTemplate_Sort, 
            T.IsActive AS WorkbreakdownTaskTemplate_IsActive, 
            T.CreatedBy AS WorkbreakdownTaskTemplate_CreatedBy, 
            T.CreatedDate AS WorkbreakdownTaskTemplate_CreatedDate, 
            T.UpdatedBy AS WorkbreakdownTaskTemplate_UpdatedBy, 
            T.UpdatedDate AS WorkbreakdownTaskTemplate_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.WorkbreakdownTaskTemplate AS T
    ) AS T1");
        }
    }
}
