/*
 * Defines the Transactions report table: its plain, list, computed and lookup columns, and the
 * joins that feed them. transactionsTable creates one ReportTable and adds columns in order, then
 * adds the joins. Many columns carry callbacks that run later, when a report is produced.
 * PrepareValue computes one row's value from other columns in the same row. PrepareValues fills a
 * column for the whole DataTable by batching ids into one query. PrepareDisplay rewrites the shown
 * text, and PrepareColumnHeader swaps the header. RequiredColumns names, separated by pipes, the
 * other columns a callback reads back through keys of the form Transactions.<column>.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Data.Concrete
{
    public partial class ReportsConfigurationRepository : IReportsConfigurationRepository
    {
        /// <summary>
        /// Builds a new table on every call, so nothing is cached between reports. The lambdas
        /// assigned below are only stored, not run, here. They capture the column passed to each
        /// Tee callback and this repository's ForEachRow, and they run when a report is produced.
        /// </summary>
        private ReportTable transactionsTable()
        {
            // Name is the prefix of every row key the callbacks read and write, such as
            // Transactions.Units or Transactions.StaffId. Renaming the table would mean changing
            // each of those string keys to match.
            var table = new ReportTable
            {
                Name = "Transactions", Display = Strings.Transactions, ColumnPrefix = Strings.Transaction,
                DefaultSecurity = "Timesheets"
            };
            // The transaction type is an enum column whose values come from the TransactionTypes
            // constants. EnumTableName names the TransactionType join added at the end of the
            // method. That join is given the same constants, so the two must stay in step.
            table.AddFixedList("TransactionTypeId", "TransactionTypeId", Strings.TransactionType,
                WellKnownConstants.TransactionTypes).Tee(column =>
                {
                    column.IsEnum = true;
                    column.EnumTableName = "TransactionType";
                });
            // Status follows the same enum pattern, using the TransactionStatuses constants and
            // the TransactionStatus join at the end of the method.
            table.AddFixedList("StatusId", "StatusId", Strings.Status, WellKnownConstants.TransactionStatuses).Tee(
                column =>
                {
                    column.IsEnum = true;
                    column.EnumTableName = "TransactionStatus";
                });
            // Project office and staff office both list the Offices rows filtered by the @1
            // organisation parameter, but they read through different joins. One uses Offices on
            // OfficeId, the other the TransactionStaffOfficesTable alias on StaffOfficeId. This
            // lets one row show two different office names.
            table.AddList("Offices.Name", "OfficeId", Strings.ProjectOffice,
                "SELECT Id as [Id], Name as [Description] FROM Offices WHERE OrganisationId = @1");
            table.AddList("TransactionStaffOfficesTable.Name", "StaffOfficeId", Strings.StaffOffice,
                "SELECT Id as [Id], Name as [Description] FROM Offices WHERE OrganisationId = @1");
            table.AddDate("Date", Strings.Date);
            // Unit reuses TransactionTypeId as its source. PrepareValue returns the raw type id as
            // text, and PrepareDisplay maps it through the column's FixedList, so each transaction
            // type shows its rate unit. Filtering and sorting are turned off, so only this display
            // path is used.
            table.AddFixedList("Unit", "TransactionTypeId", Strings.Unit, WellKnownConstants.TransactionRateUnits)
                .Tee(column =>
                {
                    column.CanFilter = false;
                    column.CanSort = false;
                    column.RequiredColumns = "TransactionTypeId";
                    column.PrepareValue = (row, configuration, t, tc) =>
                        row.StringValue("Transactions.TransactionTypeId");
                    column.PrepareDisplay = (p, row, t, c) =>
                    {
                        // TryParse leaves id at 0 when the text is not a number, for example an
                        // empty value. Such rows show Strings.Invalid unless FixedList has a key
                        // of 0. A type id of 2 shows FixedList[2] when that key exists, and
                        // Strings.Invalid otherwise.
                        var id = 0;
                        int.TryParse(p.ToString(), out id);
                        if (column.FixedList.ContainsKey(id))
                            return column.FixedList[id];
                        return Strings.Invalid;
                    };
                });
            table.AddDecimal("Units", Strings.Units);
            // UtilisedUnits and NonUtilisedUnits split Units by IsUtilised. On each row one of
            // them holds Units and the other holds 0, so the two always add up to Units. Example:
            // Units 7.5 with IsUtilised true gives 7.5 here and 0 in NonUtilisedUnits.
            table.AddDecimal("UtilisedUnits", Strings.UtilisedUnits).Tee(column =>
            {
                column.RequiredColumns = "Units|IsUtilised";
                column.PrepareValue = (row, configuration, t, tc) =>
                    row.BooleanValue("Transactions.IsUtilised") ? (object)row.DecimalValue("Transactions.Units") : 0;
                column.CanFilter = false;
                column.CanSort = false;
            });
            // This mirrors UtilisedUnits. Units 7.5 with IsUtilised false gives 7.5 here and 0 in
            // UtilisedUnits.
            table.AddDecimal("NonUtilisedUnits", Strings.NonUtilisedUnits).Tee(column =>
            {
                column.RequiredColumns = "Units|IsUtilised";
                column.PrepareValue = (row, configuration, t, tc) =>
                    row.BooleanValue("Transactions.IsUtilised") ? 0 : (object)row.DecimalValue("Transactions.Units");
                column.CanFilter = false;
                column.CanSort = false;
            });
            // The seven weekday columns spread Units by the weekday of Date. Each returns Units
            // only when Date falls on its own day and zero otherwise, so a dated row puts its
            // Units in exactly one of the seven. Example: Units 8 on a Wednesday gives
            // WednesdayUnits 8 and 0 in the other six. Each of the seven also sets FilterType NONE
            // and Security Everyone.
            table.AddDecimal("MondayUnits", Strings.Monday + " " + Strings.Units, "").Tee(r =>
            {
                r.RequiredColumns = "Date|Units";
                r.PrepareValue = (row, configuration, t, tc) =>
                {
                    var date = row.DateValue("Transactions.Date");
                    // A row without a date gets 0 in every weekday column, and date.Value is never
                    // read for it.
                    if (date == null)
                    {
                        return 0;
                    }
                    return date.Value.DayOfWeek == DayOfWeek.Monday
                        ? row.DecimalValue("Transactions.Units")
                        : Decimal.Zero;
                };
                r.FilterType = "NONE";
                r.Security = "Everyone";
            });
            table.AddDecimal("TuesdayUnits", Strings.Tuesday + " " + Strings.Units, "").Tee(r =>
            {
                r.RequiredColumns = "Date|Units";
                r.PrepareValue = (row, configuration, t, tc) =>
                {
                    var date = row.DateValue("Transactions.Date");
                    if (date == null)
                    {
                        return 0;
                    }
                    return date.Value.DayOfWeek == DayOfWeek.Tuesday
                        ? row.DecimalValue("Transactions.Units")
                        : Decimal.Zero;
                };
                r.FilterType = "NONE";
                r.Security = "Everyone";
            });
            table.AddDecimal("WednesdayUnits", Strings.Wednesday + " " + Strings.Units, "").Tee(r =>
            {
                r.RequiredColumns = "Date|Units";
                r.PrepareValue = (row, configuration, t, tc) =>
                {
                    var date = row.DateValue("Transactions.Date");
                    if (date == null)
                    {
                        return 0;
                    }
                    return date.Value.DayOfWeek == DayOfWeek.Wednesday
                        ? row.DecimalValue("Transactions.Units")
                        : Decimal.Zero;
                };
                r.FilterType = "NONE";
                r.Security = "Everyone";
            });
            table.AddDecimal("ThursdayUnits", Strings.Thursday + " " + Strings.Units, "").Tee(r =>
            {
                r.RequiredColumns = "Date|Units";
                r.PrepareValue = (row, configuration, t, tc) =>
                {
                    var date = row.DateValue("Transactions.Date");
                    if (date == null)
                    {
                        return 0;
                    }
                    return date.Value.DayOfWeek == DayOfWeek.Thursday
                        ? row.DecimalValue("Transactions.Units")
                        : Decimal.Zero;
                };
                r.FilterType = "NONE";
                r.Security = "Everyone";
            });
            table.AddDecimal("FridayUnits", Strings.Friday + " " + Strings.Units, "").Tee(r =>
            {
                r.RequiredColumns = "Date|Units";
                r.PrepareValue = (row, configuration, t, tc) =>
                {
                    var date = row.DateValue("Transactions.Date");
                    if (date == null)
                    {
                        return 0;
                    }
                    return date.Value.DayOfWeek == DayOfWeek.Friday
                        ? row.DecimalValue("Transactions.Units")
                        : Decimal.Zero;
                };
                r.FilterType = "NONE";
                r.Security = "Everyone";
            });
            table.AddDecimal("SaturdayUnits", Strings.Saturday + " " + Strings.Units, "").Tee(r =>
            {
                r.RequiredColumns = "Date|Units";
                r.PrepareValue = (row, configuration, t, tc) =>
                {
                    var date = row.DateValue("Transactions.Date");
                    if (date == null)
                    {
                        return 0;
                    }
                    return date.Value.DayOfWeek == DayOfWeek.Saturday
                        ? row.DecimalValue("Transactions.Units")
                        : Decimal.Zero;
                };
                r.FilterType = "NONE";
                r.Security = "Everyone";
            });
            // Sunday works like the other days. DayOfWeek is taken straight from the date value,
            // with no culture or week-start setting involved, so which column a row lands in
            // depends only on the date.
            table.AddDecimal("SundayUnits", Strings.Sunday + " " + Strings.Units, "").Tee(r =>
            {
                r.RequiredColumns = "Date|Units";
                r.PrepareValue = (row, configuration, t, tc) =>
                {
                    var date = row.DateValue("Transactions.Date");
                    if (date == null)
                    {
                        return 0;
                    }
                    return date.Value.DayOfWeek == DayOfWeek.Sunday
                        ? row.DecimalValue("Transactions.Units")
                        : Decimal.Zero;
                };
                r.FilterType = "NONE";
                r.Security = "Everyone";
            });
            table.AddDecimal("InvoiceUnits", Strings.InvoiceUnits, "");
            table.AddString("Note", Strings.Note, "");
            // TaskId, StaffId, ContactId and RateId are helper columns that cannot be selected,
            // filtered or sorted. Later columns still list them in RequiredColumns: OfficeDetails
            // needs TaskId, Name needs StaffId and ContactId, and ClaimNote needs RateId. Those
            // columns read the ids through keys such as Transactions.TaskId.
            table.AddDecimal("TaskId", "TaskId", "").Tee(column =>
            {
                column.CanFilter = false;
                column.CanSelect = false;
                column.CanSort = false;
            });
            table.AddDecimal("StaffId", "StaffId", "").Tee(column =>
            {
                column.CanFilter = false;
                column.CanSelect = false;
                column.CanSort = false;
            });
            table.AddDecimal("ContactId", "ContactId", "").Tee(column =>
            {
                column.CanFilter = false;
                column.CanSelect = false;
                column.CanSort = false;
            });
            table.AddDecimal("RateId", "RateId", "").Tee(column =>
            {
                column.CanFilter = false;
                column.CanSelect = false;
                column.CanSort = false;
            });
            // Name is filled for the whole table at once. The first pass collects distinct
            // non-zero StaffId and ContactId values into one dictionary. A single Contacts query
            // then fills in their names, and a last pass writes each row. Staff ids and contact
            // ids share the dictionary, so both kinds are looked up in Contacts.
            table.AddString("Name", Strings.Name, "").Tee(column =>
            {
                column.RequiredColumns = "StaffId|ContactId|TransactionTypeId";
                column.PrepareValues = (t, c) =>
                {
                    var contacts = new Dictionary<long, string>();
                    foreach (DataRow row in t.Rows)
                    {
                        var staffId = row.LongValue("Transactions.StaffId");
                        // Zero ids are skipped, so they never reach the IN list. The ContainsKey
                        // check stops a repeated id from making Dictionary.Add throw.
                        if (staffId != 0 && !contacts.ContainsKey(staffId))
                        {
                            contacts.Add(staffId, "");
                        }

                        var contactId = row.LongValue("Transactions.ContactId");
                        if (contactId != 0 && !contacts.ContainsKey(contactId))
                        {
                            contacts.Add(contactId, "");
                        }
                    }

                    // With no staff or contact ids, the query is skipped, because an empty IN list
                    // is not valid SQL. The rows are still visited below, so special transaction
                    // types still get their fixed labels.
                    if (contacts.Count > 0)
                    {
                        // The organisation id from c and the collected ids, joined by ToCVSList,
                        // are formatted into the query text. Any id the query does not return
                        // keeps the empty string it was added with.
                        var query =
                            string.Format(
                                "SELECT Id, Name from Contacts WHERE OrganisationId = {0} AND Id in ({1})", c.Id,
                                contacts.Keys.ToList().ToCVSList());
                        // Each returned Contacts row replaces the placeholder for its id. The
                        // ContainsKey check ignores any row whose id was not collected.
                        ForEachRow(query, null, r =>
                        {
                            if (contacts.ContainsKey(r.LongValue("Id")))
                                contacts[r.LongValue("Id")] = r.StringValue("Name");
                        });
                    }

                    // Balance, InvoiceWriteOff and OfficeExpense rows get a fixed localised label,
                    // whatever their ids. Other rows take the staff name first and then the
                    // contact name, so when both ids are found the contact name wins. Example:
                    // StaffId 12 and ContactId 40 gives the name for 40. StaffId 12 with ContactId
                    // 0 gives the name for 12.
                    foreach (DataRow row in t.Rows)
                    {
                        if (row.LongValue("Transactions.TransactionTypeId") == TransactionType.Balance)
                        {
                            row["Transactions.Name"] = Strings.PrebillDescription;
                        }
                        else if (row.LongValue("Transactions.TransactionTypeId") ==
                                 TransactionType.InvoiceWriteOff)
                        {
                            row["Transactions.Name"] = Strings.InvoiceWriteOffTransactionDisplayDescription;
                        }
                        else if (row.LongValue("Transactions.TransactionTypeId") == TransactionType.OfficeExpense)
                        {
                            row["Transactions.Name"] = Strings.OfficeExpense;
                        }
                        else
                        {
                            // An id in the dictionary whose name the query did not return still
                            // maps to an empty string. In that case the row's Name is written as
                            // empty text.
                            if (contacts.ContainsKey(row.LongValue("Transactions.StaffId")))
                            {
                                row["Transactions.Name"] = contacts[row.LongValue("Transactions.StaffId")];
                            }

                            if (contacts.ContainsKey(row.LongValue("Transactions.ContactId")))
                            {
                                row["Transactions.Name"] = contacts[row.LongValue("Transactions.ContactId")];
                            }
                        }
                    }
                };
                column.CanFilter = false;
                column.CanSort = true;
            });
            // OfficeDetails gives a "Stage - Task" label only for tasks under the project whose
            // number is Internal. The query joins tasks to stages and projects and keeps only
            // those tasks; every other collected task keeps the empty string. Example: a task
            // Training in stage Admin of that project shows "Admin - Training".
            table.AddString("OfficeDetails", Strings.OfficeDetails, "").Tee(column =>
            {
                column.RequiredColumns = "TaskId";
                column.CanFilter = false;
                column.CanSort = false;
                column.PrepareValues = (t, c) =>
                {
                    var taskIds = new Dictionary<long, string>();
                    foreach (DataRow row in t.Rows)
                    {
                        var taskId = row.LongValue("Transactions.TaskId");
                        if (taskId != 0 && !taskIds.ContainsKey(taskId))
                        {
                            taskIds.Add(taskId, "");
                        }
                    }

                    // Returning early leaves every row's OfficeDetails unchanged and avoids
                    // building an empty IN list.
                    if (taskIds.Count == 0)
                    {
                        return;
                    }

                    var query = string.Format(@"
                        SELECT tasks.Id, stages.Name as [Stage], tasks.Name as [Task] from tasks inner join stages on tasks.stageId = stages.id 
                        INNER JOIN projects on stages.projectId = projects.id and projects.number = 'Internal' where tasks.OrganisationId = {0}
                        AND tasks.Id in ({1})", c.Id,
                        taskIds.Keys.ToList().ToCVSList());
                    ForEachRow(query, null, r =>
                    {
                        if (taskIds.ContainsKey(r.LongValue("Id")))
                            taskIds[r.LongValue("Id")] = r.StringValue("Stage") + " - " + r.StringValue("Task");
                    });

                    // Rows with TaskId 0 are not in the dictionary and are left unchanged. Rows
                    // whose task lies outside the Internal project are written as an empty string.
                    foreach (DataRow row in t.Rows)
                    {
                        if (taskIds.ContainsKey(row.LongValue("Transactions.TaskId")))
                        {
                            row["Transactions.OfficeDetails"] = taskIds[row.LongValue("Transactions.TaskId")];
                        }
                    }
                };
            });
            table.AddList("ExpenseTypes.Name", "ExpenseTypeId", Strings.ExpenseType,
                "SELECT Id as [Id], Name as [Description] FROM ExpenseTypes WHERE OrganisationId = @1");
            // TaxRules is offered twice on the same TaxRuleId, once showing Description and once
            // showing Code. Both read through the TaxRules join.
            table.AddList("TaxRules.Description", "TaxRuleId", Strings.TaxRule,
                "SELECT Id as [Id], Description as [Description] FROM TaxRules WHERE OrganisationId = @1");
            table.AddList("TaxRules.Code", "TaxRuleId", Strings.TaxRuleCode,
                "SELECT Id as [Id], Code as [Description] FROM TaxRules WHERE OrganisationId = @1");
            // The overtime name is blanked for rows whose PayrollSource is Leave, so leave rows
            // show no overtime. The check reads the text that the PayrollSource column's
            // PrepareValues writes into the row.
            table.AddList("Overtimes.Name", "OvertimeId", Strings.Overtime,
                    "SELECT Id as [Id], Name as [Description] FROM Overtimes WHERE OrganisationId = @1").Tee(column =>
                {
                    column.PrepareDisplay = (p, row, t, c) =>
                    {
                        if (row.StringValue("Transactions.PayrollSource") == "Leave")
                        {
                            return String.Empty;
                        }

                        return p;
                    };
                });
            // StandardCost and StandardCostTotal each name their actual-cost partner through
            // ActualCostColumn. StandardCost pairs with ActualCost and StandardCostTotal with
            // ActualCostTotal, both added just after them. Renaming either partner means changing
            // the string here as well.
            table.AddCurrency("Cost", Strings.StaffAdjustedTotalCost, "TransactionActualCost");
            table.AddCurrency("StandardCost", Strings.StandardCostUnit, "ProjectSummaryFinancials").Tee(c =>
            {
                c.ActualCostColumn = "ActualCost";
            });
            table.AddCurrency("ActualCost", Strings.ActualCost, "TransactionActualCost");
            table.AddCurrency("StandardCostTotal", Strings.StandardCostTotal, "ProjectSummaryFinancials").Tee(c =>
            {
                c.ActualCostColumn = "ActualCostTotal";
            });
            table.AddCurrency("ActualCostTotal", Strings.ActualCostTotal, "TransactionActualCost");
            // CostIncTax cannot be selected, filtered or sorted. Claim and ClaimTax still list it
            // in RequiredColumns and read it from the row.
            table.AddCurrency("CostIncTax", "CostIncTax", "TransactionActualCost").Tee(column =>
            {
                column.CanFilter = false;
                column.CanSelect = false;
                column.CanSort = false;
            });
            // Claim passes CostIncTax through only for OfficeExpense and Cash transactions, and
            // returns 0 for every other type. Example: a Cash row with CostIncTax 110 gives a
            // claim of 110. The same amount on any other type gives 0.
            table.AddCurrency("Claim", Strings.Claim, "ProjectSummaryFinancials").Tee(column =>
            {
                column.RequiredColumns = "CostIncTax|TransactionTypeId|ValueTotal";
                column.PrepareValue = (row, configuration, t, tc) =>
                    row.LongValue("Transactions.TransactionTypeId") == TransactionType.OfficeExpense
                        ? (object)row.DecimalValue("Transactions.CostIncTax")
                        : row.LongValue("Transactions.TransactionTypeId") ==
                          TransactionType.Cash
                            ? (object)row.DecimalValue("Transactions.CostIncTax")
                            : 0;

                column.CanFilter = false;
                column.CanSort = false;
            });
            // ClaimTax is CostIncTax minus Cost, but only for Cash rows. Every other type gives 0,
            // including OfficeExpense, which Claim does include. Example: CostIncTax 110 and Cost
            // 100 give 10.
            table.AddCurrency("ClaimTax", Strings.ClaimTax, "ProjectSummaryFinancials").Tee(column =>
            {
                column.RequiredColumns = "CostIncTax|Cost|TransactionTypeId";
                column.PrepareValue = (row, configuration, t, tc) =>
                {
                    if (row.LongValue("Transactions.TransactionTypeId") != TransactionType.Cash)
                    {
                        return 0;
                    }

                    var costIncTax = row.DecimalValue("Transactions.CostIncTax");
                    var cost = row.DecimalValue("Transactions.Cost");
                    return costIncTax - cost;
                };

                column.CanFilter = false;
                column.CanSort = false;
            });
            // ClaimNote works in two steps. PrepareValues writes each row's rate name into
            // Transactions.ClaimNote. PrepareValue then reads that name back to build the final
            // text, so its result depends on PrepareValues having run first.
            table.AddString("ClaimNote", Strings.ClaimNote, "ProjectSummaryFinancials").Tee(column =>
            {
                column.RequiredColumns = "RateId|Note|Units|Value|TransactionTypeId";
                column.CanFilter = false;
                column.CanSort = false;
                column.PrepareValues = (t, c) =>
                {
                    var rateIds = new Dictionary<long, string>();
                    foreach (DataRow row in t.Rows)
                    {
                        var rateId = row.LongValue("Transactions.RateId");
                        if (rateId != 0 && !rateIds.ContainsKey(rateId))
                        {
                            rateIds.Add(rateId, "");
                        }
                    }

                    // With no rate ids, the query is skipped and ClaimNote keeps its existing row
                    // value. PrepareValue then uses that value for OfficeExpense rows.
                    if (rateIds.Count == 0)
                    {
                        return;
                    }

                    var query = string.Format(@"
                        SELECT Id, Name from Rates 
                        Where OrganisationId = {0}
                        AND Id in ({1})", c.Id,
                        rateIds.Keys.ToList().ToCVSList());
                    ForEachRow(query, null, r =>
                    {
                        if (rateIds.ContainsKey(r.LongValue("Id")))
                            rateIds[r.LongValue("Id")] = r.StringValue("Name");
                    });

                    foreach (DataRow row in t.Rows)
                    {
                        if (rateIds.ContainsKey(row.LongValue("Transactions.RateId")))
                        {
                            row["Transactions.ClaimNote"] = rateIds[row.LongValue("Transactions.RateId")];
                        }
                    }
                };
                // Cash rows show only their Note. OfficeExpense rows show the rate name, then
                // Value in the current culture's currency format, then Units with at most one
                // decimal, then the note. Trim removes the space left when the name or note is
                // empty. Example: Mileage, 0.85, 120 and "Site visit" gives "Mileage (0.85 as
                // currency @ 120) Site visit". All other types give an empty string.
                column.PrepareValue = (r, c, t, tc) =>
                {
                    if (r.LongValue("Transactions.TransactionTypeId") == TransactionType.Cash)
                    {
                        return r.StringValue("Transactions.Note");
                    }

                    if (r.LongValue("Transactions.TransactionTypeId") == TransactionType.OfficeExpense)
                    {
                        return (r.StringValue("Transactions.ClaimNote") + " (" +
                                r.DecimalValue("Transactions.Value").ToString("C") + " @ " +
                                r.DecimalValue("Transactions.Units").ToString("#0.#") + ") " +
                                r.StringValue("Transactions.Note")).Trim();
                    }

                    return "";
                };
            });

            // PayrollDetails shows the task name only for rows booked to a project named Internal
            // and a stage named Leave; all other rows get an empty string. It matches the project
            // by Projects.Name, whereas OfficeDetails matches by project number.
            table.AddString("PayrollDetails", "PayrollDetails", "ProjectSummaryFinancials").Tee(column =>
            {
                column.RequiredColumns = "ProjectId|StageId|TaskId";
                column.PrepareValues = (t, c) =>
                {
                    // An empty table returns at once, before any dictionary or query is built.
                    if (t.Rows.Count == 0)
                    {
                        return;
                    }

                    var projectIds = new Dictionary<long, string>();
                    var stageIds = new Dictionary<long, string>();
                    var taskIds = new Dictionary<long, string>();

                    foreach (DataRow row in t.Rows)
                    {
                        var projectId = row.LongValue("Transactions.ProjectId");
                        if (projectId != 0 && !projectIds.ContainsKey(projectId))
                        {
                            projectIds.Add(projectId, "");
                        }

                        var stageId = row.LongValue("Transactions.StageId");
                        if (stageId != 0 && !stageIds.ContainsKey(stageId))
                        {
                            stageIds.Add(stageId, "");
                        }

                        var taskId = row.LongValue("Transactions.TaskId");
                        if (taskId != 0 && !taskIds.ContainsKey(taskId))
                        {
                            taskIds.Add(taskId, "");
                        }
                    }

                    // Only project ids go into the IN list. Stages and tasks are matched to each
                    // row by id after the query returns. Stages and tasks both join on ProjectId,
                    // so the result holds one row per stage and task pair of each project. If
                    // projectIds is empty, the method returns before the query is built.
                    if (projectIds.Count == 0)
                    {
                        return;
                    }

                    var query =
                        @"SELECT Projects.Id AS [ProjectId], Projects.Name AS [ProjectName], Stages.Id AS [StageId], Stages.Name AS [StageName], Tasks.Id AS [TaskId], Tasks.Name AS [TaskName]
                                    FROM Projects 
                                    JOIN Stages ON Stages.ProjectId = Projects.Id
                                    JOIN Tasks ON Tasks.ProjectId = Projects.Id
                                    AND Projects.Id IN(" + projectIds.Keys.ToList().ToCVSList() + ")";
                    // The result has one row per stage and task pair of each project, so the same
                    // project name is stored many times. Each repeated write stores the same text.
                    ForEachRow(query, null, r =>
                    {
                        if (projectIds.ContainsKey(r.LongValue("ProjectId")))
                        {
                            projectIds[r.LongValue("ProjectId")] = r.StringValue("ProjectName");
                        }

                        if (stageIds.ContainsKey(r.LongValue("StageId")))
                        {
                            stageIds[r.LongValue("StageId")] = r.StringValue("StageName");
                        }

                        if (taskIds.ContainsKey(r.LongValue("TaskId")))
                        {
                            taskIds[r.LongValue("TaskId")] = r.StringValue("TaskName");
                        }
                    });

                    // A row is written only when all three of its ids were collected, which means
                    // all three are non-zero; a row with any zero id keeps its value. Example:
                    // project Internal, stage Leave, task Annual gives Annual. The same task under
                    // stage Admin gives an empty string.
                    foreach (DataRow row in t.Rows)
                    {
                        if (projectIds.ContainsKey(row.LongValue("Transactions.ProjectId")) &&
                            stageIds.ContainsKey(row.LongValue("Transactions.StageId")) &&
                            taskIds.ContainsKey(row.LongValue("Transactions.TaskId")))
                        {
                            var prjName = projectIds[row.LongValue("Transactions.ProjectId")];
                            var stgName = stageIds[row.LongValue("Transactions.StageId")];
                            var tskName = taskIds[row.LongValue("Transactions.TaskId")];
                            row["Transactions.PayrollDetails"] =
                                (prjName == "Internal" && stgName == "Leave") ? tskName : "";
                        }
                    }
                };
                column.CanFilter = false;
                column.CanSort = false;
            });
            // PayrollSource labels a row Leave when its project is named Internal and its stage is
            // named Leave, and Work time otherwise. It uses the same project and stage lookup as
            // PayrollDetails, without tasks. The Overtimes display reads this label.
            table.AddString("PayrollSource", "PayrollSource", "ProjectSummaryFinancials").Tee(column =>
            {
                column.RequiredColumns = "ProjectId|StageId";
                column.PrepareValues = (t, c) =>
                {
                    if (t.Rows.Count == 0)
                    {
                        return;
                    }

                    var projectIds = new Dictionary<long, string>();
                    var stageIds = new Dictionary<long, string>();
                    foreach (DataRow row in t.Rows)
                    {
                        var projectId = row.LongValue("Transactions.ProjectId");
                        if (projectId != 0 && !projectIds.ContainsKey(projectId))
                        {
                            projectIds.Add(projectId, "");
                        }

                        var stageId = row.LongValue("Transactions.StageId");
                        if (stageId != 0 && !stageIds.ContainsKey(stageId))
                        {
                            stageIds.Add(stageId, "");
                        }
                    }

                    // Only project ids are used to filter. Stage names are matched to rows by id
                    // afterwards. As in PayrollDetails, the method returns before the query when
                    // projectIds is empty.
                    if (projectIds.Count == 0)
                    {
                        return;
                    }

                    var query =
                        @"SELECT Projects.Id AS ProjectId, Projects.Name AS [ProjectName], Stages.Id AS [StageId], Stages.Name AS [StageName]
                                    FROM Projects 
                                    JOIN Stages ON Stages.ProjectId = Projects.Id
                                    AND Projects.Id IN(" + projectIds.Keys.ToList().ToCVSList() + ")";
                    ForEachRow(query, null, r =>
                    {
                        if (projectIds.ContainsKey(r.LongValue("ProjectId")))
                        {
                            projectIds[r.LongValue("ProjectId")] = r.StringValue("ProjectName");
                        }

                        if (stageIds.ContainsKey(r.LongValue("StageId")))
                        {
                            stageIds[r.LongValue("StageId")] = r.StringValue("StageName");
                        }
                    });

                    // Rows with a zero project or stage id keep their value. A project or stage
                    // that the query did not return keeps an empty name, so the row gets Work
                    // time.
                    foreach (DataRow row in t.Rows)
                    {
                        if (projectIds.ContainsKey(row.LongValue("Transactions.ProjectId")) &&
                            stageIds.ContainsKey(row.LongValue("Transactions.StageId")))
                        {
                            var prjName = projectIds[row.LongValue("Transactions.ProjectId")];
                            var stgName = stageIds[row.LongValue("Transactions.StageId")];
                            row["Transactions.PayrollSource"] = (prjName == "Internal" && stgName == "Leave")
                                ? "Leave"
                                : "Work time";
                        }
                    }
                };
                column.CanFilter = false;
                column.CanSort = false;
            });
            // ProjectId and StageId cannot be selected. PayrollDetails and PayrollSource still
            // list them in RequiredColumns and read them from the row.
            table.AddDecimal("ProjectId", "ProjectId", "").Tee(column => { column.CanSelect = false; });
            table.AddDecimal("StageId", "StageId", "").Tee(column => { column.CanSelect = false; });
            table.AddCurrency("TargetCharge", Strings.StaffTargetCharge, "ProjectSummaryFinancials");
            table.AddCurrency("TargetChargeTotal", Strings.StaffTargetChargeTotal, "ProjectSummaryFinancials");
            table.AddCurrency("Value", Strings.ValueUnit, "ProjectSummaryFinancials");
            table.AddCurrency("ValueTotal", Strings.ValueTotal, "ProjectSummaryFinancials");
            table.AddCurrency("WipValueTotal", Strings.WIPValueTotal, "ProjectSummaryFinancials");

            table.AddCurrency("InvoiceOriginalValue", Strings.OriginalInvoiceValue, "ProjectSummaryFinancials").Tee(
                c => { c.Depreciate(); });
            table.AddCurrency("InvoiceOriginalValueTotal", Strings.OriginalInvoiceValueTotal,
                "ProjectSummaryFinancials").Tee(c => { c.Depreciate(); });
            table.AddCurrency("InvoiceValue", Strings.RevenueValue, "ProjectSummaryFinancials").Tee(c => { c.Depreciate(); });
            table.AddCurrency("InvoiceValueTotal", Strings.RevenueValueTotal, "ProjectSummaryFinancials").Tee(
                c => { c.Depreciate(); });
            table.AddCurrency("NetInvoiceExTax", Strings.NetInvoiceExTax, "ProjectSummaryFinancials");
            table.AddCurrency("NetInvoiceTotalExTax", Strings.NetInvoiceTotalExTax, "ProjectSummaryFinancials");
            table.AddCurrency("RevenueMarkupExTax", Strings.RevenueMarkupExTax, "ProjectSummaryFinancials");
            table.AddCurrency("RevenueExTax", Strings.RevenueExTax, "ProjectSummaryFinancials");
            table.AddCurrency("RevenueTotalExTax", Strings.RevenueTotalExTax, "ProjectSummaryFinancials");
            table.AddCurrency("PotentialValue", Strings.PotentialValue, "ProjectSummaryFinancials");
            table.AddCurrency("PotentialValueTotal", Strings.PotentialValueTotal, "ProjectSummaryFinancials");
            table.AddString("InvoiceNumber", Strings.InvoiceNumber, "ProjectSummaryFinancials");
            table.AddDate("InvoiceDate", Strings.InvoiceDate, "ProjectSummaryFinancials");
            // AgedWip shows the Range label of the aged WIP group that GetAgedWipGroup, on the
            // configuration passed in, picks for the row's Date and StatusId.
            table.AddString("AgedWip", Strings.AgedWIP, "ProjectTransactions").Tee(r =>
            {
                r.RequiredColumns = "Date|StatusId";
                r.PrepareValue = (row, configuration, t, tc) =>
                {
                    return configuration.GetAgedWipGroup(row.DateValue("Transactions.Date"),
                        row.LongValue("Transactions.StatusId")).Range;
                };
                r.FilterType = "NONE";
                r.Alignment = "center";
            });
            // The five AgedN columns spread WipValueTotal across the configured aged WIP groups.
            // Each returns WipValueTotal when the row's group has the same Range as the column's
            // own group, and zero otherwise. Each column's header becomes that group's Range.
            table.AddCurrency("Aged1WipValueTotal", Strings.AgedWIP + " " + Strings.Group.ToLower() + " 1", "").Tee(r =>
            {
                r.RequiredColumns = "Date|StatusId|WipValueTotal";
                r.PrepareColumnHeader = (configuration, header) =>
                {
                    // The header is replaced only when the incoming text equals this column's own
                    // default Header. Any other header text is returned unchanged.
                    if (r.Header == header)
                    {
                        var groups = configuration.GetAgedWipGroups();
                        // Column 1 uses the first group's Range only when there are at least two
                        // groups (Count > 1). With a single group it keeps its default header, and
                        // its value below is zero on every row.
                        if (groups.Count > 1)
                        {
                            return groups[0].Range;
                        }
                    }

                    return header;
                };
                r.PrepareValue = (row, configuration, t, c) =>
                {
                    var groups = configuration.GetAgedWipGroups();
                    if (groups.Count > 1 && configuration.GetAgedWipGroup(row.DateValue("Transactions.Date"),
                            row.LongValue("Transactions.StatusId")).Range == groups[0].Range)
                    {
                        return row.DecimalValue("Transactions.WipValueTotal");
                    }

                    return Decimal.Zero;
                };
                r.FilterType = "NONE";
                r.CanSort = false;
                r.CanFilter = false;
            });
            table.AddCurrency("Aged2WipValueTotal", Strings.AgedWIP + " " + Strings.Group.ToLower() + " 2", "").Tee(r =>
            {
                r.RequiredColumns = "Date|StatusId|WipValueTotal";
                r.PrepareColumnHeader = (configuration, header) =>
                {
                    if (r.Header == header)
                    {
                        var groups = configuration.GetAgedWipGroups();
                        // Column 2 needs at least two groups and uses groups[1]. With fewer, it
                        // keeps its default header and its values are zero. Example: with three
                        // groups, a row in the second group puts its WipValueTotal here and zero
                        // in every other AgedN column.
                        if (groups.Count >= 2)
                        {
                            return groups[1].Range;
                        }
                    }

                    return header;
                };
                r.PrepareValue = (row, configuration, t, c) =>
                {
                    var groups = configuration.GetAgedWipGroups();
                    if (groups.Count >= 2 && configuration.GetAgedWipGroup(row.DateValue("Transactions.Date"),
                            row.LongValue("Transactions.StatusId")).Range == groups[1].Range)
                    {
                        return row.DecimalValue("Transactions.WipValueTotal");
                    }

                    return Decimal.Zero;
                };
                r.FilterType = "NONE";
                r.CanSort = false;
                r.CanFilter = false;
            });
            table.AddCurrency("Aged3WipValueTotal", Strings.AgedWIP + " " + Strings.Group.ToLower() + " 3", "").Tee(r =>
            {
                r.RequiredColumns = "Date|StatusId|WipValueTotal";
                r.PrepareColumnHeader = (configuration, header) =>
                {
                    if (r.Header == header)
                    {
                        var groups = configuration.GetAgedWipGroups();
                        // Columns 3 and 4 follow the same rule. They use groups[2] and groups[3]
                        // and need at least three and four groups respectively.
                        if (groups.Count >= 3)
                        {
                            return groups[2].Range;
                        }
                    }

                    return header;
                };
                r.PrepareValue = (row, configuration, t, c) =>
                {
                    var groups = configuration.GetAgedWipGroups();
                    if (groups.Count >= 3 && configuration.GetAgedWipGroup(row.DateValue("Transactions.Date"),
                            row.LongValue("Transactions.StatusId")).Range == groups[2].Range)
                    {
                        return row.DecimalValue("Transactions.WipValueTotal");
                    }

                    return Decimal.Zero;
                };
                r.FilterType = "NONE";
                r.CanSort = false;
                r.CanFilter = false;
            });
            table.AddCurrency("Aged4WipValueTotal", Strings.AgedWIP + " " + Strings.Group.ToLower() + " 4", "").Tee(r =>
            {
                r.RequiredColumns = "Date|StatusId|WipValueTotal";
                r.PrepareColumnHeader = (configuration, header) =>
                {
                    if (r.Header == header)
                    {
                        var groups = configuration.GetAgedWipGroups();
                        if (groups.Count >= 4)
                        {
                            return groups[3].Range;
                        }
                    }

                    return header;
                };
                r.PrepareValue = (row, configuration, t, c) =>
                {
                    var groups = configuration.GetAgedWipGroups();
                    if (groups.Count >= 4 && configuration.GetAgedWipGroup(row.DateValue("Transactions.Date"),
                            row.LongValue("Transactions.StatusId")).Range == groups[3].Range)
                    {
                        return row.DecimalValue("Transactions.WipValueTotal");
                    }

                    return Decimal.Zero;
                };
                r.FilterType = "NONE";
                r.CanSort = false;
                r.CanFilter = false;
            });
            table.AddCurrency("Aged5WipValueTotal", Strings.AgedWIP + " " + Strings.Group.ToLower() + " 5", "").Tee(r =>
            {
                r.RequiredColumns = "Date|StatusId|WipValueTotal";
                r.PrepareColumnHeader = (configuration, header) =>
                {
                    if (r.Header == header)
                    {
                        var groups = configuration.GetAgedWipGroups();
                        // Column 5 always takes its header from the last group, however many
                        // groups there are. It shows a value only when there are at least four
                        // groups and the row's Range equals the last group's. Example: with five
                        // groups, a row in the fifth group shows its WipValueTotal here.
                        return groups.Last().Range;
                    }

                    return header;
                };
                r.PrepareValue = (row, configuration, t, c) =>
                {
                    var groups = configuration.GetAgedWipGroups();
                    if (groups.Count >= 4 && configuration.GetAgedWipGroup(row.DateValue("Transactions.Date"),
                            row.LongValue("Transactions.StatusId")).Range == groups.Last().Range)
                    {
                        return row.DecimalValue("Transactions.WipValueTotal");
                    }

                    return Decimal.Zero;
                };
                r.FilterType = "NONE";
                r.CanSort = false;
                r.CanFilter = false;
            });
            table.AddBoolean("IsUtilised", Strings.Utilised, "ProjectSummaryFinancials");
            // ReasonCodes, like TaxRules, is offered by Description and by Code on the same
            // ReasonCodeId, and both use the ProjectTransactions argument.
            table.AddList("ReasonCodes.Description", "ReasonCodeId", Strings.Reason,
                "SELECT Id as [Id], Description as [Description] FROM ReasonCodes WHERE OrganisationId = @1",
                "ProjectTransactions");
            table.AddList("ReasonCodes.Code", "ReasonCodeId", Strings.ReasonCode,
                "SELECT Id as [Id], Code as [Description] FROM ReasonCodes WHERE OrganisationId = @1",
                "ProjectTransactions");
            table.AddString("ReasonComment", Strings.ReasonComment, "ProjectTransactions");
            // WriteOffStaffId is an id column that cannot be selected, filtered or sorted. The
            // readable name comes from the TransactionWriteOffStaff list below, which reads
            // Contacts through its own join alias.
            table.AddString("WriteOffStaffId", Strings.WriteOffStaffId, "ProjectTransactions").Tee(column =>
            {
                column.CanFilter = false;
                column.CanSelect = false;
                column.CanSort = false;
            });
            table.AddList("TransactionWriteOffStaff.Name", "WriteOffStaffId", Strings.WriteOffStaff,
                "SELECT Id as [Id], Name as [Description] FROM Contacts WHERE OrganisationId = @1");

            table.AddCurrency("UnearnedIncomeValue", Strings.UnearnedIncomeValue, "UnearnedIncomeTracking");

            table.AddCreatedUpdatedDateAndBy();

            // Each join gives the table or alias that column names such as Offices.Name or
            // TaxRules.Code refer to, with its ON condition. Joins set to LEFT OUTER keep
            // transactions whose link is empty. The others use whatever default ReportJoin has.
            table.Joins.Add(new ReportJoin("Stages", "[Transactions].StageId = [Stages].Id"));
            table.Joins.Add(new ReportJoin("Tasks", "[Transactions].TaskId = [Tasks].Id") {Join = "LEFT OUTER"});
            table.Joins.Add(new ReportJoin("TransactionRates", "[Transactions].RateId = [TransactionRates].Id"));
            table.Joins.Add(new ReportJoin("TransactionRateVariations",
                "[Transactions].RateVariationId = [TransactionRateVariations].Id"));
            table.Joins.Add(new ReportJoin("TransactionCostRates",
                "[Transactions].CostRateId = [TransactionCostRates].Id"));
            table.Joins.Add(new ReportJoin("TransactionCostRateVariations",
                "[Transactions].CostRateVariationId = [TransactionCostRateVariations].Id"));
            table.Joins.Add(new ReportJoin("TransactionInvoiceRates",
                "[Transactions].CostRateId = [TransactionInvoiceRates].Id"));
            table.Joins.Add(new ReportJoin("TransactionInvoiceRateVariations",
                "[Transactions].CostRateVariationId = [TransactionInvoiceRateVariations].Id"));
            // Staff and Contacts are split by IsStaff. The Staff join matches only IsStaff = 1
            // rows on StaffId, and the Contacts join matches only IsStaff = 0 rows on ContactId.
            // Both are LEFT OUTER, so a transaction matching neither still appears.
            table.Joins.Add(new ReportJoin("Staff",
                "[Transactions].StaffId = [Staff].Id AND [Staff].IsStaff = 1") {Join = "LEFT OUTER"});
            table.Joins.Add(new ReportJoin("Contacts",
                "[Transactions].ContactId = [Contacts].Id AND [Contacts].IsStaff = 0") {Join = "LEFT OUTER"});
            table.Joins.Add(new ReportJoin("ExpenseTypes", "[Transactions].ExpenseTypeId = [ExpenseTypes].Id")
                {Join = "LEFT OUTER"});
            table.Joins.Add(new ReportJoin("TaxRules", "[Transactions].TaxRuleId = [TaxRules].Id") {Join = "LEFT OUTER"});
            table.Joins.Add(new ReportJoin("Overtimes", "[Transactions].OvertimeId = [Overtimes].Id")
                {Join = "LEFT OUTER"});
            table.Joins.Add(new ReportJoin("Invoices", "[Transactions].InvoiceId = [Invoices].Id")
                {Join = "LEFT OUTER"});
            table.Joins.Add(new ReportJoin("InvoiceStages", "[Transactions].InvoiceStageId = [InvoiceStages].Id")
                {Join = "LEFT OUTER"});
            table.Joins.Add(new ReportJoin("ReasonCodes", "[Transactions].ReasonCodeId = [ReasonCodes].Id")
                {Join = "LEFT OUTER"});
            table.Joins.Add(new ReportJoin("Offices", "[Offices].Id = [Transactions].OfficeId"));
            table.Joins.Add(new ReportJoin("TransactionStaffOfficesTable",
                "[TransactionStaffOfficesTable].Id = [Transactions].StaffOfficeId"));
            table.Joins.Add(new ReportJoin("TransactionWriteOffStaff",
                "[Transactions].WriteOffStaffId = [TransactionWriteOffStaff].Id") {Join = "LEFT OUTER"});
            // These two joins also pass true and the same constants used by the enum columns'
            // fixed lists. Their names match the EnumTableName values set on StatusId and
            // TransactionTypeId at the start of the method.
            table.Joins.Add(new ReportJoin("TransactionStatus", "[Transactions].StatusId = [TransactionStatus].Id",
                true, WellKnownConstants.TransactionStatuses));
            table.Joins.Add(new ReportJoin("TransactionType",
                "[Transactions].TransactionTypeId = [TransactionType].Id", true,
                WellKnownConstants.TransactionTypes));
            return table;
        }
    }
}
