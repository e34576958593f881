/*
 * Builds the report-schema definitions for invoice stages, contacts and a parent-contact view of
 * the contacts table. Each builder creates a ReportTable with a name, display text, column prefix
 * and default security. It then adds typed columns and registers SQL join clauses to related
 * tables, and returns the table. Lookup-list queries are scoped to one organisation through the @1
 * parameter. The ParentContact join in contactsTable refers to the [ParentContact] alias that
 * parentContact defines, so the two names must stay in step.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.L10n;
using System.Data.Entity;

namespace Bralario.Data.Concrete
{
    public partial class ReportsConfigurationRepository : IReportsConfigurationRepository
    {
        /// <summary>
        /// Describes invoice stages as a report source readable under InvoicesRead, with status,
        /// fee, office, tax, cost-centre and discipline columns plus many currency totals.
        /// </summary>
        private ReportTable invoiceStagesTable()
        {
            var table = new ReportTable()
            {
                Name = "InvoiceStages",
                Display = Strings.InvoiceStages,
                ColumnPrefix = Strings.InvoiceStage,
                DefaultSecurity = "InvoicesRead"
            };

            table.AddString("Name", Strings.Name);
            table.AddString("Phase", Strings.Phase);
            table.AddString("PhaseDescription", Strings.PhaseDescription);
            // The first argument is the column shown from the joined table and the second is the
            // stage's foreign key. The lookup query returns Id/Description pairs, and WHERE
            // OrganisationId = @1 limits the choices to the current organisation. This column
            // depends on the ProjectStatus join registered below.
            table.AddList("ProjectStatus.Name", "StatusId", Strings.Status, "SELECT Id as [Id], Name as [Description] FROM ProjectStatus WHERE OrganisationId = @1");
            // The status type comes from the fixed WellKnownConstants.ProjectStatusTypes list, so
            // no lookup query is needed, unlike the status name above.
            table.AddFixedList("ProjectStatus.StatusTypeId", "StatusTypeId", Strings.StatusType, WellKnownConstants.ProjectStatusTypes);
            

            table.AddFixedList("FeeTypeId", "FeeTypeId", Strings.FeeType, WellKnownConstants.FeeTypes);
            table.AddList("Offices.Name", "OfficeId", Strings.Office, "SELECT Id as [Id], Name as [Description] FROM Offices WHERE OrganisationId = @1");
            table.AddCurrency("AgreedFee", Strings.AgreedFee);
            table.AddPercent("Percent", Strings.Percent);
            table.AddCurrency("Cap", Strings.CapValue);
            // The nine columns from AmountExTax through TotalTax are each passed to Depreciate
            // through Tee. The invoice, credit, net, revenue, write-off and adjusted totals that
            // follow are not, so keep that split when adding columns here.
            table.AddCurrency("AmountExTax", Strings.RevenueExTax).Tee(c => c.Depreciate());
            table.AddCurrency("AmountIncTax", Strings.RevenueIncTax).Tee(c => c.Depreciate());
            table.AddCurrency("AmountTax", Strings.RevenueTax).Tee(c => c.Depreciate());
            table.AddCurrency("CreditsExTax", Strings.CreditsExTax).Tee(c => c.Depreciate());
            table.AddCurrency("CreditsIncTax", Strings.CreditsIncTax).Tee(c => c.Depreciate());            
            table.AddCurrency("CreditsTax", Strings.CreditsTax).Tee(c => c.Depreciate());            
            table.AddCurrency("TotalExTax", Strings.TotalExTax).Tee(c => c.Depreciate());
            table.AddCurrency("TotalIncTax", Strings.TotalIncTax).Tee(c => c.Depreciate());
            table.AddCurrency("TotalTax", Strings.TotalTax).Tee(c => c.Depreciate());
            table.AddCurrency("InvoiceTotalExTax", Strings.InvoiceTotalExTax);
            table.AddCurrency("InvoiceTotalIncTax", Strings.InvoiceTotalIncTax);
            table.AddCurrency("InvoiceTotalTax", Strings.InvoiceTotalTax);
            table.AddCurrency("CreditReturningFeeTotalExTax", Strings.CreditsReturningFeeTotalExTax);
            table.AddCurrency("CreditReturningFeeTotalIncTax", Strings.CreditsReturningFeeTotalIncTax);
            table.AddCurrency("CreditReturningFeeTotalTax", Strings.CreditsReturningFeeTotalTax);
            table.AddCurrency("NetInvoiceTotalExTax", Strings.NetInvoiceTotalExTax);
            table.AddCurrency("NetInvoiceTotalIncTax", Strings.NetInvoiceTotalIncTax);
            table.AddCurrency("NetInvoiceTotalTax", Strings.NetInvoiceTotalTax);
            table.AddCurrency("CreditTotalExTax", Strings.CreditsTotalExTax);
            table.AddCurrency("CreditTotalIncTax", Strings.CreditsTotalIncTax);
            table.AddCurrency("CreditTotalTax", Strings.CreditsTotalTax);
            table.AddCurrency("RevenueTotalExTax", Strings.RevenueTotalExTax);
            table.AddCurrency("RevenueTotalIncTax", Strings.RevenueTotalIncTax);
            table.AddCurrency("RevenueTotalTax", Strings.RevenueTotalTax);
            table.AddCurrency("InvoiceWriteOffExTax", Strings.WriteOffTotalExTax);
            table.AddCurrency("InvoiceWriteOffIncTax", Strings.WriteOffTotalIncTax);
            table.AddCurrency("InvoiceWriteOffTax", Strings.WriteOffTotalTax);
            table.AddCurrency("AdjustedAmountExTax", Strings.AdjustedTotalExTax);
            table.AddCurrency("AdjustedAmountIncTax", Strings.AdjustedTotalIncTax);
            table.AddCurrency("AdjustedAmountTax", Strings.AdjustedTotalTax);
            // Sort can be sorted on but cannot be filtered or selected, and it shows no total. The
            // "#0" format prints it as a whole number, so 3.0 displays as "3".
            table.AddDecimal("Sort", Strings.SortOrder).Tee(c => { c.CanFilter = false; c.CanSelect = false; c.CanSort = true; c.Format = "#0"; c.Totals = "NONE"; });

            // TaxRules, CostCentres and Disciplines each get two lists on the same foreign key.
            // One shows the Description or Name text and the other shows the Code, so a user can
            // pick either without a second join.
            table.AddList("TaxRules.Description", "TaxRuleId", Strings.TaxRule, "SELECT Id as [Id], Description as [Description] FROM TaxRules WHERE OrganisationId = @1");
            table.AddList("TaxRules.Code", "TaxRuleId", Strings.TaxRuleCode, "SELECT Id as [Id], Code as [Description] FROM TaxRules WHERE OrganisationId = @1");
            table.AddList("CostCentres.Name", "CostCentreId", Strings.CostCentre, "SELECT Id as [Id], Name as [Description] FROM CostCentres WHERE OrganisationId = @1");
            table.AddList("CostCentres.Code", "CostCentreId", Strings.CostCentreCode, "SELECT Id as [Id], Code as [Description] FROM CostCentres WHERE OrganisationId = @1");
            table.AddList("Disciplines.Name", "DisciplineId", Strings.Discipline, "SELECT Id as [Id], Name as [Description] FROM Disciplines WHERE OrganisationId = @1");
            table.AddList("Disciplines.Code", "DisciplineId", Strings.DisciplineCode, "SELECT Id as [Id], Code as [Description] FROM Disciplines WHERE OrganisationId = @1");

            // Each ReportJoin pairs a table name with its ON condition. Columns prefixed with that
            // table name, such as ProjectStatus.Name or Offices.Name above, need the matching join
            // here.
            table.Joins.Add(new ReportJoin("Invoices", "[InvoiceStages].InvoiceId = [Invoices].Id"));
            table.Joins.Add(new ReportJoin("ProjectStatus", "[ProjectStatus].Id = [InvoiceStages].StatusId"));
            // TaxRules is joined LEFT OUTER, so stages without a tax rule still appear, with empty
            // tax-rule columns.
            table.Joins.Add(new ReportJoin("TaxRules", "[InvoiceStages].TaxRuleId = [TaxRules].Id") { Join = "LEFT OUTER" });
            table.Joins.Add(new ReportJoin("CostCentres", "[InvoiceStages].CostCentreId = [CostCentres].Id"));
            table.Joins.Add(new ReportJoin("Disciplines", "[InvoiceStages].DisciplineId = [Disciplines].Id"));
            table.Joins.Add(new ReportJoin("Stages", "[InvoiceStages].StageId = [Stages].Id"));
            table.Joins.Add(new ReportJoin("Offices", "[Offices].Id = [InvoiceStages].OfficeId"));

            table.AddCreatedUpdatedDateAndBy();

            return table;
        }

        /// <summary>
        /// Gives a second view of the Contacts table under the alias ParentContact, exposing only
        /// name and card id. It is what the ParentContact join in contactsTable resolves against.
        /// </summary>
        private ReportTable parentContact()
        {
            // The filter keeps only non-staff contacts whose ContactTypeId is 20 or 21.
            // CanStartFrom is false, and security defaults to ContactRead.
            var table = new ReportTable("ParentContact", "Contacts")
            {
                Name = "ParentContact",
                Display = Strings.ParentContact,
                ColumnPrefix = Strings.ParentContact,
                Filter = "ParentContact.ContactTypeId in (20, 21) AND ParentContact.IsStaff = 0",
                CanStartFrom = false,
                DefaultSecurity = "ContactRead"
            };

            // Both columns pass ContactRead explicitly as their security, the same value as the
            // table default.
            table.AddString("Name", Strings.Name, "ContactRead");
            table.AddString("CardId", Strings.CardId, "ContactRead");

            return table;
        }

        /// <summary>
        /// Describes non-staff contacts as a report source, with identity, contact details, status,
        /// type and audit columns. It also registers joins to addresses, projects, invoices, bills,
        /// notes and related contacts.
        /// </summary>
        private ReportTable contactsTable()
        {
            var table = new ReportTable()
            {
                Name = "Contacts",
                Display = Strings.Contacts,
                ColumnPrefix = Strings.Contact,
                Filter = "Contacts.IsStaff = 0",
                DefaultSecurity = "ContactRead"
            };

            table.AddString("Name", Strings.Name);
            table.AddString("CardId", Strings.CardId);
            // Unlike the invoice-stage lookups, this query sorts choices by Description and passes
            // ContactRead explicitly. Salutations is joined LEFT OUTER below, so contacts without
            // a title are still listed.
            table.AddList("Salutations.Name", "SalutationId", Strings.Title, "SELECT Id as [Id], Name as [Description] FROM Salutations WHERE OrganisationId = @1 ORDER BY [Description]", "ContactRead");
            table.AddString("FirstName", Strings.FirstName);
            table.AddString("LastName", Strings.LastName);
            table.AddString("Position", Strings.JobTitle);
            table.AddString("TimezoneId", Strings.Timezone);
            table.AddString("ABN", Strings.ABN);
            table.AddString("ACN", Strings.ACN);
            table.AddString("Email", Strings.Email);
            table.AddString("Email2", Strings.Email2);
            table.AddString("Email3", Strings.Email3);
            table.AddString("Email4", Strings.Email4);
            table.AddString("Website", Strings.Website);
            table.AddString("Mobile", Strings.Mobile);
            table.AddString("Phone", Strings.Phone);
            table.AddString("Phone2", Strings.Phone2);
            table.AddString("Phone3", Strings.Phone3);
            table.AddString("Phone4", Strings.Phone4);
            table.AddString("Phone5", Strings.Phone5);
            table.AddString("Phone6", Strings.Phone6);
            table.AddString("SkypeName", Strings.SkypeName);
            table.AddString("Twitter", Strings.Twitter);
            table.AddString("LinkedIn", Strings.LinkedIn);
            table.AddList("ContactStatus.Name", "ContactStatusId", Strings.Status, "SELECT Id as [Id], Name as [Description] FROM ContactStatus WHERE OrganisationId = @1 ORDER BY [Description]", "ContactRead");
            // ContactTypeId shows names from the fixed WellKnownConstants.ContactTypes list, the
            // same kind of type the ParentContact and Personnel filters test by number.
            table.AddFixedList("ContactTypeId", "ContactTypeId", Strings.ContactType, WellKnownConstants.ContactTypes);
            table.AddString("EmailDomain", Strings.EmailDomain);            
            table.AddCreatedUpdatedDateAndBy();

            // ContactCustomFields shares the contact's primary key, one custom-field row per
            // contact Id.
            table.Joins.Add(new ReportJoin("ContactCustomFields", "[ContactCustomFields].Id = [Contacts].Id"));
            // ContactRoles is joined LEFT OUTER, so contacts with no roles are kept.
            table.Joins.Add(new ReportJoin("ContactRoles", "[ContactRoles].ContactId = [Contacts].Id") { Join = "LEFT OUTER" });
            // Each address alias reaches StreetAddress, PostalAddress, BillingAddress or
            // OtherAddress through a PreJoin to the ContactAddresses link table aliased [j]. The
            // PreJoin filters [j] by its own ContactAddressTypeId (10, 30, 20 or 40), and the ON
            // condition then follows [j].AddressId.
            table.Joins.Add(new ReportJoin("StreetAddress", "[j].AddressId = [StreetAddress].Id") { PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [Contacts].Id = [j].ContactId AND [j].ContactAddressTypeId = 10" });
            table.Joins.Add(new ReportJoin("PostalAddress", "[j].AddressId = [PostalAddress].Id") { PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [Contacts].Id = [j].ContactId AND [j].ContactAddressTypeId = 30" });
            table.Joins.Add(new ReportJoin("BillingAddress", "[j].AddressId = [BillingAddress].Id") { PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [Contacts].Id = [j].ContactId AND [j].ContactAddressTypeId = 20" });
            table.Joins.Add(new ReportJoin("OtherAddress", "[j].AddressId = [OtherAddress].Id") { PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [Contacts].Id = [j].ContactId AND [j].ContactAddressTypeId = 40" });
            table.Joins.Add(new ReportJoin("ProjectContacts", "[ProjectContacts].ContactId = [Contacts].Id"));
            table.Joins.Add(new ReportJoin("ContactStatus", "[ContactStatus].Id = [Contacts].ContactStatusId"));
            table.Joins.Add(new ReportJoin("Invoices", "[Invoices].ContactId = [Contacts].Id"));
            table.Joins.Add(new ReportJoin("Bills", "[Bills].ContactId = [Contacts].Id"));
            table.Joins.Add(new ReportJoin("Salutations", "[Salutations].Id = [Contacts].SalutationId") { Join = "LEFT OUTER" });
            // Personnel, ParentContact and AccountManager all compare [Contacts] with other
            // Contacts rows under their own aliases. Personnel joins contacts whose
            // ParentContactId points back to this contact, limited to non-staff rows with
            // ContactTypeId 31.
            table.Joins.Add(new ReportJoin("Personnel", "[Contacts].Id = [Personnel].ParentContactId AND [Personnel].IsStaff = 0 AND [Personnel].ContactTypeId = 31"));
            // ParentContact is LEFT OUTER, so contacts with no parent remain. Its condition
            // repeats the non-staff test alongside the parentContact table filter.
            table.Joins.Add(new ReportJoin("ParentContact", "[Contacts].ParentContactId = [ParentContact].Id AND [ParentContact].IsStaff = 0") { Join = "LEFT OUTER" });
            // AccountManager matches staff rows only (IsStaff = 1), and is LEFT OUTER so contacts
            // without a manager are kept.
            table.Joins.Add(new ReportJoin("AccountManager", "[Contacts].AccountManagerId = [AccountManager].Id AND [AccountManager].IsStaff = 1") { Join = "LEFT OUTER" });
            // Notes are reached through the NoteLinks link table, aliased [j] in the PreJoin,
            // which matches on ContactId before following NoteId.
            table.Joins.Add(new ReportJoin("Notes", "[j].NoteId = [Notes].Id") { PreJoin = "INNER JOIN [NoteLinks] as [j] ON [Contacts].Id = [j].ContactId" });

            return table;
        }
    }
}
