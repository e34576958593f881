/*
 * Builds the report table definitions that describe which tables a report can include, for staff
 * leave, resourcing, status changes, rate groups, contacts, staff offices, rates and costs, debtor
 * notes and parent invoices. Each method creates a new ReportTable, registers typed columns with
 * the Add helpers, attaches delegates to some columns that reshape raw row values or display text,
 * and lists the ReportJoin entries that link the table to others by SQL join conditions. The
 * methods share no state and each returns a fresh table. All thirteen set CanStartFrom to false,
 * and each sets DefaultSecurity to a permission name.
 */
using System;
using System.Data;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.L10n;

namespace Bralario.Data.Concrete
{    
    public partial class ReportsConfigurationRepository : IReportsConfigurationRepository
    {
        /// <summary>
        /// Defines the Leave table, with its status shown from a fixed constant list and its type
        /// taken from the stage it points at through StageId.
        /// </summary>
        ReportTable leavesTable()
        {
            var t = new ReportTable { Name = "Leave", Display = Strings.InternalPlanning, ColumnPrefix = Strings.Unavailable, CanStartFrom = false, DefaultSecurity = "StaffRead" };
            // The Type choices are only stages of projects whose Number is 'Internal', and @1 is
            // compared with Stages.OrganisationId, so the list holds one organisation's stages,
            // sorted by name.
            t.AddList("Stages.Name", "StageId", Strings.Type, "SELECT Stages.Id AS [Id], Stages.Name as [Description] FROM Stages INNER JOIN Projects ON (Projects.Id = Stages.ProjectId) WHERE Stages.OrganisationId = @1 AND Projects.Number = 'Internal' ORDER BY Stages.Name", "");
            t.AddDate("StartDate", Strings.StartDate, "");
            t.AddDate("EndDate", Strings.EndDate, "");
            t.AddString("Comment", Strings.Comment, "");
            t.AddFixedList("StatusId", "StatusId", Strings.Status, WellKnownConstants.LeaveRequestStatus.Statuses, "");

            // No Join type is set here, unlike the LEFT OUTER joins elsewhere, so this join uses
            // whatever default ReportJoin has.
            ReportJoin StagesJoin = new ReportJoin("Stages", "[Stages].Id = [Leave].StageId");
            t.Joins.Add(StagesJoin);
            return t;
        }

        /// <summary>
        /// The first constructor argument is the alias that the join conditions below refer to,
        /// [StageResourcingSummary].
        /// </summary>
        ReportTable stageResourcingSummaryTable()
        {
            var t = new ReportTable("StageResourcingSummary", "StageResourcingSummaries") { Display = Strings.ResourcingSummary, ColumnPrefix = Strings.StageResourcingSummary, CanStartFrom = false, DefaultSecurity = "ProjectForecasting" };
            t.AddPercent("PercentUtilisation", Strings.PercentUtilisation).Tee(c =>
            {
               // Raw values are read by the "alias.column" key and stored as fractions; DBNull
               // becomes 0 and any other value is parsed from its text and multiplied by 100, so
               // 0.35 is shown as 35.00.
               c.PrepareValue = delegate (DataRow row, Configuration configuration, ReportTable t1, ReportTableColumn tc)
                {
                    var value = row["StageResourcingSummary.PercentUtilisation"];
                    if (value is System.DBNull)
                        return 0;
                    return decimal.Parse(value.ToString()) * 100.00M;
                };
            });
            t.AddDecimal("AllocatedHours", Strings.AllocatedHours);


            // LEFT OUTER keeps summary rows that have no matching staff member; the Rates join
            // sets no Join type.
            t.Joins.Add(new ReportJoin("Staff", "[StageResourcingSummary].StaffId = [Staff].Id") { Join = "LEFT OUTER" });
            t.Joins.Add(new ReportJoin("Rates", "[Rates].Id = [StageResourcingSummary].RateId"));
            return t;
        }

