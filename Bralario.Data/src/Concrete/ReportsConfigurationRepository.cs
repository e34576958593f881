/*
 * Builds the report-builder metadata for a set of secondary report tables. Each private method
 * creates a ReportTable and sets its display text, column prefix, filter and default security. It
 * then adds typed columns (strings, lookup lists backed by organisation-scoped queries, fixed
 * lists, decimals, currencies, dates) and registers the SQL joins that link the table to related
 * tables. Join conditions name tables by the bracketed alias given to the ReportTable, so renaming
 * a table means editing those strings too. Five thin wrappers route into customFieldsTable, the
 * only method that reads instance state: it uses _db and organisationId to turn each stored custom
 * field definition into a column.
 */
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure;
using R = Bralario.L10n.Strings;
using Bralario.Data.Abstract;

namespace Bralario.Data.Concrete
{
    public partial class ReportsConfigurationRepository : IReportsConfigurationRepository
    {
        /// <summary>
        /// Describes the Attention table read from Contacts, whose Filter keeps rows with IsStaff =
        /// 0, and adds joins so reports can reach the contact's addresses, status and salutation.
        /// </summary>
        ReportTable attentionTable()
        {
            // The two-argument constructor gives the table the name Attention over Contacts, and
            // every join condition below refers to it as [Attention].
            var attentionTable = new ReportTable("Attention", "Contacts")
            {
                Display = R.Attention,
                ColumnPrefix = R.Attention,
                Filter = "Contacts.IsStaff = 0",
                DefaultSecurity = "ContactRead",
                CanStartFrom = false
            };
            attentionTable.AddString("Name", R.Name, "");
            attentionTable.AddString("CardId", R.CardId, "");
            // A list column pairs the displayed expression Salutations.Name with the stored key
            // SalutationId. Its lookup query returns Id/Description pairs limited to one
            // organisation through the @1 parameter. The table name in Salutations.Name is
            // supplied by the Salutations join added at the end of this method.
            attentionTable.AddList("Salutations.Name", "SalutationId", R.Title, "SELECT Id as [Id], Name as [Description] FROM Salutations WHERE OrganisationId = @1", "ContactRead");
            attentionTable.AddString("FirstName", R.FirstName, "");
            attentionTable.AddString("LastName", R.LastName, "");
            attentionTable.AddString("TimezoneId", R.Timezone, "");
            attentionTable.AddString("ABN", R.ABN, "");
            attentionTable.AddString("ACN", R.ACN, "");
            attentionTable.AddString("Email", R.Email, "");
            attentionTable.AddString("Email2", R.Email2, "");
            attentionTable.AddString("Email3", R.Email3, "");
            attentionTable.AddString("Email4", R.Email4, "");
            attentionTable.AddString("Website", R.Website, "");
            attentionTable.AddString("Mobile", R.Mobile, "");
            attentionTable.AddString("Phone", R.Phone, "");
            attentionTable.AddString("Phone2", R.Phone2, "");
            attentionTable.AddString("Phone3", R.Phone3, "");
            attentionTable.AddString("Phone4", R.Phone4, "");
            attentionTable.AddString("Phone5", R.Phone5, "");
            attentionTable.AddString("Phone6", R.Phone6, "");
            attentionTable.AddString("SkypeName", R.SkypeName, "");
            attentionTable.AddString("Twitter", R.Twitter, "");
            attentionTable.AddString("LinkedIn", R.LinkedIn, "");
            attentionTable.AddList("ContactStatus.Name", "ContactStatusId", R.Status, "SELECT Id as [Id], Name as [Description] FROM ContactStatus WHERE OrganisationId = @1", "ContactRead");
            // ContactTypeId takes its choices from the fixed WellKnownConstants.ContactTypes map
            // rather than a lookup query, so they don't depend on the organisation's own rows.
            attentionTable.AddFixedList("ContactTypeId", "ContactTypeId", R.ContactType, WellKnownConstants.ContactTypes, "");
            attentionTable.AddString("EmailDomain", R.EmailDomain, "");

            // Each address join first joins ContactAddresses as [j], restricted to one
            // ContactAddressTypeId value, and then matches the address row on [j].AddressId.
            // Because the PreJoin is an INNER JOIN, a contact with no link of that type drops out
            // of the result when this join is used, instead of showing empty address columns.
            attentionTable.Joins.Add(new ReportJoin("StreetAddress", "[j].AddressId = [StreetAddress].Id")
            {
                PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [Attention].Id = [j].ContactId AND [j].ContactAddressTypeId = 10"
            });
            // Same two-step pattern as StreetAddress; only the alias and the ContactAddressTypeId
            // value differ across these four address joins.
            attentionTable.Joins.Add(new ReportJoin("PostalAddress", "[j].AddressId = [PostalAddress].Id")
            {
                PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [Attention].Id = [j].ContactId AND [j].ContactAddressTypeId = 30"
            });
            attentionTable.Joins.Add(new ReportJoin("BillingAddress", "[j].AddressId = [BillingAddress].Id")
            {
                PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [Attention].Id = [j].ContactId AND [j].ContactAddressTypeId = 20"
            });
            attentionTable.Joins.Add(new ReportJoin("OtherAddress", "[j].AddressId = [OtherAddress].Id")
            {
                PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [Attention].Id = [j].ContactId AND [j].ContactAddressTypeId = 40"
            });
            // No Join kind is set here, so ContactStatus uses whatever ReportJoin defaults to.
            // Salutations below is explicitly LEFT OUTER, so contacts without a salutation keep
            // their row.
            attentionTable.Joins.Add(new ReportJoin("ContactStatus", "[ContactStatus].Id = [Attention].ContactStatusId"));
            attentionTable.Joins.Add(new ReportJoin("Salutations", "[Salutations].Id = [Attention].SalutationId")
            {
                Join = "LEFT OUTER"
            });
            return attentionTable;
        }

