/*
 * Supplies Entity Framework with ready-made mapping views for five entity sets: addresses,
 * contact-to-address links, contacts, contact calendars and contact statuses. The class derives
 * from DbMappingViewCache. Each private static GetViewN method wraps one Entity SQL query string
 * in a new DbMappingView. Every query reads one entity set of the PracticeDbContext container and
 * renames its properties with a type prefix in an inner SELECT. The outer SELECT VALUE then builds
 * a CodeFirstDatabaseSchema row type from those renamed columns. The methods share no state and
 * need no call order, since each builds its view from a constant string.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System.Data.Entity.Infrastructure.MappingViews;
    
    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
        /// <summary>
        /// Returns the view that expresses Address store rows through the Addresses entity set. The
        /// mapping is one to one: each entity property feeds the column of the same name, with no
        /// filter, join or computed value. The view therefore yields exactly one row per entity in
        /// the set.
        /// </summary>
        private static DbMappingView GetView0()
        {
            // The constructor arguments are positional, so the ten T1 columns must follow the
            // member order of CodeFirstDatabaseSchema.Address. If a property is reordered, added
            // or removed on one side only, values would land in the wrong members or the argument
            // count would no longer match. The inner projection also emits True AS _from0, which
            // the outer constructor does not read.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Address
        [CodeFirstDatabaseSchema.Address](T1.Address_Id, T1.Address_AddressTypeId, T1.Address_Address1, T1.Address_Address2, T1.Address_Town, T1.Address_State, T1.Address_ZipCode, T1.Address_Country, T1.Address_Latitude, T1.Address_Longitude)
    FROM (
        SELECT 
            T.Id AS Address_Id, 
            T.AddressTypeId AS Address_AddressTypeId, 
            T.Address1 AS Address_Address1, 
            T.Address2 AS Address_Address2, 
            T.Town AS Address_Town, 
            T.State AS Address_State, 
            T.ZipCode AS Address_ZipCode, 
            T.Country AS Address_Country, 
            T.Latitude AS Address_Latitude, 
            T.Longitude AS Address_Longitude, 
            True AS _from0
        FROM PracticeDbContext.Addresses AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Returns the view for the ContactAddresses entity set. Each row carries the two foreign
        /// keys ContactId and AddressId, its own Id, and a ContactAddressTypeId. All four are
        /// copied straight from the entity with no filtering.
        /// </summary>
        private static DbMappingView GetView1()
        {
            // Unlike the Address view, the key Id is not the first argument here. The order is
            // ContactId, AddressId, Id, ContactAddressTypeId. Any edit must keep the member order
            // of CodeFirstDatabaseSchema.ContactAddress, not the order in which keys are usually
            // listed.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing ContactAddress
        [CodeFirstDatabaseSchema.ContactAddress](T1.ContactAddress_ContactId, T1.ContactAddress_AddressId, T1.ContactAddress_Id, T1.ContactAddress_ContactAddressTypeId)
    FROM (
        SELECT 
            T.ContactId AS ContactAddress_ContactId, 
            T.AddressId AS ContactAddress_AddressId, 
            T.Id AS ContactAddress_Id, 
            T.ContactAddressTypeId AS ContactAddress_ContactAddressTypeId, 
            True AS _from0
        FROM PracticeDbContext.ContactAddresses AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Returns the view for the Contacts entity set, by far the widest of the five. It covers
        /// identity and organisation links, contact details, employment dates, rates, invoice and
        /// activity statistics, audit fields and external identifiers. Every value is copied from
        /// the entity unchanged, so any property added to Contact needs a matching column here.
        /// </summary>
        private static DbMappingView GetView2()
        {
            // Ten columns, Mobile through LinkedIn, are read from T.Phones, a nested property of
            // the Contact entity. This view flattens that property into separate top-level columns
            // of the store row, while every other column maps a direct property of T. Adding a
            // field to Phones therefore takes two entries: one path in the inner projection, and
            // one argument placed at the right position in the outer constructor.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Contact
        [CodeFirstDatabaseSchema.Contact](T1.Contact_Id, T1.Contact_OrganisationId, T1.Contact_IsStaff, T1.Contact_ContactStatusId, T1.Contact_ContactTypeId, T1.Contact_StaffTypeId, T1.Contact_TypeColumnDisplay, T1.Contact_UserName, T1.Contact_ParentContactId, T1.Contact_ReportsToId, T1.Contact_PublicContactId, T1.Contact_Name, T1.Contact_Description, T1.Contact_ABN, T1.Contact_ACN, T1.Contact_CardId, T1.Contact_SupplierId, T1.Contact_StaffId, T1.Contact_AccountCode, T1.Contact_AccountManagerId, T1.Contact_IsPublic, T1.Contact_Mobile, T1.Contact_Phone, T1.Contact_Phone2, T1.Contact_Phone3, T1.Contact_Phone4, T1.Contact_Phone5, T1.Contact_Phone6, T1.Contact_SkypeName, T1.Contact_Twitter, T1.Contact_LinkedIn, T1.Contact_Email, T1.Contact_Email2, T1.Contact_Email3, T1.Contact_Email4, T1.Contact_Website, T1.Contact_UseAddress2, T1.Contact_UseAddress3, T1.Contact_UseAddress4, T1.Contact_StatusId, T1.Contact_SalutationId, T1.Contact_Position, T1.Contact_FirstName, T1.Contact_LastName, T1.Contact_FormalTitle, T1.Contact_DateEmployment, T1.Contact_DateTermination, T1.Contact_SecurityLevelId, T1.Contact_InvoiceTermId, T1.Contact_DefaultProjectNumberId, T1.Contact_RateString, T1.Contact_TimezoneId, T1.Contact_EmailDomain, T1.Contact_InvoicePaymentDays, T1.Contact_InvoiceTotalExTax, T1.Contact_InvoiceTotalIncTax, T1.Contact_InvoiceTotalTax, T1.Contact_InvoicePaymentsIncTax, T1.Contact_InvoiceOwingIncTax, T1.Contact_MinOwingInvoiceDate, T1.Contact_MinOwingDueDate, T1.Contact_StatisticsUpdatedDate, T1.Contact_MissingTimesheets, T1.Contact_LeaderboardPosition, T1.Contact_HoursThisWeek, T1.Contact_CashThisWeek, T1.Contact_TravelThisWeek, T1.Contact_DirectReportCount, T1.Contact_Utilisation, T1.Contact_PersonnelCount, T1.Contact_SubOfficeCount, T1.Contact_ActiveProjectCount, T1.Contact_CompletedProjectCount, T1.Contact_TotalInvoicesCount, T1.Contact_UnpaidInvoicesCount, T1.Contact_BillsCount, T1.Contact_NotesCount, T1.Contact_DocumentsCount, T1.Contact_ImagesCount, T1.Contact_RateVariationsCount, T1.Contact_MaxUnpaidInvoiceDate, T1.Contact_MaxUnpaidInvoiceDueDate, T1.Contact_DefaultRate, T1.Contact_CostPerHour, T1.Contact_HoursPerWeek, T1.Contact_OvertimeRatesCount, T1.Contact_ActualCost, T1.Contact_IsActive, T1.Contact_CreatedBy, T1.Contact_CreatedDate, T1.Contact_UpdatedBy, T1.Contact_UpdatedDate, T1.Contact_BambooId, T1.Contact_XeroGuid)
    FROM (
        SELECT 
            T.Id AS Contact_Id, 
            T.OrganisationId AS Contact_OrganisationId, 
            T.IsStaff AS Contact_IsStaff, 
            T.ContactStatusId AS Contact_ContactStatusId, 
            T.ContactTypeId AS Contact_ContactTypeId, 
            T.StaffTypeId AS Contact_StaffTypeId, 
            T.TypeColumnDisplay AS Contact_TypeColumnDisplay, 
            T.UserName AS Contact_UserName, 
            T.ParentContactId AS Contact_ParentContactId, 
            T.ReportsToId AS Contact_ReportsToId, 
            T.PublicContactId AS Contact_PublicContactId, 
            T.Name AS Contact_Name, 
            T.Description AS Contact_Description, 
            T.ABN AS Contact_ABN, 
            T.ACN AS Contact_ACN, 
            T.CardId AS Contact_CardId, 
            T.SupplierId AS Contact_SupplierId, 
            T.StaffId AS Contact_StaffId, 
            T.AccountCode AS Contact_AccountCode, 
            T.AccountManagerId AS Contact_AccountManagerId, 
            T.IsPublic AS Contact_IsPublic, 
            T.Phones.Mobile AS Contact_Mobile, 
            T.Phones.Phone AS Contact_Phone, 
            T.Phones.Phone2 AS Contact_Phone2, 
            T.Phones.Phone3 AS Contact_Phone3, 
            T.Phones.Phone4 AS Contact_Phone4, 
            T.Phones.Phone5 AS Contact_Phone5, 
            T.Phones.Phone6 AS Contact_Phone6, 
            T.Phones.SkypeName AS Contact_SkypeName, 
            T.Phones.Twitter AS Contact_Twitter, 
            T.Phones.LinkedIn AS Contact_LinkedIn, 
            T.Email AS Contact_Email, 
            T.Email2 AS Contact_Email2, 
            T.Email3 AS Contact_Email3, 
            T.Email4 AS Contact_Email4, 
            T.Website AS Contact_Website, 
            T.UseAddress2 AS Contact_UseAddress2, 
            T.UseAddress3 AS Contact_UseAddress3, 
            T.UseAddress4 AS Contact_UseAddress4, 
            T.StatusId AS Contact_StatusId, 
            T.SalutationId AS Contact_SalutationId, 
            T.Position AS Contact_Position, 
            T.FirstName AS Contact_FirstName, 
            T.LastName AS Contact_LastName, 
            T.FormalTitle AS Contact_FormalTitle, 
            T.DateEmployment AS Contact_DateEmployment, 
            T.DateTermination AS Contact_DateTermination, 
            T.SecurityLevelId AS Contact_SecurityLevelId, 
            T.InvoiceTermId AS Contact_InvoiceTermId, 
            T.DefaultProjectNumberId AS Contact_DefaultProjectNumberId, 
            T.RateString AS Contact_RateString, 
            T.TimezoneId AS Contact_TimezoneId, 
            T.EmailDomain AS Contact_EmailDomain, 
            T.InvoicePaymentDays AS Contact_InvoicePaymentDays, 
            T.InvoiceTotalExTax AS Contact_InvoiceTotalExTax, 
            T.InvoiceTotalIncTax AS Contact_InvoiceTotalIncTax, 
            T.InvoiceTotalTax AS Contact_InvoiceTotalTax, 
            T.InvoicePaymentsIncTax AS Contact_InvoicePaymentsIncTax, 
            T.InvoiceOwingIncTax AS Contact_InvoiceOwingIncTax, 
            T.MinOwingInvoiceDate AS Contact_MinOwingInvoiceDate, 
            T.MinOwingDueDate AS Contact_MinOwingDueDate, 
            T.StatisticsUpdatedDate AS Contact_StatisticsUpdatedDate, 
            T.MissingTimesheets AS Contact_MissingTimesheets, 
            T.LeaderboardPosition AS Contact_LeaderboardPosition, 
            T.HoursThisWeek AS Contact_HoursThisWeek, 
            T.CashThisWeek AS Contact_CashThisWeek, 
            T.TravelThisWeek AS Contact_TravelThisWeek, 
            T.DirectReportCount AS Contact_DirectReportCount, 
            T.Utilisation AS Contact_Utilisation, 
            T.PersonnelCount AS Contact_PersonnelCount, 
            T.SubOfficeCount AS Contact_SubOfficeCount, 
            T.ActiveProjectCount AS Contact_ActiveProjectCount, 
            T.CompletedProjectCount AS Contact_CompletedProjectCount, 
            T.TotalInvoicesCount AS Contact_TotalInvoicesCount, 
            T.UnpaidInvoicesCount AS Contact_UnpaidInvoicesCount, 
            T.BillsCount AS Contact_BillsCount, 
            T.NotesCount AS Contact_NotesCount, 
            T.DocumentsCount AS Contact_DocumentsCount, 
            T.ImagesCount AS Contact_ImagesCount, 
            T.RateVariationsCount AS Contact_RateVariationsCount, 
            T.MaxUnpaidInvoiceDate AS Contact_MaxUnpaidInvoiceDate, 
            T.MaxUnpaidInvoiceDueDate AS Contact_MaxUnpaidInvoiceDueDate, 
            T.DefaultRate AS Contact_DefaultRate, 
            T.CostPerHour AS Contact_CostPerHour, 
            T.HoursPerWeek AS Contact_HoursPerWeek, 
            T.OvertimeRatesCount AS Contact_OvertimeRatesCount, 
            T.ActualCost AS Contact_ActualCost, 
            T.IsActive AS Contact_IsActive, 
            T.CreatedBy AS Contact_CreatedBy, 
            T.CreatedDate AS Contact_CreatedDate, 
            T.UpdatedBy AS Contact_UpdatedBy, 
            T.UpdatedDate AS Contact_UpdatedDate, 
            T.BambooId AS Contact_BambooId, 
            T.XeroGuid AS Contact_XeroGuid, 
            True AS _from0
        FROM PracticeDbContext.Contacts AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Returns the view for the ContactCalendars entity set. Each row holds a Start and End
        /// range, one value for each weekday from Monday to Sunday, and the organisation, contact
        /// and audit fields shared with the other views.
        /// </summary>
        private static DbMappingView GetView3()
        {
            // End is written as T.[End] because END is a reserved word in Entity SQL, and the
            // brackets make it parse as a property name. Start needs no brackets. The alias
            // ContactCalendar_End is an ordinary identifier, so the outer SELECT uses it
            // unescaped.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing ContactCalendar
        [CodeFirstDatabaseSchema.ContactCalendar](T1.ContactCalendar_Id, T1.ContactCalendar_OrganisationId, T1.ContactCalendar_ContactId, T1.ContactCalendar_Start, T1.ContactCalendar_End, T1.ContactCalendar_Monday, T1.ContactCalendar_Tuesday, T1.ContactCalendar_Wednesday, T1.ContactCalendar_Thursday, T1.ContactCalendar_Friday, T1.ContactCalendar_Saturday, T1.ContactCalendar_Sunday, T1.ContactCalendar_CreatedBy, T1.ContactCalendar_CreatedDate, T1.ContactCalendar_UpdatedBy, T1.ContactCalendar_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ContactCalendar_Id, 
            T.OrganisationId AS ContactCalendar_OrganisationId, 
            T.ContactId AS ContactCalendar_ContactId, 
            T.Start AS ContactCalendar_Start, 
            T.[End] AS ContactCalendar_End, 
            T.Monday AS ContactCalendar_Monday, 
            T.Tuesday AS ContactCalendar_Tuesday, 
            T.Wednesday AS ContactCalendar_Wednesday, 
            T.Thursday AS ContactCalendar_Thursday, 
            T.Friday AS ContactCalendar_Friday, 
            T.Saturday AS ContactCalendar_Saturday, 
            T.Sunday AS ContactCalendar_Sunday, 
            T.CreatedBy AS ContactCalendar_CreatedBy, 
            T.CreatedDate AS ContactCalendar_CreatedDate, 
            T.UpdatedBy AS ContactCalendar_UpdatedBy, 
            T.UpdatedDate AS ContactCalendar_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.ContactCalendars AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Returns the view for contact statuses. Each row holds a name and four AllowNew flags for
        /// projects, timesheets, invoices and bills. It also carries a ContactIsActive flag, an
        /// IsDefault marker, its own IsActive flag and audit fields.
        /// </summary>
        private static DbMappingView GetView4()
        {
            // The source set is named ContactStatus in the singular, unlike the other four sets.
            // Entity SQL resolves this name against the container, so it must stay exactly as the
            // container names it. ContactIsActive and IsActive are separate columns, and both must
            // keep their own positions in the constructor.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing ContactStatus
        [CodeFirstDatabaseSchema.ContactStatus](T1.ContactStatus_Id, T1.ContactStatus_OrganisationId, T1.ContactStatus_Name, T1.ContactStatus_AllowNewProjects, T1.ContactStatus_AllowNewTimesheets, T1.ContactStatus_AllowNewInvoices, T1.ContactStatus_AllowNewBills, T1.ContactStatus_ContactIsActive, T1.ContactStatus_IsDefault, T1.ContactStatus_IsActive, T1.ContactStatus_CreatedBy, T1.ContactStatus_CreatedDate, T1.ContactStatus_UpdatedBy, T1.ContactStatus_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ContactStatus_Id, 
            T.OrganisationId AS ContactStatus_OrganisationId, 
            T.Name AS ContactStatus_Name, 
            T.AllowNewProjects AS ContactStatus_AllowNewProjects, 
            T.AllowNewTimesheets AS ContactStatus_AllowNewTimesheets, 
            T.AllowNewInvoices AS ContactStatus_AllowNewInvoices, 
            T.AllowNewBills AS ContactStatus_AllowNewBills, 
            T.ContactIsActive AS ContactStatus_ContactIsActive, 
            T.IsDefault AS ContactStatus_IsDefault, 
            T.IsActive AS ContactStatus_IsActive, 
            T.CreatedBy AS ContactStatus_CreatedBy, 
            T.CreatedDate AS ContactStatus_CreatedDate, 
            T.UpdatedBy AS ContactStatus_UpdatedBy, 
            T.UpdatedDate AS ContactStatus_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.ContactStatus AS T
    ) AS T1");
        }
    }
}
