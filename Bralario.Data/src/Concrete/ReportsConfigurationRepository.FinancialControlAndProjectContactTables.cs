/*
 * Defines two report tables for the reports configuration, one for financial controls and one for
 * project contacts. Each method creates a ReportTable with a name, localized display text, column
 * prefix and default security key, adds typed columns and returns it, while the project contacts
 * table also carries a row filter and joins to related tables.
 */
using Bralario.Data.Abstract;
using Bralario.Models;
using L10nStrings = Bralario.L10n.Strings;

namespace Bralario.Data.Concrete
{
    public partial class ReportsConfigurationRepository : IReportsConfigurationRepository
    {
        private ReportTable financialControlTable()
        {
            ReportTable controlTable = new ReportTable
                {
                    Name = "FinancialControls",
                    Display = L10nStrings.FinancialControls,
                    ColumnPrefix = L10nStrings.FinancialControls,
                    DefaultSecurity = "FinancialControls"
                };

            // The effective date, overhead and target margin columns all use the
            // "FinancialControls" security key, which matches the table default.
            controlTable.AddDateAsInt("Start", L10nStrings.EffectiveDate, "FinancialControls");
            controlTable.AddCurrency("OverheadFactor", L10nStrings.OverheadFactor, "FinancialControls");
            controlTable.AddPercent("TargetProfit", L10nStrings.TargetMargin, "FinancialControls");
            controlTable.AddCreatedDate("FinancialControls", "");

            return controlTable;
        }

        private ReportTable projectContactsTable()
        {
            // The filter keeps only project contact rows whose StageId is null.
            ReportTable contactsTable = new ReportTable
                {
                    Name = "ProjectContacts",
                    Display = L10nStrings.ProjectContacts,
                    ColumnPrefix = L10nStrings.ProjectContact,
                    Filter = "ProjectContacts.StageId IS NULL",
                    DefaultSecurity = "ProjectContactRead"
                };

            contactsTable.AddBoolean("IsPrimary", L10nStrings.IsPrimary, "");
            contactsTable.AddBoolean("IsInvoice", L10nStrings.IsInvoice, "");
            contactsTable.AddBoolean("IsCareOf", L10nStrings.IsCareOf, "");
            // The role column shows Roles.Name but is keyed on ContactRoleId, and its choice list
            // comes from Roles for one organisation, sorted by name.
            contactsTable.AddList("Roles.Name", "ContactRoleId", L10nStrings.Role, "SELECT Id as [Id], Name as [Description] FROM Roles WHERE OrganisationId = @1 ORDER BY [Description]", "ProjectContactRead");

            // Only the Projects join has no explicit LEFT OUTER, while the others keep contact
            // rows that lack a match.
            contactsTable.Joins.Add(new ReportJoin("Projects", "[ProjectContacts].ProjectId = [Projects].Id"));
            contactsTable.Joins.Add(new ReportJoin("Contacts", "[ProjectContacts].ContactId = [Contacts].Id") { Join = "LEFT OUTER" });
            contactsTable.Joins.Add(new ReportJoin("Personnel", "[ProjectContacts].PersonnelContactId = [Personnel].Id") { Join = "LEFT OUTER" });
            // Staff matches only contacts flagged IsStaff = 1, so for other contacts the Staff
            // columns are null.
            contactsTable.Joins.Add(new ReportJoin("Staff", "[ProjectContacts].ContactId = [Staff].Id AND [Staff].IsStaff = 1") { Join = "LEFT OUTER" });
            // This join supplies Roles.Name for the role list column added above.
            contactsTable.Joins.Add(new ReportJoin("Roles", "[Roles].Id = [ProjectContacts].ContactRoleId") { Join = "LEFT OUTER" });

            return contactsTable;
        }
    }
}