        /// <summary>
        /// Describes a second view of Contacts under the alias AccountManager, restricted by its
        /// Filter to staff rows and exposing only the name and card id columns.
        /// </summary>
        ReportTable accountManager()
        {
            // Object initializer assignments run after the constructor, so Name = "AccountManager"
            // overrides whatever name the constructor set; here both are the same string.
            var accountManager = new ReportTable("AccountManager", "Contacts")
            {
                Name = "AccountManager",
                Display = R.AccountManager,
                ColumnPrefix = R.AccountManager,
                Filter = "AccountManager.IsStaff = 1",
                CanStartFrom = false,
                DefaultSecurity = "StaffRead"
            };
            accountManager.AddString("Name", R.Name, "");
            accountManager.AddString("CardId", R.CardId, "");
            return accountManager;
        }

        /// <summary>
        /// Describes the BillItems table using the parameterless constructor, so its name comes
        /// only from the Name initializer.
        /// </summary>
        ReportTable billLinesTable()
        {
            var billLinesTable = new ReportTable()
            {
                Name = "BillItems",
                ColumnPrefix = R.BillLine,
                DefaultSecurity = "BillRead",
                Display = R.BillLines,
                CanStartFrom = false,
            };
            billLinesTable.AddString("Notes", R.Description, "");
            // The expense type lookup follows the same organisation-scoped Id/Description query
            // shape as the other list columns, and the column's table name is supplied by the
            // ExpenseTypes join below.
            billLinesTable.AddList("ExpenseTypes.Name", "ExpenseTypeId", R.ExpenseType, $"SELECT Id as [Id], Name as [Description] FROM ExpenseTypes WHERE OrganisationId = @1", "");
            billLinesTable.AddDecimal("Units", R.Units, "");
            billLinesTable.AddCurrency("UnitAmount", R.UnitAmount, "");
            billLinesTable.AddCurrency("AmountExTax", R.TotalExTax, "");
            billLinesTable.AddCurrency("TaxAmount", R.TotalTax, "");
            billLinesTable.AddCurrency("AmountIncTax", R.TotalIncTax, "");
            // These two list columns share the key TaxRuleId but show different text. The first
            // lookup returns the rule's Description, and the second returns its Code. Both alias
            // the text as [Description], so each list reads the same column name.
            billLinesTable.AddList("TaxRules.Description", "TaxRuleId", R.TaxRule, $"SELECT Id as [Id], Description as [Description] FROM TaxRules WHERE OrganisationId = @1", "");
            billLinesTable.AddList("TaxRules.Code", "TaxRuleId", R.TaxRuleCode, $"SELECT Id as [Id], Code as [Description] FROM TaxRules WHERE OrganisationId = @1", "");
            billLinesTable.AddCreatedUpdatedDateAndBy("");
            // All three joins are LEFT OUTER, so a bill line without an expense type, tax rule or
            // transaction stays in the result. When the Transactions join is used, a bill line
            // matched by several Transactions rows appears once per match.
            billLinesTable.Joins.Add(new ReportJoin("ExpenseTypes", "[BillItems].ExpenseTypeId = [ExpenseTypes].Id") { Join = "LEFT OUTER" });
            billLinesTable.Joins.Add(new ReportJoin("TaxRules", "[BillItems].TaxRuleId = [TaxRules].Id") { Join = "LEFT OUTER" });
            billLinesTable.Joins.Add(new ReportJoin("Transactions", "[BillItems].Id = [Transactions].BillItemId") { Join = "LEFT OUTER" });
            return billLinesTable;
        }

