/*
 * Catalogues the tables that reports can be built from and runs report SQL. Find resolves a table
 * name in one of two ways. A name containing "CustomValues_" produces a fresh table for one custom
 * field of the organisation. Any other name is looked up in the list that Tables builds once and
 * caches on the instance. ForEachRow runs parameterised SQL on its own connection and passes each
 * result row to a callback. projectResourcingSummaryTable is one of the builders that Tables
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using L10n = Bralario.L10n;

namespace Bralario.Data.Concrete
{
    public partial class ReportsConfigurationRepository : IReportsConfigurationRepository
    {
        private IPracticeDbContext _db;
        /// <summary>
        /// Overwritten on every Find and Tables call, so it holds the id from the most recent call.
        /// </summary>
        private long organisationId;
        /// <summary>
        /// Stays null until the first Tables call, then keeps the built list for the rest of this
        /// instance's life.
        /// </summary>
        private List<ReportTable> _tables;
        public ReportsConfigurationRepository(IPracticeDbContext db)
        {
            _db = db;
        }

        public ReportTable Find(long organisationId, string table)
        {
            this.organisationId = organisationId;
            // The check is case-sensitive and matches the text anywhere in the name. For
            // "CustomValues_42", the segment after the last '_' is "42", so customFieldId is 42.
            // long.Parse throws if that last segment is not a whole number.
            if (table.Contains("CustomValues_"))
            {
                long customFieldId = long.Parse(table.Split('_').Last());
                // Filtering on OrganisationId means another organisation's field id gives null
                // instead of that field.
                var field = _db.CustomFields.Where(f => f.Id == customFieldId && f.OrganisationId == organisationId).FirstOrDefault();
                if (field == null)
                {
                    return null;
                }

                // This table is built on every call and never added to _tables. Its Display is the
                // field name followed by the localised "Value" in lower case. It has a single
                // "Value" string column whose CustomFieldId is set to the field's id.
                var t =
                    new ReportTable
                        {
                            Name = table,
                            Display = field.Name + " " + L10n.Strings.Value.ToLower(),
                            ColumnPrefix = field.Name,
                            CanStartFrom = false,
                            DefaultSecurity = "Always"
                        }.Tee(c => c.AddString("Value", L10n.Strings.Value)
                                    .Tee(column => { column.CustomFieldId = field.Id; }));
                return t;
            }

            // Names are compared case-insensitively, and the first match in list order is
            // returned. When nothing matches, the result is null.
            return Tables(organisationId).Where(t => t.Name.ToLower() == table.ToLower()).FirstOrDefault();
        }

        public List<ReportTable> Tables(long organisationId)
        {
            this.organisationId = organisationId;
            // Only the first call builds the list. A later call with a different organisationId
            // gets the same cached list.
            if (_tables == null)
            {
                _tables = new List<ReportTable>();

                // The order of these Add calls is the order of the returned list, so Find picks
                // the earlier entry if two tables share a name.
                _tables.Add(projectsTable());
                _tables.Add(projectCustomFieldsTable());
                _tables.Add(projectManagerTable());
                _tables.Add(primaryContactTable());
                _tables.Add(primaryPersonnelTable());
                _tables.Add(invoiceContact());
                _tables.Add(invoicePersonnel());
                _tables.Add(careOfContactTable());
                _tables.Add(careOfPersonnelTable());
                _tables.Add(siteAddressTable());
                _tables.Add(projectContactsTable());
                _tables.Add(contactsTable());
                _tables.Add(contactRolesTable());
                _tables.Add(contactCustomFieldsTable());
                _tables.Add(attentionTable());
                _tables.Add(personnelTable());
                _tables.Add(personnelCustomFieldsTable());
                _tables.Add(parentContact());
                _tables.Add(stagesTable());
                _tables.Add(stageCustomFieldsTable());
                _tables.Add(stageManagerTable());
                _tables.Add(phasesTable());
                _tables.Add(tasksTable());
                _tables.Add(budgetTable());
                _tables.Add(transactionsTable());
                _tables.Add(projectStatusChanges());
                _tables.Add(stageStatusChanges());
                _tables.Add(staffTable());
                _tables.Add(staffCustomFieldsTable());
                _tables.Add(currentStaffCostTable());
                _tables.Add(reportsToTable());
                _tables.Add(staffNotesTable());
                _tables.Add(staffOfficesTable());
                _tables.Add(ratesTable());
                _tables.Add(staffRatesTable());
                _tables.Add(rateVariationsTable());
                _tables.Add(invoicesTable());
                _tables.Add(parentInvoicesTable());
                _tables.Add(invoiceStagesTable());
                _tables.Add(invoicePaymentsTable());
                _tables.Add(billsTable());
                _tables.Add(billLinesTable());
                _tables.Add(notesTable());
                _tables.Add(deborNotesTable());
                _tables.Add(addressTable());
                _tables.Add(streetAddressTable());
                _tables.Add(workAddressTable());
                _tables.Add(billingAddressTable());
                _tables.Add(homeAddressTable());
                _tables.Add(postalAddressTable());
                _tables.Add(otherAddressTable());
                _tables.Add(financialControlTable());
                _tables.Add(transactionRatesTable());
                _tables.Add(transactionRateVariationsTable());
                _tables.Add(transactionCostRatesTable());
                _tables.Add(transactionCostRateVariationsTable());
                _tables.Add(transactionInvoiceRatesTable());
                _tables.Add(transactionStaffOfficesTable());
                _tables.Add(transactionInvoiceRateVariationsTable());
                _tables.Add(transactionWriteOffStaff());
                _tables.Add(accountManager());
                _tables.Add(rateGroup());
                _tables.Add(budgetActualsTable());
                _tables.Add(staffProjectNumberTable());
                _tables.Add(forecastsTable());
                _tables.Add(projectResourcingSummaryTable());
                _tables.Add(resourcingEstimatesTable());
                _tables.Add(leavesTable());
                _tables.Add(currenciesTable());
                _tables.Add(projectEVM());
                _tables.Add(invoiceVsCostTable());
                _tables.Add(stageResourcingSummaryTable());
            }

            return _tables;
        }

        public void ForEachRow(string sqlText, List<object> parameters, Action<DataRow> processRow)
        {
            using (var sqlCommand = new SqlCommand(sqlText))
            {
                // The connection string is read from the "DefaultConnection" configuration entry
                // on every call, so this method does not use _db.
                var connStr = System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;

                sqlCommand.CommandType = CommandType.Text;
                // Queries may run for up to 180 seconds before the command times out.
                sqlCommand.CommandTimeout = 180;

                using (var conn = new SqlConnection(connStr))
                {
                    sqlCommand.Connection = conn;

                    if (parameters != null)
                    {
                        // Parameters are named by their 1-based position, so the SQL text must use
                        // @1, @2 and so on. For example, a list [x, y] gives @1 = x and @2 = y.
                        for (var i = 1; i < (parameters.Count + 1); i++)
                        {
                            sqlCommand.Parameters.Add(new SqlParameter("@" + i, parameters[i - 1]));
                        }
                    }

                    try
                    {
                        DataSet ds = new DataSet();
                        // Fill opens the closed connection itself and closes it again afterwards.
                        // It buffers the whole result in memory before any row reaches processRow.
                        SqlDataAdapter da = new SqlDataAdapter(sqlCommand);
                        da.Fill(ds, "DATA");

                        // Only the first result set is passed to processRow; any further result
                        // sets are ignored.
                        if (ds.Tables.Count > 0)
                        {
                            var table = ds.Tables[0];
                            foreach (DataRow row in table.Rows)
                            {
                                processRow(row);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from the query and from processRow are logged here. The bare
                        // throw then rethrows each one with its original stack, so callers still
                        // see it.
                        TraceLogger.LogException(ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Defines the ProjectResourcingSummary table. It cannot start a report, and it defaults to
        /// the "ProjectForecasting" security setting.
        /// </summary>
        private ReportTable projectResourcingSummaryTable()
        {
            ReportTable table = new ReportTable("ProjectResourcingSummary", "ProjectResourcingSummaries")
                {
                    Display = L10n.Strings.ResourcingSummary,
                    ColumnPrefix = L10n.Strings.ProjectResourcingSummary,
                    CanStartFrom = false,
                    DefaultSecurity = "ProjectForecasting"
                };

            // PrepareValue turns the stored fraction into a percentage. For example, 0.85 becomes
            // 85.00, and a DBNull becomes 0. The value is parsed from its string form, so it must
            // be text that decimal.Parse accepts.
            table.AddPercent("PercentUtilisation", L10n.Strings.PercentUtilisation)
                .Tee(c => c.PrepareValue = (row, configuration, t, tc) =>
                                            {
                                                var obj = row[@"ProjectResourcingSummary.PercentUtilisation"];
                                                if (obj is DBNull)
                                                {
                                                    return 0;
                                                }

                                                return decimal.Parse(obj.ToString()) * 100.00m;
                                            });

            table.AddDecimal("AllocatedHours", L10n.Strings.AllocatedHours);

            // The LEFT OUTER join keeps summary rows that have no matching Staff row. The Rates
            // join leaves Join at the ReportJoin default.
            table.Joins.Add(new ReportJoin("Staff", "[ProjectResourcingSummary].StaffId = [Staff].Id") { Join = "LEFT OUTER" });
            table.Joins.Add(new ReportJoin("Rates", "[Rates].Id = [ProjectResourcingSummary].RateId"));
            return table;
        }
    }
}
