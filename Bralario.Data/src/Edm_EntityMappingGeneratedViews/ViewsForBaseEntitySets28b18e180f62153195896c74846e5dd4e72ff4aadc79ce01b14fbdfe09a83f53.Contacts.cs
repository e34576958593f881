/*
 * Supplies Entity Framework 6 with pre-built Entity SQL mapping views for three store tables,
 * Contact, ContactCalendar and ContactStatus, as part of a DbMappingViewCache subclass. Each
 * private static method builds and returns a new DbMappingView on every call. Each view's query
 * reads every row of one CodeFirstDatabase table with no filter or join, and gives each column an
 * alias prefixed with the entity name. It then passes those aliases by position into the
 * constructor of the matching Bralario.Data.Concrete type. The methods share no state and need no
 * call order. Because arguments bind by position, any change to the properties of these types must
 * be matched by the same change in the order of these strings.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System.Data.Entity;
    using System.Data.Entity.Core.Metadata.Edm;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Infrastructure.MappingViews;
    
    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
        /// <summary>
        /// Builds each Contact in three layers. The innermost SELECT aliases every Contact column,
        /// and its ten phone-related columns (Mobile, Phone, Phone2 to Phone6, SkypeName, Twitter,
        /// LinkedIn) become Contact_Phones_* names. The middle SELECT folds those ten into one
        /// Phones complex value named Contact_Phones and drops the constant _from0. The outer
        /// SELECT VALUE then passes T2's columns into the Contact constructor, with Contact_Phones
        /// in the slot between IsPublic and Email. Adding a phone column therefore means editing
        /// the innermost alias list and the Phones constructor in matching order. There is no WHERE
        /// clause, so every stored Contact row yields exactly one entity.
        /// </summary>
        private static DbMappingView GetView158() => new DbMappingView("\r\n    SELECT VALUE -- Constructing Contacts\r\n        [Bralario.Data.Concrete.Contact](T2.Contact_Id, T2.Con" +
                    "tact_OrganisationId, T2.Contact_IsStaff, T2.Contact_ContactStatusId, T2.Contact_" +
                    "ContactTypeId, T2.Contact_StaffTypeId, T2.Contact_TypeColumnDisplay, T2.Contact_" +
                    "UserName, T2.Contact_ParentContactId, T2.Contact_ReportsToId, T2.Contact_PublicC" +
                    "ontactId, T2.Contact_Name, T2.Contact_Description, T2.Contact_ABN, T2.Contact_AC" +
                    "N, T2.Contact_CardId, T2.Contact_SupplierId, T2.Contact_StaffId, T2.Contact_Accou" +
                    "ntCode, T2.Contact_AccountManagerId, T2.Contact_IsPublic, T2.Contact_Phones, T2.C" +
                    "ontact_Email, T2.Contact_Email2, T2.Contact_Email3, T2.Contact_Email4, T2.Contact" +
                    "_Website, T2.Contact_UseAddress2, T2.Contact_UseAddress3, T2.Contact_UseAddress4" +
                    ", T2.Contact_StatusId, T2.Contact_SalutationId, T2.Contact_Position, T2.Contact_F" +
                    "irstName, T2.Contact_LastName, T2.Contact_FormalTitle, T2.Contact_DateEmployment" +
                    ", T2.Contact_DateTermination, T2.Contact_SecurityLevelId, T2.Contact_InvoiceTermI" +
                    "d, T2.Contact_DefaultProjectNumberId, T2.Contact_RateString, T2.Contact_Timezone" +
                    "Id, T2.Contact_EmailDomain, T2.Contact_InvoicePaymentDays, T2.Contact_InvoiceTota" +
                    "lExTax, T2.Contact_InvoiceTotalIncTax, T2.Contact_InvoiceTotalTax, T2.Contact_Inv" +
                    "oicePaymentsIncTax, T2.Contact_InvoiceOwingIncTax, T2.Contact_MinOwingInvoiceDate" +
                    ", T2.Contact_MinOwingDueDate, T2.Contact_StatisticsUpdatedDate, T2.Contact_Missin" +
                    "gTimesheets, T2.Contact_LeaderboardPosition, T2.Contact_HoursThisWeek, T2.Contact" +
                    "_CashThisWeek, T2.Contact_TravelThisWeek, T2.Contact_DirectReportCount, T2.Contac" +
                    "t_Utilisation, T2.Contact_PersonnelCount, T2.Contact_SubOfficeCount, T2.Contact_A" +
                    "ctiveProjectCount, T2.Contact_CompletedProjectCount, T2.Contact_TotalInvoicesCoun" +
                    "t, T2.Contact_UnpaidInvoicesCount, T2.Contact_BillsCount, T2.Contact_NotesCount, " +
                    "T2.Contact_DocumentsCount, T2.Contact_ImagesCount, T2.Contact_RateVariationsCount," +
                    " T2.Contact_MaxUnpaidInvoiceDate, T2.Contact_MaxUnpaidInvoiceDueDate, T2.Contact_D" +
                    "efaultRate, T2.Contact_CostPerHour, T2.Contact_HoursPerWeek, T2.Contact_OvertimeR" +
                    "atesCount, T2.Contact_ActualCost, T2.Contact_IsActive, T2.Contact_CreatedBy, T2.C" +
                    "ontact_CreatedDate, T2.Contact_UpdatedBy, T2.Contact_UpdatedDate, T2.Contact_Bamb" +
                    "ooId, T2.Contact_XeroGuid)\r\n    FROM (\r\n        SELECT -- Constructing Phones\r\n    " +
                    "        T1.Contact_Id, \r\n            T1.Contact_OrganisationId, \r\n            T1.Co" +
                    "ntact_IsStaff, \r\n            T1.Contact_ContactStatusId, \r\n            T1.Contact_C" +
                    "ontactTypeId, \r\n            T1.Contact_StaffTypeId, \r\n            T1.Contact_Type" +
                    "ColumnDisplay, \r\n            T1.Contact_UserName, \r\n            T1.Contact_ParentCont" +
                    "actId, \r\n            T1.Contact_ReportsToId, \r\n            T1.Contact_PublicContac" +
                    "tId, \r\n            T1.Contact_Name, \r\n            T1.Contact_Description, \r\n            " +
                    "T1.Contact_ABN, \r\n            T1.Contact_ACN, \r\n            T1.Contact_CardId, \r\n      " +
                    "      T1.Contact_SupplierId, \r\n            T1.Contact_StaffId, \r\n            T1.Con" +
                    "tact_AccountCode, \r\n            T1.Contact_AccountManagerId, \r\n            T1.Conta" +
                    "ct_IsPublic, \r\n            [Bralario.Data.Concrete.Phones](T1.Contact_Phones_Mobile" +
                    ", T1.Contact_Phones_Phone, T1.Contact_Phones_Phone2, T1.Contact_Phones_Phone3, T1." +
                    "Contact_Phones_Phone4, T1.Contact_Phones_Phone5, T1.Contact_Phones_Phone6, T1.Cont" +
                    "act_Phones_SkypeName, T1.Contact_Phones_Twitter, T1.Contact_Phones_LinkedIn) AS Co" +
                    "ntact_Phones, \r\n            T1.Contact_Email, \r\n            T1.Contact_Email2, \r\n   " +
                    "         T1.Contact_Email3, \r\n            T1.Contact_Email4, \r\n            T1.Contac" +
                    "t_Website, \r\n            T1.Contact_UseAddress2, \r\n            T1.Contact_UseAddre" +
                    "ss3, \r\n            T1.Contact_UseAddress4, \r\n            T1.Contact_StatusId, \r\n    " +
                    "        T1.Contact_SalutationId, \r\n            T1.Contact_Position, \r\n            T1" +
                    ".Contact_FirstName, \r\n            T1.Contact_LastName, \r\n            T1.Contact_Forma" +
                    "lTitle, \r\n            T1.Contact_DateEmployment, \r\n            T1.Contact_DateTermin" +
                    "ation, \r\n            T1.Contact_SecurityLevelId, \r\n            T1.Contact_InvoiceTer" +
                    "mId, \r\n            T1.Contact_DefaultProjectNumberId, \r\n            T1.Contact_RateSt" +
                    "ring, \r\n            T1.Contact_TimezoneId, \r\n            T1.Contact_EmailDomain, \r\n  " +
                    "          T1.Contact_InvoicePaymentDays, \r\n            T1.Contact_InvoiceTotalExTax, \r\n" +
                    "            T1.Contact_InvoiceTotalIncTax, \r\n            T1.Contact_InvoiceTotalTax, " +
                    "\r\n            T1.Contact_InvoicePaymentsIncTax, \r\n            T1.Contact_InvoiceOwingInc" +
                    "Tax, \r\n            T1.Contact_MinOwingInvoiceDate, \r\n            T1.Contact_MinOwingDu" +
                    "eDate, \r\n            T1.Contact_StatisticsUpdatedDate, \r\n            T1.Contact_Missing" +
                    "Timesheets, \r\n            T1.Contact_LeaderboardPosition, \r\n            T1.Contact_Hour" +
                    "sThisWeek, \r\n            T1.Contact_CashThisWeek, \r\n            T1.Contact_TravelThisWeek" +
                    ", \r\n            T1.Contact_DirectReportCount, \r\n            T1.Contact_Utilisation, \r\n     " +
                    "       T1.Contact_PersonnelCount, \r\n            T1.Contact_SubOfficeCount, \r\n            T1.Cont" +
                    "act_ActiveProjectCount, \r\n            T1.Contact_CompletedProjectCount, \r\n            T1" +
                    ".Contact_TotalInvoicesCount, \r\n            T1.Contact_UnpaidInvoicesCount, \r\n            T1.Co" +
                    "ntact_BillsCount, \r\n            T1.Contact_NotesCount, \r\n            T1.Contact_Documen" +
                    "tsCount, \r\n            T1.Contact_ImagesCount, \r\n            T1.Contact_RateVariationsCoun" +
                    "t, \r\n            T1.Contact_MaxUnpaidInvoiceDate, \r\n            T1.Contact_MaxUnpaidInvoice" +
                    "DueDate, \r\n            T1.Contact_DefaultRate, \r\n            T1.Contact_CostPerHour, \r\n  " +
                    "          T1.Contact_HoursPerWeek, \r\n            T1.Contact_OvertimeRatesCount, \r\n            T1.Co" +
                    "ntact_ActualCost, \r\n            T1.Contact_IsActive, \r\n            T1.Contact_Created" +
                    "By, \r\n            T1.Contact_CreatedDate, \r\n            T1.Contact_UpdatedBy, \r\n      " +
                    "      T1.Contact_UpdatedDate, \r\n            T1.Contact_BambooId, \r\n            T1.Contact_X" +
                    "eroGuid\r\n        FROM (\r\n            SELECT \r\n                T.Id AS Contact_Id, \r\n        " +
                    "        T.OrganisationId AS Contact_OrganisationId, \r\n                T.IsStaff AS Cont" +
                    "act_IsStaff, \r\n                T.ContactStatusId AS Contact_ContactStatusId, \r\n                " +
                    "T.ContactTypeId AS Contact_ContactTypeId, \r\n                T.StaffTypeId AS Contact_St" +
                    "affTypeId, \r\n                T.TypeColumnDisplay AS Contact_TypeColumnDisplay, \r\n           " +
                    "     T.UserName AS Contact_UserName, \r\n                T.ParentContactId AS Contact_Pare" +
                    "ntContactId, \r\n                T.ReportsToId AS Contact_ReportsToId, \r\n                T.Publ" +
                    "icContactId AS Contact_PublicContactId, \r\n                T.Name AS Contact_Name, \r\n                T.Descrip" +
                    "tion AS Contact_Description, \r\n                T.ABN AS Contact_ABN, \r\n                T.ACN AS Contact_" +
                    "ACN, \r\n                T.CardId AS Contact_CardId, \r\n                T.SupplierId AS Contact_SupplierId, \r\n      " +
                    "          T.StaffId AS Contact_StaffId, \r\n                T.AccountCode AS Contact_AccountCode, \r\n                T.Acco" +
                    "untManagerId AS Contact_AccountManagerId, \r\n                T.IsPublic AS Contact_IsPublic, \r\n                T.Mobil" +
                    "e AS Contact_Phones_Mobile, \r\n                T.Phone AS Contact_Phones_Phone, \r\n                T.Phone2 AS Cont" +
                    "act_Phones_Phone2, \r\n                T.Phone3 AS Contact_Phones_Phone3, \r\n                T.Phone4 AS Contact_Phones_Phon" +
                    "e4, \r\n                T.Phone5 AS Contact_Phones_Phone5, \r\n                T.Phone6 AS Contact_Phones_Phone6, \r\n     " +
                    "           T.SkypeName AS Contact_Phones_SkypeName, \r\n                T.Twitter AS Contact_Phones_Twitter, \r\n       " +
                    "         T.LinkedIn AS Contact_Phones_LinkedIn, \r\n                T.Email AS Contact_Email, \r\n                T.Email2 A" +
                    "S Contact_Email2, \r\n                T.Email3 AS Contact_Email3, \r\n                T.Email4 AS Contact_Email4, \r\n     " +
                    "           T.Website AS Contact_Website, \r\n                T.UseAddress2 AS Contact_UseAddress2, \r\n                T.Use" +
                    "Address3 AS Contact_UseAddress3, \r\n                T.UseAddress4 AS Contact_UseAddress4, \r\n                T.StatusId " +
                    "AS Contact_StatusId, \r\n                T.SalutationId AS Contact_SalutationId, \r\n                T.Position AS Conta" +
                    "ct_Position, \r\n                T.FirstName AS Contact_FirstName, \r\n                T.LastName AS Contact_LastName" +
                    ", \r\n                T.FormalTitle AS Contact_FormalTitle, \r\n                T.DateEmployment AS Contact_DateEmp" +
                    "loyment, \r\n                T.DateTermination AS Contact_DateTermination, \r\n                T.SecurityLevelId AS Contact_Se" +
                    "curityLevelId, \r\n                T.InvoiceTermId AS Contact_InvoiceTermId, \r\n                T.DefaultProjectNumberI" +
                    "d AS Contact_DefaultProjectNumberId, \r\n                T.RateString AS Contact_RateString, \r\n                T.Timezo" +
                    "neId AS Contact_TimezoneId, \r\n                T.EmailDomain AS Contact_EmailDomain, \r\n                T.InvoicePaymentD" +
                    "ays AS Contact_InvoicePaymentDays, \r\n                T.InvoiceTotalExTax AS Contact_InvoiceTotalExTax, \r\n                T.Inv" +
                    "oiceTotalIncTax AS Contact_InvoiceTotalIncTax, \r\n                T.InvoiceTotalTax AS Contact_InvoiceTotalTax, \r\n    " +
                    "            T.InvoicePaymentsIncTax AS Contact_InvoicePaymentsIncTax, \r\n                T.InvoiceOwingIncTax AS Con" +
                    "tact_InvoiceOwingIncTax, \r\n                T.MinOwingInvoiceDate AS Contact_MinOwingInvoiceDate, \r\n                T.MinO" +
                    "wingDueDate AS Contact_MinOwingDueDate, \r\n                T.StatisticsUpdatedDate AS Contact_StatisticsUpdatedDate, \r\n" +
                    "                T.MissingTimesheets AS Contact_MissingTimesheets, \r\n                T.LeaderboardPosition AS Conta" +
                    "ct_LeaderboardPosition, \r\n                T.HoursThisWeek AS Contact_HoursThisWeek, \r\n                T.CashThisWeek AS" +
                    " Contact_CashThisWeek, \r\n                T.TravelThisWeek AS Contact_TravelThisWeek, \r\n                T.DirectReportCoun" +
                    "t AS Contact_DirectReportCount, \r\n                T.Utilisation AS Contact_Utilisation, \r\n                T.PersonnelCount AS " +
                    "Contact_PersonnelCount, \r\n                T.SubOfficeCount AS Contact_SubOfficeCount, \r\n                T.ActiveProjectCount AS" +
                    " Contact_ActiveProjectCount, \r\n                T.CompletedProjectCount AS Contact_CompletedProjectCount, \r\n             " +
                    "   T.TotalInvoicesCount AS Contact_TotalInvoicesCount, \r\n                T.UnpaidInvoicesCount AS Contact_UnpaidInvoicesCount, " +
                    "\r\n                T.BillsCount AS Contact_BillsCount, \r\n                T.NotesCount AS Contact_NotesCount, \r\n              " +
                    "  T.DocumentsCount AS Contact_DocumentsCount, \r\n                T.ImagesCount AS Contact_ImagesCount, \r\n                T.Ra" +
                    "teVariationsCount AS Contact_RateVariationsCount, \r\n                T.MaxUnpaidInvoiceDate AS Contact_MaxUnpaidInvoiceD" +
                    "ate, \r\n                T.MaxUnpaidInvoiceDueDate AS Contact_MaxUnpaidInvoiceDueDate, \r\n                T.DefaultRate" +
                    " AS Contact_DefaultRate, \r\n                T.CostPerHour AS Contact_CostPerHour, \r\n                T.HoursPerWeek" +
                    " AS Contact_HoursPerWeek, \r\n                T.OvertimeRatesCount AS Contact_OvertimeRatesCount, \r\n                T.Ac" +
                    "tualCost AS Contact_ActualCost, \r\n                T.IsActive AS Contact_IsActive, \r\n                T.CreatedBy " +
                    "AS Contact_CreatedBy, \r\n                T.CreatedDate AS Contact_CreatedDate, \r\n                T.UpdatedBy AS" +
                    " Contact_UpdatedBy, \r\n                T.UpdatedDate AS Contact_UpdatedDate, \r\n                T.BambooId AS Contac" +
                    "t_BambooId, \r\n                T.XeroGuid AS Contact_XeroGuid, \r\n                True AS _from0\r\n      " +
                    "      FROM CodeFirstDatabase.Contact AS T\r\n        ) AS T1\r\n    ) AS T2");
        /// <summary>
        /// Maps each CodeFirstDatabase.ContactCalendar row to one ContactCalendar through a single
        /// nested SELECT. It passes sixteen aliased columns by position: Id, OrganisationId and
        /// ContactId; the Start and End bounds; seven weekday values from Monday to Sunday; then
        /// CreatedBy, CreatedDate, UpdatedBy and UpdatedDate. The End column is written T.[End]
        /// because End is an Entity SQL keyword, as in CASE ... END, and would not parse unescaped.
        /// Any column renamed to another reserved word needs the same brackets. There is no join to
        /// Contact, so ContactId is carried as a plain value and the view does not check that the
        /// referenced contact exists.
        /// </summary>
        private static DbMappingView GetView159() => new DbMappingView("\r\n    SELECT VALUE -- Constructing ContactCalendars\r\n        [Bralario.Data.Concrete.ContactC" +
                    "alendar](T1.ContactCalendar_Id, T1.ContactCalendar_OrganisationId, T1.ContactCale" +
                    "ndar_ContactId, T1.ContactCalendar_Start, T1.ContactCalendar_End, T1.ContactCalen" +
                    "dar_Monday, T1.ContactCalendar_Tuesday, T1.ContactCalendar_Wednesday, T1.ContactC" +
                    "alendar_Thursday, T1.ContactCalendar_Friday, T1.ContactCalendar_Saturday, T1.Conta" +
                    "ctCalendar_Sunday, T1.ContactCalendar_CreatedBy, T1.ContactCalendar_CreatedDate, " +
                    "T1.ContactCalendar_UpdatedBy, T1.ContactCalendar_UpdatedDate)\r\n    FROM (\r\n        S" +
                    "ELECT \r\n            T.Id AS ContactCalendar_Id, \r\n            T.OrganisationId AS " +
                    "ContactCalendar_OrganisationId, \r\n            T.ContactId AS ContactCalendar_Conta" +
                    "ctId, \r\n            T.Start AS ContactCalendar_Start, \r\n            T.[End] AS Conta" +
                    "ctCalendar_End, \r\n            T.Monday AS ContactCalendar_Monday, \r\n            T.Tuesd" +
                    "ay AS ContactCalendar_Tuesday, \r\n            T.Wednesday AS ContactCalendar_Wednesday" +
                    ", \r\n            T.Thursday AS ContactCalendar_Thursday, \r\n            T.Friday AS Cont" +
                    "actCalendar_Friday, \r\n            T.Saturday AS ContactCalendar_Saturday, \r\n            T." +
                    "Sunday AS ContactCalendar_Sunday, \r\n            T.CreatedBy AS ContactCalendar_Created" +
                    "By, \r\n            T.CreatedDate AS ContactCalendar_CreatedDate, \r\n            T.Updated" +
                    "By AS ContactCalendar_UpdatedBy, \r\n            T.UpdatedDate AS ContactCalendar_Updated" +
                    "Date, \r\n            True AS _from0\r\n        FROM CodeFirstDatabase.ContactCalendar AS T\r\n" +
                    "    ) AS T1");
        /// <summary>
        /// Entity SQL view that maps each CodeFirstDatabase.ContactStatus row directly to one
        /// Bralario.Data.Concrete.ContactStatus. The flags AllowNewProjects, AllowNewTimesheets,
        /// AllowNewInvoices, AllowNewBills, ContactIsActive, IsDefault and IsActive are adjacent
        /// arguments and are matched to the constructor only by position. Reordering them here or
        /// on the class without regenerating the view would swap flags with no load error, because
        /// they likely share one type. ContactIsActive and IsActive are separate columns and must
        /// keep their own positions. The view does not enforce a single IsDefault row per
        /// OrganisationId and does not hide rows whose IsActive is false, so callers see every
        /// stored status. The constant _from0 is always True and is unused in the result.
        /// </summary>
        private static DbMappingView GetView160() => new DbMappingView("\r\n    SELECT VALUE -- Constructing ContactStatus\r\n        [Bralario.Data.Concrete.ContactSta" +
                    "tus](T1.ContactStatus_Id, T1.ContactStatus_OrganisationId, T1.ContactStatus_Name," +
                    " T1.ContactStatus_AllowNewProjects, T1.ContactStatus_AllowNewTimesheets, T1.Conta" +
                    "ctStatus_AllowNewInvoices, T1.ContactStatus_AllowNewBills, T1.ContactStatus_Conta" +
                    "ctIsActive, T1.ContactStatus_IsDefault, T1.ContactStatus_IsActive, T1.ContactStat" +
                    "us_CreatedBy, T1.ContactStatus_CreatedDate, T1.ContactStatus_UpdatedBy, T1.Contac" +
                    "tStatus_UpdatedDate)\r\n    FROM (\r\n        SELECT \r\n            T.Id AS ContactStatu" +
                    "s_Id, \r\n            T.OrganisationId AS ContactStatus_OrganisationId, \r\n            T." +
                    "Name AS ContactStatus_Name, \r\n            T.AllowNewProjects AS ContactStatus_AllowNe" +
                    "wProjects, \r\n            T.AllowNewTimesheets AS ContactStatus_AllowNewTimesheets, \r\n   " +
                    "         T.AllowNewInvoices AS ContactStatus_AllowNewInvoices, \r\n            T.AllowNew" +
                    "Bills AS ContactStatus_AllowNewBills, \r\n            T.ContactIsActive AS ContactStatus_C" +
                    "ontactIsActive, \r\n            T.IsDefault AS ContactStatus_IsDefault, \r\n            T.Is" +
                    "Active AS ContactStatus_IsActive, \r\n            T.CreatedBy AS ContactStatus_CreatedBy" +
                    ", \r\n            T.CreatedDate AS ContactStatus_CreatedDate, \r\n            T.UpdatedBy AS C" +
                    "ontactStatus_UpdatedBy, \r\n            T.UpdatedDate AS ContactStatus_UpdatedDate, \r\n    " +
                    "        True AS _from0\r\n        FROM CodeFirstDatabase.ContactStatus AS T\r\n    ) AS T1");
    }
}