        /// <summary>
        /// Describes ContactRoles with a single list column naming the role. Its lookup is sorted
        /// by Description, and the LEFT OUTER join to Roles keeps rows whose RoleId has no matching
        /// role.
        /// </summary>
        ReportTable contactRolesTable()
        {
            var contactRolesTable = new ReportTable()
            {
                Name = "ContactRoles",
                Display = R.Role,
                ColumnPrefix = R.Role,
                CanStartFrom = false,
                DefaultSecurity = "ContactRead"
            };
            contactRolesTable.AddList("Roles.Name", "RoleId", R.Name, $"SELECT Id as [Id], Name as [Description] FROM Roles WHERE OrganisationId = @1 ORDER BY [Description]", "ContactRead");
            contactRolesTable.Joins.Add(new ReportJoin("Roles", "[Roles].Id = [ContactRoles].RoleId") { Join = "LEFT OUTER" });
            return contactRolesTable;
        }

        /// <summary>
        /// Describes InvoiceVsCost with DirectorOrAdminOnly as its default security; unlike the
        /// other tables in this file, it leaves CanStartFrom at its default value.
        /// </summary>
        ReportTable invoiceVsCostTable()
        {
            var IVCTable = new ReportTable()
            {
                Name = "InvoiceVsCost",
                Display = R.InvoiceVsCost,
                ColumnPrefix = "",
                DefaultSecurity = "DirectorOrAdminOnly"
            };

            // The joins below match on ProjectId, StageId and ProjectManagerId. The lambda given
            // to Tee clears CanFilter, CanSelect and CanSort on each of these three columns,
            // keeping them out of what users filter, select or sort by.
            IVCTable.AddDecimal("ProjectId", "ProjectId", "")
                .Tee(column => { column.CanFilter = false; column.CanSelect = false; column.CanSort = false; });
            IVCTable.AddDecimal("ProjectManagerId", "ProjectManagerId", "")
                .Tee(column => { column.CanFilter = false; column.CanSelect = false; column.CanSort = false; });
            IVCTable.AddDecimal("StageId", "StageId", "")
                .Tee(column => { column.CanFilter = false; column.CanSelect = false; column.CanSort = false; });
            IVCTable.AddDate("Date", R.Date, "ProjectStagesRead");
            // The label is assembled from several localized words and pipe separators. For
            // example, if the strings are English, it reads like Project Number | Name | Stage
            // Name.
            IVCTable.AddString("ProjectNumberNameStageName", $"{R.Project} {R.Number} | {R.Name} | {R.Stage} {R.Name}", "ProjectStagesRead");
            // The status map is copied into a new Dictionary before the TRANSACTION entry is
            // added, so WellKnownConstants.InvoiceStatuses itself is left unchanged. The
            // collection initializer's Add throws ArgumentException if the constant already holds
            // that key.
            var invoiceStatus = new Dictionary<string, string>(WellKnownConstants.InvoiceStatuses) { { "TRANSACTION", R.Transactions } };
            IVCTable.AddFixedStringList("invoicestatus", "InvoiceStatus", $"{R.Invoice} {R.Status}", invoiceStatus, "");
            IVCTable.AddCurrency("transactioncost", $"{R.Total} {R.Actual} {R.Cost}", "");
            IVCTable.AddCurrency("invoiceValue", $"{R.Invoice} {R.Total}", "");
            // Same approach for transaction statuses: a copy gains key 100, labelled with
            // R.Invoices. A key 100 already present in the constant would make this line throw.
            var transactionStatus = new Dictionary<long, string>(WellKnownConstants.TransactionStatuses) { { 100, R.Invoices } };
            IVCTable.AddFixedList("transactionstatus", "transactionstatus", $"{R.Transaction} {R.Status}", transactionStatus, "");

            // Projects and Stages use the default join kind. Staff is LEFT OUTER and puts IsStaff
            // = 1 inside its ON condition, so rows whose project manager is missing or not staff
            // are kept with empty staff columns instead of being dropped.
            IVCTable.Joins.Add(new ReportJoin("Projects", "[InvoiceVsCost].ProjectId = [Projects].Id"));
            IVCTable.Joins.Add(new ReportJoin("Stages", "[InvoiceVsCost].StageId = [Stages].Id"));
            IVCTable.Joins.Add(new ReportJoin("Staff", "[InvoiceVsCost].ProjectManagerId = [Staff].Id AND [Staff].IsStaff = 1") { Join = "LEFT OUTER" });

            return IVCTable;
        }

