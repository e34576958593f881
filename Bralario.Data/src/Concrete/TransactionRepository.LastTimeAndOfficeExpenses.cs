/*
 * Finds the newest time entry a staff member logged at their default rate, optionally narrowed to
 * a task and an inclusive date range, and totals a task's office-expense units per rate. Both
 * queries filter by organisation first.
 */
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
    using Bralario.Data.Abstract;
    using Bralario.Infrastructure.Concrete;
    using TransactionType = Bralario.Infrastructure.WellKnownConstants.TransactionType;

    public partial class TransactionRepository : EfRepository<IPracticeDbContext, Transaction>, ITransactionRepository
    {
        public TransactionDTO GetLastTimeTransactionForStaff(long orgId, TransactionsCriteria criteria)
        {
            // Only the staff member's default rate counts; if none is flagged default,
            // FirstOrDefault yields the type's default value and the filter below matches on that.
            var defaulStaffRateID = Context.StaffRates.Where(t => t.ContactId == criteria.StaffId && t.IsDefault == true).Select(t => t.RateId).FirstOrDefault();

            DateTime? FromDate, ToDate;
            //Filtering data by criteria of date range
            FromDate = null;
            ToDate = null;
            // The flag lets the query skip the date test when no range is given; with a range,
            // both ends are inclusive.
            bool isPassingDate = false;
            if (criteria.DateRange != null)
            {
                FromDate = criteria.DateRange.From;
                ToDate = criteria.DateRange.To;
                isPassingDate = true;
            }
            // Ordering by date descending and taking the first row gives the latest match, or null
            // when none match.
            var data = Context.Transactions.Where(t => t.OrganisationId == orgId
                                       && t.StaffId == criteria.StaffId
                                       && t.RateId == defaulStaffRateID
                                       && t.TransactionTypeId == (long) TransactionType.Time
                                       && ((criteria.TaskId == null) || t.TaskId == criteria.TaskId)
                                       && (isPassingDate == false || (FromDate <= t.Date && t.Date <= ToDate)))
                .AsQueryable()
                .Select(r => new TransactionDTO()
                {
                    TaskId = r.TaskId, ProjectId = r.ProjectId, StaffId = r.StaffId, Id = r.Id, Date = r.Date,
                    Units = r.Units, Note = r.Note
                })
                .OrderByDescending(r => r.Date)
                .FirstOrDefault();

            return data;
        }

        public IList<OfficeExpenseSummary> GetOfficeExpenseSummaryByTaskId(long organisationId, long taskId)
        {
            // Groups by the rate entity rather than its name, so two rates sharing a name give two
            // rows; a task with no office expenses gives an empty list.
            return db.Transactions.Include(t => t.Rate)
                .Where(w => w.OrganisationId == organisationId &&
                            w.TaskId == taskId && w.TransactionTypeId == (long)TransactionType.OfficeExpense)
                .GroupBy(g => g.Rate)
                .Select(s => new OfficeExpenseSummary()
                {
                    Rate = s.Key.Name,
                    TotalUnits = s.Sum(t => t.Units)
                }).ToList();
        }
    }
}