        /// <summary>
        /// Defines stage status changes as a pair of from/to status columns, both mapped through
        /// ProjectStatusTypes, plus the date the change was created.
        /// </summary>
        ReportTable stageStatusChanges()
        {
            var t = new ReportTable { Name = "StageStatusChanges", Display = Strings.StageStatusChanges, ColumnPrefix = Strings.StageStatusChanges, CanStartFrom = false, DefaultSecurity = "DashboardPanelWinVsLoss" };
            t.AddFixedList("FromStatusTypeId", "FromStatusTypeId", Strings.StatusChangedFrom, WellKnownConstants.ProjectStatusTypes, "").Tee(column =>
            {
                // p is the raw cell value; if its text does not parse as an int, TryParse leaves
                // statusId at 0. An id found in the column's FixedList returns its label, and any
                // other id gives an empty string.
                column.PrepareDisplay = delegate (object p, DataRow row, ReportTable t1, ReportTableColumn c)
                {
                    int statusId = 0;
                    int.TryParse(p.ToString(), out statusId);
                    if (column.FixedList.ContainsKey(statusId))
                        return column.FixedList[statusId];
                    return "";
                };
                // EnumTableName matches the alias of the StatusChangeFrom join added below, which
                // ties this column to that join.
                column.IsEnum = true;
                column.EnumTableName = "StatusChangeFrom";
            });

            t.AddFixedList("ToStatusTypeId", "ToStatusTypeId", Strings.StatusChangedTo, WellKnownConstants.ProjectStatusTypes, "").Tee(column =>
            {
                column.PrepareDisplay = delegate (object p, DataRow row, ReportTable t1, ReportTableColumn c)
                {
                    int statusId = 0;
                    int.TryParse(p.ToString(), out statusId);
                    if (column.FixedList.ContainsKey(statusId))
                        return column.FixedList[statusId];
                    return "";
                };
                column.IsEnum = true;
                column.EnumTableName = "StatusChangeTo";
            });
            // The empty first argument matches the empty security strings passed to other Add
            // helpers in this file.
            t.AddCreatedDate("", Strings.StatusChangedDate);

            // Both joins pass true and the same ProjectStatusTypes constant used by the columns,
            // and their aliases match the EnumTableName values set above.
            t.Joins.Add(new ReportJoin("StatusChangeFrom", "[StageStatusChanges].FromStatusTypeId = [StatusChangeFrom].Id", true, WellKnownConstants.ProjectStatusTypes));
            t.Joins.Add(new ReportJoin("StatusChangeTo", "[StageStatusChanges].ToStatusTypeId = [StatusChangeTo].Id", true, WellKnownConstants.ProjectStatusTypes));
            return t;
        }

        /// <summary>
        /// Same layout as stageStatusChanges, but its display delegates also blank out status id 0.
        /// </summary>
        ReportTable projectStatusChanges()
        {
            var t = new ReportTable { Name = "ProjectStatusChanges", Display = Strings.ProjectStatusChanges, ColumnPrefix = Strings.ProjectStatusChanges, CanStartFrom = false, DefaultSecurity = "DashboardPanelWinVsLoss"};
            t.AddFixedList("FromStatusTypeId", "FromStatusTypeId", Strings.StatusChangedFrom, WellKnownConstants.ProjectStatusTypes, "").Tee(column =>
            {
                column.PrepareDisplay = delegate (object p, DataRow row, ReportTable t1, ReportTableColumn c)
                {
                    int statusId = 0;
                    int.TryParse(p.ToString(), out statusId);
                    // statusId > 0 means an unparsable value, which becomes 0, shows as blank even
                    // if FixedList has an entry for key 0; in stageStatusChanges such a value
                    // would show that entry.
                    if (column.FixedList.ContainsKey(statusId) && statusId > 0)
                        return column.FixedList[statusId];
                    return "";
                };
                column.IsEnum = true;
                column.EnumTableName = "StatusChangeFrom";
            });

            t.AddFixedList("ToStatusTypeId", "ToStatusTypeId", Strings.StatusChangedTo, WellKnownConstants.ProjectStatusTypes, "").Tee(column =>
            {
                column.PrepareDisplay = delegate (object p, DataRow row, ReportTable t1, ReportTableColumn c)
                {
                    int statusId = 0;
                    int.TryParse(p.ToString(), out statusId);
                    if (column.FixedList.ContainsKey(statusId) && statusId > 0)
                        return column.FixedList[statusId];
                    return "";
                };
                column.IsEnum = true;
                column.EnumTableName = "StatusChangeTo";
            });
            t.AddCreatedDate("", Strings.StatusChangedDate);

            // These aliases are the same as in stageStatusChanges, but they are scoped to this
            // table's own join list.
            t.Joins.Add(new ReportJoin("StatusChangeFrom", "[ProjectStatusChanges].FromStatusTypeId = [StatusChangeFrom].Id", true, WellKnownConstants.ProjectStatusTypes));
            t.Joins.Add(new ReportJoin("StatusChangeTo", "[ProjectStatusChanges].ToStatusTypeId = [StatusChangeTo].Id", true, WellKnownConstants.ProjectStatusTypes));
            return t;
        }