        /// <summary>
        /// Describes Currencies and passes ForeignCurrencyRead both as the table default and to
        /// every column, including the ones added by AddCreatedUpdatedDateAndBy.
        /// </summary>
        ReportTable currenciesTable()
        {
            var currenciesTable = new ReportTable("Currencies", "Currencies")
            {
                Display = R.Currencies,
                ColumnPrefix = R.Currency,
                CanStartFrom = false,
                DefaultSecurity = "ForeignCurrencyRead"
            };
            currenciesTable.AddString("Code", R.Code, "ForeignCurrencyRead");
            currenciesTable.AddString("Description", R.Description, "ForeignCurrencyRead");
            currenciesTable.AddString("Symbol", R.Symbol, "ForeignCurrencyRead");
            currenciesTable.AddCreatedUpdatedDateAndBy("ForeignCurrencyRead");
            return currenciesTable;
        }

        /// <summary>
        /// Exposes two decimal columns, CPI and SPI, from a ProjectEVM alias over Projects; their
        /// labels are the literal column names rather than localized strings.
        /// </summary>
        ReportTable projectEVM()
        {
            var projectEVM_Table = new ReportTable("ProjectEVM", "Projects")
            {
                Display = R.ProjectEVM,
                ColumnPrefix = R.ProjectEVM,
                DefaultSecurity = "ProjectRead",
                CanStartFrom = false
            };
            projectEVM_Table.AddDecimal("CPI", "CPI", "");
            projectEVM_Table.AddDecimal("SPI", "SPI", "");
            return projectEVM_Table;
        }

