/*
 * Reads an organisation's transactions over an inclusive date range for listings and utilisation
 * reports. Most methods build Entity Framework LINQ queries that filter by organisation, a status
 * or type code and the date range, add optional project or staff filters, and return materialised
 * lists. The staff utilisation summary instead builds raw T-SQL with SqlParameter values, runs it
 * through Database.SqlQuery and totals hours per calendar month. The methods share only the
 * repository's context and read-query helper, so no call order is required.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Data.Entity;
using System.Data.Entity.SqlServer;
using System.Data.SqlClient;
using System.Text;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Concrete
{
    public partial class TransactionRepository : EfRepository<IPracticeDbContext, Transaction>, ITransactionRepository
    {
        /// <summary>
        /// Returns status-50 rows within the range, newest first, with ties on Date broken by the
        /// most recent CreatedDate. A null or zero projectId leaves every project in. Both bounds
        /// are inclusive. If stored dates carry a time of day, a toDate at midnight leaves out rows
        /// later that same day.
        /// </summary>
        public IList<Transaction> GetWrittenOff(long organisationId, long? projectId, DateTime fromDate, DateTime toDate)
        {
            var transactions = ReadQuery<Transaction>()
                .Where(x => x.OrganisationId == organisationId)
                .Where(x => x.StatusId == 50)
                .Where(x => x.Date >= fromDate && x.Date <= toDate);

            // Zero is treated like null here, meaning "no project filter".
            if (projectId.HasValue && projectId != 0)
            {
                transactions = transactions.Where(t => t.ProjectId == projectId.Value);
            }

            // Include brings Project back with each row, so callers can read it from the returned
            // list.
            return transactions
                .Include(p => p.Project)
                .OrderByDescending(t => t.Date)
                .ThenByDescending(t => t.CreatedDate)
                .ToList();
        }

        /// <summary>
        /// Status-20 rows for one staff member, queried straight from Context.Transactions rather
        /// than ReadQuery. Ties on Date are ordered by CreatedDate ascending, unlike GetWrittenOff.
        /// Rows with no StaffId never match.
        /// </summary>
        public IList<Transaction> GetWipForStaff(long organisationId, long staffId, DateTime fromDate, DateTime toDate)
        {
            return this.Context.Transactions
                .Where(x => x.OrganisationId == organisationId)
                .Where(x => x.StaffId != null && x.StaffId == staffId)
                .Where(x => x.StatusId == 20)
                .Where(x => x.Date >= fromDate && x.Date <= toDate)
                .Include(p => p.Project)
                .OrderByDescending(t => t.Date)
                .ThenBy(t => t.CreatedDate)
                .ToList();
        }

        /// <summary>
        /// Same shape as GetWipForStaff but for status 50, also ordering ties by CreatedDate
        /// ascending.
        /// </summary>
        public IList<Transaction> GetWrittenOffForStaff(long organisationId, long staffId, DateTime fromDate, DateTime toDate)
        {
            return this.Context.Transactions
                .Where(x => x.OrganisationId == organisationId)
                .Where(x => x.StaffId != null && x.StaffId == staffId)
                .Where(x => x.StatusId == 50)
                .Where(x => x.Date >= fromDate && x.Date <= toDate)
                .Include(p => p.Project)
                .OrderByDescending(t => t.Date)
                .ThenBy(t => t.CreatedDate)
                .ToList();
        }

        /// <summary>
        /// Filters on TransactionTypeId 100 instead of a status, so rows of any status are
        /// returned. The project filter and ordering match GetWrittenOff.
        /// </summary>
        public IList<Transaction> GetTime(long organisationId, long? projectId, DateTime fromDate, DateTime toDate)
        {
            var transactions = ReadQuery<Transaction>()
                .Where(x => x.OrganisationId == organisationId)
                .Where(x => x.TransactionTypeId == 100)
                .Where(x => x.Date >= fromDate && x.Date <= toDate);

            if (projectId.HasValue && projectId != 0)
            {
                transactions = transactions.Where(t => t.ProjectId == projectId.Value);
            }

            return transactions
                .Include(p => p.Project)
                .OrderByDescending(t => t.Date)
                .ThenByDescending(t => t.CreatedDate)
                .ToList();
        }

        /// <summary>
        /// Both dates are cut to midnight before binding. The inner query maps each row's Date to
        /// the first day of its month with DATEADD/DATEDIFF from day 0. It groups by month, project
        /// number and IsUtilised so each group falls wholly into one CASE branch. The outer query
        /// then sums each month's branches. Example: 6 units utilised on a client project plus 2
        /// units on project "Internal" in one month give one row (month start, 6, 2). Months with
        /// no rows are absent. The inner join drops transactions with no matching project.
        /// </summary>
        public List<DashboardUtilisation> GetStaffUtilisationSummary(long organisationId, long? staffId, DateTime fromDate, DateTime toDate)
        {
            var parameters = new List<object>
            {
                new SqlParameter("@FromDate", fromDate.Date),
                new SqlParameter("@ToDate", toDate.Date),
                new SqlParameter("@OrganisationId", organisationId)
            };

            StringBuilder utilisationSql = new StringBuilder();
            utilisationSql.AppendLine(@"
                DECLARE @StartDate DATETIME = @FromDate
                DECLARE @EndDate DATETIME = @ToDate
                DECLARE @OrgID INT = @OrganisationId
                SELECT Date, SUM(UtilisedHours) AS UtilisedHours, SUM(NonUtilisedHours) AS NonUtilisedHours
                FROM
                (
                    SELECT DATEADD(month, DATEDIFF(month, 0, Transactions.Date), 0) AS Date,
                                                                                       CASE
                                                                                           WHEN Projects.Number <> 'Internal'
                                                                                                AND Transactions.IsUtilised = 1
                                                                                           THEN SUM(Transactions.Units)
                                                                                           ELSE 0
                                                                                       END AS UtilisedHours,
                                                                                              CASE
                                                                                                  WHEN Projects.Number = 'Internal'
                                                                                                       OR Transactions.IsUtilised = 0
                                                                                                  THEN SUM(Transactions.Units)
                                                                                                  ELSE 0
                                                                                              END AS NonUtilisedHours
                    FROM Transactions
                         INNER JOIN Projects ON(Projects.Id = Transactions.ProjectId)
                    WHERE Transactions.OrganisationId = @OrgID
                          AND TransactionTypeId = 100
                          AND Date >= @StartDate
                          AND Date <= @EndDate");

            // This clause must be appended after the WHERE conditions and before the GROUP BY
            // text. Unlike the LINQ methods, a staffId of 0 is not skipped and filters on StaffId
            // = 0.
            if (staffId.HasValue)
            {
                utilisationSql.AppendLine("AND StaffId = @StaffId");
                parameters.Add(new SqlParameter("@StaffId", staffId.Value));
            }

            // Closes the derived table, then groups and orders ascending by month start.
            utilisationSql.AppendLine(@"GROUP BY DATEADD(month, DATEDIFF(month, 0, Transactions.Date), 0), Projects.Number, Transactions.IsUtilised
                ) AS TransactionData
                GROUP BY Date
                ORDER BY Date");

            // SqlQuery maps result columns by name onto DashboardUtilisation, so the aliases Date,
            // UtilisedHours and NonUtilisedHours must match its properties.
            var results = this.Context.Database.SqlQuery<DashboardUtilisation>(utilisationSql.ToString(), parameters.ToArray()).ToList();

            return results;
        }

        /// <summary>
        /// Filters type-100 rows, with optional project and staff filters where null or zero means
        /// "all". The first Select is translated to SQL and fetches only the listed columns,
        /// pulling the project number through the Project navigation. After AsEnumerable, the
        /// second Select builds the summary objects in memory, keeping the newest-first order.
        /// </summary>
        public IList<TransactionProjectUtilisationSummary> GetProjectUtilisationSummary(long organisationId, long? projectId, long? staffId, DateTime fromDate, DateTime toDate)
        {
            var transactions = ReadQuery<Transaction>()
                .Where(x => x.OrganisationId == organisationId)
                .Where(x => x.TransactionTypeId == 100)
                .Where(x => x.Date >= fromDate && x.Date <= toDate);

            if (projectId.HasValue && projectId != 0)
            {
                transactions = transactions.Where(t => t.ProjectId == projectId.Value);
            }

            if (staffId.HasValue && staffId != 0)
            {
                transactions = transactions.Where(t => t.StaffId == staffId.Value);
            }

            return transactions
                .OrderByDescending(t => t.Date)
                .ThenByDescending(t => t.CreatedDate)
                .Select(t => new {
                    t.Id,
                    t.ProjectId,
                    t.Units,
                    t.Date,
                    t.IsUtilised,
                    ProjectNumber = t.Project.Number,             // Provides the additional columns that are used
                    t.OrganisationId                              // for this report.
                })
                .AsEnumerable()
                .Select(t =>  new TransactionProjectUtilisationSummary
                    {
                        Id = t.Id,
                        Units = t.Units,
                        ProjectId = t.ProjectId,
                        Date = t.Date,
                        ProjectNumber = t.ProjectNumber,
                        IsUtilised = t.IsUtilised,
                        OrganisationId = t.OrganisationId
                    })
                .ToList();
        }

        /// <summary>
        /// Totals type-100 units per project in the database, with optional staff and manager
        /// filters. There is no ordering, so project order is unspecified. Id is always 0, and Date
        /// is the database server's UTC time from SqlFunctions.GetUtcDate rather than a transaction
        /// date. ProjectName uses Max to take a single name from each group.
        /// </summary>
        public IList<TransactionHoursSummary> GetHoursSummary(long organisationId, long? staffId, long? reportsToId, DateTime fromDate, DateTime toDate)
        {
            var transactions = ReadQuery<Transaction>()
                .Where(x => x.OrganisationId == organisationId)
                .Where(x => x.TransactionTypeId == 100)
                .Where(x => x.Date >= fromDate && x.Date <= toDate);

            if (staffId.HasValue && staffId != 0)
            {
                transactions = transactions.Where(t => t.StaffId == staffId.Value);
            }

            if (reportsToId.HasValue && reportsToId != 0)
            {
                // Follows the Staff navigation to its ReportsToId. When both staffId and
                // reportsToId are given, the two filters combine with AND.
                transactions = transactions.Where(t => t.Staff.ReportsToId == reportsToId.Value);
            }

            return transactions
                .Select(t => new
                {
                    t.ProjectId,
                    t.Units,
                    ProjectName = t.Project.Name
                })
                .GroupBy(grp => grp.ProjectId)
                .Select(t => new TransactionHoursSummary
                {
                    Id = 0,
                    ProjectId = t.Key,
                    Units = t.Sum(x => x.Units),
                    Date = SqlFunctions.GetUtcDate().Value,
                    ProjectName = t.Max(x => x.ProjectName),
                    OrganisationId = organisationId,
                })
                .ToList();
        }
    }
}
