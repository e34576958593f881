/*
 * Reads transactions for one organisation for timesheet summaries, Connect expense exports and
 * work-in-progress (WIP) reporting, as one part of the partial TransactionRepository. Every query
 * starts with an organisation filter and then narrows by transaction type, status, date, rate,
 * project, stage or staff. Most list methods sort newest date first, break ties by newest creation
 * time, and run the query with ToList. GetTimesheetsByDateRange projects rows into a lighter
 * summary type, while the export and WIP methods return entities with related records loaded
 * through Include. GetRemovedTimesheetIds checks caller-supplied ids against stored group ids in
 * memory, and the two WIP helpers after GetWipForRate each run several small queries over one
 * filtered set.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using TransactionStatus = Bralario.Infrastructure.WellKnownConstants.TransactionStatus;
using TransactionType = Bralario.Infrastructure.WellKnownConstants.TransactionType;

namespace Bralario.Data.Concrete
{

    public partial class TransactionRepository : EfRepository<IPracticeDbContext, Transaction>, ITransactionRepository
    {
        /// <summary>
        /// Retrieve all timesheets for an organisation over a period as a list.
        /// Uses the TransactionForTimesheetSummary class.
        /// </summary>
        /// <param name="organisationId">the organisation's id</param>
        /// <param name="fromDate">the from date</param>
        /// <param name="toDate">the to date</param>
        /// <param name="staffId">if not null, filter transactions for the given staff member</param>
        /// <returns></returns>
        public IList<TransactionForTimesheetSummary> GetTimesheetsByDateRange(long organisationId, DateTime fromDate, DateTime toDate, long? staffId)
        {
            // Only time, cash and travel transaction types are returned, and both date bounds
            // are inclusive.
            var qry = ReadQuery<Transaction>().Where(x => x.OrganisationId == organisationId
                                           && (x.TransactionTypeId == (long)TransactionType.Time
                                               || x.TransactionTypeId == (long)TransactionType.Cash
                                               || x.TransactionTypeId == (long)TransactionType.Travel)
                                           && x.Date >= fromDate && x.Date <= toDate
                        ).Include(tran => tran.Task);
            // A null staffId leaves every staff member's transactions in the result. Because the
            // filter is added before the ordering, the ordering still applies to the narrowed set.
            if (staffId != null)
            {
                // staffId.Value is read here, inside the branch, so the expression only ever uses
                // a non-null value.
                qry = qry.Where(t => t.StaffId == staffId.Value);
            }

            //order  by date descending by createdDate descending
            qry = qry.OrderByDescending(t => t.Date).ThenByDescending(t => t.CreatedDate);

            // This call on unitOfWork must come before the query runs, which happens at ToList on
            // the next statement.
            this.unitOfWork.SkipYodaMemoryCheck(); //will run out of memory otherwise
            // The projection is part of the query, so only the listed columns are fetched. A
            // transaction with no Task gets TaskIsUtilised = false instead of failing on the null
            // navigation.
            return qry.Select(tran => new TransactionForTimesheetSummary
                                          {
                                              StaffId = tran.StaffId,
                                              Date = tran.Date,
                                              StatusId = tran.StatusId,
                                              TransactionTypeId = tran.TransactionTypeId,
                                              TaskIsUtilised = (tran.Task != null && tran.Task.IsUtilised),
                                              TaskId = tran.TaskId,
                                              Units = tran.Units,
                                              CreatedDate = tran.CreatedDate,
                                              CostIncTax = tran.CostIncTax
                                          }).ToList();
        }

        /// <summary>
        /// Returns full expense entities for export to Connect, newest first.
        /// </summary>
        public IList<Transaction> GetExpensesForConnectExport(long organisationId, DateTime fromDate)
        {
            // Only cash and travel expenses dated on or after fromDate are included, and only
            // where the linked rate is flagged for sync to Connect. There is no upper date bound.
            var qry = ReadQuery<Transaction>()
                .Where(x => x.OrganisationId == organisationId
                            && (x.TransactionTypeId == (long)TransactionType.Cash || x.TransactionTypeId == (long)TransactionType.Travel)
                            && x.Date >= fromDate
                 )
                .Where(t => t.Rate.IsSyncToConnect == true)
                .Include(x => x.Task)
                .Include(x => x.Project)
                .Include(t => t.Stage)
                .Include(t => t.Contact)
                .Include(t => t.Staff)
                .Include(t => t.Rate)
                .Include(t => t.ExpenseType);

            //order  by date descending by createdDate descending
            qry = qry.OrderByDescending(t => t.Date).ThenByDescending(t => t.CreatedDate);

            // The query runs here with Task, Project, Stage, Contact, Staff, Rate and ExpenseType
            // loaded in the same query, so callers get these navigations without further queries.
            return qry.ToList();
        }

        /// <summary>
        /// Uses the same filters and ordering as GetExpensesForConnectExport but loads more related
        /// data, so results from the two methods can be compared row for row.
        /// </summary>
        public IList<Transaction> GetExpensesForConnectExportExtraIncludes(long organisationId, DateTime fromDate)
        {
            // Beyond the base export includes, this also loads the Staff member's ContactAddress
            // entries with each linked Address, and the transaction's TaxRule.
            var qry = ReadQuery<Transaction>()
                .Where(x => x.OrganisationId == organisationId
                            && (x.TransactionTypeId == (long)TransactionType.Cash || x.TransactionTypeId == (long)TransactionType.Travel)
                            && x.Date >= fromDate
                 )
                .Where(t => t.Rate.IsSyncToConnect == true)
                .Include(x => x.Task)
                .Include(x => x.Project)
                .Include(t => t.Stage)
                .Include(t => t.Contact)
                .Include(t => t.Staff)
                .Include(t => t.Staff.ContactAddress.Select(ca => ca.Address))
                .Include(t => t.TaxRule)
                .Include(t => t.Rate)
                .Include(t => t.ExpenseType);

            //order  by date descending by createdDate descending
            qry = qry.OrderByDescending(t => t.Date).ThenByDescending(t => t.CreatedDate);

            return qry.ToList();
        }

        /// <summary>
        /// Returns the requested ids that no longer match any stored transaction group. For
        /// example, input ["A","B"] with stored group ids ["A"] gives ["B"].
        /// </summary>
        public List<string> GetRemovedTimesheetIds(long organisationId, List<string> timesheetIds)
        {
            //if the timesheet has gone, need to remove the invoice line items
            var query = Context.Transactions.AsQueryable();

            // Only transactions with positive Units count as present, so a group whose units are
            // zero or negative is reported as removed. All matching GroupIds for the organisation
            // are loaded into memory at once.
            List<string> timesheetGroupIds = query.Where(t => t.OrganisationId == organisationId && t.Units > 0).Select(s => s.GroupId).ToList();
            var removedTimesheetIds = new List<String>();
            // A null timesheetIds gives an empty list rather than an exception.
            if (timesheetIds != null)
            {
                // The input order is kept, and a missing id that appears twice in the input is
                // returned twice.
                foreach (var timesheetId in timesheetIds)
                {

                    if (!timesheetGroupIds.Contains(timesheetId))
                        removedTimesheetIds.Add(timesheetId);

                }
            }

            return removedTimesheetIds;
        }

        /// <summary>
        /// Finds transactions that use rateId as either their charge rate (RateId) or their cost
        /// rate (CostRateId). Locked and written-off transactions are skipped, and both date bounds
        /// are inclusive.
        /// </summary>
        public IList<Transaction> GetWipForRate(long organisationId, long? projectId, long? stageId, long rateId, DateTime fromDate, DateTime toDate)
        {
            var qry = ReadQuery<Transaction>().Where(x => x.OrganisationId == organisationId);

            qry = qry.Where(x => x.StatusId != (long)TransactionStatus.Locked
            && x.StatusId != (long)TransactionStatus.WrittenOff && (x.RateId == rateId || x.CostRateId == rateId) &&
                                 x.Date >= fromDate && x.Date <= toDate);
            // A null or zero projectId means no project filter. The same rule applies to stageId
            // below.
            if (projectId.HasValue && projectId.GetValueOrDefault(0) != 0)
            {
                qry = qry.Where(t => t.ProjectId == projectId.Value);
            }
            if (stageId.HasValue && stageId.GetValueOrDefault(0) != 0)
            {
                qry = qry.Where(t => t.StageId == stageId.Value);
            }

            // Project is loaded with each transaction so callers can read it without another
            // query.
            qry = qry.Include(p => p.Project);

            //order by date descending by createdDate descending

            qry = qry.OrderByDescending(t => t.Date).ThenByDescending(t => t.CreatedDate);

            return qry.ToList();
        }
        /// <summary>
        /// Returns either no items or exactly two: the earliest-dated and the latest-dated WIP
        /// transaction on the stage.
        /// </summary>
        public IList<Transaction> GetFirstLastWip(long orgId, long stageId)
        {
            var transactions = new List<Transaction>();
            var trans = ReadQuery<Transaction>().Where(x => x.OrganisationId == orgId).Where(x => x.StageId == stageId).Where(x => x.StatusId == (long)TransactionStatus.WIP);
            // If the stage has only one WIP transaction, that same transaction is added twice.
            if (trans.Any())
            {
                // Each First call runs its own query against the filtered set, after the Any check
                // above.
                transactions.Add(trans.OrderBy(x => x.Date).First());
                transactions.Add(trans.OrderByDescending(x => x.Date).First());
            }

            return transactions;
        }

        public decimal? GetWIPValueTotal(long orgId, long stageId, DateTime? fromDate, DateTime? endDate)
        {
            // Missing bounds become DateTime.MinValue and DateTime.MaxValue, which makes that side
            // of the date range open.
            fromDate = fromDate != null ? fromDate.Value : DateTime.MinValue;
            endDate = endDate != null ? endDate.Value : DateTime.MaxValue;

            var trans = ReadQuery<Transaction>().Where(x => x.OrganisationId == orgId).Where(x => x.StageId == stageId)
                .Where(x => x.StatusId == (long)TransactionStatus.WIP).Where(x => x.Date >= fromDate && x.Date <= endDate);

            // Returns null when nothing matches, so callers can tell "no WIP" apart from WIP that
            // sums to zero.
            if (!trans.Any())
            {
                return null;
            }

            // The sum is done by a separate query over the same filters.
            return trans.Sum(x => x.WipValueTotal);
        }

        /// <summary>
        /// Return the Transactions that are WIP for a given period
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="projectId"></param>
        /// <param name="stageId"></param>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        /// <returns></returns>
        public IList<Transaction> GetWip(long organisationId, long? projectId, long? stageId, DateTime fromDate, DateTime toDate)
        {
            // Unlike GetWipForRate, this returns only transactions whose status is WIP, with no
            // rate filter. Both date bounds are inclusive.
            var qry = ReadQuery<Transaction>().Where(x => x.OrganisationId == organisationId);

            qry = qry.Where(x => x.StatusId == (long)TransactionStatus.WIP &&
                                 x.Date >= fromDate && x.Date <= toDate);
            // A null or zero projectId or stageId means no filter on that field.
            if (projectId.HasValue && projectId.GetValueOrDefault(0) != 0)
            {
                qry = qry.Where(t => t.ProjectId == projectId.Value);
            }
            if (stageId.HasValue && stageId.GetValueOrDefault(0) != 0)
            {
                qry = qry.Where(t => t.StageId == stageId.Value);
            }

            qry = qry.Include(p => p.Project);

            //order by date descending by createdDate descending

            qry = qry.OrderByDescending(t => t.Date).ThenByDescending(t => t.CreatedDate);

            // Rows are returned newest date first, then newest creation time, with Project loaded.
            return qry.ToList();
        }
    }
}