        /// <summary>
        /// Describes the InvoiceContact alias over Contacts. Unlike Attention, its Filter carries
        /// no IsStaff condition. It adds the same salutation and security-level list columns and
        /// joins that the three tables below repeat.
        /// </summary>
        ReportTable invoiceContact()
        {
            var invoiceContactTable = new ReportTable("InvoiceContact", "Contacts")
            {
                Display = R.InvoiceContact,
                ColumnPrefix = R.InvoiceContact,
                Filter = "",
                DefaultSecurity = "ContactRead",
                CanStartFrom = false
            };
            invoiceContactTable.AddString("Name", R.Name, "");
            invoiceContactTable.AddString("StaffId", R.CardId, "");
            invoiceContactTable.AddList("Salutations.Name", "SalutationId", R.Title, "SELECT Id as [Id], Name as [Description] FROM Salutations WHERE OrganisationId = @1", "ContactRead");
            invoiceContactTable.AddString("FirstName", R.FirstName, "");
            invoiceContactTable.AddString("LastName", R.LastName, "");
            invoiceContactTable.AddString("Position", R.JobTitle, "");
            invoiceContactTable.AddString("TimezoneId", R.Timezone, "");
            // The security-level lookup uses the same organisation-scoped Id/Description query as
            // the salutation list. Both take their table names from the LEFT OUTER joins added at
            // the end of this method.
            invoiceContactTable.AddList("SecurityLevels.Name", "SecurityLevelId", R.SecurityLevel, "SELECT Id as [Id], Name as [Description] FROM SecurityLevels WHERE OrganisationId = @1", "ContactRead");
            invoiceContactTable.AddDate("DateEmployment", R.StartDate, "");
            invoiceContactTable.AddDate("DateTermination", R.EndDate, "");
            invoiceContactTable.AddString("Email", R.Email, "");
            invoiceContactTable.AddString("Email2", R.Email2, "");
            invoiceContactTable.AddString("Email3", R.Email3, "");
            invoiceContactTable.AddString("Email4", R.Email4, "");
            invoiceContactTable.AddString("Mobile", R.Mobile, "");
            invoiceContactTable.AddString("Phone", R.Phone, "");
            invoiceContactTable.AddString("Phone2", R.Phone2, "");
            invoiceContactTable.AddString("Phone3", R.Phone3, "");
            invoiceContactTable.AddString("Phone4", R.Phone4, "");
            invoiceContactTable.AddString("Phone5", R.Phone5, "");
            invoiceContactTable.AddString("Phone6", R.Phone6, "");
            invoiceContactTable.AddString("SkypeName", R.SkypeName, "");
            invoiceContactTable.AddString("Twitter", R.Twitter, "");
            invoiceContactTable.AddString("LinkedIn", R.LinkedIn, "");

            // Both joins are LEFT OUTER, so a contact without a salutation or security level keeps
            // its row. Their ON conditions name the table by the alias InvoiceContact given in the
            // constructor.
            invoiceContactTable.Joins.Add(new ReportJoin("Salutations", "[Salutations].Id = [InvoiceContact].SalutationId")
            {
                Join = "LEFT OUTER"
            });
            invoiceContactTable.Joins.Add(new ReportJoin("SecurityLevels", "[SecurityLevels].Id = [InvoiceContact].SecurityLevelId")
            {
                Join = "LEFT OUTER"
            });
            return invoiceContactTable;
        }

        /// <summary>
        /// Same column list as InvoiceContact under the alias InvoicePersonnel, with one extra join
        /// to ParentContact.
        /// </summary>
        ReportTable invoicePersonnel()
        {
            var invoicePersonnelTable = new ReportTable("InvoicePersonnel", "Contacts")
            {
                Display = R.InvoicePersonnel,
                ColumnPrefix = R.InvoicePersonnel,
                Filter = "",
                DefaultSecurity = "ContactRead",
                CanStartFrom = false
            };

            invoicePersonnelTable.AddString("Name", R.Name, "");
            invoicePersonnelTable.AddString("StaffId", R.CardId, "");
            invoicePersonnelTable.AddList("Salutations.Name", "SalutationId", R.Title, "SELECT Id as [Id], Name as [Description] FROM Salutations WHERE OrganisationId = @1", "ContactRead");
            invoicePersonnelTable.AddString("FirstName", R.FirstName, "");
            invoicePersonnelTable.AddString("LastName", R.LastName, "");
            invoicePersonnelTable.AddString("Position", R.JobTitle, "");
            invoicePersonnelTable.AddString("TimezoneId", R.Timezone, "");
            invoicePersonnelTable.AddList("SecurityLevels.Name", "SecurityLevelId", R.SecurityLevel, "SELECT Id as [Id], Name as [Description] FROM SecurityLevels WHERE OrganisationId = @1", "ContactRead");
            invoicePersonnelTable.AddDate("DateEmployment", R.StartDate, "");
            invoicePersonnelTable.AddDate("DateTermination", R.EndDate, "");
            invoicePersonnelTable.AddString("Email", R.Email, "");
            invoicePersonnelTable.AddString("Email2", R.Email2, "");
            invoicePersonnelTable.AddString("Email3", R.Email3, "");
            invoicePersonnelTable.AddString("Email4", R.Email4, "");
            invoicePersonnelTable.AddString("Mobile", R.Mobile, "");
            invoicePersonnelTable.AddString("Phone", R.Phone, "");
            invoicePersonnelTable.AddString("Phone2", R.Phone2, "");
            invoicePersonnelTable.AddString("Phone3", R.Phone3, "");
            invoicePersonnelTable.AddString("Phone4", R.Phone4, "");
            invoicePersonnelTable.AddString("Phone5", R.Phone5, "");
            invoicePersonnelTable.AddString("Phone6", R.Phone6, "");
            invoicePersonnelTable.AddString("SkypeName", R.SkypeName, "");
            invoicePersonnelTable.AddString("Twitter", R.Twitter, "");
            invoicePersonnelTable.AddString("LinkedIn", R.LinkedIn, "");

            invoicePersonnelTable.Joins.Add(new ReportJoin("Salutations", "[Salutations].Id = [InvoicePersonnel].SalutationId")
            {
                Join = "LEFT OUTER"
            });
            invoicePersonnelTable.Joins.Add(new ReportJoin("SecurityLevels", "[SecurityLevels].Id = [InvoicePersonnel].SecurityLevelId")
            {
                Join = "LEFT OUTER"
            });
            // ParentContact is LEFT OUTER and carries IsStaff = 0 in its ON condition. Parent
            // columns are filled only when the parent is a non-staff contact, and rows with no
            // such parent are kept rather than removed.
            invoicePersonnelTable.Joins.Add(new ReportJoin("ParentContact", "[InvoicePersonnel].ParentContactId = [ParentContact].Id AND [ParentContact].IsStaff = 0")
            {
                Join = "LEFT OUTER"
            });
            return invoicePersonnelTable;
        }