        /// <summary>
        /// Name is set to the same value passed as the first constructor argument.
        /// </summary>
        ReportTable rateGroup()
        {
            var t = new ReportTable("RateGroups", "RateGroups") { Name = "RateGroups", Display = Strings.RateGroup, ColumnPrefix = Strings.RateGroup, CanStartFrom = false, DefaultSecurity = "RatesRead"};
            t.AddString("Description", Strings.Name).Tee(c =>
            {
                // A null, empty or whitespace-only description is shown as Strings.Standard, so a
                // rate group without a name still shows a label instead of a blank cell.
                c.PrepareValue = delegate (System.Data.DataRow row, Configuration configuration, ReportTable t1, ReportTableColumn tc)
                {
                    var name = row.StringValue("RateGroups.Description");
                    return !string.IsNullOrWhiteSpace(name) ? name : Strings.Standard;
                };
            });
            return t;
    }

    /// <summary>
    /// Contacts under the PrimaryPersonnel alias; the columns match primaryContactTable, and only
    /// the ParentContact join differs.
    /// </summary>
    ReportTable primaryPersonnelTable()
        {
            var t = new ReportTable("PrimaryPersonnel", "Contacts") { Display = Strings.PrimaryPersonnel, ColumnPrefix = Strings.PrimaryPersonnel, Filter = "", DefaultSecurity = "ContactRead", CanStartFrom = false };
            t.AddString("Name", Strings.Name);
            t.AddString("StaffId", Strings.CardId);
            // Both list queries filter on OrganisationId = @1 and carry their own ContactRead
            // security, unlike most columns in this method, which set none.
            t.AddList("Salutations.Name", "SalutationId", Strings.Title, "SELECT Id as [Id], Name as [Description] FROM Salutations WHERE OrganisationId = @1", "ContactRead");
            t.AddString("FirstName", Strings.FirstName);
            t.AddString("LastName", Strings.LastName);
            t.AddString("Position", Strings.JobTitle);
            t.AddString("TimezoneId", Strings.Timezone);
            t.AddList("SecurityLevels.Name", "SecurityLevelId", Strings.SecurityLevel, "SELECT Id as [Id], Name as [Description] FROM SecurityLevels WHERE OrganisationId = @1", "ContactRead");
            t.AddDate("DateEmployment", Strings.StartDate);
            t.AddDate("DateTermination", Strings.EndDate);

            t.AddString("Email", Strings.Email);
            t.AddString("Email2", Strings.Email2);
            t.AddString("Email3", Strings.Email3);
            t.AddString("Email4", Strings.Email4);

            t.AddString("Mobile", Strings.Mobile);

            t.AddString("Phone", Strings.Phone);
            t.AddString("Phone2", Strings.Phone2);
            t.AddString("Phone3", Strings.Phone3);
            t.AddString("Phone4", Strings.Phone4);
            t.AddString("Phone5", Strings.Phone5);
            t.AddString("Phone6", Strings.Phone6);

            t.AddString("SkypeName", Strings.SkypeName);
            t.AddString("Twitter", Strings.Twitter);
            t.AddString("LinkedIn", Strings.LinkedIn);

            // All three joins are LEFT OUTER, so a contact with no salutation, security level or
            // parent still appears, with nulls in the joined columns.
            t.Joins.Add(new ReportJoin("Salutations", "[Salutations].Id = [PrimaryPersonnel].SalutationId"){Join = "LEFT OUTER"});
            t.Joins.Add(new ReportJoin("SecurityLevels", "[SecurityLevels].Id = [PrimaryPersonnel].SecurityLevelId"){Join = "LEFT OUTER"});
            // The extra IsStaff = 0 test means a parent is joined only when it is a non-staff
            // contact; otherwise ParentContact columns are null.
            t.Joins.Add(new ReportJoin("ParentContact", "[PrimaryPersonnel].ParentContactId = [ParentContact].Id AND [ParentContact].IsStaff = 0"){Join = "LEFT OUTER"});
            return t;
        }

       

