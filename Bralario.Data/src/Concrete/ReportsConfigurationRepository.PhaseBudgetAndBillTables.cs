/*
 * Builds report-table definitions for phases, reports-to staff, project managers, budget actuals,
 * bills, task staff and staff project numbers, plus helpers for month-based forecast figures. Each
 * builder creates a ReportTable, adds typed columns with a localized label and a security key,
 * optionally adjusts column flags through Tee, registers joins to related tables and returns the
 * table. The forecast helpers work together: GetDateAfterMonths anchors every month offset on the
 * first day of the user's current month, GetStageLikelyhood loads one success factor per stage in
 * a single query, and GetForecastValue applies that factor to a row's amount only when the row's
 * date falls in the target month.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using Strings = Bralario.L10n.Strings;

namespace Bralario.Data.Concrete {

  public partial class ReportsConfigurationRepository : IReportsConfigurationRepository {
    /// <summary>
    /// Most columns here are performance figures gated by the "ProjectPerformance" security key,
    /// while the descriptive columns pass an empty key.
    /// </summary>
    private ReportTable phasesTable () {
      var table = new ReportTable {
        Name = "Phases",
        ColumnPrefix = Strings.Phase,
        DefaultSecurity = "ProjectStages",
        Display = Strings.Phases,
        CanStartFrom = false
      };
      table.AddString ("Name", Strings.Name, "");
      table.AddString ("Note", Strings.Note, "");
      // The lookup query supplies Id/Description pairs for the office list and is scoped by the @1
      // organisation parameter; the displayed value "Offices.Name" relies on the Offices join
      // added at the end of this method.
      table.AddList ("Offices.Name", "OfficeId", Strings.Office, "SELECT Id as [Id], Name as [Description] FROM Offices WHERE OrganisationId = @1", "");
      // The inverted template flag is defined with CanSelect turned off, so it exists on the table
      // but is not offered as a selectable column.
      table.AddInvertedBoolean ("IsTemplate", Strings.IsProjectTemplate, "")
        .Tee (column => {
          column.CanSelect = false;
        });
      table.AddCurrency ("BudgetAtCompletion", Strings.BudgetAtCompletion, "ProjectPerformance");
      table.AddCurrency ("ActualCost", Strings.ActualCharge, "ProjectPerformance");
      table.AddPercent ("ActualCostPercentage", Strings.ActualChargePercentage, "ProjectPerformance");
      table.AddCurrency ("EstimatedValue", Strings.EstimatedValue, "ProjectPerformance");
      table.AddPercent ("EstimatedValuePercentage", Strings.EstimatedValuePercentage, "ProjectPerformance");
      table.AddCurrency ("PlannedValue", Strings.PlannedValue, "ProjectPerformance");
      table.AddPercent ("PlannedValuePercentage", Strings.PlannedValuePercentage, "ProjectPerformance");
      // CPI and SPI are ratios, so Totals is set to NONE; adding ratios across rows would not give
      // a meaningful figure.
      table.AddDecimal ("CPI", Strings.ChargePerformanceIndex, "ProjectPerformance")
        .Tee (c => {
          c.Totals = "NONE";
        });
      table.AddDecimal ("SPI", Strings.SchedulePerformanceIndex, "ProjectPerformance")
        .Tee (c => {
          c.Totals = "NONE";
        });
      table.AddCurrency ("CostVariance", Strings.ChargeVariance, "ProjectPerformance");
      table.AddPercent ("CostVariancePercentage", Strings.ChargeVariancePercentage, "ProjectPerformance");
      table.AddCurrency ("ScheduleVariance", Strings.ScheduleVariance, "ProjectPerformance");
      table.AddPercent ("ScheduleVariancePercentage", Strings.ScheduleVariancePercentage, "ProjectPerformance");
      table.AddCurrency ("EstimatedCostAtCompletion", Strings.EstimatedChargeAtCompletion, "ProjectPerformance");
      table.AddCurrency ("EstimatedCostToComplete", Strings.EstimatedChargeToComplete, "ProjectPerformance");
      table.AddPercent ("InvoicedValuePercentage", Strings.InvoicedValuePercentage, "ProjectPerformance");
      table.AddCurrency ("CostRecovery", Strings.ChargeRecovery, "ProjectPerformance");
      table.AddPercent ("CostRecoveryPercentage", Strings.ChargeRecoveryPercentage, "ProjectPerformance");
      // Durations are whole-number values: the "#0" format shows them without decimals, filtering
      // and sorting are enabled explicitly, and totals are suppressed. The same settings are
      // repeated for every duration and schedule column below.
      table.AddDecimal ("PlannedDuration", Strings.PlannedDuration, "ProjectPerformance")
        .Tee (c => {
          c.CanFilter = true;
          c.CanSort = true;
          c.Format = "#0";
          c.Totals = "NONE";
        });
      table.AddDecimal ("EstimatedDuration", Strings.EstimatedDuration, "ProjectPerformance")
        .Tee (c => {
          c.CanFilter = true;
          c.CanSort = true;
          c.Format = "#0";
          c.Totals = "NONE";
        });
      table.AddDate ("EstimatedCompletionDate", Strings.EstimatedCompletionDate, "ProjectPerformance");
      table.AddDecimal ("EstimatedDurationVariance", Strings.EstimatedDurationVariance, "ProjectPerformance")
        .Tee (c => {
          c.CanFilter = true;
          c.CanSort = true;
          c.Format = "#0";
          c.Totals = "NONE";
        });
      table.AddDecimal ("EarnedSchedule", Strings.EarnedSchedule, "ProjectPerformance")
        .Tee (c => {
          c.CanFilter = true;
          c.CanSort = true;
          c.Format = "#0";
          c.Totals = "NONE";
        });
      table.AddDecimal ("ActualTime", Strings.ActualTime, "ProjectPerformance")
        .Tee (c => {
          c.CanFilter = true;
          c.CanSort = true;
          c.Format = "#0";
          c.Totals = "NONE";
        });
      table.AddPercent ("ActualTimePercentage", Strings.ActualTimePercentage, "ProjectPerformance");
      table.AddDecimal ("EarnedScheduleVariance", Strings.EarnedScheduleVariance, "ProjectPerformance")
        .Tee (c => {
          c.CanFilter = true;
          c.CanSort = true;
          c.Format = "#0";
          c.Totals = "NONE";
        });
      table.AddPercent ("EarnedScheduledVariancePercentage", Strings.EarnedScheduledVariancePercentage, "ProjectPerformance");
      // This join sets no Join override, unlike the LEFT OUTER joins elsewhere, so it uses
      // ReportJoin's default join type.
      table.Joins.Add (new ReportJoin ("Offices", "[Offices].Id = [Phases].OfficeId"));
      return table;
    }

    /// <summary>
    /// Defines a second view of the Contacts table under the alias ReportsTo, limited by its Filter
    /// and guarded by the "StaffRead" security key by default.
    /// </summary>
    private ReportTable reportsToTable () {
      var table = new ReportTable ("ReportsTo", "Contacts") {
        Display = Strings.ReportsTo,
        ColumnPrefix = Strings.ReportsTo,
        Filter = "Staff.IsStaff = 1",
        CanStartFrom = false,
        DefaultSecurity = "StaffRead"
      };
      // Totals is turned off for the name column; AddString returns the column, so the property
      // can be set inline instead of through Tee.
      table.AddString ("Name", Strings.Name, "StaffRead").Totals = "NONE";
      table.AddString ("Email", Strings.Email, "StaffRead");
      table.AddString ("StaffId", Strings.CardId, "");
      table.AddList ("Salutations.Name", "SalutationId", Strings.Title, "SELECT Id as [Id], Name as [Description] FROM Salutations WHERE OrganisationId = @1", "ContactRead");
      table.AddString ("FirstName", Strings.FirstName, "");
      table.AddString ("LastName", Strings.LastName, "");
      table.AddString ("Position", Strings.JobTitle, "");
      table.AddString ("TimezoneId", Strings.Timezone, "");
      table.AddList ("SecurityLevels.Name", "SecurityLevelId", Strings.SecurityLevel, "SELECT Id as [Id], Name as [Description] FROM SecurityLevels WHERE OrganisationId = @1", "ContactRead");
      table.AddDate ("DateEmployment", Strings.StartDate, "");
      table.AddDate ("DateTermination", Strings.EndDate, "");
      // LEFT OUTER joins keep people who have no salutation or security level; their Title and
      // SecurityLevel columns come back null instead of the row being dropped.
      table.Joins.Add (new ReportJoin ("Salutations", "[Salutations].Id = [ReportsTo].SalutationId") { Join = "LEFT OUTER" });
      table.Joins.Add (new ReportJoin ("SecurityLevels", "[SecurityLevels].Id = [ReportsTo].SecurityLevelId") { Join = "LEFT OUTER" });
      return table;
    }

    /// <summary>
    /// Another alias over Contacts, named ProjectManager and restricted to rows with IsStaff = 1,
    /// exposing the wider set of contact fields (emails, phones, social handles) alongside the
    /// staff details.
    /// </summary>
    private ReportTable projectManagerTable () {
      var table = new ReportTable ("ProjectManager", "Contacts") {
        Display = Strings.ProjectManager,
        ColumnPrefix = Strings.ProjectManager,
        Filter = "ProjectManager.IsStaff = 1",
        DefaultSecurity = "StaffRead",
        CanStartFrom = false
      };
      table.AddString ("Name", Strings.Name, "");
      table.AddString ("StaffId", Strings.CardId, "");
      table.AddList ("Salutations.Name", "SalutationId", Strings.Title, "SELECT Id as [Id], Name as [Description] FROM Salutations WHERE OrganisationId = @1", "ContactRead");
      table.AddString ("FirstName", Strings.FirstName, "");
      table.AddString ("LastName", Strings.LastName, "");
      table.AddString ("Position", Strings.JobTitle, "");
      table.AddString ("TimezoneId", Strings.Timezone, "");
      table.AddList ("SecurityLevels.Name", "SecurityLevelId", Strings.SecurityLevel, "SELECT Id as [Id], Name as [Description] FROM SecurityLevels WHERE OrganisationId = @1", "ContactRead");
      table.AddDate ("DateEmployment", Strings.StartDate, "");
      table.AddDate ("DateTermination", Strings.EndDate, "");
      table.AddString ("Email", Strings.Email, "");
      table.AddString ("Email2", Strings.Email2, "");
      table.AddString ("Email3", Strings.Email3, "");
      table.AddString ("Email4", Strings.Email4, "");
      table.AddString ("Mobile", Strings.Mobile, "");
      table.AddString ("Phone", Strings.Phone, "");
      table.AddString ("Phone2", Strings.Phone2, "");
      table.AddString ("Phone3", Strings.Phone3, "");
      table.AddString ("Phone4", Strings.Phone4, "");
      table.AddString ("Phone5", Strings.Phone5, "");
      table.AddString ("Phone6", Strings.Phone6, "");
      table.AddString ("SkypeName", Strings.SkypeName, "");
      table.AddString ("Twitter", Strings.Twitter, "");
      table.AddString ("LinkedIn", Strings.LinkedIn, "");
      // Each address alias is reached in two steps: the PreJoin links the manager to a
      // ContactAddresses row with a specific ContactAddressTypeId (20, 10, 30 or 40 here), then
      // the join condition connects that link row to the address record.
      table.Joins.Add (new ReportJoin ("WorkAddress", "[j].AddressId = [WorkAddress].Id") { PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [ProjectManager].Id = [j].ContactId AND [j].ContactAddressTypeId = 20" });
      table.Joins.Add (new ReportJoin ("HomeAddress", "[j].AddressId = [HomeAddress].Id") { PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [ProjectManager].Id = [j].ContactId AND [j].ContactAddressTypeId = 10" });
      table.Joins.Add (new ReportJoin ("PostalAddress", "[j].AddressId = [PostalAddress].Id") { PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [ProjectManager].Id = [j].ContactId AND [j].ContactAddressTypeId = 30" });
      table.Joins.Add (new ReportJoin ("OtherAddress", "[j].AddressId = [OtherAddress].Id") { PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [ProjectManager].Id = [j].ContactId AND [j].ContactAddressTypeId = 40" });
      table.Joins.Add (new ReportJoin ("Salutations", "[Salutations].Id = [ProjectManager].SalutationId") { Join = "LEFT OUTER" });
      table.Joins.Add (new ReportJoin ("SecurityLevels", "[SecurityLevels].Id = [ProjectManager].SecurityLevelId") { Join = "LEFT OUTER" });
      return table;
    }

    /// <summary>
    /// ColumnPrefix is empty, so these column labels are built entirely from concatenated localized
    /// words, for example Strings.Budget + " " + Strings.Units for the budget units column.
    /// </summary>
    private ReportTable budgetActualsTable () {
      var table = new ReportTable {
        Name = "BudgetActuals",
        Display = Strings.BudgetActuals,
        ColumnPrefix = "",
        DefaultSecurity = "ProjectBudgets"
      };
      table.AddDecimal ("BudgetUnits", Strings.Budget + " " + Strings.Units, "");
      table.AddCurrency ("BudgetTotal", Strings.Budget + " " + Strings.Total, "");
      // The status list takes its values from the fixed TransactionStatuses set instead of a
      // lookup query.
      table.AddFixedList ("StatusId", "StatusId", Strings.Actual + " " + Strings.Status, WellKnownConstants.TransactionStatuses, "");
      // The actual and variance figures are gated by "ProjectSummaryFinancials", while the budget
      // figures above carry no extra key.
      table.AddDecimal ("ActualUnits", Strings.Actual + " " + Strings.Units, "ProjectSummaryFinancials");
      table.AddCurrency ("ActualTotal", Strings.Actual + " " + Strings.Total, "ProjectSummaryFinancials");
      table.AddDecimal ("UnitVariance", Strings.Variance + " " + Strings.Units, "ProjectSummaryFinancials");
      table.AddCurrency ("TotalVariance", Strings.Variance + " " + Strings.Total, "ProjectSummaryFinancials");
      // The StageId, TaskId, StaffId and RateId columns have filtering, selection and sorting
      // turned off; they match the keys used by the joins below but are not offered as report
      // columns.
      table.AddDecimal ("StageId", "StageId", "")
        .Tee (column => {
          column.CanFilter = false;
          column.CanSelect = false;
          column.CanSort = false;
        });
      table.AddDecimal ("TaskId", "TaskId", "")
        .Tee (column => {
          column.CanFilter = false;
          column.CanSelect = false;
          column.CanSort = false;
        });
      table.AddDecimal ("StaffId", "StaffId", "")
        .Tee (column => {
          column.CanFilter = false;
          column.CanSelect = false;
          column.CanSort = false;
        });
      table.AddDecimal ("RateId", "RateId", "")
        .Tee (column => {
          column.CanFilter = false;
          column.CanSelect = false;
          column.CanSort = false;
        });
      // Projects, Phases and Stages use the default join, while Rates, Tasks and Staff are LEFT
      // OUTER, so budget rows without a rate, task or staff member still appear, with those
      // columns null.
      table.Joins.Add (new ReportJoin ("Projects", "[BudgetActuals].ProjectId = [Projects].Id"));
      table.Joins.Add (new ReportJoin ("Phases", "[BudgetActuals].PhaseId = [Phases].Id"));
      table.Joins.Add (new ReportJoin ("Stages", "[BudgetActuals].StageId = [Stages].Id"));
      table.Joins.Add (new ReportJoin ("Rates", "[BudgetActuals].RateId = [Rates].Id") { Join = "LEFT OUTER" });
      table.Joins.Add (new ReportJoin ("Tasks", "[BudgetActuals].TaskId = [Tasks].Id") { Join = "LEFT OUTER" });
      // The IsStaff = 1 test sits inside the ON clause of an outer join, so a row pointing at a
      // non-staff contact keeps its budget figures and only loses the Staff columns.
      table.Joins.Add (new ReportJoin ("Staff", "[BudgetActuals].StaffId = [Staff].Id AND [Staff].IsStaff = 1") { Join = "LEFT OUTER" });
      return table;
    }

    /// <summary>
    /// Bills has no CanStartFrom = false, unlike most other tables in this file, and uses
    /// "BillRead" as its default security key.
    /// </summary>
    private ReportTable billsTable () {
      var table = new ReportTable {
        Name = "Bills",
        ColumnPrefix = Strings.Bill,
        DefaultSecurity = "BillRead",
        Display = Strings.Bills
      };
      table.AddString ("BillNumber", Strings.Number, "");
      table.AddString ("Notes", Strings.Notes, "");
      // Bill status is a fixed list drawn from WellKnownConstants.BillStatuses.
      table.AddFixedList ("StatusId", "StatusId", Strings.Status, WellKnownConstants.BillStatuses, "");
      table.AddDate ("Date", Strings.Date, "");
      table.AddDate ("DueDate", Strings.DueDate, "");
      table.AddBoolean ("IsLocked", Strings.Locked, "");
      table.AddBoolean ("IsPaid", Strings.Paid, "");
      table.AddBoolean ("ExportToConnect", Strings.ExportToConnect, "");
      table.AddDate ("PaidDate", Strings.PaymentDate, "");
      table.AddString ("PaidBy", Strings.PaidBy, "");
      table.AddString ("PaidNotes", Strings.PaymentNote, "");
      // Cost centre and discipline each get two list columns over the same key column, one showing
      // the Name and one the Code, both scoped by the @1 organisation parameter.
      table.AddList ("CostCentres.Name", "CostCentreId", Strings.CostCentre, "SELECT Id as [Id], Name as [Description] FROM CostCentres WHERE OrganisationId = @1", "");
      table.AddList ("CostCentres.Code", "CostCentreId", Strings.CostCentreCode, "SELECT Id as [Id], Code as [Description] FROM CostCentres WHERE OrganisationId = @1", "");
      table.AddList ("Disciplines.Name", "DisciplineId", Strings.Discipline, "SELECT Id as [Id], Name as [Description] FROM Disciplines WHERE OrganisationId = @1", "");
      table.AddList ("Disciplines.Code", "DisciplineId", Strings.DisciplineCode, "SELECT Id as [Id], Code as [Description] FROM Disciplines WHERE OrganisationId = @1", "");
      // SubTotal, Tax and TotalIncTax are read as stored columns and are not recalculated here.
      table.AddCurrency ("SubTotal", Strings.TotalExTax, "");
      table.AddCurrency ("Tax", Strings.TotalTax, "");
      table.AddCurrency ("TotalIncTax", Strings.TotalIncTax, "");
      //  Do not include Modules.Cost fields
      table.AddCreatedUpdatedDateAndBy ("");
      table.Joins.Add (new ReportJoin ("CostCentres", "[Bills].CostCentreId = [CostCentres].Id"));
      table.Joins.Add (new ReportJoin ("Disciplines", "[Bills].DisciplineId = [Disciplines].Id"));
      table.Joins.Add (new ReportJoin ("Contacts", "[Bills].ContactId = [Contacts].Id"));
      // Joining BillItems on BillId gives one row per item of a bill, so a bill with three items
      // yields three rows wherever this join is used.
      table.Joins.Add (new ReportJoin ("BillItems", "[BillItems].BillId = [Bills].Id"));
      return table;
    }

    /// <summary>
    /// TaskStaff registers no joins and defines just a name, an estimated progress value and the
    /// created/updated audit columns.
    /// </summary>
    private ReportTable taskStaffTable () {
      var table = new ReportTable {
        Name = "TaskStaff",
        Display = Strings.Rates,
        ColumnPrefix = Strings.Rate,
        DefaultSecurity = "ProjectTasks",
        CanStartFrom = false
      };
      table.AddString ("Name", Strings.Staff, "");
      table.AddDecimal ("EstimatedProgress", Strings.EstimatedProgress, "");
      table.AddCreatedUpdatedDateAndBy ("");
      return table;
    }

    /// <summary>
    /// An alias over the Numberings table that exposes only the Prefix column, guarded by the
    /// "EntOrAbove" security key.
    /// </summary>
    private ReportTable staffProjectNumberTable () {
      var table = new ReportTable ("StaffProjectNumber", "Numberings") {
        Display = Strings.StaffProjectNumber,
        ColumnPrefix = Strings.StaffProjectNumber,
        DefaultSecurity = "StaffRead",
        CanStartFrom = false
      };
      table.AddString ("Prefix", Strings.Prefix, "EntOrAbove");
      return table;
    }

    /// <summary>
    /// The header is the abbreviated month name from "MMM" (current culture) and the four-digit
    /// year, joined by a hyphen; for example, if the user's current month is November, an offset of
    /// 3 gives February of the next year.
    /// </summary>
    private string GetMonthNameAndYearHeader (Configuration config, int offset) {
      var date = GetDateAfterMonths (config, offset);
      return string.Format ("{0}-{1}", date.ToString ("MMM"), date.Year);
    }

    private DateTime GetDateAfterMonths (Configuration config, int offset) {
      // Anchoring on day 1 of the user's current month drops the time of day and means AddMonths
      // never has to clamp a day such as the 31st into a shorter month; negative offsets step back
      // in time.
      var baseDate = new DateTime (config.UserNow.Year, config.UserNow.Month, 1);
      return baseDate.AddMonths (offset);
    }

    /// <summary>
    /// Returns a map from each distinct forecast stage id to that stage's SuccessFactor. Ids are
    /// collected first with a default of 0, so a stage missing from Stages, or one whose factor is
    /// null, ends up with a likelihood of 0.
    /// </summary>
    private Dictionary<long, decimal> GetStageLikelyhood (DataTable forecastTable) {

      var stageIds = new Dictionary<long, decimal> ();

      foreach (DataRow eachForecastRow in forecastTable.Rows) {
        var stageId = eachForecastRow.LongValue ("Forecasts.StageId");
        if (!stageIds.ContainsKey (stageId)) {
          stageIds.Add (stageId, 0m);
        }
      }

      // With no forecast rows, returning early avoids building an "IN ()" clause, which SQL would
      // reject.
      if (stageIds.Count == 0) return stageIds;

      // The ids are longs read from the data rows and are joined into a single IN list, so one
      // query fetches every stage at once.
      string sql = 
      "SELECT Id, SuccessFactor " +
      "FROM   Stages " +
      "WHERE  Id IN (" + stageIds.Keys.ToList ().ToCVSList () + ")";

      ForEachRow (sql, null, eachStageRow => {
        var stageId = eachStageRow.LongValue ("Id");
        // Only ids already collected are updated, so the result never holds stages that no
        // forecast row referenced.
        if (stageIds.ContainsKey (stageId)) {
          stageIds[stageId] = eachStageRow.IsNull ("SuccessFactor") ? 0 : eachStageRow.DecimalValue ("SuccessFactor");
        }
      });
      return stageIds;
    }

    /// <summary>
    /// Returns the forecast amount weighted by the stage likelihood and rounded to 2 decimals when
    /// the row's date is in the month at monthOffset, otherwise 0. For example, an amount of
    /// 1234.567 with likelihood 0.5 gives 617.2835, which rounds to 617.28.
    /// </summary>
    private decimal GetForecastValue (DataRow row, Configuration config, int monthOffset, decimal likelyhood) {
      var forecastDate = row.DateValue ("Forecasts.Date");
      var forecastMonth = GetDateAfterMonths (config, monthOffset);
      // A null date gives 0, and the year is compared as well as the month so that the same month
      // in a different year is not counted.
      if (forecastDate.HasValue &&
      forecastDate.Value.Month == forecastMonth.Month &&
      forecastDate.Value.Year == forecastMonth.Year) {
        return Math.Round (row.DecimalValue ("Forecasts.Amount") * likelyhood, 2);
      }
      return 0.0m;
    }
  }
}