        /// <summary>
        /// Same column list and the same Salutations and SecurityLevels joins as InvoiceContact,
        /// under the alias CareOfContact, so the join strings name [CareOfContact].
        /// </summary>
        ReportTable careOfContactTable()
        {
            var careOfContactTable = new ReportTable("CareOfContact", "Contacts")
            {
                Display = R.CareOfContact,
                ColumnPrefix = R.CareOfContact,
                Filter = "",
                DefaultSecurity = "ContactRead",
                CanStartFrom = false
            };
            careOfContactTable.AddString("Name", R.Name, "");
            careOfContactTable.AddString("StaffId", R.CardId, "");
            careOfContactTable.AddList("Salutations.Name", "SalutationId", R.Title, "SELECT Id as [Id], Name as [Description] FROM Salutations WHERE OrganisationId = @1", "ContactRead");
            careOfContactTable.AddString("FirstName", R.FirstName, "");
            careOfContactTable.AddString("LastName", R.LastName, "");
            careOfContactTable.AddString("Position", R.JobTitle, "");
            careOfContactTable.AddString("TimezoneId", R.Timezone, "");
            careOfContactTable.AddList("SecurityLevels.Name", "SecurityLevelId", R.SecurityLevel, "SELECT Id as [Id], Name as [Description] FROM SecurityLevels WHERE OrganisationId = @1", "ContactRead");
            careOfContactTable.AddDate("DateEmployment", R.StartDate, "");
            careOfContactTable.AddDate("DateTermination", R.EndDate, "");
            careOfContactTable.AddString("Email", R.Email, "");
            careOfContactTable.AddString("Email2", R.Email2, "");
            careOfContactTable.AddString("Email3", R.Email3, "");
            careOfContactTable.AddString("Email4", R.Email4, "");
            careOfContactTable.AddString("Mobile", R.Mobile, "");
            careOfContactTable.AddString("Phone", R.Phone, "");
            careOfContactTable.AddString("Phone2", R.Phone2, "");
            careOfContactTable.AddString("Phone3", R.Phone3, "");
            careOfContactTable.AddString("Phone4", R.Phone4, "");
            careOfContactTable.AddString("Phone5", R.Phone5, "");
            careOfContactTable.AddString("Phone6", R.Phone6, "");
            careOfContactTable.AddString("SkypeName", R.SkypeName, "");
            careOfContactTable.AddString("Twitter", R.Twitter, "");
            careOfContactTable.AddString("LinkedIn", R.LinkedIn, "");

            careOfContactTable.Joins.Add(new ReportJoin("Salutations", "[Salutations].Id = [CareOfContact].SalutationId")
            {
                Join = "LEFT OUTER"
            });
            careOfContactTable.Joins.Add(new ReportJoin("SecurityLevels", "[SecurityLevels].Id = [CareOfContact].SecurityLevelId")
            {
                Join = "LEFT OUTER"
            });

            return careOfContactTable;
        }

