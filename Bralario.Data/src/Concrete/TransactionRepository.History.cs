/*
 * Reads transaction data for reports. A staff member's timesheet history comes from raw SQL with
 * client-side paging. All transactions of an organisation in a date range, and billed totals
 * grouped by invoice month and status, come through the entity context. The totals can be limited
 * to the projects one manager runs. The history query opens its own connection from the
 * DefaultConnection string instead of using the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Linq.Expressions;
using System.Data;
using System.Data.SqlClient;
using Bralario.Infrastructure;
using System.Configuration;
using Bralario.L10n;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Configuration;
using System.Data.Entity.SqlServer;
using System.Collections;

namespace Bralario.Data.Concrete
{
	public partial class TransactionRepository : EfRepository<IPracticeDbContext, Transaction>, ITransactionRepository
	{
		/// <summary>
		/// Get history of timesheet
		/// </summary>
		/// <param name="organisationId">Organisation id</param>
		/// <param name="staffId">Staff id</param>
		/// <param name="skip">Index of start item</param>
		/// <param name="take">Number of items retrieve</param>
		public IList<HistoryTimesheet> History(long organisationId, long staffId, int skip, int take)
		{
			// Paging happens client side, so this fetches the first skip + take rows and the loop
			// below drops the first skip of them. For example, skip 20 and take 10 give TOP 30 and
			// return rows 20 to 29.
			var rowCounts = skip + take;

			// DISTINCT applies across every selected column, CreatedDate included, so rows
			// collapse only when all of them match. TOP keeps the newest rows by created date,
			// then year and week. DATEPART(wk) follows the server's week settings, not ISO weeks.
			// The inner joins drop transactions without a matching project or stage, while the
			// left joins leave the name columns null.
			var sql = @"
                SELECT DISTINCT TOP {0} 
                    t.CreatedDate,
	                DATEPART(wk, t.Date) [week],
	                DATEPART(year, t.Date) [year],
	                t.ProjectId,
					t.TransactionTypeId,
	                p.Name as Project,
	                p.Number as ProjectNumber,
	                t.StageId,
	                s.Name as [Stage],
					ph.Name as [Phase],
	                t.TaskId,
	                a.Name as Task,
	                t.RateId,
	                r.Name as Rate,
	                t.OvertimeId,
	                o.Name as Overtime,
	                t.ExpenseTypeId,
	                e.Name as ExpenseType,
	                t.TaxRuleId,
	                x.Description as TaxRule,
	                x.Code as TaxCode
                FROM
	                Transactions t
	                INNER JOIN Projects p on t.ProjectId = p.Id
	                INNER JOIN Stages s on t.StageId = s.Id
	                LEFT OUTER JOIN Tasks a on t.TaskId = a.Id
	                LEFT OUTER JOIN Rates r on t.RateId = r.Id
	                LEFT OUTER JOIN ExpenseTypes e on t.ExpenseTypeId = e.Id
	                LEFT OUTER JOIN TaxRules x on t.TaxRuleId = x.Id
	                LEFT OUTER JOIN Overtimes o on t.OvertimeId = o.Id
					LEFT OUTER JOIN Phases ph on s.phaseId = ph.id
                WHERE
                    t.OrganisationId = @OrganisationId
                    AND t.StaffId = @StaffId
                ORDER BY 
	                t.CreatedDate desc, [year] desc, [week] desc
            ";

			var timesheets = new List<HistoryTimesheet>();

			// Only the integer row count is formatted into the SQL text; the organisation and
			// staff ids go in as parameters.
			using (var command = new SqlCommand(sql.FormatString(rowCounts)))
			{
				command.CommandType = CommandType.Text;

				using (var connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
				{
					command.Connection = connection;
					command.Parameters.Add(new SqlParameter("@OrganisationId", organisationId));
					command.Parameters.Add(new SqlParameter("@StaffId", staffId));

					try
					{
						var ds = new DataSet();
						var adapter = new SqlDataAdapter(command);
						// Fill opens the closed connection, loads every returned row into a table
						// named DATA, and closes the connection again. All skip + take rows are
						// therefore held in memory before the page is cut.
						adapter.Fill(ds, "DATA");

						if (ds.Tables.Count > 0)
						{
							// Starting at skip applies the page offset. If the query returns skip
							// rows or fewer, the list comes back empty.
							for (int i = skip; i < ds.Tables[0].Rows.Count; i++)
							{
								var dr = ds.Tables[0].Rows[i];
								var timesheet = new HistoryTimesheet();
								// Columns are read by their SQL alias, so renaming an alias in the
								// query needs the matching name changed here. Values from
								// left-joined tables can be null, and the LongValue and
								// StringValue helpers decide what those become.
								timesheet.TransactionTypeId = dr.LongValue("TransactionTypeId");
								timesheet.ProjectId = dr.LongValue("ProjectId");
								timesheet.Project = dr.StringValue("Project");
								timesheet.ProjectNumber = dr.StringValue("ProjectNumber");
								timesheet.StageId = dr.LongValue("StageId");
								timesheet.Stage = dr.StringValue("Stage");
								timesheet.Phase = dr.StringValue("Phase");
								timesheet.TaskId = dr.LongValue("TaskId");
								timesheet.Task = dr.StringValue("Task");
								timesheet.RateId = dr.LongValue("RateId");
								timesheet.Rate = dr.StringValue("Rate");
								timesheet.OvertimeId = dr.LongValue("OvertimeId");
								timesheet.Overtime = dr.StringValue("Overtime");
								timesheet.ExpenseTypeId = dr.LongValue("ExpenseTypeId");
								timesheet.ExpenseType = dr.StringValue("ExpenseType");
								timesheet.TaxRuleId = dr.LongValue("TaxRuleId");
								timesheet.TaxRule = dr.StringValue("TaxRule");
								timesheets.Add(timesheet);
							}
						}
					}
					catch (Exception) { throw; }
				}
			}

			return timesheets;
		}

		public IList<Transaction> GetAllByOrganisationId(long organisationId, DateTime fromDate, DateTime toDate)
		{
			// Both ends of the date range are inclusive, and the comparison includes the time of
			// day.
			return Context.Transactions.AsQueryable().Where(t => t.OrganisationId == organisationId).Where(t => t.Date >= fromDate && t.Date <= toDate).ToList();
		}

		/// <summary>
		/// Sums billed transactions per calendar month of invoice date and per status within the
		/// inclusive invoice-date range. When managerId is given, only projects where that contact
		/// is flagged as manager count. An empty project list then yields no rows, while a null
		/// managerId skips the project filter altogether.
		/// </summary>
		public IList<TransactionEntryInvoiceVsChargable> GetTransactionsInvoiceVsChargable(long organisationId, DateTime fromDate, DateTime toDate, long? managerId)
		{
			var projectIds = new List<long>();
			if (managerId.HasValue)
			{
				// Only contacts flagged as manager on a project within this organisation select
				// that project.
				projectIds = Context.ProjectContacts
					.Where(p => p.OrganisationId == organisationId && p.IsManager == true && p.ContactId == managerId)
					.Select(p => p.ProjectId).ToList();
			}
			// projectIds is a local list, so Contains is translated into an IN list of its values
			// in SQL.
			var queryResults = Context.Transactions
				.Where(t => t.OrganisationId == organisationId)
				.Where(t => t.StatusId == WellKnownConstants.TransactionStatus.Billed)
				.Where(t => t.InvoiceDate >= fromDate && t.InvoiceDate <= toDate)
				.Where(t => managerId == null || projectIds.Contains(t.ProjectId));

			// The month key counts whole months from DateTime.MinValue to the invoice date and
			// adds them back to DateTime.MinValue, which gives the first day of that month at
			// midnight. For example, an invoice on 17 March falls in the group for 1 March of the
			// same year. Because only billed rows pass the filter, each month forms a single
			// group.
			var groupedResults = queryResults.Select(eachTx => new
			{
				Id = eachTx.Id,
				InvoiceDate = eachTx.InvoiceDate,
				StatusId = eachTx.StatusId,
				InvoiceValueTotal = eachTx.InvoiceValueTotal,
				ValueTotal = eachTx.ValueTotal
			}).GroupBy(grp => 
				new {
					InvoiceDate = SqlFunctions.DateAdd("month", (int?)SqlFunctions.DateDiff("month", DateTime.MinValue, grp.InvoiceDate), DateTime.MinValue),
					StatusId = grp.StatusId
				}).Select(eachTx => 
					new { 
						Id = 0,
						InvoiceDate = eachTx.Key.InvoiceDate,
						StatusId = eachTx.Key.StatusId,
						InvoiceValueTotal = eachTx.Sum(t => t.InvoiceValueTotal),
						ValueTotal = eachTx.Sum(t => t.ValueTotal)
					}
				).ToList();

			// Id is 0 on every result because each row stands for a month of transactions rather
			// than one transaction. A null month key is replaced by the current local time.
			return groupedResults.Select(eachResult => new TransactionEntryInvoiceVsChargable
			{
				Id = eachResult.Id,
				InvoiceDate = eachResult.InvoiceDate == null ? DateTime.Now : eachResult.InvoiceDate.Value,
				StatusId = eachResult.StatusId,
				InvoiceValueTotal = eachResult.InvoiceValueTotal,
				ValueTotal = eachResult.ValueTotal
			}).ToList();
		}
	}
}
