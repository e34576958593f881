/*
 * Builds report-table definitions for forecasts, addresses, rates, rate variations, invoice
 * payments and notes. Each private method configures a new ReportTable, adds its columns and
 * returns it. Computed columns attach PrepareValues, PrepareColumnHeader or PrepareDisplay
 * callbacks that derive a value from other columns of the same row, and they list those source
 * columns in RequiredColumns. Forecast callbacks write their results back into the DataTable under
 * "Forecasts.<column>" keys, so the table Name and those string literals must stay in step.
 * Several methods expose one data source under different names, each with its own prefix and
 * security.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Resources;
using System.Data.Entity;

namespace Bralario.Data.Concrete
{
  public partial class ReportsConfigurationRepository : IReportsConfigurationRepository
  {
    // forecasts
    private ReportTable forecastsTable()
    {
      // The Name "Forecasts" is the prefix of every row key read or written by the callbacks
      // below; renaming it means changing those literals too.
      var r = new ReportTable
      {
        Name = "Forecasts",
        Display = L10n.Strings.Forecasts,
        ColumnPrefix = Strings.Forecast,
        CanStartFrom = false,
        DefaultSecurity = "ProjectForecasting"
      };
      // Date, Amount and StageId are the stored source columns; every computed forecast column
      // below reads them.
      r.AddDate("Date", "Date", "");
      r.AddCurrency("Amount", "Amount", "");
      // Weighted amount is Amount times the stage likelihood, rounded to 2 places. For example,
      // Amount 1234.57 at likelihood 0.35 gives 432.0995, which becomes 432.10.
      r.AddCurrency("Amount(Weighted)", "Amount(Weighted)", "").Tee(c =>
            {
              // Pipe-separated list of the columns this callback reads, so they are present in the
              // table even when only the weighted column is chosen.
              c.RequiredColumns = "Date|Amount|StageId";
              c.FilterType = "NONE";
              c.CanSort = false;
              c.CanFilter = true;
              c.PrepareValues = (t, configuration) =>
                {
                  // The likelihood map is built once per PrepareValues call, before the row loop,
                  // so each row costs only a dictionary lookup.
                  var stageLikelyhood = this.GetStageLikelyhood(t);
                  foreach (DataRow row in t.Rows)
                  {
                    var stageId = row.LongValue("Forecasts.StageId");
                    // A StageId with no likelihood entry gets weight 1.0, so such a row's weighted
                    // value equals its full amount.
                    var w = stageLikelyhood.ContainsKey(stageId) ? stageLikelyhood[stageId] : 1.0M;
                    // Math.Round on a decimal with 2 digits uses banker's rounding, so an exact
                    // midpoint such as 10.125 becomes 10.12.
                    var v = Math.Round(row.DecimalValue("Forecasts.Amount") * w, 2);
                    row["Forecasts.Amount(Weighted)"] = v;
                  }
                };
            });
      // StageId cannot be picked by the user, but it stays listed in RequiredColumns so the
      // weighting callbacks can read it.
      r.AddDecimal("StageId", "StageId", "").Tee(c => c.CanSelect = false);

      // Adds a plain and a weighted column for one month. monthOffset is 0-based while names and
      // labels are 1-based, so offset 0 yields "ForecastMonth1" and "Month 1".
      Action<ReportTable, int> addMonth = (reportTable, monthOffset) =>
               {
                 reportTable
                   .AddCurrency($"ForecastMonth{(monthOffset + 1)}", $"{Strings.Month} {monthOffset + 1}", "")
                   .Tee(c =>
                   {
                     c.RequiredColumns = "Date|Amount|StageId";
                     // The header is swapped for a month-name-and-year label only when it still
                     // equals the column's own Header; any other header passes through unchanged.
                     c.PrepareColumnHeader = (configuration, header) => c.Header == header ? GetMonthNameAndYearHeader(configuration, monthOffset) : header;
                     c.PrepareValues = (t, configuration) =>
                     {
                       foreach (DataRow row in t.Rows)
                       {
                         var stageId = row.LongValue("Forecasts.StageId");
                         // A weight of 1.0 makes this the unweighted figure. The per-month value
                         // itself comes from GetForecastValue for this row and offset.
                         var v = GetForecastValue(row, configuration, monthOffset, 1.0M);
                         row[$"Forecasts.ForecastMonth{monthOffset + 1}"] = v;
                       }
                     };
                     c.FilterType = "NONE";
                     c.CanSort = false;
                     c.CanFilter = true;
                   });
                 reportTable
                   .AddCurrency($"ForecastMonth{monthOffset + 1} (Weighted)", $"{Strings.Month} {monthOffset + 1} (Weighted)", "")
                   .Tee(c =>
                   {
                     c.RequiredColumns = "Date|Amount|StageId";
                     c.PrepareColumnHeader = (configuration, header) => c.Header == header ? GetMonthNameAndYearHeader(configuration, monthOffset) : header;
                     c.PrepareValues = (t, configuration) =>
                     {
                       // Loaded once per call, as in the whole-amount weighted column.
                       var stageLikelyhood = this.GetStageLikelyhood(t);
                       foreach (DataRow row in t.Rows)
                       {
                         var stageId = row.LongValue("Forecasts.StageId");
                         // As in the whole-amount column, a StageId absent from the likelihood map
                         // is weighted at 1.0.
                         var w = stageLikelyhood.ContainsKey(stageId) ? stageLikelyhood[stageId] : 1.0M;
                         // The stage weight is handed to GetForecastValue instead of being applied
                         // here, so any rounding of the weighted month value happens inside that
                         // method.
                         var v = this.GetForecastValue(row, configuration, monthOffset, w);
                         row[$"Forecasts.ForecastMonth{monthOffset + 1} (Weighted)"] = v;
                       }
                     };
                     c.FilterType = "NONE";
                     c.CanSort = false;
                     c.CanFilter = true;
                   });
               };
      // Twelve passes add 24 columns, ForecastMonth1 to ForecastMonth12 plus their weighted twins.
      // Passing m as an argument copies it into monthOffset, so each column's callbacks keep their
      // own offset rather than sharing the loop variable.
      for (var m = 0; m < 12; m++)
        addMonth(r, m);

      // Covers everything from month 13 onward in a single "Month 12+" column.
      r
        .AddCurrency($"ForecastMonthRest", $"{Strings.Month} 12+", "")
        .Tee(c =>
        {
          c.RequiredColumns = "Date|Amount|StageId";
          // Offset 12 names the first month past the twelve monthly columns, and the appended "+"
          // marks it as open-ended.
          c.PrepareColumnHeader = (configuration, header) => c.Header == header ? GetMonthNameAndYearHeader(configuration, 12) + "+" : header;
          c.PrepareValues = (t, configuration) =>
           {
             var stageLikelyhood = this.GetStageLikelyhood(t);
             // The user's current time is truncated to the first of its month. If UserNow falls
             // mid-month in month M, the cut-off is the first day of month M one year later.
             var today = new DateTime(configuration.UserNow.Year, configuration.UserNow.Month, 1);
             var todayPlus12 = today.AddMonths(12);
             foreach (DataRow row in t.Rows)
             {
               var d = row.DateValue("Forecasts.Date");
               if (d.HasValue)
               {
                 // The cut-off is inclusive: a date on the cut-off day counts. Rows with no date,
                 // or dated earlier, are left as they are, so this column holds a value only for
                 // far-dated rows.
                 if (d.Value >= todayPlus12)
                 {
                   var amount = row.DecimalValue("Forecasts.Amount");
                   var stageId = row.LongValue("Forecasts.StageId");
                   // The full amount is stored as-is, with no weighting or rounding.
                   row["Forecasts.ForecastMonthRest"] = amount;
                 }
               }
             }
           };
          c.FilterType = "NONE";
          c.CanSort = false;
          // Unlike the monthly columns, both 12+ columns disable filtering.
          c.CanFilter = false;
        });
      r
        .AddCurrency($"ForecastMonthRest (Weighted)", $"{Strings.Month} 12+ (Weighted)", "")
        .Tee(c =>
        {
          c.RequiredColumns = "Date|Amount|StageId";
          c.PrepareColumnHeader = (configuration, header) => c.Header == header ? GetMonthNameAndYearHeader(configuration, 12) + "+" : header;
          c.PrepareValues = (t, configuration) =>
          {
            var stageLikelyhood = this.GetStageLikelyhood(t);
            var today = new DateTime(configuration.UserNow.Year, configuration.UserNow.Month, 1);
            var todayPlus12 = today.AddMonths(12);
            foreach (DataRow row in t.Rows)
            {
              var d = row.DateValue("Forecasts.Date");
              if (d.HasValue)
              {
                if (d.Value >= todayPlus12)
                {
                  var amount = row.DecimalValue("Forecasts.Amount");
                  var stageId = row.LongValue("Forecasts.StageId");
                  // Same fallback; a row whose stage has no likelihood entry is weighted at
                  // 1.0.
                  var w = stageLikelyhood.ContainsKey(stageId) ? stageLikelyhood[stageId] : 1.0M;
                  // Math.Round with no digit count rounds to whole units using banker's rounding.
                  // For example, 1001 at weight 0.5 gives 500.5, which becomes 500, and 1000 at
                  // 0.45 gives 450.
                  var v = Math.Round(amount * w);
                  row["Forecasts.ForecastMonthRest (Weighted)"] = v;
                }
              }
            }
          };
          c.FilterType = "NONE";
          c.CanSort = false;
          c.CanFilter = false;
        });

      return r;
    }

    // to support create and edit of Transaction Staff Offices records
    private ReportTable transactionStaffOfficesTable()
    {
      // Hidden table that exposes the Offices data under its own name. Its only columns are the
      // created/updated date-and-by set.
      var r = new ReportTable(
        name: "TransactionStaffOfficesTable",
        data: "Offices")
      {
        Display = Strings.StaffOffice,
        IsHidden = true,
        DefaultSecurity = "Timesheets"
      };
      r.AddCreatedUpdatedDateAndBy("");
      return r;
    }

    // to support edit of Transaction Write Offs Staff column
    private ReportTable transactionWriteOffStaff()
    {
      // Hidden table over Contacts with no columns of its own. It carries only the name, display
      // text and security.
      return new ReportTable(
              name: "TransactionWriteOffStaff",
              data: "Contacts")
      {
        Display = Strings.WriteOffStaff,
        IsHidden = true,
        DefaultSecurity = "ProjectTransactions",
      };
    }

    // work addresses
    private ReportTable workAddressTable()
    {
      // Reads the Addresses data under the name "WorkAddress", so the row keys in the display
      // callbacks use the "WorkAddress." prefix rather than "Addresses.".
      var r = new ReportTable(
       name: "WorkAddress",
       data: "Addresses")
      {
        Display = Strings.WorkAddress,
        ColumnPrefix = Strings.WorkAddress,
        CanStartFrom = false,
        DefaultSecurity = "ContactRead"
      };
      r.AddString("Address1", Strings.AddressLine1, "ContactRead");
      r.AddString("Address2", Strings.AddressLine2, "ContactRead");
      r.AddString("Town", Strings.Town, "ContactRead");
      r.AddString("State", Strings.State, "ContactRead");
      r.AddString("ZipCode", Strings.PostCode, "ContactRead");
      r.AddString("Country", Strings.Country, "ContactRead");

      // The single-line text is composed by the Address model from the six stored parts of the
      // same row.
      var singleline = r.AddString("SingleLine", Strings.SingleLine, "");
      // All six parts are required because the display callback reads every one of them, even if
      // the user selected only this column.
      singleline.RequiredColumns = "Address1|Address2|Town|State|ZipCode|Country";
      singleline.PrepareDisplay = (p, row, t, c) => new Address
      {
        Address1 = row.StringValue("WorkAddress.Address1"),
        Address2 = row.StringValue("WorkAddress.Address2"),
        Town = row.StringValue("WorkAddress.Town"),
        State = row.StringValue("WorkAddress.State"),
        ZipCode = row.StringValue("WorkAddress.ZipCode"),
        Country = row.StringValue("WorkAddress.Country"),
      }.Singleline;

      // Same six parts, rendered through Address.Block instead of Singleline.
      var block = r.AddString("Block", Strings.Block, "");
      block.RequiredColumns = "Address1|Address2|Town|State|ZipCode|Country";
      block.PrepareDisplay = (p, row, t, c) => new Address
      {
        Address1 = row.StringValue("WorkAddress.Address1"),
        Address2 = row.StringValue("WorkAddress.Address2"),
        Town = row.StringValue("WorkAddress.Town"),
        State = row.StringValue("WorkAddress.State"),
        ZipCode = row.StringValue("WorkAddress.ZipCode"),
        Country = row.StringValue("WorkAddress.Country"),
      }.Block;

      return r;
    }

    // rates
    private ReportTable transactionInvoiceRatesTable()
    {
      // Rates data shown as invoice rates. It has the same column set as the cost-rate and
      // plain-rate tables, and differs only in name, prefix and, for TransactionRates, security.
      var r = new ReportTable(
        name: "TransactionInvoiceRates",
        data: "Rates"
        )
      {
        Display = Strings.InvoiceRates,
        ColumnPrefix = Strings.InvoiceRate,
        DefaultSecurity = "RatesRead",
        CanStartFrom = false
      };
      r.AddString("Name", Strings.Name, "");
      // TypeId is shown as a fixed list whose choices come from WellKnownConstants.RateTypes.
      r.AddFixedList("TypeId", "TypeId", Strings.Type, WellKnownConstants.RateTypes, "");
      r.AddBoolean("IsActive", Strings.Active, "");
      r.AddCreatedUpdatedDateAndBy("");
      return r;
    }
    private ReportTable transactionCostRatesTable()
    {
      // Identical columns to the invoice-rate table over the same Rates data, under a different
      // name and prefix.
      var r = new ReportTable(
        name: "TransactionCostRates",
        data: "Rates"
        )
      {
        Display = Strings.CostRates,
        ColumnPrefix = Strings.CostRate,
        DefaultSecurity = "RatesRead",
        CanStartFrom = false
      };
      r.AddString("Name", Strings.Name, "");
      r.AddFixedList("TypeId", "TypeId", Strings.Type, WellKnownConstants.RateTypes, "");
      r.AddBoolean("IsActive", Strings.Active, "");
      r.AddCreatedUpdatedDateAndBy("");
      return r;
    }
    private ReportTable transactionInvoiceRateVariationsTable()
    {
      // One of three rate-variation tables over the same data with the same columns. They differ
      // only in name, prefix and display text.
      var r = new ReportTable(
        name: "TransactionInvoiceRateVariations",
        data: "RateVariations"
        )
      {
        ColumnPrefix = Strings.InvoiceRateVariation,
        Display = Strings.InvoiceRateVariation,
        CanStartFrom = false,
        DefaultSecurity = "RatesVariations"
      };
      r.AddCurrency("Value", Strings.Value, "");
      r.AddPercent("Markup", Strings.Markup, "");
      r.AddCurrency("Cost", Strings.Cost, "");
      // Start and End are added through AddDateAsInt, unlike the AddDate used for forecast and
      // payment dates.
      r.AddDateAsInt("Start", Strings.StartDate, "");
      r.AddDateAsInt("End", Strings.EndDate, "");
      r.AddCreatedUpdatedDateAndBy("");
      return r;
    }
    private ReportTable transactionRatesTable()
    {
      // Same Rates columns as the invoice and cost tables, but its DefaultSecurity is
      // "UserOrAbove" instead of "RatesRead".
      var r = new ReportTable(
        name: "TransactionRates",
        data: "Rates"
        )
      {
        Display = Strings.Rates,
        ColumnPrefix = Strings.Rate,
        DefaultSecurity = "UserOrAbove",
        CanStartFrom = false
      };
      r.AddString("Name", Strings.Name, "");
      r.AddFixedList("TypeId", "TypeId", Strings.Type, WellKnownConstants.RateTypes, "");
      r.AddBoolean("IsActive", Strings.Active, "");
      r.AddCreatedUpdatedDateAndBy("");
      return r;
    }
    private ReportTable transactionCostRateVariationsTable()
    {
      var r = new ReportTable(
        name: "TransactionCostRateVariations",
        data: "RateVariations"
        )
      {
        ColumnPrefix = Strings.CostRateVariation,
        Display = Strings.CostRateVariation,
        CanStartFrom = false,
        DefaultSecurity = "RatesVariations"
      };
      r.AddCurrency("Value", Strings.Value, "");
      r.AddPercent("Markup", Strings.Markup, "");
      r.AddCurrency("Cost", Strings.Cost, "");
      r.AddDateAsInt("Start", Strings.StartDate, "");
      r.AddDateAsInt("End", Strings.EndDate, "");
      r.AddCreatedUpdatedDateAndBy("");
      return r;
    }
    private ReportTable transactionRateVariationsTable()
    {
      var r = new ReportTable(
        name: "TransactionRateVariations",
        data: "RateVariations"
        )
      {
        ColumnPrefix = Strings.RateVariation,
        Display = Strings.RateVariation,
        CanStartFrom = false,
        DefaultSecurity = "RatesVariations"
      };
      r.AddCurrency("Value", Strings.Value, "");
      r.AddPercent("Markup", Strings.Markup, "");
      r.AddCurrency("Cost", Strings.Cost, "");
      r.AddDateAsInt("Start", Strings.StartDate, "");
      r.AddDateAsInt("End", Strings.EndDate, "");
      r.AddCreatedUpdatedDateAndBy("");
      return r;
    }
    private ReportTable rateVariationsTable()
    {
      // With no separate data argument, the Name "RateVariations" is also what the Filter and the
      // join conditions refer to. The Filter keeps only rows that are not deleted and are active.
      var r = new ReportTable
      {
        Name = "RateVariations",
        ColumnPrefix = Strings.RateVariation,
        Display = Strings.RateVariation,
        CanStartFrom = false,
        DefaultSecurity = "RatesVariations",
        Filter = "[RateVariations].IsDeleted = 0 AND [RateVariations].IsActive = 1"
      };
      r.AddCurrency("Value", Strings.Value, "");
      r.AddPercent("Markup", Strings.Markup, "");
      r.AddCurrency("Cost", Strings.Cost, "");
      r.AddDateAsInt("Start", Strings.StartDate, "");
      r.AddDateAsInt("End", Strings.EndDate, "");
      r.AddBoolean("IsStandardRate", Strings.IsStandardRate, "").Tee(c =>
      {
        // Every row gets the constant "?" for this column. Hiding it from selection and grouping
        // leaves it usable only in the ways still enabled.
        c.PrepareValue = (row, configuration, t, tc) => "?";
        c.CanSelect = false;
        c.CanGroup = false;
      });
      // The Exclude columns are hidden from selection and grouping. ExcludeProjectId and
      // ExcludeStageId leave CanFilter at its default.
      r.AddBoolean("ExcludeProjectId", Strings.ExcludeProject, "").Tee(c =>
      {
        c.CanSelect = false;
        c.CanGroup = false;
      });
      r.AddBoolean("ExcludeStageId", Strings.ExcludeStage, "").Tee(c =>
      {
        c.CanSelect = false;
        c.CanGroup = false;
      });
      // From ExcludeContactId onward, filtering is also turned off.
      r.AddBoolean("ExcludeContactId", Strings.ExcludeContact, "").Tee(c =>
      {
        c.CanSelect = false;
        c.CanGroup = false;
        c.CanFilter = false;
      });
      r.AddBoolean("ExcludeCostCenterId", Strings.ExcludeCostCentre, "").Tee(c =>
      {
        c.CanSelect = false;
        c.CanGroup = false;
        c.CanFilter = false;
      });
      r.AddBoolean("ExcludeDisciplineId", Strings.ExcludeDiscipline, "").Tee(c =>
      {
        c.CanSelect = false;
        c.CanGroup = false;
        c.CanFilter = false;
      });
      r.AddBoolean("ExcludeStaffId", Strings.ExcludeStaff, "").Tee(c =>
      {
        c.CanSelect = false;
        c.CanGroup = false;
        c.CanFilter = false;
      });
      // A left outer join keeps variations that have no RateGroup.
      r.Joins.Add(new ReportJoin("RateGroups", "[RateVariations].RateGroupId = [RateGroups].Id") { Join = "LEFT OUTER" });
      // Projects and Stages are joined with the default join type, since Join is not set.
      r.Joins.Add(new ReportJoin("Projects", "[RateVariations].ProjectId = [Projects].Id"));
      r.Joins.Add(new ReportJoin("Stages", "[RateVariations].StageId = [Stages].Id"));
      r.AddCreatedUpdatedDateAndBy("");
      return r;
    }

    // to support summaries only
    private ReportTable streetAddressTable()
    {
      // Same column set and composed display as WorkAddress, but keyed by the "StreetAddress."
      // prefix.
      var r = new ReportTable(
       name: "StreetAddress",
       data: "Addresses")
      {
        Display = Strings.StreetAddress,
        ColumnPrefix = Strings.StreetAddress,
        CanStartFrom = false,
        DefaultSecurity = "ContactRead"
      };
      r.AddString("Address1", Strings.AddressLine1, "ContactRead");
      r.AddString("Address2", Strings.AddressLine2, "ContactRead");
      r.AddString("Town", Strings.Town, "ContactRead");
      r.AddString("State", Strings.State, "ContactRead");
      r.AddString("ZipCode", Strings.PostCode, "ContactRead");
      r.AddString("Country", Strings.Country, "ContactRead");

      var singleline = r.AddString("SingleLine", Strings.SingleLine, "");
      singleline.RequiredColumns = "Address1|Address2|Town|State|ZipCode|Country";
      singleline.PrepareDisplay = (p, row, t, c) => new Address
      {
        Address1 = row.StringValue("StreetAddress.Address1"),
        Address2 = row.StringValue("StreetAddress.Address2"),
        Town = row.StringValue("StreetAddress.Town"),
        State = row.StringValue("StreetAddress.State"),
        ZipCode = row.StringValue("StreetAddress.ZipCode"),
        Country = row.StringValue("StreetAddress.Country"),
      }.Singleline;

      var block = r.AddString("Block", Strings.Block, "");
      block.RequiredColumns = "Address1|Address2|Town|State|ZipCode|Country";
      block.PrepareDisplay = (p, row, t, c) => new Address
      {
        Address1 = row.StringValue("StreetAddress.Address1"),
        Address2 = row.StringValue("StreetAddress.Address2"),
        Town = row.StringValue("StreetAddress.Town"),
        State = row.StringValue("StreetAddress.State"),
        ZipCode = row.StringValue("StreetAddress.ZipCode"),
        Country = row.StringValue("StreetAddress.Country"),
      }.Block;

      return r;
    }

    // invoices 
    private ReportTable invoicePaymentsTable()
    {
      // Payment rows are joined to their invoice and optionally to a payment type.
      var r = new ReportTable
      {
        Name = "InvoicePayments",
        Display = Strings.InvoicePayments,
        ColumnPrefix = Strings.InvoicePayment,
        DefaultSecurity = "InvoiceModify"
      };
      r.AddDate("Date", Strings.Date, "");
      r.AddCurrency("AmountIncTax", Strings.AmountIncTax, "");
      // The payment-type picker is filled by a query scoped to one organisation through parameter
      // @1. Its values are PaymentTypeId, and the text comes from PaymentTypes.Description.
      r.AddList("PaymentTypes.Description", "PaymentTypeId", Strings.PaymentType, "SELECT Id as [Id], Description as [Description] FROM PaymentTypes WHERE OrganisationId = @1", "");
      r.AddString("Note", Strings.Note, "");
      r.AddCreatedUpdatedDateAndBy("");
      r.Joins.Add(new ReportJoin("Invoices", "[InvoicePayments].InvoiceId = [Invoices].Id"));
      // A left outer join keeps payments whose PaymentTypeId matches no PaymentTypes row.
      r.Joins.Add(new ReportJoin("PaymentTypes", "[InvoicePayments].PaymentTypeId = [PaymentTypes].Id") { Join = "LEFT OUTER" });
      return r;
    }

    // address
    private ReportTable addressTable()
    {
      // Unlike the work and street variants, the derived SingleLine and Block columns here carry
      // the same "ProjectRead" security as the stored parts.
      var r = new ReportTable
      {
        Name = "Addresses",
        Display = Strings.Address,
        ColumnPrefix = Strings.Address,
        CanStartFrom = false,
        DefaultSecurity = "ProjectRead"
      };
      r.AddString("Address1", Strings.AddressLine1, "ProjectRead");
      r.AddString("Address2", Strings.AddressLine2, "ProjectRead");
      r.AddString("Town", Strings.Town, "ProjectRead");
      r.AddString("State", Strings.State, "ProjectRead");
      r.AddString("ZipCode", Strings.PostCode, "ProjectRead");
      r.AddString("Country", Strings.Country, "ProjectRead");

      var singleline = r.AddString("SingleLine", Strings.SingleLine, "ProjectRead");
      singleline.RequiredColumns = "Address1|Address2|Town|State|ZipCode|Country";
      singleline.PrepareDisplay = (p, row, t, c) => new Address
      {
        Address1 = row.StringValue("Addresses.Address1"),
        Address2 = row.StringValue("Addresses.Address2"),
        Town = row.StringValue("Addresses.Town"),
        State = row.StringValue("Addresses.State"),
        ZipCode = row.StringValue("Addresses.ZipCode"),
        Country = row.StringValue("Addresses.Country"),
      }.Singleline;

      var block = r.AddString("Block", Strings.Block, "ProjectRead");
      block.RequiredColumns = "Address1|Address2|Town|State|ZipCode|Country";
      block.PrepareDisplay = (p, row, t, c) => new Address
      {
        Address1 = row.StringValue("Addresses.Address1"),
        Address2 = row.StringValue("Addresses.Address2"),
        Town = row.StringValue("Addresses.Town"),
        State = row.StringValue("Addresses.State"),
        ZipCode = row.StringValue("Addresses.ZipCode"),
        Country = row.StringValue("Addresses.Country"),
      }.Block;

      return r;
    }

    // staff notes
    private ReportTable staffNotesTable()
    {
      // Reads the Notes data under the name "StaffNotes", guarded by "StaffNotes" security on the
      // table and on each column.
      var r = new ReportTable(
        name: "StaffNotes",
        data: "Notes")
      {
        Display = Strings.StaffNotes,
        ColumnPrefix = Strings.StaffNote,
        CanStartFrom = false,
        DefaultSecurity = "StaffNotes"
      };
      r.AddString("Text", Strings.Text, "StaffNotes");
      r.AddString("Subject", Strings.Subject, "StaffNotes");
      r.AddCreatedUpdatedDateAndBy("StaffNotes");

      return r;
    }

    // notes
    private ReportTable notesTable()
    {
      // General notes table over its own Name. Every column, including the created/updated set,
      // uses "NoteRead".
      var r = new ReportTable
      {
        Name = "Notes",
        Display = Strings.Notes,
        ColumnPrefix = Strings.Note,
        CanStartFrom = false,
        DefaultSecurity = "NoteRead"
      };
      r.AddString("Text", Strings.Text, "NoteRead");
      r.AddString("Subject", Strings.Subject, "NoteRead");
      r.AddCreatedUpdatedDateAndBy("NoteRead");
      return r;
    }
  }
}