        /// <summary>
        /// Same column set as primaryPersonnelTable over Contacts, aliased PrimaryContact, with no
        /// ParentContact join.
        /// </summary>
        ReportTable primaryContactTable()
        {
            var t = new ReportTable("PrimaryContact", "Contacts") { Display = Strings.PrimaryContact, ColumnPrefix = Strings.PrimaryContact, Filter = "", DefaultSecurity = "ContactRead", CanStartFrom = false };
            t.AddString("Name", Strings.Name);
            t.AddString("StaffId", Strings.CardId);
            t.AddList("Salutations.Name", "SalutationId", Strings.Title, "SELECT Id as [Id], Name as [Description] FROM Salutations WHERE OrganisationId = @1", "ContactRead");
            t.AddString("FirstName", Strings.FirstName);
            t.AddString("LastName", Strings.LastName);
            t.AddString("Position", Strings.JobTitle);
            t.AddString("TimezoneId", Strings.Timezone);
            t.AddList("SecurityLevels.Name", "SecurityLevelId", Strings.SecurityLevel, "SELECT Id as [Id], Name as [Description] FROM SecurityLevels WHERE OrganisationId = @1", "ContactRead");
            t.AddDate("DateEmployment", Strings.StartDate);
            t.AddDate("DateTermination", Strings.EndDate);

            t.AddString("Email", Strings.Email);
            t.AddString("Email2", Strings.Email2);
            t.AddString("Email3", Strings.Email3);
            t.AddString("Email4", Strings.Email4);

            t.AddString("Mobile", Strings.Mobile);

            t.AddString("Phone", Strings.Phone);
            t.AddString("Phone2", Strings.Phone2);
            t.AddString("Phone3", Strings.Phone3);
            t.AddString("Phone4", Strings.Phone4);
            t.AddString("Phone5", Strings.Phone5);
            t.AddString("Phone6", Strings.Phone6);

            t.AddString("SkypeName", Strings.SkypeName);
            t.AddString("Twitter", Strings.Twitter);
            t.AddString("LinkedIn", Strings.LinkedIn);

            t.Joins.Add(new ReportJoin("Salutations", "[Salutations].Id = [PrimaryContact].SalutationId"){Join = "LEFT OUTER"});
            t.Joins.Add(new ReportJoin("SecurityLevels", "[SecurityLevels].Id = [PrimaryContact].SecurityLevelId"){Join = "LEFT OUTER"});

            return t;
        }

        /// <summary>
        /// Both percentage columns scale stored fractions by 100 with the same DBNull-to-0 rule
        /// used in stageResourcingSummaryTable.
        /// </summary>
        ReportTable resourcingEstimatesTable()
        {
            var t = new ReportTable { Name = "ResourcingEstimates", Display = Strings.Resourcing, ColumnPrefix = Strings.ResourcingEstimates, CanStartFrom = false, DefaultSecurity = "ProjectForecasting" };
            t.AddPercent("Percent", Strings.Percent).Tee(c =>
            {
                c.PrepareValue = delegate (DataRow row, Configuration configuration, ReportTable t1, ReportTableColumn tc)
                {
                    // The key prefix "ResourcingEstimates." must match the table Name set above,
                    // or the indexer will not find the column.
                    var value = row["ResourcingEstimates.Percent"];
                    if (value is System.DBNull)
                        return 0;
                    return decimal.Parse(value.ToString()) * 100.00M;
                };

            });
            t.AddDecimal("Hours", Strings.hours);
            t.AddPercent("StaffPercent", Strings.StaffPercent).Tee(c =>
            {
                c.PrepareValue = delegate (DataRow row, Configuration configuration, ReportTable t1, ReportTableColumn tc)
                {
                    var value = row["ResourcingEstimates.StaffPercent"];
                    if (value is System.DBNull)
                        return 0;
                    return decimal.Parse(value.ToString()) * 100.00M;
                };
            });
            t.AddDecimal("StaffHoursPerDay", Strings.StaffHoursPerDay);
            t.AddDate("StartDate", Strings.StartDate);
            t.AddDate("EndDate", Strings.EndDate);

            // Only the Staff join is LEFT OUTER, so estimates with no staff member are kept;
            // Rates, Stages and Projects set no Join type.
            t.Joins.Add(new ReportJoin("Staff", "[ResourcingEstimates].StaffId = [Staff].Id") { Join = "LEFT OUTER" });
            t.Joins.Add(new ReportJoin("Rates", "[Rates].Id = [ResourcingEstimates].RateId"));
            t.Joins.Add(new ReportJoin("Stages", "[Stages].Id = [ResourcingEstimates].StageId"));
            t.Joins.Add(new ReportJoin("Projects", "[Projects].Id = [ResourcingEstimates].ProjectId"));
            return t;
        }