        /// <summary>
        /// Mirrors InvoicePersonnel under the alias CareOfPersonnel, including the LEFT OUTER
        /// ParentContact join limited to non-staff parents.
        /// </summary>
        ReportTable careOfPersonnelTable()
        {
            var careOfPersonnelTable = new ReportTable("CareOfPersonnel", "Contacts")
            {
                Display = R.CareOfPersonnel,
                ColumnPrefix = R.CareOfPersonnel,
                Filter = "",
                DefaultSecurity = "ContactRead",
                CanStartFrom = false
            };

            careOfPersonnelTable.AddString("Name", R.Name, "");
            careOfPersonnelTable.AddString("StaffId", R.CardId, "");
            careOfPersonnelTable.AddList("Salutations.Name", "SalutationId", R.Title, "SELECT Id as [Id], Name as [Description] FROM Salutations WHERE OrganisationId = @1", "ContactRead");
            careOfPersonnelTable.AddString("FirstName", R.FirstName, "");
            careOfPersonnelTable.AddString("LastName", R.LastName, "");
            careOfPersonnelTable.AddString("Position", R.JobTitle, "");
            careOfPersonnelTable.AddString("TimezoneId", R.Timezone, "");
            careOfPersonnelTable.AddList("SecurityLevels.Name", "SecurityLevelId", R.SecurityLevel, "SELECT Id as [Id], Name as [Description] FROM SecurityLevels WHERE OrganisationId = @1", "ContactRead");
            careOfPersonnelTable.AddDate("DateEmployment", R.StartDate, "");
            careOfPersonnelTable.AddDate("DateTermination", R.EndDate, "");
            careOfPersonnelTable.AddString("Email", R.Email, "");
            careOfPersonnelTable.AddString("Email2", R.Email2, "");
            careOfPersonnelTable.AddString("Email3", R.Email3, "");
            careOfPersonnelTable.AddString("Email4", R.Email4, "");
            careOfPersonnelTable.AddString("Mobile", R.Mobile, "");
            careOfPersonnelTable.AddString("Phone", R.Phone, "");
            careOfPersonnelTable.AddString("Phone2", R.Phone2, "");
            careOfPersonnelTable.AddString("Phone3", R.Phone3, "");
            careOfPersonnelTable.AddString("Phone4", R.Phone4, "");
            careOfPersonnelTable.AddString("Phone5", R.Phone5, "");
            careOfPersonnelTable.AddString("Phone6", R.Phone6, "");
            careOfPersonnelTable.AddString("SkypeName", R.SkypeName, "");
            careOfPersonnelTable.AddString("Twitter", R.Twitter, "");
            careOfPersonnelTable.AddString("LinkedIn", R.LinkedIn, "");

            careOfPersonnelTable.Joins.Add(new ReportJoin("Salutations", "[Salutations].Id = [CareOfPersonnel].SalutationId")
            {
                Join = "LEFT OUTER"
            });
            careOfPersonnelTable.Joins.Add(new ReportJoin("SecurityLevels", "[SecurityLevels].Id = [CareOfPersonnel].SecurityLevelId")
            {
                Join = "LEFT OUTER"
            });
            careOfPersonnelTable.Joins.Add(new ReportJoin("ParentContact", "[CareOfPersonnel].ParentContactId = [ParentContact].Id AND [ParentContact].IsStaff = 0")
            {
                Join = "LEFT OUTER"
            });
            return careOfPersonnelTable;
        }

        /// <summary>
        /// Each wrapper passes customFieldsTable five values: a table name, the label used for both
        /// Display and ColumnPrefix, and a default security name. The other two are the parent type
        /// id that selects which custom field definitions apply, and the alias placed in front of
        /// every generated column and join name.
        /// </summary>
        ReportTable projectCustomFieldsTable()
        {
            return customFieldsTable("ProjectCustomFields", R.Project, "ProjectRead", 1, "Projects");
        }
        ReportTable stageCustomFieldsTable()
        {
            return customFieldsTable("StageCustomFields", R.Stage, "ProjectStages", 4, "Stages");
        }
        ReportTable contactCustomFieldsTable()
        {
            return customFieldsTable("ContactCustomFields", R.Contact, "ContactRead", 2, "Contacts");
        }
        ReportTable personnelCustomFieldsTable()
        {
            return customFieldsTable("PersonnelCustomFields", R.Personnel, "ContactRead", 3, "Personnel");
        }
        ReportTable staffCustomFieldsTable()
        {
            return customFieldsTable("StaffCustomFields", R.Staff, "CustomFieldStaffRead", 6, "Staff");
        }

