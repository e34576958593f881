/*
 * Describes four report tables (rates, staff, budget lines and tasks) for the reports
 * configuration repository, plus a column step that formats invoice amounts in a foreign currency.
 * Each table builder creates a ReportTable, adds typed columns with localized labels, sets a
 * default security key, and registers named joins whose SQL conditions refer to other tables by
 * their bracketed names. Some columns get a PrepareValues delegate that rewrites values in the
 * fetched DataTable after the query. AddForeignCurrency resolves currency codes and symbols with
 * one batched query, while the task date columns call ConvertUtcToLocalizedDateTime for each
 * non-null date, which runs one query per call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Bralario.Infrastructure;
using Bralario.Identity;
using Bralario.Models;
using Bralario.Data.Abstract;

namespace Bralario.Data.Concrete
{
    public partial class ReportsConfigurationRepository : IReportsConfigurationRepository
    {
        /// <summary>
        /// Gives column a PrepareValues delegate that writes a formatted string into
        /// invoiceAmountForeignCurrencyColumn for each invoice row, computed from
        /// invoiceAmountColumn times Invoices.ExchangeRate. Both column names are passed without
        /// the "Invoices." prefix, which the delegate adds itself.
        /// </summary>
        private void AddForeignCurrency(ReportTableColumn column, string invoiceAmountColumn, string invoiceAmountForeignCurrencyColumn)
        {            
            column.PrepareValues = delegate(DataTable t, Configuration c)
            {
                // The two dictionaries always hold the same keys. Each id starts with an empty
                // code and a "$" symbol, so a currency the lookup query does not return keeps
                // those defaults.
                Dictionary<long, string> currencyCodes = new Dictionary<long, string>();
                Dictionary<long, string> currencySymbols = new Dictionary<long, string>();
                
                foreach (DataRow eachInvoiceRow in t.Rows)
                {
                    long invoicesCurrencyId = eachInvoiceRow.LongValue("Invoices.CurrencyId");
                    // Rows with currency id 0 are never added, so they get no foreign amount
                    // later. The ContainsKey check stops Dictionary.Add from throwing on the
                    // second invoice that uses the same currency.
                    if (invoicesCurrencyId != 0 && !currencyCodes.ContainsKey(invoicesCurrencyId))
                    {
                        currencyCodes.Add(invoicesCurrencyId, "");
                        currencySymbols.Add(invoicesCurrencyId, "$");
                    }
                }
                
                // With no currency ids the query is skipped, since an empty IN () list is not
                // valid SQL.
                if (currencyCodes.Count == 0) return;
                                
                // ToCVSList joins the distinct ids into the IN list, and c.Id is used as
                // OrganisationId, so currencies of other organisations are not returned and keep
                // their defaults.
                string sql = string.Format("SELECT Id, Code, Symbol FROM Currencies WHERE OrganisationId = {0} AND Id in ({1})", c.Id, currencyCodes.Keys.ToList().ToCVSList());
                ForEachRow(sql, null, delegate(DataRow eachCurrencyRow)
                {
                    // The check only accepts ids that were collected from the invoice rows.
                    if (currencyCodes.ContainsKey(eachCurrencyRow.LongValue("Id")))
                    {
                        currencyCodes[eachCurrencyRow.LongValue("Id")] = eachCurrencyRow.StringValue("Code");
                        currencySymbols[eachCurrencyRow.LongValue("Id")] = eachCurrencyRow.StringValue("Symbol");
                    }
                });
                
                foreach (DataRow eachInvoiceRow in t.Rows)
                {
                    // A negative amount is treated as a credit note: its product is multiplied by
                    // -1 so the number prints positive, and the result is then wrapped in
                    // parentheses. For example, amount -100, rate 1.5, symbol "€", code "EUR"
                    // gives 150, which becomes "(€150.00 EUR)"; N2 uses the current culture's
                    // separators.
                    bool isCreditNote = eachInvoiceRow.DecimalValue("Invoices." + invoiceAmountColumn) < 0;
                    
                    // A row whose currency id was 0 is not in the dictionary, so its
                    // foreign-currency column is left as fetched.
                    if (currencyCodes.ContainsKey(eachInvoiceRow.LongValue("Invoices.CurrencyId")))
                    {
                        string converted = currencySymbols[eachInvoiceRow.LongValue("Invoices.CurrencyId")] + (eachInvoiceRow.DecimalValue("Invoices." + invoiceAmountColumn) * eachInvoiceRow.DecimalValue("Invoices.ExchangeRate") * (isCreditNote ? -1 : 1)).ToString("N2") + " " + currencyCodes[eachInvoiceRow.LongValue("Invoices.CurrencyId")];
                        if (isCreditNote) converted = "(" + converted + ")";
                        eachInvoiceRow["Invoices." + invoiceAmountForeignCurrencyColumn] = converted;
                    }
                }
            };
        }


        /// <summary>
        /// Rates are readable under RatesRead. The type column shows values from the fixed
        /// WellKnownConstants.RateTypes list, and joins reach rate variations and transactions by
        /// rate id.
        /// </summary>
        private ReportTable ratesTable()
        {
            var ret = new ReportTable { Name = "Rates", Display = L10n.Strings.Rates, ColumnPrefix = L10n.Strings.Rate, DefaultSecurity = "RatesRead" };
            
            ret.AddString("Name", L10n.Strings.Name);
            ret.AddFixedList("TypeId", "TypeId", L10n.Strings.Type, WellKnownConstants.RateTypes);
            ret.AddBoolean("IsActive", L10n.Strings.Active);
            ret.AddCreatedUpdatedDateAndBy();
            
            ret.Joins.Add(new ReportJoin("RateVariations", "[RateVariations].RateId = [Rates].Id"));
            ret.Joins.Add(new ReportJoin("Transactions", "[Transactions].RateId = [Rates].Id"));
            
            return ret;
        }
        
        private ReportTable staffTable()
        {
            // Staff is built over the Contacts table under the name Staff, which is the name the
            // join conditions below use. The filter IsStaff = 1 keeps other contacts out.
            var ret = new ReportTable("Staff", "Contacts") { Display = L10n.Strings.Staff, ColumnPrefix = L10n.Strings.Staff, Filter = "Staff.IsStaff = 1", DefaultSecurity = "StaffRead" };
            
            // The name column has its totals turned off.
            ret.AddString("Name", L10n.Strings.Name).Totals = "NONE";
            ret.AddString("StaffId", L10n.Strings.CardId);
            // Lookup lists run a query with the @1 parameter that returns Id and Description
            // pairs. The last argument is a security key for that list.
            ret.AddList("Salutations.Name", "SalutationId", L10n.Strings.Title, "SELECT Id as [Id], Name as [Description] FROM Salutations WHERE OrganisationId = @1", "ContactRead");
            ret.AddString("FirstName", L10n.Strings.FirstName);
            ret.AddString("LastName", L10n.Strings.LastName);
            ret.AddString("FormalTitle", L10n.Strings.JobTitle);
            ret.AddString("TimezoneId", L10n.Strings.Timezone);
            ret.AddList("SecurityLevels.Name", "SecurityLevelId", L10n.Strings.SecurityLevel, "SELECT Id as [Id], Name as [Description] FROM SecurityLevels WHERE OrganisationId = @1", "ContactRead");
            ret.AddDate("DateEmployment", L10n.Strings.StartDate);
            ret.AddDate("DateTermination", L10n.Strings.EndDate);
            ret.AddBoolean("IsActive", L10n.Strings.IsEmployed);
            ret.AddString("Email", L10n.Strings.Email);
            ret.AddString("Email2", L10n.Strings.Email2);
            ret.AddString("Email3", L10n.Strings.Email3);
            ret.AddString("Email4", L10n.Strings.Email4);
            ret.AddString("Mobile", L10n.Strings.Mobile);
            ret.AddString("Phone", L10n.Strings.Phone);
            ret.AddString("Phone2", L10n.Strings.Phone2);
            ret.AddString("Phone3", L10n.Strings.Phone3);
            ret.AddString("Phone4", L10n.Strings.Phone4);
            ret.AddString("Phone5", L10n.Strings.Phone5);
            ret.AddString("Phone6", L10n.Strings.Phone6);
            ret.AddString("SkypeName", L10n.Strings.SkypeName);
            ret.AddString("Twitter", L10n.Strings.Twitter);
            ret.AddString("LinkedIn", L10n.Strings.LinkedIn);
            ret.AddCreatedUpdatedDateAndBy();
            
            ret.Joins.Add(new ReportJoin("StaffCustomFields", "[StaffCustomFields].Id = [Staff].Id"));
            // Each address join goes through ContactAddresses, aliased [j] in its PreJoin, and
            // picks one ContactAddressTypeId, so every address kind is reached through the same
            // link table.
            ret.Joins.Add(new ReportJoin("WorkAddress", "[j].AddressId = [WorkAddress].Id") { PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [Staff].Id = [j].ContactId AND [j].ContactAddressTypeId = 20" });
            ret.Joins.Add(new ReportJoin("HomeAddress", "[j].AddressId = [HomeAddress].Id") { PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [Staff].Id = [j].ContactId AND [j].ContactAddressTypeId = 10" });
            ret.Joins.Add(new ReportJoin("PostalAddress", "[j].AddressId = [PostalAddress].Id") { PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [Staff].Id = [j].ContactId AND [j].ContactAddressTypeId = 30" });
            ret.Joins.Add(new ReportJoin("OtherAddress", "[j].AddressId = [OtherAddress].Id") { PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [Staff].Id = [j].ContactId AND [j].ContactAddressTypeId = 40" });
            ret.Joins.Add(new ReportJoin("ReportsTo", "[Staff].ReportsToId = [ReportsTo].Id"));
            // The transactions join repeats the IsStaff = 1 condition inside its own ON clause.
            ret.Joins.Add(new ReportJoin("Transactions", "[Transactions].StaffId = [Staff].Id AND [Staff].IsStaff = 1"));
            ret.Joins.Add(new ReportJoin("StaffNotes", "[j].NoteId = [StaffNotes].Id") { PreJoin = "INNER JOIN [NoteLinks] as [j] ON [Staff].Id = [j].ContactId" });
            // A left outer join keeps staff who have no title. The security level join below does
            // the same for staff without a level.
            ret.Joins.Add(new ReportJoin("Salutations", "[Salutations].Id = [Staff].SalutationId") { Join = "LEFT OUTER" });
            ret.Joins.Add(new ReportJoin("SecurityLevels", "[SecurityLevels].Id = [Staff].SecurityLevelId") { Join = "LEFT OUTER" });
            // Only the staff cost row whose End equals 99999999 is joined as the current cost.
            ret.Joins.Add(new ReportJoin("CurrentStaffCost", "[Staff].Id = [CurrentStaffCost].ContactId AND [CurrentStaffCost].[End] = 99999999"));
            ret.Joins.Add(new ReportJoin("StaffRates", "[Staff].Id = [StaffRates].ContactId"));
            ret.Joins.Add(new ReportJoin("StaffProjectNumber", "[Staff].DefaultProjectNumberId = [StaffProjectNumber].Id") { Join = "LEFT OUTER" });
            ret.Joins.Add(new ReportJoin("StaffOffices", "[Staff].Id = [StaffOffices].ContactId"));
            ret.Joins.Add(new ReportJoin("Leave", "[Staff].Id = [Leave].ContactId"));
            return ret;
        }

        private ReportTable budgetTable()
        {
            // Budget lines come from TaskRateStaffs, with each row linking a stage, rate, staff
            // member and task, and are guarded by ProjectBudgets.
            var ret = new ReportTable { Name = "TaskRateStaffs", ColumnPrefix = L10n.Strings.Budget, Display = L10n.Strings.Budget, DefaultSecurity = "ProjectBudgets" };

            // Tee configures the column it was given. The Group column needs the pipe-separated
            // StageId, RateId, StaffId and TaskId columns to be present, and its sort, filter and
            // select flags are all cleared.
            ret.AddString("Group", L10n.Strings.Group).Tee(c =>
            {
                c.RequiredColumns = "StageId|RateId|StaffId|TaskId";
                c.CanSort = false;
                c.CanFilter = false;
                c.CanSelect = false;
            });

            ret.AddDecimal("BudgetUnits", L10n.Strings.Units);
            ret.AddCurrency("BudgetAmount", L10n.Strings.Amount);
            ret.AddCurrency("Total", L10n.Strings.Total);
            ret.AddPercent("EstimatedProgress", L10n.Strings.EstimatedProgress);            
            ret.AddString("Note", L10n.Strings.Note);
            ret.AddCreatedUpdatedDateAndBy();

            // Task and staff joins are left outer so budget lines with no matching task or contact
            // still appear. Stage, rate and rate variation joins use the default join type.
            ret.Joins.Add(new ReportJoin("Tasks", "[TaskRateStaffs].TaskId = [Tasks].Id") { Join = "LEFT OUTER" });
            ret.Joins.Add(new ReportJoin("Stages", "[TaskRateStaffs].StageId = [Stages].Id"));
            ret.Joins.Add(new ReportJoin("Rates", "[TaskRateStaffs].RateId = [Rates].Id"));
            ret.Joins.Add(new ReportJoin("RateVariations", "[TaskRateStaffs].RateVariationId = [RateVariations].Id"));
            ret.Joins.Add(new ReportJoin("Staff", "[TaskRateStaffs].ContactId = [Staff].Id") { Join = "LEFT OUTER" });

            return ret;
        }

        /// <summary>
        /// Reads the organisation's TimezoneId with a query on each call, then reinterprets the
        /// value through EnforceUtcAsLocalTime. If no organisation row is found, timezoneId keeps
        /// its initial value. dt must have a value; every caller here checks for null before
        /// calling.
        /// </summary>
        private DateTime? ConvertUtcToLocalizedDateTime(DateTime? dt, long organisationId)
        {
            string sql = string.Format("SELECT Id, TimezoneId FROM Organisations WHERE Id = {0}", organisationId);
            string timezoneId = "";

            ForEachRow(sql, null, delegate (DataRow eachOrganisationRow)
            {
                timezoneId = eachOrganisationRow.StringValue("TimeZoneId");
            });

            return dt.Value.EnforceUtcAsLocalTime(timezoneId);
        }

        private ReportTable tasksTable()
        {
            // Tasks are readable under ProjectTasksRead.
            var ret = new ReportTable { Name = "Tasks", ColumnPrefix = L10n.Strings.Task, Display = L10n.Strings.Tasks, DefaultSecurity = "ProjectTasksRead" };

            ret.AddString("Name", L10n.Strings.Name);
            // Position can be sorted but not filtered; it is shown as a whole number with no
            // totals.
            ret.AddDecimal("Position", L10n.Strings.SortOrder).Tee(c =>
              {
                  c.CanFilter = false;
                  c.CanSort = true;
                  c.Format = "#0";
                  c.Totals = "NONE";
              });
            ret.AddString("Note", L10n.Strings.Description);
            // AddDate's result is enumerated with ForEach, and every column it yields gets the
            // same delegate. For each row, it replaces Tasks.StartDate with the value localized to
            // the time zone of that row's Tasks.OrganisationId. Null dates are skipped because the
            // converter reads dt.Value.
            ret.AddDate("StartDate", L10n.Strings.StartDate).ForEach(column =>
                        {
                            column.PrepareValues =
                                (t, tc) =>
                                {
                                    foreach (DataRow row in t.Rows)
                                    {
                                        var organisationId = row.LongValue("Tasks.OrganisationId");
                                        var startDate = row.TryNullableDateValue("Tasks.StartDate");
                                        
                                        if (startDate != null)
                                            row["Tasks.StartDate"] = ConvertUtcToLocalizedDateTime(startDate, organisationId);
                                    }
};
                    });
            // Does the same conversion as the start date, for Tasks.EndDate, which is labelled as
            // the due date.
            ret.AddDate("EndDate", L10n.Strings.DueDate).ForEach(column =>
            {
                column.PrepareValues =
                    (t, tc) =>
{
                        foreach (DataRow row in t.Rows)
                        {
                            var organisationId = row.LongValue("Tasks.OrganisationId");
                            var endDate = row.TryNullableDateValue("Tasks.EndDate");

                            if (endDate != null)
                                row["Tasks.EndDate"] = ConvertUtcToLocalizedDateTime(endDate, organisationId);
                            
                        }
                    };
            });            
            ret.AddPercent("CompletePercent", L10n.Strings.EstimatedProgress);
            // Does the same conversion for Tasks.CompletedDate. Each non-null date in each of the
            // three columns costs one organisation query.
            ret.AddDate("CompletedDate", L10n.Strings.CompletedDate).ForEach(column =>
            {
                column.PrepareValues =
                    (t, tc) =>
                    {
                        foreach (DataRow row in t.Rows)
                        {
                            var organisationId = row.LongValue("Tasks.OrganisationId");
                            var completedDate = row.TryNullableDateValue("Tasks.CompletedDate");

                            if (completedDate != null)
                                row["Tasks.CompletedDate"] = ConvertUtcToLocalizedDateTime(completedDate, organisationId);
                        }
                    };
            });
            // Unlike the staff lists, the office list passes no separate security key.
            ret.AddList("Offices.Name", "OfficeId", L10n.Strings.Office, "SELECT Id as [Id], Name as [Description] FROM Offices WHERE OrganisationId = @1");
            // Task type values come from the fixed WellKnownConstants.TaskType.Types list.
            ret.AddFixedList("Type", "Type", L10n.Strings.Type, WellKnownConstants.TaskType.Types);
            ret.AddCreatedUpdatedDateAndBy();

            ret.Joins.Add(new ReportJoin("Transactions", "[Transactions].TaskId = [Tasks].Id"));
            ret.Joins.Add(new ReportJoin("Stages", "[Stages].Id = [Tasks].StageId"));
            ret.Joins.Add(new ReportJoin("Offices", "[Offices].Id = [Tasks].OfficeId"));

            // IsTemplate is added as an inverted boolean and cannot be selected as a column.
            ret.AddInvertedBoolean("IsTemplate", L10n.Strings.IsProjectTemplate).Tee(c =>
            {
                c.CanSelect = false;
            });

            return ret;
        }
    }
}