        /// <summary>
        /// Unlike the other tables here, no ColumnPrefix is set.
        /// </summary>
        ReportTable staffOfficesTable()
        {
            var t = new ReportTable { Name = "StaffOffices", Display = Strings.StaffOffice, DefaultSecurity = "StaffRead", CanStartFrom = false };
            // The office list is filtered to one organisation through @1, and the join below
            // resolves the same OfficeId for display.
            t.AddList("Offices.Name", "OfficeId", Strings.StaffOffice, "SELECT Id as [Id], Name as [Description] FROM Offices WHERE OrganisationId = @1", "");
            t.AddBoolean("IsDefault", Strings.IsPrimary, "");

            t.Joins.Add(new ReportJoin("Offices", "[Offices].Id = [StaffOffices].OfficeId"));
            return t;
        }

        /// <summary>
        /// Needs the StaffCanEditRates permission by default and adds created/updated date and user
        /// columns after the Rates join.
        /// </summary>
        ReportTable staffRatesTable()
        {
            var t = new ReportTable { Name = "StaffRates", Display = Strings.StaffRates, ColumnPrefix = Strings.StaffRate, DefaultSecurity = "StaffCanEditRates", CanStartFrom = false };
            t.AddList("Rates.Name", "RateId", Strings.Name, "SELECT Id as [Id], Name as [Description] FROM Rates WHERE OrganisationId = @1", "");
            t.AddBoolean("IsDefault", Strings.Primary, "");

            t.Joins.Add(new ReportJoin("Rates", "[Rates].Id = [StaffRates].RateId"));
            t.AddCreatedUpdatedDateAndBy("");
            return t;
        }

        /// <summary>
        /// Notes under the DebtorNotes alias; every column, including the audit columns, carries
        /// NoteRead security.
        /// </summary>
        ReportTable deborNotesTable()
        {
            var t = new ReportTable("DebtorNotes", "Notes") { Display = Strings.DebtorNotes, ColumnPrefix = Strings.DebtorNote, CanStartFrom = false, DefaultSecurity = "NoteRead" };
            t.AddString("Text", Strings.Text, "NoteRead");
            t.AddString("Subject", Strings.Subject, "NoteRead");
            t.AddCreatedUpdatedDateAndBy("NoteRead");
            return t;
        }

        ReportTable currentStaffCostTable()
        {
            // StaffCosts under the CurrentStaffCost alias, gated by StaffCanEditCosts.
            var t = new ReportTable("CurrentStaffCost", "StaffCosts") { Display = Strings.CurrentStaffCost, ColumnPrefix = Strings.CurrentStaffCost, DefaultSecurity = "StaffCanEditCosts", CanStartFrom = false };
            // The effective date is registered with AddDateAsInt rather than AddDate, unlike every
            // other date column in this file.
            t.AddDateAsInt("Start", Strings.EffectiveDate);
            t.AddFixedList("StaffTypeId", "StaffTypeId", Strings.Type, WellKnownConstants.StaffTypes, "");
            t.AddFixedList("CalculateBy", "CalculateBy", Strings.CalculateBy, WellKnownConstants.StaffCalculateBy, "");
            t.AddCurrency("AnnualPackage", Strings.AnnualPackage);
            t.AddCurrency("AnnualBase", Strings.AnnualSalary);
            t.AddCurrency("CostPerHour", Strings.CostPerHour);
            t.AddCurrency("AnnualExtras", Strings.Extras);
            t.AddCurrency("SuperTotal", Strings.SuperTotal);
            // SuperRate, Availability, OverheadAdjustment and Utilisation use AddPercent with no
            // PrepareValue delegate, so no ×100 scaling is applied to them in this method.
            t.AddPercent("SuperRate", Strings.Super);
            t.AddPercent("Availability", Strings.Availablilty);
            t.AddCurrency("Cost", Strings.Cost);
            t.AddPercent("OverheadAdjustment", Strings.OverheadAdjustment);
            t.AddPercent("Utilisation", Strings.TargetUtilisation);
            t.AddCreatedUpdatedDateAndBy("");
            return t;
        }

