/*
 * Reads transactions for one organisation within an inclusive date range and returns them newest
 * first, by date and then by creation time. Time entries can be filtered by a staff member or by
 * their reports, approved entries by project, and revenue rows either one per transaction or
 * summed into calendar-month buckets for a manager's projects. Each method builds an EF query,
 * runs it with ToList, and does any remaining filtering or shaping in memory.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public partial class TransactionRepository : EfRepository<IPracticeDbContext, Transaction>, ITransactionRepository
    {
        /// <summary>
        /// Returns time entries (TransactionTypeId 100) with their Project loaded. A null or zero
        /// staffId skips the staff filter, so entries for every staff member in the organisation
        /// are returned.
        /// </summary>
        public IList<Transaction> GetTimeByStaffId(long organisationId, long? staffId, System.DateTime fromDate, System.DateTime toDate)
        {
            var query = ReadQuery<Transaction>().Where(x => x.OrganisationId == organisationId && x.TransactionTypeId == 100)
                .Where(x => x.Date >= fromDate && x.Date <= toDate);
            if (staffId.HasValue && staffId != 0) query = query.Where(t => t.StaffId == staffId.Value);
            return query.Include(p => p.Project).OrderByDescending(t => t.Date).ThenByDescending(t => t.CreatedDate).ToList();
        }
        public IList<Transaction> GetTimeByReportsTo(long organisationId, long? staffId, System.DateTime fromDate, System.DateTime toDate)
        {
            var query = ReadQuery<Transaction>().Where(x => x.OrganisationId == organisationId && x.TransactionTypeId == 100)
                .Where(x => x.Date >= fromDate && x.Date <= toDate);
            // Matches entries whose staff member reports to staffId. Entries recorded by staffId
            // itself are not matched by this condition.
            if (staffId.HasValue && staffId != 0) query = query.Where(t => t.Staff.ReportsTo.Id == staffId.Value);
            return query.Include(p => p.Project).OrderByDescending(t => t.Date).ThenByDescending(t => t.CreatedDate).ToList();
        }

        public IList<Transaction> GetApproved(long organisationId, long? projectId, System.DateTime fromDate, System.DateTime toDate)
        {
            var query = ReadQuery<Transaction>().Where(x => x.OrganisationId == organisationId)
                .Where(x => x.Date >= fromDate && x.Date <= toDate);
            if (projectId.HasValue && projectId != 0) query = query.Where(t => t.ProjectId == projectId.Value);
            // IsNotApproved is applied after ToList, so every row matching the organisation, date
            // and project is loaded before the approval filter runs.
            return query.Include(p => p.Project).ToList().Where(x => x.IsNotApproved == false)
                .OrderByDescending(t => t.Date).ThenByDescending(t => t.CreatedDate)
                .ToList();
        }

        public IList<TransactionEntryRevenueLast12Months> GetApprovedForLast12MonthRevenueReportByProjectManagerGroupedByMonth(long organisationId, long managerId, System.DateTime fromDate, System.DateTime toDate)
        {
            // Lists the projects where managerId is a manager contact. If that list is empty, the
            // Contains condition below matches nothing and the result is empty.
            List<long> myProjectIds = Context.ProjectContacts.Where(p => p.OrganisationId == organisationId && p.IsManager == true && p.ContactId == managerId).Select(p => p.ProjectId).ToList();

            // Keeps rows that are not on the project named "Internal", belong to the manager's
            // projects, and have one of the four listed statuses.
            var distinctQuery = ReadQuery<Transaction>().Where(x => x.OrganisationId == organisationId)
            .Where(x => x.Date >= fromDate && x.Date <= toDate)
            .Where(x => x.Project.Name != "Internal")
            .Where(x => myProjectIds.Contains(x.ProjectId))
            .Where(x => x.StatusId == WellKnownConstants.TransactionStatus.Billed || x.StatusId == WellKnownConstants.TransactionStatus.CompleteAndWrittenOff || x.StatusId == WellKnownConstants.TransactionStatus.DraftInvoice || x.StatusId == WellKnownConstants.TransactionStatus.Approved)
            .GroupBy(grp => System.Data.Entity.SqlServer.SqlFunctions.DateAdd("month", System.Data.Entity.SqlServer.SqlFunctions.DateDiff("month", System.DateTime.MinValue, grp.Date), System.DateTime.MinValue));

            // Groups are summed in memory. Key.Value is the month start produced by the SQL
            // functions. A transaction on the 17th at 14:30 counts toward the 1st of that month at
            // 00:00, because DateDiff counts whole months from DateTime.MinValue and DateAdd adds
            // them back. The other fields are fixed placeholders, so the CreatedDate tie-break
            // never changes the order.
            return distinctQuery.ToList()
            .Select(eachTx => new TransactionEntryRevenueLast12Months
            {
                Id = 0,
                Date = eachTx.Key.Value,
                StandardCostTotal = eachTx.Sum(t => t.StandardCostTotal),
                ActualCostTotal = eachTx.Sum(t => t.ActualCostTotal),
                ProjectId = 0,
                CreatedDate = System.DateTime.MinValue,
                StatusId = 0
            }).OrderByDescending(t => t.Date).ThenByDescending(t => t.CreatedDate)
            .ToList();
        }


        /// <summary>
        /// Produces one row per transaction on a non-Internal project. A null or zero projectId
        /// means all projects.
        /// </summary>
        public IList<TransactionEntryRevenueLast12Months> GetApprovedForLast12MonthRevenueReport(long organisationId, long? projectId, System.DateTime fromDate, System.DateTime toDate)
        {
            var query = ReadQuery<Transaction>().Where(x => x.OrganisationId == organisationId)
                .Where(x => x.Date >= fromDate && x.Date <= toDate).Where(x => x.Project.Name != "Internal");
            if (projectId.HasValue && projectId != 0) query = query.Where(t => t.ProjectId == projectId.Value);
            var totalQuery = query.Include(p => p.Project).Select(eachTx => new TransactionEntryRevenueLast12Months
                {
                    Id = eachTx.Id,
                    Date = eachTx.Date,
                    StandardCostTotal = eachTx.StandardCostTotal,
                    ActualCostTotal = eachTx.ActualCostTotal,
                    ProjectId = eachTx.ProjectId,
                    CreatedDate = eachTx.CreatedDate,
                    StatusId = eachTx.StatusId
                });
            // The approval check runs on the projected objects after loading, so the database
            // query itself has no approval filter.
            return totalQuery.ToList().Where(eachTx => eachTx.IsNotApproved == false).OrderByDescending(t => t.Date).ThenByDescending(t => t.CreatedDate)
                .ToList();
        }
    }
}