        /// <summary>
        /// Builds a table whose columns come from the database at call time. Each custom field
        /// defined for the current organisation and the given parent type becomes one column, so
        /// the result changes as fields are added or removed. Display joins the label with the
        /// lower-cased CustomFields string; for example, Project and Custom fields give Project
        /// custom fields.
        /// </summary>
        ReportTable customFieldsTable(string tableName, string display, string security, int parentTypeId, string columnAlias)
        {
            var table = new ReportTable()
            {
                Name = tableName,
                Display = display + " " + R.CustomFields.ToLower(),
                ColumnPrefix = display,
                CanStartFrom = false,
                DefaultSecurity = security
            };
            // The query reads the instance's _db and organisationId and orders by Sort, then Name,
            // so fields with equal Sort still come out in a fixed order. ToList runs the query
            // once, and both passes below walk the same list. An organisation with no matching
            // fields gets a table with no columns and no joins.
            var customFields = _db.CustomFields.Where(c => c.OrganisationId == organisationId && c.ParentTypeId == parentTypeId).OrderBy(c => c.Sort).ThenBy(c => c.Name).ToList();
            customFields.ForEach(field =>
            {
                // Each field's column is named {columnAlias}Field_{Id}; alias Projects and field
                // Id 17 give ProjectsField_17. CustomFieldId records the field's Id on the column.
                // DataTypeId picks the column kind, and a value outside 1 to 6 adds no column.
                switch (field.DataTypeId)
                {
                    case 1:
                    case 2:
                    case 5:
                        table.AddString($"{columnAlias}Field_{field.Id}", field.Name, "")
                            .Tee(column => column.CustomFieldId = field.Id);
                        break;

                    case 4:
                        // DecimalPlaces 0 to 4 map to formats #0 through #0.0000. Any other value,
                        // such as 6 or a negative number, reaches the default branch and also gets
                        // #0.0000.
                        table.AddDecimal($"{columnAlias}Field_{field.Id}", field.Name, "")
                            .Tee(column => { column.CustomFieldId = field.Id; switch (field.DecimalPlaces) { case 0: column.Format = "#0"; break; case 1: column.Format = "#0.0"; break; case 2: column.Format = "#0.00"; break; case 3: column.Format = "#0.000"; break; case 4: column.Format = "#0.0000"; break; default: column.Format = "#0.0000"; break; } });
                        break;

                    case 6:
                        table.AddCurrency($"{columnAlias}Field_{field.Id}", field.Name, "")
                            .Tee(column => column.CustomFieldId = field.Id);
                        break;

                    case 3:
                        table.AddDate($"{columnAlias}Field_{field.Id}", field.Name, "")
                            .ForEach(column => column.CustomFieldId = field.Id);
                        break;
                }
            });
            // The second pass runs after every column has been added and adds a join only for
            // DataTypeId 1 and 5. Each join gets its own alias {columnAlias}CustomValues_{Id}. For
            // tableName ProjectCustomFields, alias Projects and field 17, the condition is
            // [ProjectsCustomValues_17].Id = [ProjectCustomFields].Id AND
            // [ProjectsCustomValues_17].CustomFieldId = 17.
            customFields.ForEach(field =>
            {
                switch (field.DataTypeId)
                {
                    case 1:
                        table.Joins.Add(new ReportJoin($"{columnAlias}CustomValues_{field.Id}", $"[{columnAlias}CustomValues_{field.Id}].Id = [{tableName}].Id AND [{columnAlias}CustomValues_{field.Id}].CustomFieldId = {field.Id}"));
                        break;

                    case 5:
                        table.Joins.Add(new ReportJoin($"{columnAlias}CustomValues_{field.Id}", $"[{columnAlias}CustomValues_{field.Id}].Id = [{tableName}].Id AND [{columnAlias}CustomValues_{field.Id}].CustomFieldId = {field.Id}"));
                        break;
                }
            });
            // Nothing is cached, so each call to this method queries the custom field definitions
            // again and builds a fresh table.
            return table;
        }
    }
}