        /// <summary>
        /// Invoices under the ParentInvoice alias; the AgedDebtor column below reads its inputs
        /// through that alias.
        /// </summary>
        ReportTable parentInvoicesTable()
        {
            var t = new ReportTable("ParentInvoice", "Invoices") { Display = Strings.ParentInvoice, ColumnPrefix = Strings.ParentInvoice, DefaultSecurity = "InvoicesRead", CanStartFrom = false };
            t.AddString("InvoiceNumber", Strings.Number);
            t.AddString("Prefix", Strings.Prefix);
            t.AddDate("Date", Strings.Date);
            t.AddDate("From", Strings.From);
            t.AddDate("To", Strings.To);
            t.AddDate("DueDate", Strings.DueDate);
            t.AddString("ABN", Strings.ABN);
            t.AddString("Text", Strings.Text);

            // These fixed lists are keyed by string rather than by int, matching
            // AddFixedStringList.
            t.AddFixedStringList("InvoiceType", "InvoiceType", Strings.Type, Bralario.Infrastructure.WellKnownConstants.InvoiceTypes, "");
            t.AddFixedStringList("Status", "Status", Strings.Status, Bralario.Infrastructure.WellKnownConstants.InvoiceStatuses, "");
            t.AddBoolean("Paid", Strings.Paid);
            // Both list columns use InvoiceTermId; this one shows the term and the next shows its
            // description, and both are limited to one organisation through @1.
            t.AddList("InvoiceTerms.Term", "InvoiceTermId", Strings.Term, "SELECT Id as [Id], Term as [Description] FROM InvoiceTerms WHERE OrganisationId = @1", "");
            t.AddList("InvoiceTerms.Description", "InvoiceTermId", Strings.TermDescription, "SELECT Id as [Id], Description as [Description] FROM InvoiceTerms WHERE OrganisationId = @1", "");

            t.AddCurrency("AmountExTax", Strings.RevenueExTax);
            t.AddCurrency("AmountIncTax", Strings.RevenueIncTax);
            t.AddCurrency("AmountTax", Strings.RevenueTax);
            t.AddCurrency("CreditsExTax", Strings.CreditsExTax);
            t.AddCurrency("CreditsIncTax", Strings.CreditsIncTax);
            t.AddCurrency("CreditsTax", Strings.CreditsTax);
            t.AddCurrency("WriteOffExTax", Strings.WriteOffExTax);
            t.AddCurrency("WriteOffIncTax", Strings.WriteOffIncTax);
            t.AddCurrency("WriteOffTax", Strings.WriteOffTax);
            t.AddCurrency("TotalExTax", Strings.TotalExTax);
            t.AddCurrency("TotalIncTax", Strings.TotalIncTax);
            t.AddCurrency("TotalTax", Strings.TotalTax);
            t.AddCurrency("PaymentsIncTax", Strings.PaymentsIncTax);
            t.AddCurrency("OwingIncTax", Strings.OwingIncTax);
            t.AddString("AgedDebtor", Strings.AgedDebtor).Tee(r =>
            {
                // Names the three source columns the aged value is computed from, separated by
                // "|"; these must match the fields read in PrepareValue below.
                r.RequiredColumns = "Date|DueDate|Status";
                r.PrepareValue = delegate (DataRow row, Configuration configuration, ReportTable t1, ReportTableColumn c)
                {
                    // Date, due date and status are passed with 0 to GetAgedDebtorGroup, and only
                    // the Range of the returned group is shown.
                    var agedDebtor = configuration.GetAgedDebtorGroup(row.DateValue("ParentInvoice.Date"), row.DateValue("ParentInvoice.DueDate"), row.StringValue("ParentInvoice.Status"), 0);
                    return agedDebtor.Range;
                };
                // "NONE" is set as the filter type for this computed column, and its text is
                // centred.
                r.FilterType = "NONE";
                r.Alignment = "center";
            });

            // LEFT OUTER keeps invoices that have no payment term.
            t.Joins.Add(new ReportJoin("InvoiceTerms", "[ParentInvoice].InvoiceTermId = [InvoiceTerms].Id") { Join = "LEFT OUTER" });
            return t;
        }
    }
}
